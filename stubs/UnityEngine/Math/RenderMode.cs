// Stand-in for Unity's UnityEngine.RenderMode.
namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        WorldSpace = 2
    }
}
