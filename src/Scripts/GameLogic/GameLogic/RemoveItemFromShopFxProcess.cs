/*
 * Shop-group effect process carrying the index of the item to remove from the shop.
 */
using DataBaseLib;

namespace GameLogic
{
	public class RemoveItemFromShopFxProcess : FxProcess
	{
		public readonly Index1<ItemSet> ItemIndex;

		public RemoveItemFromShopFxProcess(Index1<ItemSet> itemIndex) : base(GroupType.Shop)
		{
			ItemIndex = itemIndex;
		}
	}
}
