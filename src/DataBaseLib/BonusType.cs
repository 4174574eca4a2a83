/*
 * Kinds of bonus, matched by name against the Type attribute of bonus rows.
 */
namespace DataBaseLib
{
    public enum BonusType
    {
        /// <summary>
        /// None through UpgradeHintFree are numbered 0 to 24 in order, so inserting a member shifts
        /// the values after it. Because the aliases share values, ToString on such a value may give
        /// either name.
        /// </summary>
        None,
        AllColor,
        Area,
        Arrow,
        Blast,
        Column,
        Compass,
        DotVisibility1,
        Eye,
        Fill,
        FillDiagonal,
        FourTail,
        Hint1,
        HotSpot,
        Life,
        LifeSaver1,
        Line,
        ManualCheck1,
        Money,
        Radius,
        Soloution1,
        UpgradeAreaEnable,
        UpgradeBlastEnable,
        UpgradeFillEnable,
        UpgradeHintFree,
        // other names the game's code gives to None, Life and Money
        Empty = None,
        Nothing = None,
        Full = Life,
        MinusLine = Life,
        Chest = Money,
        Crate = Money,
    }
}
