/*
 * Carries one "show bonus in a shop slot" effect: the process records the slot index and bonus
 * type, and its renderer starts the display and retires itself after half a second.
 * StoreController chains it after a bonus removal when another upgrade is still available.
 */
using DataBaseLib;
using UnityEngine;

namespace GameLogic
{
    public class ShowBonusInShopFxProcess : FxProcess
    {
        public readonly Index1<StoreSlotSet> StoreSlotIndex;
        public readonly BonusType BonusType;

        /// <summary>
        /// Registers under GroupType.Shop.
        /// </summary>
        public ShowBonusInShopFxProcess(Index1<StoreSlotSet> storeSlotIndex, BonusType bonusType) : 
            base(GroupType.Shop)
        {
            StoreSlotIndex = storeSlotIndex;
            BonusType = bonusType;
        }
    }

    public class ShowBonusInShopFxProcessRender : StoreFxProcessRender
    {
        private readonly ShowBonusInShopFxProcess ShowBonusInShopFxProcess;

        /// <summary>
        /// Seconds elapsed since the process started, accumulated in OnUpdateProcess.
        /// </summary>
        private float Time;

        public ShowBonusInShopFxProcessRender(IStoreFxController fxController, ShowBonusInShopFxProcess stateFxProcess) : 
            base (fxController, stateFxProcess)
        {
            ShowBonusInShopFxProcess = stateFxProcess;
        }

        /// <summary>
        /// Asks the store effects controller to show the recorded bonus in the recorded slot.
        /// </summary>
        public override void OnStartProcess()
        {
            FxController.ShowBonusInShop(ShowBonusInShopFxProcess.StoreSlotIndex, ShowBonusInShopFxProcess.BonusType);
        }

        /// <summary>
        /// The process is marked for destruction on the first update after more than 0.5 s have
        /// passed in total. For example, updates of 0.3 s and 0.25 s reach 0.55 s and end it.
        /// </summary>
        public override void OnUpdateProcess(float elapse)
        {
            Time += elapse;
            if (Time > 0.5f)
                SetNeedDestroy();
        }

        public override void OnDestroyProcess()
        {
        }
    }
}
