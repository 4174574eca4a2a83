/*
 * Wraps a result panel that shows a localized message and an OK button. The panel is either found
 * by name in the scene or instantiated from a resource and parented to a canvas, and it starts
 * hidden. Callers then wire the button with SetListener, fill the text with RefreshLocalization,
 * and forward OnUpdate each frame so the button gets its own per-frame update.
 */
using DataBaseLib;
using UnityEngine;
using UnityEngine.Events;

namespace GameLogic
{
	public class LoseResultPanelGui : WindowPanelGui
	{
		private readonly ILocalizer Localizer;
		private readonly ScalableButtonGui OkButton;
		private readonly TextGui Text;

		public LoseResultPanelGui(ILocalizer localizer, GameObject gameObject) : base(gameObject)
		{
			Localizer = localizer;
			OkButton = new ScalableButtonGui(GetChild("OkButton"));
			Text = new TextGui(GetChild("Text"));
			// Every panel starts inactive, whichever factory built it, so the caller decides when
			// to show it.
			SetActive(false);
		}

		public void RefreshLocalization()
		{
			Text.SetText(Localizer.GetLocalizedText(LocalizedTextType.NoMoreMove));
		}

		public static LoseResultPanelGui Find(ILocalizer localizer)
		{
			var gameObject = RenderHelper.Find("LoseResultPanelGui");
			return new LoseResultPanelGui(localizer, gameObject);
		}

		public static LoseResultPanelGui Create(ILocalizer localizer, GameObject canvas)
		{
			var gameObject = RenderHelper.CreateGameObject("Gui/LoseResultPanelGui");
			var window = new LoseResultPanelGui(localizer, gameObject);
			window.SetParent(canvas);
			return window;
		}

		public void SetListener(IListener listener)
		{
			// The click goes straight to the listener's method and plays the given sound, so a
			// later call replaces the earlier action.
			OkButton.SetClickAction(listener.OnLoseResultOkButtonClick, SoundType.ButtonClick5);
		}

		public override void OnUpdate(float elapse)
		{
			base.OnUpdate(elapse);
			OkButton.OnUpdate(elapse);
		}

		public interface IListener
		{
			void OnLoseResultOkButtonClick();
		}
	}
}
