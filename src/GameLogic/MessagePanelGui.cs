/*
 * Shows a popup message window with a caption and a single OK button, built from a prefab and
 * attached to a given canvas. Create is the only way to build one. The constructor wires the
 * children, sizes the main panel and makes the window visible. Clicking OK hides the window and
 * then runs the optional close action.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using DataBaseLib;
using RenderLib;
using Assert = UnityEngine.Assertions.Assert;

namespace GameLogic
{
	public class MessagePanelGui : WindowPanelGui
	{
		public enum PanelSize
		{
			Small	= 0,
			Big 	= 1
		}
		
		/// <summary>
		/// Instantiates the "Gui/MessagePanelGui" prefab, wraps it and parents it to the canvas, so
		/// the caller gets a visible panel in one call.
		/// </summary>
		public static MessagePanelGui Create(PanelSize panelSize, GameObject canvas)
		{
			GameObject gameObject = RenderHelper.CreateGameObject("Gui/MessagePanelGui");
			MessagePanelGui result = new MessagePanelGui(panelSize, gameObject);
			result.SetParent(canvas);
			return result;
		}

		private MessagePanelGui(PanelSize panelSize, GameObject gameObject) :
		base(gameObject)
		{
			this.MainPanel = new GameObjectGui(this.GetChild("MainPanel"));
			this.OkButton = new AnimButtonGui(this.MainPanel.GetChild("OkButton"));
			this.Caption = new TextGui(this.MainPanel.GetChild("Caption"));
			
			this.OkButton.SetClickAction(this.OnOkClick, SoundType.buttonClick);
			
			// Small resizes the main panel to 1100 by 750 and Big to 1700 by 1100, in virtual
			// screen units; any other value keeps the prefab's own size.
			switch(panelSize)
			{
				case PanelSize.Small: this.MainPanel.SetSize(new XVectorDelta2<VirtualScreenSpace>(1100, 750 )); break;
				case PanelSize.Big	: this.MainPanel.SetSize(new XVectorDelta2<VirtualScreenSpace>(1700, 1100)); break;
			}
			
			this.SetVisible(true);
			// A zero-elapse update applies the initial state at once, before the first real frame
			// tick.
			this.OnUpdate(0);
		}
		
		private readonly GameObjectGui MainPanel;
		private readonly AnimButtonGui OkButton;
		private readonly TextGui Caption;
		
		public void SetText(string text)
		{
			Caption.SetText(text);
		}
		
		private void OnOkClick()
		{
			// The window is hidden before the close action runs, so a close action that opens
			// another panel does not compete with this one.
			SetVisible(false);
			
			// With no close action set, OK only hides the window.
			if(this.OnClose != null)
			{
				this.OnClose();
			}
		}

		public override void OnUpdate(float elpase)
		{
			base.OnUpdate(elpase);
			OkButton.OnUpdate(elpase);
		}
		
		private System.Action OnClose;
		public void SetOnCloseAction(System.Action onClose)
		{
			this.OnClose = onClose;
		}
	}
}
