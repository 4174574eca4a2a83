// Stand-in for Unity's UnityEngine.UI.CanvasScaler.
namespace UnityEngine.UI
{
    public class CanvasScaler : Component
    {
        /// <summary>
        /// Read-only here, settable in Unity.
        /// </summary>
        public Vector2 referenceResolution { get; } = new Vector2(800, 600);
        public float scaleFactor { get; set; }
    }
}
