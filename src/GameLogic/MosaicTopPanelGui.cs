/*
 * Shows a top banner with localized text. Show sets the text and starts the fade in, Hide starts
 * the fade out, and OnUpdate must run every frame to move the fade, switch the object on or off,
 * and slide the banner vertically.
 */
using UnityEngine;
using DataBaseLib;

namespace GameLogic
{
	public class MosaicTopPanelGui : GameObjectGui
	{
		private readonly TextGui Text;
		private readonly ILocalizer Localizer;
		private readonly Utils.MoveableBool Visible = new Utils.MoveableBool (false);

		public MosaicTopPanelGui (ILocalizer localizer, GameObject gameObject) : base (gameObject)
		{
			Localizer = localizer;
			Text = new TextGui (GetChild ("Text"));
			Visible.SetSpeed (2);
			// Starts hidden to match the initial false fade value.
			SetActive (false);
		}

		public static MosaicTopPanelGui Find (ILocalizer localizer)
		{
			var gameObject = RenderHelper.Find ("MosaicTopPanelGui");
			return new MosaicTopPanelGui (localizer, gameObject);
		}

		public static MosaicTopPanelGui Create (ILocalizer localizer, GameObject canvas)
		{
			var gameObject = RenderHelper.CreateGameObject ("Gui/MosaicTopPanelGui");
			var panel = new MosaicTopPanelGui (localizer, gameObject);
			panel.SetParent (canvas);
			return panel;
		}

		public void OnUpdate (float elapse)
		{
			Visible.OnUpdate (elapse);
			// The object is turned off at a fade value of zero. Otherwise the alpha equals the
			// fade, and y is interpolated from the fade between 1147 and 677, so the panel slides
			// as it fades.
			SetActive (Visible.NoZero ());
			SetCanvasGroupAlpha (Visible.ValueFloat);
			if (Visible.NoZero ()) {
				SetVirtualPosition (0f, Utils.Helper.Interpolate (Visible.ValueFloat, 1147f, 677f));
			}
		}

		public void Hide ()
		{
			Visible.Set (false);
		}

		public void Show (LocalizedTextType localizedTextType)
		{
			Visible.Set (true);
			// The text is refreshed on every call, even while the panel is already shown.
			Text.SetText (Localizer.GetLocalizedText (localizedTextType));
		}
	}
}
