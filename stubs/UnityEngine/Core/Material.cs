// Stand-in for Unity's UnityEngine.Material: takes the colours and textures set on it, draws nothing.
namespace UnityEngine
{
    public class Material : Object
    {
        public Texture mainTexture { get; set; }

        public void SetColor(string name, Color value)
        {
        }

        public void SetTexture(string name, Texture value)
        {
        }

        public void SetTextureScale(string name, Vector2 value)
        {
        }

        public void SetTextureOffset(string name, Vector2 value)
        {
        }
    }
}
