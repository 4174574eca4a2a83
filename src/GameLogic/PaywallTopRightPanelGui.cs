/*
 * Wraps the paywall's top-right panel, which holds a single close button with a tooltip. Find
 * locates the panel in the scene by name. SetListener binds the click with the UI_OK sound, and
 * OnUpdate advances the button.
 */
using UnityEngine;
using Utils;
using DataBaseLib;

namespace GameLogic
{
    public class PaywallTopRightPanelGui : AnimGameObjectGui
    {

        public interface IListener
        {
            void OnCloseButtonClick();
        }

        readonly IListener Listener;

        readonly TooltipAnimButtonGui CloseButton;

        private PaywallTopRightPanelGui(IStateMachineShowTooltipPanel stateMachine, GameObject gameObject)
            : base(gameObject)
        {
            // The tooltip reuses the level menu's close button text.
            CloseButton = new TooltipAnimButtonGui(LocalizedTextType.UI_LevelMenu_CloseButtonTooltip, stateMachine, GetChild("CloseButton"));
        }

        public static PaywallTopRightPanelGui Find(IStateMachineShowTooltipPanel stateMachine)
        {
            GameObject gameObject = RenderHelper.Find("PaywallTopRightPanelGui");
            return new PaywallTopRightPanelGui(stateMachine, gameObject);
        }

        public void SetListener(IListener listener)
        {
            CloseButton.SetClickAction(listener.OnCloseButtonClick, SoundType.UI_OK);
        }

        
        public void OnUpdate(float elapse)
        {
            CloseButton.OnUpdate(elapse);
        }

        /// <summary>
        /// Extends the base Show so the close button plays its own animation along with the panel.
        /// </summary>
        public override void Show()
        {
            base.Show();
            CloseButton.ShowAnimation();
        }
    }
}
