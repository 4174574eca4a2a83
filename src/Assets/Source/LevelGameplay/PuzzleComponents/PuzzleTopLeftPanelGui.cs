/*
 * Wraps the scene's top-left puzzle panel, found by object name, which holds one animated info
 * button with the LabelObjectHow tooltip. The owner must forward OnUpdate each frame and call
 * SetListener so a click reaches OnInfoButtonClick with the common button sound.
 */
using Utils;
using UnityEngine;
using UnityEngine.UI;
using DataBaseLib;
using UnityEngine.Events;

namespace GameLogic
{
    public class PuzzleTopLeftPanelGui : AnimGameObjectGui
    {
        public interface IListener
        {
            void OnInfoButtonClick();
        }

        private readonly IListener Listener;

        private readonly TooltipAnimButtonGui InfoButton;

        private PuzzleTopLeftPanelGui(IStateMachineShowTooltipPanel stateMachine, GameObject gameObject) : base(gameObject)
        {
            InfoButton = new TooltipAnimButtonGui(LocalizedTextType.LabelObjectHow, stateMachine, GetChild("InfoButton"));
        }

        public static PuzzleTopLeftPanelGui Find(IStateMachineShowTooltipPanel stateMachine)
        {
            var gameObject = RenderHelper.Find("PuzzleTopLeftPanelGui");
            return new PuzzleTopLeftPanelGui(stateMachine, gameObject);
        }

        public void OnUpdate(float elapse)
        {
            InfoButton.OnUpdate(elapse);
        }

        public override void Show()
        {
            base.Show();

            // The button's entrance animation starts only after the panel itself has been shown.
            InfoButton.ShowAnimation();
        }

        public void SetListener(IListener listener)
        {
            InfoButton.SetClickAction(listener.OnInfoButtonClick, SoundType.CommonButton);
        }
    }
}
