// Stand-in for Unity's UnityEngine.Sprite: a named blank image.
namespace UnityEngine
{
    public class Sprite : Object
    {
        public Rect rect { get; private set; }

        internal static Sprite Placeholder(string name)
        {
            return new Sprite { name = name, rect = new Rect(0, 0, 100, 100) };
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { name = texture.name, rect = rect };
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            // The pixelsPerUnit and the pivot are ignored here.
            return Create(texture, rect, pivot);
        }
    }
}
