/*
 * Wraps the top-left panel that holds the paywall button. Show plays the button's animation on top
 * of the panel's own show, and SetListener routes the button's click to the listener's paywall
 * handler. OnUpdate must run each frame for the button to update.
 */
using DataBaseLib;
using UnityEngine;

namespace GameLogic
{
    public class LevelTopLeftPanelGui : AnimGameObjectGui
    {
        private readonly IListener Listener;
        private readonly TooltipAnimButtonGui PaywallButton;

        private LevelTopLeftPanelGui(IStateMachineShowTooltipPanel stateMachine, GameObject gameObject)
            : base(gameObject)
        {
            PaywallButton = new TooltipAnimButtonGui(LocalizedTextType.TooltipGetAccess, stateMachine, GetChild("PaywallButton"));
        }

        public static LevelTopLeftPanelGui Find(IStateMachineShowTooltipPanel stateMachine)
        {
            var gameObject = RenderHelper.Find("LevelTopLeftPanelGui");
            return new LevelTopLeftPanelGui(stateMachine, gameObject);
        }

        public void OnUpdate(float elapse)
        {
            PaywallButton.OnUpdate(elapse);
        }

        public override void Show()
        {
            base.Show();
            PaywallButton.ShowAnimation();
        }

        public void SetListener(IListener listener)
        {
            PaywallButton.SetClickAction(listener.OnPaywallButtonClick, SoundType.ButtonClick);
        }

        public interface IListener
        {
            void OnPaywallButtonClick();
        }
    }
}
