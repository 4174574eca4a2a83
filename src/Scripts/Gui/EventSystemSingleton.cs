/*
 * Remembers the button under the pointer; ending hover clears it, whichever button is passed.
 */
using UnityEngine;

namespace GameLogic
{
    public class EventSystemSingleton
    {
        public ButtonGui OverButtonGui { get; private set; }

        public void OnButtonStartOver(ButtonGui buttonGui)
        {
            this.OverButtonGui = buttonGui;
        }

        public void OnButtonEndOver(ButtonGui buttonGui)
        {
            this.OverButtonGui = null;
        }
    }
}
