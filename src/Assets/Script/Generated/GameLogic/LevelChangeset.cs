/*
 * Describes one edit to level progress: opening or closing a cell, or setting or clearing a color
 * dot on it. The factory methods fix the mode and the flag, and Apply writes that flag into the
 * matching map of the given LevelProgress.
 */
namespace GameLogic
{
public struct LevelChangeset
{
public readonly ClickMode ClickMode;
public readonly Index2<LevelGrid> CellCoord;
public readonly Index1<LevelColorSlot> ColorIndex;
public readonly bool Set ;

private LevelChangeset(ClickMode clickMode, Index2<LevelGrid> cellCoord, Index1<LevelColorSlot> colorIndex, bool set)
{
    ClickMode = clickMode;
    CellCoord = cellCoord;
    ColorIndex = colorIndex;
    Set = set;
}

/// <summary>
/// Color edits carry slot 0, and Apply does not read the slot in SetColor mode.
/// </summary>
public static LevelChangeset SetColor(Index2<LevelGrid> cellCoord)
{
    return new LevelChangeset(
        ClickMode.SetColor,
        cellCoord,
        new Index1<LevelColorSlot>(0), true);
}

public static LevelChangeset SetDot(Index2<LevelGrid> cellCoord, Index1<LevelColorSlot> colorIndex)
{
    return new LevelChangeset(
        ClickMode.SetDot,
        cellCoord,
        colorIndex, true);
}

/// <summary>
/// Removal reuses the SetColor mode, and only Set being false tells it apart from SetColor.
/// </summary>
public static LevelChangeset RemoveColor(Index2<LevelGrid> cellCoord)
{
    return new LevelChangeset(
        ClickMode.SetColor,
        cellCoord,
        new Index1<LevelColorSlot>(0), false);
}

public static LevelChangeset RemoveDot(Index2<LevelGrid> cellCoord, Index1<LevelColorSlot> colorIndex)
{
    return new LevelChangeset(ClickMode.SetDot,
        cellCoord,
        colorIndex, false);
}

public void Apply(LevelProgress levelProgress)
{
    // SetDot is the only other mode the factories produce, so every non-color edit goes to the dot
    // branch.
    if (ClickMode == ClickMode.SetColor)
    {
        levelProgress.CellOpened.Set(CellCoord, Set);
    }
    else
    {
        // Dots are tracked separately for each color slot, so the flag goes into that slot's own
        // dot map.
        levelProgress.ColorProgressList[ColorIndex].CellDot.Set(CellCoord, Set);
    }
}
}
}
