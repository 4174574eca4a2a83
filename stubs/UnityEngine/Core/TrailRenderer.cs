// Stand-in for Unity's UnityEngine.TrailRenderer.
namespace UnityEngine
{
    public class TrailRenderer : Renderer
    {
    }
}
