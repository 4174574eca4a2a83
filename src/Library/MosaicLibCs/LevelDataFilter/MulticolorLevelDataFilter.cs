/*
 * Exposes a level's cell colours through ILevelDataFilter without changing them. The logic colour
 * and the visual colour both read the same CellColor entry, and traversal and range checks go to
 * that same grid.
 */
using System.Collections.Generic;
using Utils;

namespace GameLogic {
public class MulticolorLevelDataFilter : ILevelDataFilter {
    readonly LevelData LevelData;

    public MulticolorLevelDataFilter(LevelData levelData) {
        this.LevelData = levelData;
    }

    public Index1<LevelColorSlot> GetColorLogic(Index2<LevelGrid> coord) {
        return this.LevelData.CellColor[coord];
    }

    public Index1<LevelColorSlot> GetColorVisual(Index2<LevelGrid> coord) {
        return this.LevelData.CellColor[coord];
    }

    public IEnumerable<Index2<LevelGrid>> TraverseIndex() {
        return this.LevelData.CellColor.TraverseIndex();
    }

    public bool InRange(Index2<LevelGrid> coord) {
        return this.LevelData.CellColor.InRange(coord);
    }
}
}
