/*
 * Wraps one bonus button in the store's bottom panel. Both the plus button and the button itself
 * report the bound bonus type, together with the last level set, to the bottom panel's listener.
 * Three frame children show the level, and the plus-button visibility also controls whether the
 * button is available and interactable.
 */
using DataBaseLib;
using UnityEngine;

namespace GameLogic
{
    public class StoreBonusButtonGui : ScalableButtonGui
    {
        private readonly ButtonGui PlusButton;
        private readonly GameObjectGui Frame1;
        private readonly GameObjectGui Frame2;
        private readonly GameObjectGui Frame3;
        private readonly BonusType BonusType;
        private StoreBottomPanelGui.IListener Listener;
        /// <summary>
        /// Set only through SetBonusLevel; OnClick reports the current value.
        /// </summary>
        private BonusLevelType BonusLevelType;

        public StoreBonusButtonGui(BonusType bonusType, GameObject gameObject) : base(gameObject)
        {
            BonusType = bonusType;
            PlusButton = new ButtonGui(GetChild("PlusButton"));
            Frame1 = new GameObjectGui(GetChild("Frame1"));
            Frame2 = new GameObjectGui(GetChild("Frame2"));
            Frame3 = new GameObjectGui(GetChild("Frame3"));
        }

        /// <summary>
        /// Clicks are wired only here, so the button does nothing until a listener is set.
        /// </summary>
        public void SetListener(StoreBottomPanelGui.IListener listener)
        {
            Listener = listener;
            PlusButton.SetClickAction(OnClick, SoundType.ClickBack);
            SetClickAction(OnClick, SoundType.ClickBack);
        }

        private void OnClick()
        {
            Listener.OnBonusPlusButtonClick(BonusType, BonusLevelType);
        }

        /// <summary>
        /// Hiding the plus button also makes the whole button unavailable and non-interactable, so
        /// the two states stay in step.
        /// </summary>
        public void SetPlusButtonVisible(bool visible)
        {
            PlusButton.SetActive(visible);
            SetAvailable(visible);
            SetInteractable(visible);
        }

        /// <summary>
        /// At most one frame is active: Level1 to Level3 each show their own frame, and any other
        /// level hides all three.
        /// </summary>
        public void SetBonusLevel(BonusLevelType levelType)
        {
            BonusLevelType = levelType;
            Frame1.SetActive(levelType == BonusLevelType.Level1);
            Frame2.SetActive(levelType == BonusLevelType.Level2);
            Frame3.SetActive(levelType == BonusLevelType.Level3);
        }
    }
}
