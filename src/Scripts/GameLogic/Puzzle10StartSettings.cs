/*
 * Start parameters for the sliding-column puzzle: grid rows and columns plus a level index, tagged
 * as PuzzleType.Puzzle10 in the base, with an extra Iteration count stored alongside.
 */
using DataBaseLib;
using Utils;

namespace GameLogic
{
    public class Puzzle10StartSettings : StartSettings
    {
        public readonly int Iteration;
        public Puzzle10StartSettings(int iteration, int row, int column, Index1<LevelSet> levelIndex)
            : base(row, column, PuzzleType.Puzzle10, levelIndex)
        {
            this.Iteration = iteration;
        }
    }
}
