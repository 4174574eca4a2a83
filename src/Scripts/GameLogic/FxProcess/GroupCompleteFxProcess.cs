/*
 * Immutable request in the CompleteGroup group holding a group's progress and a flag that chooses
 * between setting and removing completion.
 */
namespace GameLogic
{
    public class GroupCompleteFxProcess : FxProcess
    {
        public readonly GroupProgress GroupProgress;
        public readonly bool Completion;

        public GroupCompleteFxProcess(GroupProgress groupProgress, bool completion)
            : base(GroupType.CompleteGroup)
        {
            GroupProgress = groupProgress;
            Completion = completion;
        }
    }
}
