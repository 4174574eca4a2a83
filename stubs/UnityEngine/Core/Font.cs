// Stand-in for Unity's UnityEngine.Font: a named handle.
namespace UnityEngine
{
    public class Font : Object
    {
    }
}
