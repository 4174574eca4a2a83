/*
 * Declares QuestionSet as a SetInfo1 of itself, constructed with 3 and 1.
 */
namespace GameLogic
{
    public class QuestionSet : SetInfo1<QuestionSet>
    {
        public QuestionSet() : base(3, 1)
        {
        }
    }
}
