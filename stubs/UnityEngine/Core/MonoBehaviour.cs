// Stand-in for Unity's UnityEngine.MonoBehaviour: the frame loop calls its messages by reflection.
namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool started;
    }
}
