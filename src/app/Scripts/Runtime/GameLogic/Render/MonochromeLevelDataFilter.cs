/*
 * Presents the level's cells to game logic as one single colour, while keeping the real colours
 * for display. Traversal and range checks are delegated to the level's colour grid.
 */
using System.Collections.Generic;
using Utils;

namespace GameLogic
{
	public class MonochromeLevelDataFilter : ILevelDataFilter
	{
		private readonly LevelData LevelData;

		public MonochromeLevelDataFilter(LevelData levelData)
		{
			this.LevelData = levelData;
		}

		public Index1<LevelColorSlot> GetColorLogic(Index2<LevelGrid> coord)
		{
			var color = LevelData.CellColor[coord];
			// An empty colour passes through unchanged, and every other colour collapses to the
			// minimum slot index. So logic matches any filled cell, while GetColorVisual still
			// returns the real colour.
			if(GameplayHelper.IsEmptyColor(color))
				return color;

			return SetInfoHelper.LevelColorSlot.MinIndex;
		}

		public Index1<LevelColorSlot> GetColorVisual(Index2<LevelGrid> coord)
		{
			return LevelData.CellColor[coord];
		}

		public IEnumerable<Index2<LevelGrid>> TraverseIndex()
		{
			return LevelData.CellColor.TraverseIndex();
		}

		public bool InRange(Index2<LevelGrid> coord)
		{
			return LevelData.CellColor.InRange(coord);
		}
	}
}
