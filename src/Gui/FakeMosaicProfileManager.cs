/*
 * Implements the profile manager interface with fixed answers and no stored state. Every random
 * question is the first level and question pair, writes are ignored, a money reward always exists
 * and the balance is zero.
 */
namespace GameLogic
{
    public class FakeMosaicProfileManager : IMosaicProfileManager
    {
        public QuestionNumber GetRandomQuestion(Index1<LevelSet> currentLevelIndex)
        {
            return new QuestionNumber(SetInfoHelper.LevelSet.MinIndex, SetInfoHelper.QuestionSet.MinIndex);
        }

        public void SetQuestionShowed(QuestionNumber questionNumber)
        {
        }

        public void CompleteSublevel(
            LevelNumber levelNumber,
            int star)
        {
        }

        public bool ExistMoneyReward(LevelNumber levelNumber)
        {
            return true;
        }

        public int GetCurrentProfileMoney()
        {
            return 0;
        }
    }
}
