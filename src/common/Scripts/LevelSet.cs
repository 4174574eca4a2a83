/*
 * Index set for levels; its first argument, 20, equals GameplayHelper.LevelCount.
 */
using DataBaseLib;

namespace GameLogic
{
    public class LevelSet : SetInfo1<LevelSet>
    {
        public LevelSet() : base(20, 1)
        {}
    }
}
