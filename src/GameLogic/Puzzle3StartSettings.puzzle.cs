/*
 * Start settings for the arrows puzzle, which needs only grid size and level.
 */
using DataBaseLib;

namespace GameLogic
{
    public class Puzzle3StartSettings : StartSettings
    {
        public Puzzle3StartSettings(int row, int column, Index1<LevelSet> levelIndex) : base(row, column, PuzzleType.Arrows, levelIndex)
        {
        }
    }
}
