namespace DataBaseLib
{
    public enum BonusType
    {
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
        // Other names the game's code gives to no bonus, the life and the coin bonus (MosaicController, MosaicFxController, MosaicRightPanelGui, BonusFxObject).
        Empty = None,
        Nothing = None,
        Full = Life,
        MinusLine = Life,
        Chest = Money,
        Crate = Money,
    }
}
