// Stand-in for Unity's UnityEngine.Canvas.
namespace UnityEngine
{
    public class Canvas : Component
    {
        public RenderMode renderMode { get; }
    }
}
