// Stand-in for Unity's UnityEngine.UI.Graphic: a UI element's colour.
namespace UnityEngine.UI
{
    public abstract class Graphic : Component
    {
        public Color color { get; set; } = new Color(1, 1, 1, 1);
    }
}
