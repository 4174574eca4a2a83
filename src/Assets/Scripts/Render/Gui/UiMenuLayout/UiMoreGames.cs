/*
 * Fading panel that lists promoted games, with one button per MoreGameSetInfo entry. Each button
 * is found as a Grid child named "Button" plus its index. The buttons are filled from PromoService
 * the first time the panel is shown with the service ready. Link clicks and the hide button go to
 * the listener.
 */
using DataBaseLib;
using UnityEngine;
using Utils;

namespace GameLogic
{
	public class UiMoreGamesGui : GameObjectGui
	{
		public interface IListener
		{
			void OnMoreGamesButtonClick(string url);
			void OnMoreGamesHideClick();
		}

		private readonly ILocalizer Localizer;
		private readonly GameObjectGui Panel;
		private readonly GameObjectGui Grid;
		private readonly AnimButtonGui HideButton;
		private readonly MoveableBool Visible = new MoveableBool(false);
		private readonly Array1<MoreGameSetInfo, MoreGamesButtonGui> ButtonList;
		private bool Inited;

		public UiMoreGamesGui(ILocalizer localizer, GameObject gameObject)
			: base(gameObject)
		{
			Localizer = localizer;
			Panel = new GameObjectGui(GetChild("Panel"));
			Grid = new GameObjectGui(Panel.GetChild("Grid"));
			HideButton = new AnimButtonGui(Panel.GetChild("HideButton"));
			ButtonList = new Array1<MoreGameSetInfo, MoreGamesButtonGui>(SetInfoHelper.MoreGameSetInfo);

			foreach (var index in ButtonList.SetInfo)
				ButtonList[index] = new MoreGamesButtonGui(Grid.GetChild("Button" + index));

			Visible.SetSpeed(3);
			// Starts fully hidden without a fade.
			SetVisible(false, skip: true);
		}

		public void SetListener(IListener listener)
		{
			HideButton.SetClickAction(listener.OnMoreGamesHideClick, SoundType.Ok);

			foreach (var pair in ButtonList.TraverseWithIndex())
				pair.Object.SetListener(listener);
		}

		public static UiMoreGamesGui Find(ILocalizer localizer)
		{
			var gameObject = RenderHelper.Find("UiMoreGamesGui");
			return new UiMoreGamesGui(localizer, gameObject);
		}

		public void RefreshLocalization()
		{
		}

		public void SetVisible(bool visible, bool skip)
		{
			// Sets up the buttons on the first show; if the service was not ready then, Inited
			// stays false and the next show tries again.
			if (visible && Inited == false)
				Init();

			Visible.Set(visible, skip);
		}

		public void OnUpdate(float elapse)
		{
			HideButton.OnUpdate(elapse);
			Visible.OnUpdate(elapse);
			SetCanvasGroupAlpha(Visible.ValueFloat);
			// Deactivated once fully faded out, so a hidden panel takes no input.
			SetActive(Visible.NoZero());
			foreach (var button in ButtonList)
				button.OnUpdate(elapse);
		}

		public void Init()
		{
			if (PromoService.Instance != null && PromoService.Instance.IsReady)
			{
				var gameDefinitions = PromoService.Instance.GameDefinitions;
				foreach (var pair in Helper.TraverseWithIndex(ButtonList))
				{
					var index = pair.Index;
					// Buttons beyond the number of game definitions are hidden, so three
					// definitions for five buttons show only buttons 0 to 2.
					if (index < gameDefinitions.Length)
					{
						pair.Object.SetActive(true);
						var gameDefinition = gameDefinitions[index];
						pair.Object.SetupTexture(gameDefinition.LoadedTexture);
						pair.Object.Url = gameDefinition.Link;
					}
					else
						pair.Object.SetActive(false);
				}
				Inited = true;
			}
		}
	}
}
