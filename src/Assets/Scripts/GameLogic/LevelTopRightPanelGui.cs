/*
 * Wraps an animated top-right panel that holds a tooltip close button. The panel is either found
 * in the scene or made from the Gui/LevelTopRightPanelGui prefab under a canvas. Show fires the
 * panel's show trigger and then the button's own show animation. SetListener binds the button
 * straight to the listener's OnCloseButtonClick, and OnUpdate drives only that button.
 */
using UnityEngine;
using GameLogic.Render;
using UnityEngine.UI;
using UnityEngine.Events;

namespace GameLogic
{
    public class LevelTopRightPanelGui : AnimGameObjectGui
    {
        public interface IListener
        {
            void OnCloseButtonClick();
        }

        private readonly IListener Listener;
        private readonly TooltipAnimButtonGui CloseButton;

        private LevelTopRightPanelGui(IStateMachineShowTooltipPanel stateMachine, GameObject gameObject)
            : base(gameObject)
        {
            CloseButton = new TooltipAnimButtonGui(DataBaseLib.LocalizedTextType.CloseButton, stateMachine, GetChild("CloseButton"));
        }

        public static LevelTopRightPanelGui Find(IStateMachineShowTooltipPanel stateMachine)
        {
            GameObject gameObject = RenderHelper.Find("LevelTopRightPanelGui");
            return new LevelTopRightPanelGui(stateMachine, gameObject);
        }

        public static LevelTopRightPanelGui Create(IStateMachineShowTooltipPanel stateMachine, GameObject canvas)
        {
            GameObject gameObject = RenderHelper.CreateGameObject("Gui/LevelTopRightPanelGui");
            LevelTopRightPanelGui gui = new LevelTopRightPanelGui(stateMachine, gameObject);
            gui.SetParent(canvas);
            return gui;
        }

        public void OnUpdate(float elapse)
        {
            CloseButton.OnUpdate(elapse);
        }
        
        public override void Show()
        {
            base.Show();
            CloseButton.ShowAnimation();
        }

        public void SetListener(IListener listener)
        {
            // The click action calls OnCloseButtonClick on the listener passed in, with the
            // button-click sound.
            CloseButton.SetClickAction(listener.OnCloseButtonClick, DataBaseLib.SoundType.ButtonClick);
        }
    }
}
