/*
 * Drives one shop slot button that shows either an item or a bonus with its icon and price, fading
 * in and out through a MoveableBool whose value sets the canvas group alpha. RefreshCanBuy colors
 * the price and sets availability by comparing the profile's money with the stored price, and
 * SetEmpty clears both tables and deactivates the slot.
 */
using UnityEngine;
using Utils;
using DataBaseLib;

namespace GameLogic
{
	public class StoreSlotGui : TooltipAnimButtonGui
	{
		private readonly ImageGui ItemIcon;
		private readonly GameObjectGui MoneyFrame;
		private readonly TextGui MoneyCount;
		private readonly Color EnableColor;
		private readonly Color DisableColor;
		
		/// <summary>
		/// At most one of these is set: SetItem and SetBonus each null the other, and SetEmpty
		/// nulls both.
		/// </summary>
		public ItemTable ItemTable;
		public BonusTable BonusTable;
		private readonly MoveableBool Visible = new MoveableBool(false);

		private int Price;

		public StoreSlotGui(LocalizedTextType tooltipText, IStateMachineShowTooltipPanel stateMachine, Color enableColor, Color disableColor, GameObject gameObject)
			: base(tooltipText, stateMachine, gameObject)
		{
			this.EnableColor = enableColor;
			this.DisableColor = disableColor;

			this.ItemIcon = new ImageGui(GetChild("ItemIcon"));
			this.MoneyFrame = new GameObjectGui(GetChild("MoneyFrame"));
			this.MoneyCount = new TextGui(this.MoneyFrame.GetChild("MoneyCount"));
			this.Visible.SetSpeed(2);
		}

		public override void OnUpdate(float elapse)
		{
			base.OnUpdate(elapse);

			this.Visible.OnUpdate(elapse);
			SetCanvasGroupAlpha(this.Visible.ValueFloat);
			
			// The game object is switched on or off only when the fade value crosses zero, not on
			// every frame of the fade.
			if (this.Visible.IsZeroVersion.Changed)
				SetActive(this.Visible.NoZero());
		}

		public void SetItem(ItemTable itemTable, Sprite sprite)
		{
			this.ItemTable = itemTable;
			this.BonusTable = null;
			// Items always appear at once, while SetBonus lets the caller choose whether to skip
			// the fade.
			this.Visible.Set(true, true);

			SetPrice(itemTable.Price);
			this.ItemIcon.SetSprite(sprite);
			this.ItemIcon.SetSize(LinearSpaceHelper.GetSize(sprite));

			SetActive(true);
		}

		public void SetBonus(BonusTable bonusTable, int price, Sprite sprite, bool skipProcess)
		{
			this.BonusTable = bonusTable;
			this.ItemTable = null;
			this.Visible.Set(true, skipProcess);

			SetPrice(price);
			this.ItemIcon.SetSprite(sprite);
			this.ItemIcon.SetSize(LinearSpaceHelper.GetSize(sprite));

			SetActive(true);
		}

		private void SetPrice(int price)
		{
			this.Price = price;
			this.MoneyCount.SetText(price.ToString());
		}

		public void RefreshCanBuy(int money)
		{
			// Hidden slots keep their last color and availability.
			if (!this.Visible.ValueBool)
				return;
			
			// Equal money is enough: with 100 money a price of 100 can be bought, but with 99 it
			// cannot.
			bool canBuy = money >= this.Price;
			if (canBuy)
				this.MoneyCount.SetColor(this.EnableColor);
			else
				this.MoneyCount.SetColor(this.DisableColor);

			SetAvailable(canBuy);
		}

		public void SetEmpty()
		{
			ItemTable = null;
			BonusTable = null;
			SetActive(false);
		}

		public void Hide()
		{
			this.Visible.Set(false);
		}
	}
}
