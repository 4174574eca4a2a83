/*
 * Adds Iteration, the number of shuffle swaps, to the grid size and level, and fixes the type to
 * PuzzleType.SwapOneClick.
 */
using System;
using DataBaseLib;

namespace GameLogic
{
    public class Puzzle8StartSettings : StartSettings
    {
        public readonly Int32 Iteration;

        public Puzzle8StartSettings(Int32 iteration, Int32 row, Int32 column, Index1<LevelSet> levelIndex) : 
            base(row, column, PuzzleType.SwapOneClick, levelIndex)
        {
            Iteration = iteration;
        }
    }
}
