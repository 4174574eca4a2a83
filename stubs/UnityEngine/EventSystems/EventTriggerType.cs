// Stand-in for Unity's UnityEngine.EventSystems.EventTriggerType.
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Four of Unity's members, with Unity's values.
    /// </summary>
    public enum EventTriggerType
    {
        PointerEnter = 0,
        PointerExit = 1,
        BeginDrag = 13,
        EndDrag = 14
    }
}
