/*
 * Start parameters for the swap puzzle: grid size and level index, tagged as PuzzleType.Puzzle1,
 * plus Iteration, the number of random swaps Puzzle1Progress applies to the solved grid.
 */
using DataBaseLib;
using Utils;

namespace GameLogic
{
    public class Puzzle1StartSettings : StartSettings
    {
        public readonly int Iteration;
        public Puzzle1StartSettings(int iteration, int row, int column, Index1<LevelSet> levelIndex)
            : base(row, column, PuzzleType.Puzzle1, levelIndex)
        {
            this.Iteration = iteration;
        }
    }
}
