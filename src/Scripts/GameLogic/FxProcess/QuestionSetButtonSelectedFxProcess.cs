/*
 * Immutable request in the FinishGame group naming one answer by its index in the answer set.
 */
using Utils;

namespace GameLogic
{
    public class QuestionSetButtonSelectedFxProcess : FxProcess
    {
        public readonly Index1<AnswerSet> AnswerIndex;

        public QuestionSetButtonSelectedFxProcess(Index1<AnswerSet> answerIndex) : base(GroupType.FinishGame)
        {
            AnswerIndex = answerIndex;
        }
    }
}
