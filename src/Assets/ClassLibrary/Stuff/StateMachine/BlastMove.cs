/*
 * Builds the pair of level changesets for moving one item from an old cell to a new cell: a dot of
 * the selected color slot when dot is true, otherwise the cell's color.
 */
namespace GameLogic
{
	public struct BlastMove
	{
		public readonly LevelChangeset RemoveLevelChangeset;
		public readonly LevelChangeset SetLevelChangeset;

		public BlastMove(Index2<LevelGrid> oldCellCoord, Index2<LevelGrid> newCellCoord, Index1<LevelColorSlot> selectedColorIndex, bool dot)
		{
			if (dot)
			{
				RemoveLevelChangeset = LevelChangeset.RemoveDot(oldCellCoord, selectedColorIndex);
				SetLevelChangeset = LevelChangeset.SetDot(newCellCoord, selectedColorIndex);
			}
			else
			{
				RemoveLevelChangeset = LevelChangeset.RemoveColor(oldCellCoord);
				SetLevelChangeset = LevelChangeset.SetColor(newCellCoord);
			}
		}
	}
}
