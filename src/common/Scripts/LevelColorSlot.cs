/*
 * Index set of the six level color slots, where EmptyColor returns -1 as the marker for no color.
 */
namespace GameLogic
{
    public class LevelColorSlot : SetInfo1<LevelColorSlot>
    {
        public LevelColorSlot() : base(6, 0)
        {}

        public static Index1<LevelColorSlot> EmptyColor()
        {
            return new Index1<LevelColorSlot>(-1);
        }
    }
}
