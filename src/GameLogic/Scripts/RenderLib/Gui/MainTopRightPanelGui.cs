/*
 * Shows the top-right overlay with a tooltip close button, wrapping the scene object
 * "MainTopRightPanelGui". SetListener sends the button click to the given listener. Show plays the
 * button's appear animation after the base show, and OnUpdate must run each frame to animate the
 * button.
 */
using UnityEngine;
using UnityEngine.UI;
using Utils;
using DataBaseLib;
using RenderLib;

namespace GameLogic
{
	public class MainTopRightPanelGui : AnimGameObjectGui
	{
		private MainTopRightPanelGui(IStateMachineShowTooltipPanel stateMachine, GameObject gameObject) :
			base(gameObject)
		{
			this.CloseButton = new TooltipAnimButtonGui(LocalizedTextType.buttonCloseResults, stateMachine, this.GetChild("CloseButton"));
		}
		public static MainTopRightPanelGui Find(IStateMachineShowTooltipPanel stateMachine)
		{
			GameObject gameObject = RenderHelper.Find("MainTopRightPanelGui");
			return new MainTopRightPanelGui(stateMachine, gameObject);
		}
		
		public void SetListener(IListener listener)
		{
			// Only the listener's method is captured; the listener object is not stored on the
			// panel.
			this.CloseButton.SetClickAction(listener.OnCloseButtonClick, SoundType.buttonClick);
		}

		public void OnUpdate(float elapse)
		{
			this.CloseButton.OnUpdate(elapse);
		}

		public override void Show()
		{
			base.Show();
			this.CloseButton.ShowAnimation();
		}

		private readonly IListener Listener;

		private readonly TooltipAnimButtonGui CloseButton;

		public interface IListener
		{
			void OnCloseButtonClick();
		}
	}
}
