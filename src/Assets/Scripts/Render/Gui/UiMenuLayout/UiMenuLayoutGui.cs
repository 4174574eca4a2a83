/*
 * Menu overlay holding a More Games button, which fades in and out with a MoveableBool. The
 * overlay is deactivated whenever it is fully faded out.
 */
using DataBaseLib;
using UnityEngine;
using Utils;

namespace GameLogic
{
	public class UiMenuLayoutGui : GameObjectGui
	{
		public interface IListener
		{
			void OnMoreGamesClick();
		}

		private readonly ILocalizer Localizer;

		private readonly MoveableBool Visible = new MoveableBool(true);
		private readonly AnimButtonGui MoreGamesButton;

		public UiMenuLayoutGui(ILocalizer localizer, GameObject gameObject)
			: base(gameObject)
		{
			Localizer = localizer;
			MoreGamesButton = new AnimButtonGui(GetChild("MoreGamesButton"));

			Visible.SetSpeed(3, 3);
		}

		public void SetListener(IListener listener)
		{
			MoreGamesButton.SetClickAction(listener.OnMoreGamesClick, SoundType.Ok);
		}

		public static UiMenuLayoutGui Find(ILocalizer localizer)
		{
			var gameObject = RenderHelper.Find("UiMenuLayoutGui");
			return new UiMenuLayoutGui(localizer, gameObject);
		}

		public void RefreshLocalization()
		{
			MoreGamesButton.SetText(Localizer.GetLocalizedText(LocalizedTextType.MoreGames));
		}

		public void OnUpdate(float elapse)
		{
			MoreGamesButton.OnUpdate(elapse);
			Visible.OnUpdate(elapse);
			SetCanvasGroupAlpha(Visible.ValueFloat);
			SetActive(Visible.NoZero());
		}

		public void SetVisible(bool visible, bool skip)
		{
			// Shows only once PromoService is ready; any other request hides it.
			if (visible && PromoService.Instance.IsReady)
				Visible.Set(true, skip);
			else
				Visible.Set(false, skip);
		}
	}
}
