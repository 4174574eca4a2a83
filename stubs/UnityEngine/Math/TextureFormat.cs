// Stand-in for Unity's UnityEngine.TextureFormat.
namespace UnityEngine
{
    public enum TextureFormat
    {
        RGBA32 = 4,
        ARGB32 = 5
    }
}
