/*
 * Turns store Fx processes into their renders and performs the visible store changes those renders
 * ask for. GetFxProcessRender chooses the render class by the process's runtime type and passes
 * itself in, so the render later calls back into ShowItem, ShowAchievement and the other
 * IStoreFxController methods; Execute is not supported, so store processes run only through
 * renders. Refresh brings item and achievement visibility and tooltip text in line with the
 * profile, and RefreshAttention sets the two bottom-panel attention markers from the profile's
 * upgrade and purchase state.
 */
using System;
using DataBaseLib;
using UnityEngine;
using Utils;

namespace GameLogic
{
	/// <summary>
	/// Every panel and the scene hierarchy come from the constructor; StoreState creates them and
	/// hands the same instances to StoreController.
	/// </summary>
	public class StoreFxController : FxController, IStoreFxController
	{
		private readonly StateMachineData StateMachineData;
		private readonly AchievementButtonController AchievementButtonController;
		private readonly StoreBottomLeftPanelGui StoreBottomLeftPanelGui;
		private readonly StoreBottomRightPanelGui StoreBottomRightPanelGui;
		private readonly StoreSceneHierarchy StoreSceneHierarchy;
		private readonly ShopPanelGui ShopPanelGui;
		private readonly StoreTopRightPanelGui StoreTopRightPanelGui;

		public StoreFxController(
			StateMachineData stateMachineData,
			AchievementButtonController achievementButtonController,
			StoreBottomLeftPanelGui storeBottomLeftPanelGui,
			StoreBottomRightPanelGui storeBottomRightPanelGui,
			StoreSceneHierarchy storeSceneHierarchy,
			ShopPanelGui shopPanelGui,
			StoreTopRightPanelGui storeTopRightPanelGui)
		{
			this.StateMachineData = stateMachineData;
			this.AchievementButtonController = achievementButtonController;
			this.StoreBottomLeftPanelGui = storeBottomLeftPanelGui;
			this.StoreBottomRightPanelGui = storeBottomRightPanelGui;
			this.StoreSceneHierarchy = storeSceneHierarchy;
			this.ShopPanelGui = shopPanelGui;
			this.StoreTopRightPanelGui = storeTopRightPanelGui;
		}

		public override FxProcessRender GetFxProcessRender(FxProcess fxProcess)
		{
			// The checks run in order and the first matching type wins, since is also matches
			// subclasses.
			if (fxProcess is StoreShowAchievementFxProcess)
				return new StoreShowAchievementFxProcessRender(this, fxProcess as StoreShowAchievementFxProcess);
			
			if (fxProcess is ShowBonusInShopFxProcess)
				return new ShowBonusInShopFxProcessRender(this, fxProcess as ShowBonusInShopFxProcess);

			if (fxProcess is RemoveBonusFromShopFxProcess)
				return new RemoveBonusFromShopFxProcessRender(this, fxProcess as RemoveBonusFromShopFxProcess);

			if (fxProcess is RemoveItemFromShopFxProcess)
				return new RemoveItemFromShopFxProcessRender(this, fxProcess as RemoveItemFromShopFxProcess);

			if (fxProcess is HideShopPanelFxProcess)
				return new HideShopPanelFxProcessRender(this, fxProcess as HideShopPanelFxProcess);

			if (fxProcess is StoreShowItemFxProcess)
				return new StoreShowItemFxProcessRender(this, fxProcess as StoreShowItemFxProcess);

			// Any process type not listed above ends here, so each new store process type needs
			// its own branch.
			throw new Exception();
		}

		public override void Execute(FxProcess fxProcess)
		{
			throw new NotSupportedException();
		}

		public void RemoveItemFromShop(Index1<ItemSet> itemIndex)
		{
			this.ShopPanelGui.RemoveItem(itemIndex);
			// Removing an item can change whether anything is left to buy, so the attention
			// markers are refreshed right away with skipProcess false.
			RefreshAttention(false);
		}

		public void RemoveBonusFromShop(BonusType bonusType)
		{
			this.ShopPanelGui.RemoveBonus(bonusType);
			RefreshAttention(false);
		}

		public void ShowBonusInShop(Index1<StoreSlotSet> storeSlotIndex, BonusType bonusType)
		{
			this.ShopPanelGui.ShowBonus(storeSlotIndex, bonusType);
		}

		public void HideShopPanel()
		{
			this.ShopPanelGui.Hide();
			// The close button panel is shown again once the shop panel is hidden.
			this.StoreTopRightPanelGui.Show();
		}

		public void ShowItem(Index1<ItemSet> itemIndex)
		{
			ItemRender itemRender = this.StoreSceneHierarchy.ItemRenderList[itemIndex];
			itemRender.SetVisible(true, false);
			
			Vector3 position = itemRender.GetPosition();
			// The star burst is placed at the item's position offset by -1 on z.
			position.z -= 1;
			F3DHelper.CreateStarScatter(
				0,
				null,
				position
			);
			SoundManager.Instance.Play(SoundType.Reward);
		}

		public void ShowAchievement(Index1<AchievementSet> achievementIndex)
		{
			// Looks the render up by index in the hierarchy's dictionary, which has an entry for
			// every achievement index.
			ItemRender itemRender = this.StoreSceneHierarchy.AchievementRenderList[achievementIndex];
			itemRender.SetVisible(true, false);

			Vector3 position = itemRender.GetPosition();
			position.z -= 1;
			F3DHelper.CreateStarScatter(
				0,
				null,
				position
			);
			SoundManager.Instance.Play(SoundType.Reward);
		}

		public void Refresh(bool skipProcess)
		{
			// Items are shown only once bought, with skipProcess passed through to each render.
			foreach (Index1<ItemSet> itemIndex in SetInfoHelper.ItemSet)
			{
				bool isBuyed = this.StateMachineData.ProfileManager.ItemBuyed(itemIndex);
				this.StoreSceneHierarchy.ItemRenderList[itemIndex].SetVisible(isBuyed, skipProcess);
			}

			foreach (Index1<AchievementSet> achievementIndex in SetInfoHelper.AchievementSet)
			{
				// Visibility follows the store flag while the tooltip text follows the separate
				// logic flag, so an achievement can be earned in logic and still be hidden in the
				// store.
				bool achievementExistStore = this.StateMachineData.ProfileManager.AchievementExistStore(achievementIndex);
				bool achievementExistLogic = this.StateMachineData.ProfileManager.AchievementExistLogic(achievementIndex);

				this.StoreSceneHierarchy.AchievementRenderList[achievementIndex].SetVisible(achievementExistStore, skipProcess);
				this.AchievementButtonController.RefreshAchievementTooltipText(
					achievementIndex, 
					achievementExistLogic
				);
			}

			// Attention markers are refreshed last, with the same skipProcess as the renders.
			RefreshAttention(skipProcess);
		}

		public void RefreshAttention(bool skipProcess)
		{
			this.StoreBottomLeftPanelGui.SetAttention(this.StateMachineData.ProfileManager.ExistBonusToUpgrade(), skipProcess);
			this.StoreBottomRightPanelGui.SetAttention(this.StateMachineData.ProfileManager.ExistItemToBuy(), skipProcess);
		}
	}

}
