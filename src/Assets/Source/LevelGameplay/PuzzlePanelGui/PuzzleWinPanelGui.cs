/*
 * Wraps the window shown after a puzzle is won, with a continue button, a money reward panel and a
 * fixed description text. It is found by object name and starts inactive. Show makes it visible
 * and runs the reward count, and OnUpdate must be forwarded each frame to animate the window, the
 * money and the button. SetListener routes the continue click to OnPuzzleWinOkButtonClick.
 */
using Utils;
using UnityEngine;
using UnityEngine.UI;
using DataBaseLib;
using NetLoggerLib;
using MiniJSON;
using UnityEngine.Events;

namespace GameLogic
{
    public class PuzzleWinPanelGui : WindowPanelGui
    {
        public interface IListener
        {
            void OnPuzzleWinOkButtonClick();
        }

        private readonly IListener Listener;
        private readonly TooltipAnimButtonGui OkButton;
        private readonly MoneyPanelGui MoneyPanelGui;
        private readonly TextGui Description;

        private PuzzleWinPanelGui(ILocalizer localizer, IStateMachineShowTooltipPanel stateMachine, GameObject gameObject) : base(gameObject)
        {
            OkButton = new TooltipAnimButtonGui(LocalizedTextType.ButtonContinue, stateMachine, GetChild("OkButton"));
            MoneyPanelGui = new MoneyPanelGui(localizer, GetChild("MoneyPanelGui"));
            Description = new TextGui(GetChild("Description"));
            // The description is localized only once, here in the constructor.
            Description.SetText(localizer.GetLocalizedText(LocalizedTextType.YouGotMoney));
            SetActive(false);
        }

        public void Show(int moneyStart, int moneyEnd, bool showMoney)
        {
            SetVisible(true);

            // The reward runs from moneyStart to moneyEnd even when showMoney is false; that flag
            // only decides whether the money panel is active.
            MoneyPanelGui.ShowReward(moneyStart, moneyEnd);
            MoneyPanelGui.SetActive(showMoney);
        }

        public static PuzzleWinPanelGui Find(ILocalizer localizer, IStateMachineShowTooltipPanel stateMachine)
        {
            var gameObject = RenderHelper.Find("PuzzleWinPanelGui");
            return new PuzzleWinPanelGui(localizer, stateMachine, gameObject);
        }

        public override void OnUpdate(float elapse)
        {
            base.OnUpdate(elapse);

            MoneyPanelGui.OnUpdate(elapse);
            OkButton.OnUpdate(elapse);
        }

        public void SetListener(IListener listener)
        {
            OkButton.SetClickAction(listener.OnPuzzleWinOkButtonClick, SoundType.CommonButton);
        }
    }
}
