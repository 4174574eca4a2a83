/*
 * Help window that shows a puzzle's description and an OK button with a localized tooltip. Show
 * sets the text before making the window visible. OnUpdate also drives the button, so it must be
 * called every frame. SetListener binds the button click, with a click sound, directly to the
 * listener's handler.
 */
using DataBaseLib;
using UnityEngine;
using UnityEngine.Events;

namespace GameLogic
{
    public class PuzzleHelpPanelGui : WindowPanelGui
    {
        public interface IListener
        {
            void OnPuzzleHelpOkButtonClick();
        }

        readonly IListener Listener;
        readonly TooltipAnimButtonGui OkButton;
        readonly TextGui Description;

        /// <summary>
        /// Private; instances come from Find. The window starts inactive.
        /// </summary>
        PuzzleHelpPanelGui(IStateMachineShowTooltipPanel stateMachine, GameObject gameObject)
            : base(gameObject)
        {
            OkButton = new TooltipAnimButtonGui(LocalizedTextType.PuzzleHelpOk, stateMachine, GetChild("OkButton"));
            Description = new TextGui(GetChild("Description"));
            SetActive(false);
        }

        public void Show(string text)
        {
            Description.SetText(text);

            SetVisible(true);
        }

        public void Hide()
        {
            SetVisible(false);
        }

        public static PuzzleHelpPanelGui Find(IStateMachineShowTooltipPanel stateMachine)
        {
            var gameObject = RenderHelper.Find("PuzzleHelpPanelGui");
            return new PuzzleHelpPanelGui(stateMachine, gameObject);
        }

        public override void OnUpdate(float elapse)
        {
            // The base update runs before the button's update.
            base.OnUpdate(elapse);

            OkButton.OnUpdate(elapse);
        }

        public void SetListener(IListener listener)
        {
            OkButton.SetClickAction(listener.OnPuzzleHelpOkButtonClick, SoundType.Click4);
        }
    }
}
