/*
 * Wraps the scene's top-right puzzle panel, found by object name, which holds one animated close
 * button with the SettingsLabelClose tooltip. The owner forwards OnUpdate each frame to animate
 * the button and calls SetListener so a click reaches OnCloseButtonClick with the common button
 * sound.
 */
using Utils;
using UnityEngine;
using UnityEngine.UI;
using DataBaseLib;
using UnityEngine.Events;

namespace GameLogic
{
    public class PuzzleTopRightPanelGui : AnimGameObjectGui
    {
        public interface IListener
        {
            void OnCloseButtonClick();
        }

        private readonly IListener Listener;

        private readonly TooltipAnimButtonGui CloseButton;

        private PuzzleTopRightPanelGui(IStateMachineShowTooltipPanel stateMachine, GameObject gameObject) : base(gameObject)
        {
            CloseButton = new TooltipAnimButtonGui(LocalizedTextType.SettingsLabelClose, stateMachine, GetChild("CloseButton"));
        }

        public static PuzzleTopRightPanelGui Find(IStateMachineShowTooltipPanel stateMachine)
        {
            var gameObject = RenderHelper.Find("PuzzleTopRightPanelGui");
            return new PuzzleTopRightPanelGui(stateMachine, gameObject);
        }

        public void OnUpdate(float elapse)
        {
            CloseButton.OnUpdate(elapse);
        }

        public override void Show()
        {
            base.Show();

            // Base Show runs first so the panel is visible before the close button's entrance
            // animation begins.
            CloseButton.ShowAnimation();
        }

        public void SetListener(IListener listener)
        {
            CloseButton.SetClickAction(listener.OnCloseButtonClick, SoundType.CommonButton);
        }
    }
}
