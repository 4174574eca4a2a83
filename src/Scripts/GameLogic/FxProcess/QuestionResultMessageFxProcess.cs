/*
 * Immutable request in the FinishGame group carrying an ok flag for QuestionResultMessage.
 */
namespace GameLogic
{
    public class QuestionResultMessageFxProcess : FxProcess
    {
        public readonly bool Ok;

        public QuestionResultMessageFxProcess(bool ok) : base(GroupType.FinishGame)
        {
            Ok = ok;
        }
    }
}
