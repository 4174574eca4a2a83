// Stand-in for Unity's UnityEngine.Renderer: keeps its material and sorting layer, draws nothing.
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material current;

        public string sortingLayerName { get; set; }

        public Material material
        {
            get { return current ?? (current = new Material { name = name }); }
            set { current = value; }
        }
    }
}
