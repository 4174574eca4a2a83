/*
 * Data-free process whose group the caller chooses; IsStakable returns false for every other
 * process.
 */
namespace GameLogic
{
    public class EmptyFxProcess : FxProcess
    {
        public EmptyFxProcess(GroupType groupType) : base(groupType) { }

        public override bool IsStakable(FxProcess other)
        {
            return false;
        }
    }
}
