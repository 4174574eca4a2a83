/*
 * Bundles a level's number, name and editable data so they travel together into the mosaic and
 * editor states; all three fields are public and mutable.
 */
using DataBaseLib;

namespace GameLogic
{
    public class LevelPair
    {
        public LevelNumber LevelNumber;
        public string LevelName;
        public LevelData LevelData;

        public LevelPair(LevelNumber levelNumber, string levelName, LevelData levelData)
        {
            LevelNumber = levelNumber;
            LevelName = levelName;
            LevelData = levelData;
        }
    }
}
