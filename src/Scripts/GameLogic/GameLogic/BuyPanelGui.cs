/*
 * Drives the shop's buy confirmation panel. Find builds the panel around the scene object named
 * BuyPanelGui, and SetListener wires the close and buy buttons. Show records the bonus type,
 * writes the cost and fills two icons with the current level and the next one. OnUpdate advances a
 * MoveableBool fade, so the canvas-group alpha follows its value and the object is deactivated
 * once it reaches zero.
 */
using DataBaseLib;
using UnityEngine.Events;
using Utils;

namespace GameLogic
{
	public class BuyPanelGui : GameObjectGui
	{
		public interface IListener
		{
			void OnBuyPanelCloseButtonClick();
			void OnBuyPanelBuyButtonClick(BonusType bonusType);
		}

		readonly ScalableButtonGui CloseButton;
		readonly Utils.MoveableBool Visible = new Utils.MoveableBool(false);
		readonly BuyPanelBonusIconGui BonusIcon1;
		readonly BuyPanelBonusIconGui BonusIcon2;

		readonly GameObjectGui Panel;
		readonly TextGui MoneyCount;
		readonly ScalableButtonGui BuyButton;

		BuyPanelGui.IListener Listener;
		/// <summary>
		/// Remembered by Show so that a later buy click reports the bonus that was offered.
		/// </summary>
		BonusType BonusType;

		BuyPanelGui(UnityEngine.GameObject gameObject)
			: base(gameObject)
		{
			CloseButton = new ScalableButtonGui(GetChild("CloseButton"));
			Panel = new GameObjectGui(GetChild("Panel"));
			MoneyCount = new TextGui(Panel.GetChild("MoneyCount"));
			BuyButton = new ScalableButtonGui(Panel.GetChild("BuyButton"));
			BonusIcon1 = new BuyPanelBonusIconGui(GetChild("BonusIcon1"));
			BonusIcon2 = new BuyPanelBonusIconGui(GetChild("BonusIcon2"));

			Visible.SetSpeed(3);
		}

		public void SetListener(BuyPanelGui.IListener listener)
		{
			Listener = listener;
			CloseButton.SetClickAction(listener.OnBuyPanelCloseButtonClick, SoundType.ButtonClick);
			BuyButton.SetClickAction(OnBuyClick, SoundType.ButtonClick);
		}

		void OnBuyClick()
		{
			Listener.OnBuyPanelBuyButtonClick(BonusType);
		}
		#region StaticFind()
		public static BuyPanelGui Find()
		{
			var gameObject = RenderHelper.Find("BuyPanelGui");
			return new BuyPanelGui(gameObject);
		}
		#endregion StaticFind()

		public void Show(BonusType bonusType, BonusLevelType bonusLevelType, int cost)
		{
			BonusType = bonusType;
			Visible.Set(true);
			MoneyCount.SetText(cost.ToString());
			BonusIcon1.SetBonus(bonusType, bonusLevelType);
			// The second icon previews the next level by casting the level to int, adding one and
			// casting back.
			BonusIcon2.SetBonus(bonusType, (BonusLevelType)((int)bonusLevelType + 1));

		}

		public void Hide()
		{
			Visible.Set(false);
		}

		public void OnUpdate(float elapse)
		{
			Visible.OnUpdate(elapse);
			CloseButton.OnUpdate(elapse);
			BuyButton.OnUpdate(elapse);

			SetCanvasGroupAlpha(Visible.ValueFloat);
			// The panel stays active while the fade is still above zero, so Hide lets it fade out
			// before the object is turned off.
			SetActive(Visible.NoZero());
		}

		
	}
}
