/*
 * A two-button dialogue made from the Gui/DialoguePanelPref prefab under a canvas. Its caption is
 * set with SetText and its two callbacks with SetListener. Either button first hides the panel and
 * then runs its callback, so a callback that reopens the dialogue is not undone by the hide.
 * OnUpdate has to be forwarded each frame so that both tooltip buttons update.
 */
using DataBaseLib;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace GameLogic
{
    public class DialoguePanelGui : WindowPanelGui
    {
        private readonly GameObjectGui MainPanel;
        private readonly TooltipAnimButtonGui OkButton;
        private readonly TooltipAnimButtonGui CancelButton;
        private readonly TextGui Caption;
        private Action OnOk;
        private Action OnCancel;

        private DialoguePanelGui(IStateMachineShowTooltipPanel stateMachine, GameObject gameObject) : base(gameObject)
        {
            MainPanel = new GameObjectGui(GetChild("MainPanel"));
            OkButton = new TooltipAnimButtonGui(LocalizedTextType.OkButton, stateMachine, MainPanel.GetChild("OkButton"));
            CancelButton = new TooltipAnimButtonGui(LocalizedTextType.CancelButton, stateMachine, MainPanel.GetChild("CancelButton"));
            Caption = new TextGui(MainPanel.GetChild("Caption"));
            OkButton.SetClickAction(OnOkClick, SoundType.ButtonClick);
            CancelButton.SetClickAction(OnCancelClick, SoundType.ButtonClick);
            // The panel is visible as soon as it is built, and a pass with zero elapsed time gives
            // the base panel and both buttons their first update before any frame time has passed.
            SetVisible(true);
            OnUpdate(0);
        }

        public void SetText(string text)
        {
            Caption.SetText(text);
        }

        public void SetListener(Action onOk, Action onCancel)
        {
            OnOk = onOk;
            OnCancel = onCancel;
        }

        private void OnOkClick()
        {
            SetVisible(false);
            OnOk();
        }

        private void OnCancelClick()
        {
            SetVisible(false);
            // The cancel callback is optional; with none set, the click still hides the panel.
            if(OnCancel != null)
            {
                OnCancel();
            }
        }

        public static DialoguePanelGui Create(IStateMachineShowTooltipPanel stateMachine, GameObject canvas)
        {
            GameObject gameObject = RenderHelper.CreateGameObject("Gui/DialoguePanelPref");
            DialoguePanelGui instance = new DialoguePanelGui(stateMachine, gameObject);
            instance.SetParent(canvas);
            return instance;
        }

        public override void OnUpdate(float elpase)
        {
            base.OnUpdate(elpase);
            OkButton.OnUpdate(elpase);
            CancelButton.OnUpdate(elpase);
        }
    }
}
