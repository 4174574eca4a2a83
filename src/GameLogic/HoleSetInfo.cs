/*
 * Defines a set info sized by hole count, passing zero as the base's second argument.
 */
namespace GameLogic
{
    public class HoleSetInfo : SetInfo1<HoleSetInfo>
    {
        public HoleSetInfo(int holeCount)
            : base(holeCount, 0)
        {
        }
    }
}
