/*
 * Generic renderer that hands its process back to the puzzle effects controller when it starts. It
 * then stays alive for a fixed half second, counted from the summed frame times, before marking
 * itself for destruction.
 */
using UnityEngine;
using Utils;

namespace GameLogic
{
    public class PuzzleFxProcessRender<TPuzzleGridManager> : FxProcessRender
        where TPuzzleGridManager : IPuzzleGridManager
    {
        const float Duration = 0.5f;
        readonly PuzzleFxController<TPuzzleGridManager> PuzzleFxController;
        float Time = 0;

        public PuzzleFxProcessRender(
            PuzzleFxController<TPuzzleGridManager> puzzleFxController, FxProcess stateFxProcess)
            : base(stateFxProcess)
        {
            PuzzleFxController = puzzleFxController;
        }

        public override void OnStartProcess()
        {
            PuzzleFxController.Execute(StateFxProcess);    
        }

        public override void OnUpdateProcess(float elapse)
        {
            Time += elapse;
            // The comparison is strict. For example, with 0.2-second frames, the totals are 0.2,
            // 0.4 and 0.6, so destruction is requested on the third frame.
            if (Time > Duration)
            {
                SetNeedDestroy();
            }
        }

        /// <summary>
        /// Nothing to release.
        /// </summary>
        public override void OnDestroyProcess()
        {
        }
    }
}
