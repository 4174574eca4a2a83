// Stand-in for Unity's UnityEngine.Canvas.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
    }
}
