// Stand-in for Unity's UnityEngine.UI.Selectable: interactable flag and selection.
namespace UnityEngine.UI
{
    public class Selectable : Component
    {
        public bool interactable { get; set; } = true;

        public void Select()
        {
        }
    }
}
