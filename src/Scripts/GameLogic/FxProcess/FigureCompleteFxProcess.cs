/*
 * Immutable request in the CompleteGroup group carrying a figure's progress and a completion flag.
 * FigureCompleteFxProcessRender reads only the progress.
 */
using Utils;

namespace GameLogic
{
    public class FigureCompleteFxProcess : FxProcess
    {
        public readonly FigureProgress FigureProgress;
        public readonly bool Completion;

        public FigureCompleteFxProcess(FigureProgress figureProgress, bool completion)
            : base(GroupType.CompleteGroup)
        {
            FigureProgress = figureProgress;
            Completion = completion;
        }
    }
}
