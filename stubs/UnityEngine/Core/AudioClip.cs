// Stand-in for Unity's UnityEngine.AudioClip: a named handle, nothing is heard.
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }
}
