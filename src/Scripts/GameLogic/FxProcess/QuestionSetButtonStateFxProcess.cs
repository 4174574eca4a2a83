/*
 * Immutable request in the FinishGame group pairing an answer index with the AnswerGui state for
 * that answer's button.
 */
using Utils;

namespace GameLogic
{
    public class QuestionSetButtonStateFxProcess : FxProcess
    {
        public readonly Index1<AnswerSet> AnswerIndex;
        public readonly AnswerGui.StateType AnswerStateType;

        public QuestionSetButtonStateFxProcess(Index1<AnswerSet> answerIndex, AnswerGui.StateType answerStateType) : base(GroupType.FinishGame)
        {
            AnswerIndex = answerIndex;
            AnswerStateType = answerStateType;
        }
    }
}
