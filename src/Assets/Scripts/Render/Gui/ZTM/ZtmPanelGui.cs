/*
 * Fading panel whose alpha follows a MoveableBool; it is deactivated while fully hidden. It calls
 * the OnShow hook for subclasses each time the fade reaches fully visible.
 */
using UnityEngine;
using Utils;

namespace GameLogic
{
	public class ZtmlPanelGui : GameObjectGui
	{
		protected readonly MoveableBool VisibleValue = new MoveableBool();

		protected ZtmlPanelGui(GameObject gameObject)
			: base(gameObject)
		{
			VisibleValue.SetSpeed(3);
			// Starts inactive until the first SetVisible(true) fades it in.
			SetActive(false);
		}

		public static ZtmlPanelGui Find()
		{
			var gameObject = RenderHelper.Find("ZtmPanelGui");
			return new ZtmlPanelGui(gameObject);
		}

		public static ZtmlPanelGui Create(GameObject canvas)
		{
			var gameObject = RenderHelper.CreateGameObject("Gui/ZtmPanelGui");
			var ztmlPanelGui = new ZtmlPanelGui(gameObject);
			ztmlPanelGui.SetParent(canvas);
			return ztmlPanelGui;
		}

		public void OnUpdate(float elapse)
		{
			VisibleValue.OnUpdate(elapse);
			SetCanvasGroupAlpha(VisibleValue.ValueFloat);
			SetActive(VisibleValue.NoZero());

			// BecomeTrue fires only on the frame the fade reaches full, so OnShow runs once per
			// showing.
			if (VisibleValue.IsOneVersion.BecomeTrue())
				OnShow();
		}

		public void SetVisible(bool visible, bool skip = false)
		{
			VisibleValue.Set(visible, skip);
		}

		protected virtual void OnShow()
		{
		}
	}
}
