/*
 * Wraps the paywall panel found in the scene by name. The constructor resolves the caption, five
 * text lines, the price panel and two tooltip buttons from fixed child names, and fills every
 * static label from the localizer. SetPrice fills the price and toggles the restore button.
 * SetListener routes buy and restore clicks to a listener, and OnUpdate advances both buttons each
 * frame.
 */
using UnityEngine;
using DataBaseLib;

namespace GameLogic
{
    public class PaywallPanelGui : GameObjectGui
    {
        public interface IListener
        {
            void OnBuyButtonClick();
            void OnRestoreButtonClick();
        }

        readonly IListener Listener;

        readonly GameObjectGui CaptionFrame;
        readonly TextGui Caption;

        readonly GameObjectGui TextPanel;
        readonly TextGui Text1;
        readonly TextGui Text2;
        readonly TextGui Text3;
        readonly TextGui Text4;
        readonly TextGui Text5;

        readonly GameObjectGui PricePanel;
        readonly TextGui PriceText;

        readonly TooltipAnimButtonGui RestoreButton;
        readonly TooltipAnimButtonGui BuyButton;

        /// <summary>
        /// The constructor is private, so instances are built through Find. Every lookup depends on
        /// the exact child names in the panel's hierarchy.
        /// </summary>
        private PaywallPanelGui(IStateMachineShowTooltipPanel stateMachine, ILocalizer localizer, GameObject gameObject)
            :base(gameObject)
        {
            CaptionFrame = new GameObjectGui(GetChild("CaptionFrame"));
            Caption = new TextGui(CaptionFrame.GetChild("Caption"));
            // These labels are set only here, so the class itself never refreshes them later.
            Caption.SetText(localizer.GetLocalizedText(LocalizedTextType.UI_Paywall));

            TextPanel = new GameObjectGui(GetChild("TextPanel"));
            Text1 = new TextGui(TextPanel.GetChild("Text1"));
            Text1.SetText(localizer.GetLocalizedText(LocalizedTextType.UI_Paywall_Text1));
            Text2 = new TextGui(TextPanel.GetChild("Text2"));
            Text2.SetText(localizer.GetLocalizedText(LocalizedTextType.UI_Paywall_Text2));
            Text3 = new TextGui(TextPanel.GetChild("Text3"));
            Text3.SetText(localizer.GetLocalizedText(LocalizedTextType.UI_Paywall_Text3));
            Text4 = new TextGui(TextPanel.GetChild("Text4"));
            Text4.SetText(localizer.GetLocalizedText(LocalizedTextType.UI_Paywall_Text4));
            Text5 = new TextGui(TextPanel.GetChild("Text5"));
            Text5.SetText(localizer.GetLocalizedText(LocalizedTextType.UI_Paywall_Text5));

            PricePanel = new GameObjectGui(GetChild("PricePanel"));
            PriceText = new TextGui(PricePanel.GetChild("PriceText"));
            // Each button receives the state machine, which it uses to show its localized tooltip.
            RestoreButton = new TooltipAnimButtonGui(LocalizedTextType.UI_Paywall_RestoreButtonTooltip, stateMachine, GetChild("RestoreButton"));
            RestoreButton.SetText(localizer.GetLocalizedText(LocalizedTextType.UI_Paywall_RestoreButton));
            // The buy button sits under the price panel rather than directly under this panel,
            // unlike the restore button.
            BuyButton = new TooltipAnimButtonGui(LocalizedTextType.UI_Paywall_BuyButtonTooltip, stateMachine, PricePanel.GetChild("BuyButton"));
            BuyButton.SetText(localizer.GetLocalizedText(LocalizedTextType.UI_Paywall_BuyButton));
        }

        public static PaywallPanelGui Find(IStateMachineShowTooltipPanel stateMachine, ILocalizer localizer)
        {
            // Locates the existing panel object by its scene name.
            GameObject gameObject = RenderHelper.Find("PaywallPanelGui");
            return new PaywallPanelGui(stateMachine, localizer, gameObject);
        }

        public void SetPrice(string price, bool restoreButtonVisible)
        {
            PriceText.SetText(price);
            // Passing false hides the restore button entirely.
            RestoreButton.SetActive(restoreButtonVisible);
        }

        public void SetListener(IListener listener)
        {
            // Both buttons play the UI_OK sound. The listener's methods are bound here as
            // delegates, so clicks reach the listener only after this call.
            BuyButton.SetClickAction(listener.OnBuyButtonClick, SoundType.UI_OK);
            RestoreButton.SetClickAction(listener.OnRestoreButtonClick, SoundType.UI_OK);
        }

        public void OnUpdate(float elapse)
        {
            // Forwards the frame time so each button's own update runs.
            RestoreButton.OnUpdate(elapse);
            BuyButton.OnUpdate(elapse);
        }
    }
}
