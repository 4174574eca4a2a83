// Stand-in for Unity's UnityEngine.CanvasGroup.
namespace UnityEngine
{
    public class CanvasGroup : Component
    {
        public float alpha { get; set; } = 1;
    }
}
