/*
 * Data-free request in the FinishGame group that its render turns into HideQuestion.
 */
namespace GameLogic
{
    public class HideQuestionFxProcess : FxProcess
    {
        public HideQuestionFxProcess() :
            base(GroupType.FinishGame)
        { }
    }
}
