// Stand-in for Unity's UnityEngine.Material: keeps the colours and textures set on it.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public Texture mainTexture
        {
            get { return textures.TryGetValue("_MainTex", out var t) ? t : null; }
            set { SetTexture("_MainTex", value); }
        }

        public void SetColor(string name, Color value)
        {
            colors[name] = value;
        }

        public void SetTexture(string name, Texture value)
        {
            textures[name] = value;
        }

        public void SetTextureScale(string name, Vector2 value)
        {
        }

        public void SetTextureOffset(string name, Vector2 value)
        {
        }
    }
}
