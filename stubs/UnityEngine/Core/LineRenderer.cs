// Stand-in for Unity's UnityEngine.LineRenderer: draws nothing.
namespace UnityEngine
{
    public class LineRenderer : Renderer
    {
        public void SetPosition(int index, Vector3 position)
        {
        }
    }
}
