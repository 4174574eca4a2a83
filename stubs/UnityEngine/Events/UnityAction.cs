// Stand-in for Unity's UnityEngine.Events.UnityAction.
namespace UnityEngine.Events
{
    public delegate void UnityAction();
}
