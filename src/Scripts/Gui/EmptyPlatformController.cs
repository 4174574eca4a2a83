/*
 * A platform controller with no platform behind it. It is always idle, so each queued request is
 * dequeued and dropped, no achievement reports as unlocked, and no default language is given.
 */
namespace GameLogic
{
    public class EmptyPlatformController : PlatformController
    {
        public override bool IsIdle()
        {
            return true;
        }

        protected override void Execute(PlatformController.Request request)
        {
        }

        public override void SetAchievementState(Index1<AchievementSet> achievementIndex)
        {
        }

        public override bool GetAchievementState(Index1<AchievementSet> achievementIndex)
        {
            return false;
        }

        public override string GetDefaultLanguageId()
        {
            return null;
        }
    }
}
