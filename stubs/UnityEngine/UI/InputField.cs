// Stand-in for Unity's UnityEngine.UI.InputField: keeps its text; onEndEdit is fired by the host.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        public class SubmitEvent : UnityEvent<string>
        {
        }

        public string text { get; set; } = "";
        public int caretPosition { get; set; }
        public SubmitEvent onEndEdit { get; } = new SubmitEvent();
    }
}
