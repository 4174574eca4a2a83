/*
 * Declares a set type built on SetInfo1 with fixed arguments 3 and 1.
 */
namespace GameLogic
{
    public class AnswerSet : SetInfo1<AnswerSet>
    {
        public AnswerSet() : base(3, 1)
        {
        }
    }
}
