// Stand-in for Unity's UnityEngine.UI.CanvasScaler.
namespace UnityEngine.UI
{
    public class CanvasScaler : Behaviour
    {
        public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);
        public float scaleFactor { get; set; } = 1;
    }
}
