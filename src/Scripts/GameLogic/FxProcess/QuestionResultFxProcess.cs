/*
 * Immutable request in the FinishGame group carrying an ok flag.
 */
namespace GameLogic
{
    public class QuestionResultFxProcess : FxProcess
    {
        public readonly bool Ok;
        
        public QuestionResultFxProcess(bool ok) : base(GroupType.FinishGame)
        {
            Ok = ok;
        }
    }
}
