/*
 * Groups the store's four bonus buttons, each bound to one upgrade BonusType and found by child
 * name. The panel forwards per-frame updates and a single shared listener to all of them, so any
 * plus click reaches the same IListener with that button's type and level.
 */
using DataBaseLib;
using UnityEngine;
using UnityEngine.Events;

namespace GameLogic
{
    public class StoreBottomPanelGui : GameObjectGui
    {
        public interface IListener
        {
            /// <summary>
            /// Receives the bonus type and the level last set on the clicked button.
            /// </summary>
            void OnBonusPlusButtonClick(BonusType bonusType, BonusLevelType bonusLevelType);
        }

        private readonly IListener Listener;

        public readonly StoreBonusButtonGui EyeButton;
        public readonly StoreBonusButtonGui AreaButton;
        public readonly StoreBonusButtonGui FillButton;
        public readonly StoreBonusButtonGui BlastButton;

        /// <summary>
        /// Each child name is paired with a fixed type: Eye with UpgradeHintFree, Area with
        /// UpgradeAreaEnable, Fill with UpgradeFillEnable and Blast with UpgradeBlastEnable.
        /// </summary>
        private StoreBottomPanelGui(GameObject gameObject) : base(gameObject)
        {
            EyeButton = new StoreBonusButtonGui(BonusType.UpgradeHintFree, GetChild("EyeButton"));
            AreaButton = new StoreBonusButtonGui(BonusType.UpgradeAreaEnable, GetChild("AreaButton"));
            FillButton = new StoreBonusButtonGui(BonusType.UpgradeFillEnable, GetChild("FillButton"));
            BlastButton = new StoreBonusButtonGui(BonusType.UpgradeBlastEnable, GetChild("BlastButton"));
        }

        public void OnUpdate(float elapse)
        {
            EyeButton.OnUpdate(elapse);
            AreaButton.OnUpdate(elapse);
            FillButton.OnUpdate(elapse);
            BlastButton.OnUpdate(elapse);
        }

        /// <summary>
        /// Depends on a scene object named "StoreBottomPanelGui"; the buttons are resolved as its
        /// children.
        /// </summary>
        public static StoreBottomPanelGui Find()
        {
            GameObject gameObject = RenderHelper.Find("StoreBottomPanelGui");
            return new StoreBottomPanelGui(gameObject);
        }

        /// <summary>
        /// All four buttons get the same listener; the type reported on a click tells them apart.
        /// </summary>
        public void SetListener(IListener listener)
        {
            EyeButton.SetListener(listener);
            AreaButton.SetListener(listener);
            FillButton.SetListener(listener);
            BlastButton.SetListener(listener);
        }
    }
}
