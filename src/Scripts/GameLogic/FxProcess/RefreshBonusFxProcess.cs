/*
 * Immutable request to refresh one bonus type to a given state, in a group the caller chooses. A
 * flag says whether to play a pick sound, and IsStakable is false for every other process.
 */
using DataBaseLib;

namespace GameLogic
{
    public class RefreshBonusFxProcess : FxProcess
    {
        public readonly BonusType BonusType;
        public readonly BonusState BonusState;
        public readonly bool PickSound;

        public RefreshBonusFxProcess(BonusType bonusType, BonusState bonusState, bool pickSound, GroupType group) 
            : base(group)
        {
            BonusType = bonusType;
            BonusState = bonusState;
            PickSound = pickSound;
        }

        public override bool IsStakable(FxProcess other)
        {
            return false;
        }
    }
}
