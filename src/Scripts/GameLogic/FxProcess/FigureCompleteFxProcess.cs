using Utils;

namespace GameLogic
{
    public class FigureCompleteFxProcess : FxProcess
    {
        public readonly FigureProgress FigureProgress;
        public readonly bool Completion;

        public FigureCompleteFxProcess(FigureProgress аigureProgress, bool completion)
            : base(GroupType.CompleteGroup)
        {
            FigureProgress = аigureProgress;
            Completion = completion;
        }
    }
}
