/*
 * Shop-group effect process carrying the bonus type whose shop entry is to be removed.
 */
using DataBaseLib;

namespace GameLogic
{
	public class RemoveBonusFromShopFxProcess : FxProcess
	{
		public readonly BonusType BonusType;

		public RemoveBonusFromShopFxProcess(BonusType bonusType) : base(GroupType.Shop)
		{
			BonusType = bonusType;
		}
	}
}
