/*
 * Coordinates the store scene. On construction it refreshes the store effects, queues animations
 * for achievements unlocked since the last visit, and shows a first-visit greeting once. It
 * implements the listeners of the store panels. Opening a shop section fills the shop panel and
 * hides the top-right panel, and closing reverses this. A purchase first updates the profile, then
 * runs a chain of effect processes that animate the change. OnUpdate fans the frame time out to
 * every store component.
 */
using DataBaseLib;

namespace GameLogic
{
    public class StoreController : StoreTopRightPanelGui.IListener,
        ShopPanelGui.IListener, StoreBottomLeftPanelGui.IListener, StoreBottomRightPanelGui.IListener, AchievementGameObject.IListener
    {
        private readonly AchievementButtonController AchievementButtonController;
        private readonly StoreFxController StoreFxController;
        private readonly StoreSceneHierarchy StoreSceneHierarchy;
        private readonly StoreBottomLeftPanelGui StoreBottomLeftPanelGui;
        private readonly StoreBottomRightPanelGui StoreBottomRightPanelGui;
        private readonly StoreTopRightPanelGui StoreTopRightPanelGui;
        private readonly ShopPanelGui ShopPanelGui;
        private readonly StateMachineData StateMachineData;
        private readonly IStateMachine StateMachine;

        public StoreController(StoreSceneHierarchy storeSceneHierarchy,
            AchievementButtonController achievementButtonController, StoreFxController storeFxController, 
            StoreBottomLeftPanelGui storeBottomLeftPanelGui, StoreBottomRightPanelGui storeBottomRightPanelGui, StoreTopRightPanelGui storeTopRightPanelGui,
            ShopPanelGui shopPanelGui, StateMachineData stateMachineData, IStateMachine stateMachine)
        {
            StoreSceneHierarchy = storeSceneHierarchy;
            AchievementButtonController = achievementButtonController;
            StoreFxController = storeFxController;
            StoreBottomLeftPanelGui = storeBottomLeftPanelGui;
            StoreBottomRightPanelGui = storeBottomRightPanelGui;
            StoreTopRightPanelGui = storeTopRightPanelGui;
            ShopPanelGui = shopPanelGui;
            StateMachine = stateMachine;
            StateMachineData = stateMachineData;
            // Refresh runs before Sync, so the achievement animations Sync queues start from the
            // refreshed state.
            StoreFxController.Refresh(true);
            Sync();
            // The flag is saved right after the message is shown, so the greeting appears only on
            // the first store visit.
            if (!stateMachineData.ProfileManager.CurrentProfile.StoreTextShowed)
            {
                stateMachine.ShowMessagePanel(stateMachineData.GetLocalizedText(LocalizedTextType.StoreHello),
                    MessagePanelGui.PanelSize.Small);
                stateMachineData.ProfileManager.SetStoreTextShowed();
            }
        }

        /// <summary>
        /// Plays the given animation on the top-right panel and shows both bottom panels, which
        /// also starts their button animations.
        /// </summary>
        public void OnEnter(AnimationTriggerType closeButtonAnimation,
            AnimationTriggerType leftArrowButtonAnimation, AnimationTriggerType rightArrowButtonAnimation)
        {
            StoreTopRightPanelGui.Play(closeButtonAnimation);
            StoreBottomLeftPanelGui.Show();
            StoreBottomRightPanelGui.Show();
        }

        /// <summary>
        /// Finds achievements the logic has recorded but the store has not yet shown. It chains one
        /// show process per achievement with StartAfter, so they play one after another in
        /// AchievementSet order; for new achievements A and C, C starts after A. Each achievement
        /// is marked as synced as soon as it is queued, before its animation plays.
        /// </summary>
        private void Sync()
        {
            var moveResult = new MoveResult();
            FxProcess last = null;
            foreach (var ai in SetInfoHelper.AchievementSet)
            {
                if (StateMachineData.ProfileManager.AchievementExistLogic(ai) &&
                    !StateMachineData.ProfileManager.AchievementExistStore(ai))
                {
                    var showProcess = new StoreShowAchievementFxProcess(ai);
                    moveResult.Add(showProcess);
                    if (last != null)
                        showProcess.StartAfter(last);
                    last = showProcess;
                    StateMachineData.ProfileManager.SyncAchievementStore(ai);
                }
            }
            // The processes are executed as one batch, and an empty batch is passed when nothing
            // is new.
            StoreFxController.Execute(moveResult);
        }

        public void OnCloseButtonClick()
        {
            GameplayHelper.SetMainMenuState(StateMachine);
        }

        /// <summary>
        /// Forwards the frame time to every store component, including the shop panel while it is
        /// hidden.
        /// </summary>
        public void OnUpdate(float elapse)
        {
            AchievementButtonController.OnUpdate(elapse);
            StoreSceneHierarchy.OnUpdate(elapse);
            StoreFxController.OnUpdate(elapse);
            StoreBottomLeftPanelGui.OnUpdate(elapse);
            StoreBottomRightPanelGui.OnUpdate(elapse);
            StoreTopRightPanelGui.OnUpdate(elapse);
            ShopPanelGui.OnUpdate(elapse);
        }

        /// <summary>
        /// Opening either shop section hides the top-right panel, and OnShopCloseButtonClick shows
        /// it again.
        /// </summary>
        public void OnBonusButtonClick()
        {
            ShopPanelGui.ShowBonus();
            StoreTopRightPanelGui.Hide();
        }

        public void OnItemButtonClick()
        {
            ShopPanelGui.ShowItem();
            StoreTopRightPanelGui.Hide();
        }

        public void OnShopCloseButtonClick()
        {
            ShopPanelGui.Hide();
            StoreTopRightPanelGui.Show();
        }

        /// <summary>
        /// The profile is upgraded first, so NeedUpgradeBonus checks the next level. If another
        /// upgrade exists, a show process refills the same slot after the removal finishes;
        /// otherwise the slot is only removed.
        /// </summary>
        public void OnShopBuyBonusClick(Index1<StoreSlotSet> storeSlotIndex, BonusType bonusType)
        {
            StateMachineData.ProfileManager.UpgradeBonus(bonusType);
            var moveResult = new MoveResult();
            var removeBonusProcess = moveResult.Add(new RemoveBonusFromShopFxProcess(bonusType));
            if (StateMachineData.ProfileManager.NeedUpgradeBonus(bonusType))
            {
                var showBonusProcess = moveResult.Add(new ShowBonusInShopFxProcess(storeSlotIndex, bonusType));
                showBonusProcess.StartAfter(removeBonusProcess);
            }
            StoreFxController.Execute(moveResult);
        }

        /// <summary>
        /// The profile records the purchase before any effect runs. The effects then play strictly
        /// in order: remove the item from the shop, hide the shop panel, then show the item in the
        /// store.
        /// </summary>
        public void OnShopBuyItemClick(Index1<ItemSet> itemIndex)
        {
            StateMachineData.ProfileManager.BuyItem(itemIndex);
            var moveResult = new MoveResult();
            var removeItemProcess = moveResult.Add(new RemoveItemFromShopFxProcess(itemIndex));
            var hideShopGuiProcess = moveResult.Add(new HideShopPanelFxProcess());
            var storeShowItemProcess = moveResult.Add(new StoreShowItemFxProcess(itemIndex));
            hideShopGuiProcess.StartAfter(removeItemProcess);
            storeShowItemProcess.StartAfter(hideShopGuiProcess);
            StoreFxController.Execute(moveResult);
        }

        /// <summary>
        /// Achievement hints are enabled only while the shop panel is hidden.
        /// </summary>
        public bool IsEnableAchievementHint()
        {
            return ShopPanelGui.Hided();
        }
    }
}
