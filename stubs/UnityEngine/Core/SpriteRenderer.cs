// Stand-in for Unity's UnityEngine.SpriteRenderer: keeps its sprite, colour and size.
namespace UnityEngine
{
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = new Color(1, 1, 1, 1);
        public Vector2 size { get; set; } = new Vector2(1, 1);
    }
}
