/*
 * Declares a set type built on SetInfo1 with fixed arguments 5 and 1.
 */
namespace GameLogic
{
    public class DotSet : SetInfo1<DotSet>
    {
        public DotSet() : base(5, 1)
        {
        }
    }
}
