/*
 * Immutable request in the Fake group carrying a LevelProgress state to apply.
 */
namespace GameLogic
{
    public class MosaicSetStateFxProcess : FxProcess
    {
        public readonly LevelProgress.StateType State;

        public MosaicSetStateFxProcess(LevelProgress.StateType state) : base(GroupType.Fake)
        {
            State = state;
        }
    }
}
