/*
 * Implements the paywall's button callbacks. On entry it shows the unlock-all-levels price and
 * plays the close button animation. Clicks return to the level menu, start a purchase, or restore
 * purchases. A successful purchase result, or any restore request, marks the profile as purchased
 * before going to the level menu. OnUpdate forwards the frame time to both panels.
 */
using UnityEngine;
using DataBaseLib;

namespace GameLogic
{
	public class PaywallCotroller : PaywallTopRightPanelGui.IListener, PaywallPanelGui.IListener
    {
        readonly IStateMachine StateMachine;
        readonly StateMachineData StateMachineData;
        readonly PaywallTopRightPanelGui PaywallTopRightPanelGui;
        readonly PaywallPanelGui PaywallPanelGui;

        public PaywallCotroller(IStateMachine stateMachine, StateMachineData stateMachineData, PaywallTopRightPanelGui paywallTopRightPanelGui, PaywallPanelGui paywallPanelGui)
        {
            StateMachine = stateMachine;
            StateMachineData = stateMachineData;
            PaywallTopRightPanelGui = paywallTopRightPanelGui;
            PaywallPanelGui = paywallPanelGui;
        }

        public void OnEnter(AnimationTriggerType closeButtonAnimation, AnimationTriggerType leftArrowButtonAnimation, AnimationTriggerType rightArrowButtonAnimation)
        {
            // The restore button is shown only when the platform check reports iOS.
            PaywallPanelGui.SetPrice(StateMachineData.PurchaseManager.GetPurchasePrice(PurchaseManager.UnlockAllLevelsProductId), PlatformHelper.IsIos());
            PaywallTopRightPanelGui.Play(closeButtonAnimation);
        }

        public void OnUpdate(float elapse)
        {
            PaywallTopRightPanelGui.OnUpdate(elapse);
            PaywallPanelGui.OnUpdate(elapse);
        }

        public void OnCloseButtonClick()
        {
            GoToLevelMenu();
        }

        void GoToLevelMenu()
        {
            GameplayHelper.SetLevelMenuState(StateMachine, StateMachineData.ProfileManager);
        }
        
        public void OnBuyButtonClick()
        {
            // The result arrives through OnPurchaseResult rather than as a return value.
            StateMachineData.PurchaseManager.BuyProductId(PurchaseManager.UnlockAllLevelsProductId, OnPurchaseResult);
        }

        void OnPurchaseResult(bool result)
        {
            // On a failed purchase the paywall stays open and nothing changes.
            if (result)
            {
                StateMachineData.ProfileManager.IosPurchase();
                GoToLevelMenu();
            }
        }

        public void OnRestoreButtonClick()
        {
            // Marks the profile and leaves right after requesting the restore, without waiting for
            // any outcome.
            StateMachineData.PurchaseManager.RestorePurchases();
            StateMachineData.ProfileManager.IosPurchase();
            GoToLevelMenu();
        }
    }
}
