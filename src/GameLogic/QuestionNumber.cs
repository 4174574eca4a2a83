/*
 * Pairs a level index with a question index to identify one question; both fields are set once, in
 * the constructor.
 */
using Utils;

namespace GameLogic
{
    #region Info

    public class QuestionNumber
    {
        public readonly Index1<LevelSet> LevelIndex;
        public readonly Index1<QuestionSet> QuestionIndex;

        public QuestionNumber(Index1<LevelSet> levelIndex, Index1<QuestionSet> questionIndex)
        {
            LevelIndex = levelIndex;
            QuestionIndex = questionIndex;
        }
    }

    #endregion

}
