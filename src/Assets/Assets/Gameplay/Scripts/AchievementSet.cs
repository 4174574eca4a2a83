/*
 * Declares a set type built on SetInfo1 with fixed arguments 7 and 0.
 */
namespace GameLogic
{
    public class AchievementSet : SetInfo1<AchievementSet>
    {
        public AchievementSet() : base(7, 0)
        {
        }
    }
}
