// Stand-in for Unity's UnityEngine.Events.UnityEventBase: the common base of the events.
namespace UnityEngine.Events
{
    public abstract class UnityEventBase
    {
    }
}
