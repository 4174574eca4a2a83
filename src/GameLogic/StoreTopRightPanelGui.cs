/*
 * Wraps the store's top-right panel that holds the close button: Find locates the scene object by
 * name, SetListener binds the button click to the listener together with a close sound, and Show
 * plays the button's show animation after the panel's own.
 */
using UnityEngine;
using UnityEngine.Events;
using DataBaseLib;

namespace GameLogic
{
	public class StoreTopRightPanelGui : AnimGameObjectGui
	{
		private readonly IListener Listener;
		private readonly TooltipAnimButtonGui CloseButton;

		/// <summary>
		/// The constructor is private, so instances come only from Find.
		/// </summary>
		private StoreTopRightPanelGui(IStateMachineShowTooltipPanel stateMachine, GameObject gameObject)
			: base(gameObject)
		{
			this.CloseButton = new TooltipAnimButtonGui(LocalizedTextType.TooltipClose,  stateMachine, GetChild("CloseButton"));
		}

		public void OnUpdate(float elapse)
		{
			this.CloseButton.OnUpdate(elapse);
		}
		
		public static StoreTopRightPanelGui Find(IStateMachineShowTooltipPanel stateMachine)
		{
			GameObject gameObject = RenderHelper.Find("StoreTopRightPanelGui");
			return new StoreTopRightPanelGui(stateMachine, gameObject);
		}

		public void SetListener(IListener listener)
		{
			this.CloseButton.SetClickAction(new UnityAction(listener.OnCloseButtonClick), SoundType.ClickClose);
		}

		public override void Show()
		{
			base.Show();
			this.CloseButton.ShowAnimation();
		}
		
		public interface IListener
		{
			void OnCloseButtonClick();
		}
	}
}
