/*
 * Declares a set type built on SetInfo1 with fixed arguments 4 and 0.
 */
namespace GameLogic
{
    public class DirectionSet : SetInfo1<DirectionSet>
    {
        public DirectionSet() : base(4, 0)
        {
        }
    }
}
