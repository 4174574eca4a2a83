/*
 * Start settings for the memory puzzle: the number of distinct images and how many equal tiles
 * form a group, added to grid size and level.
 */
using DataBaseLib;

namespace GameLogic
{
    public class Puzzle2StartSettings : StartSettings
    {
        public readonly int ImageCount;
        public readonly int MatchCount;
        public Puzzle2StartSettings(int imageCount, int matchCount, int row, int column, Index1<LevelSet> levelIndex) : base(row, column, PuzzleType.Memograd, levelIndex)
        {
            ImageCount = imageCount;
            MatchCount = matchCount;            
        }
    }
}
