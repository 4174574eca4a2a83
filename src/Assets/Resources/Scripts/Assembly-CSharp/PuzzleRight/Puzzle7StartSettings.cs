/*
 * Carries the grid size and level index for this puzzle and fixes its type to PuzzleType.Double.
 */
using System;
using DataBaseLib;

namespace GameLogic
{
    public class Puzzle7StartSettings : StartSettings
    {
        public Puzzle7StartSettings(Int32 row, Int32 column, Index1<LevelSet> levelIndex) : 
            base(row, column, PuzzleType.Double, levelIndex)
        {
        }
    }
}
