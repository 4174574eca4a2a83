/*
 * Defines two one-shot effect renders for the Puzzle2 controller. When started, one closes every
 * tile position in its process's list and the other opens a single tile position. Both mark
 * themselves for destruction right away, so their update and destroy hooks do nothing.
 */
namespace GameLogic
{
    public class ClosePuzzleFxProcessRender : FxProcessRender
    {
        private readonly ClosePuzzleFxProcess ClosePuzzleStateFxProcess;
        private readonly Puzzle2FxController FxController;
        public ClosePuzzleFxProcessRender(Puzzle2FxController fxController, ClosePuzzleFxProcess stateFxProcess)
            : base(stateFxProcess)
        {
            this.FxController = fxController;
            this.ClosePuzzleStateFxProcess = stateFxProcess;
        }
        public override void OnStartProcess()
        {
            foreach (var tilePosition in this.ClosePuzzleStateFxProcess.TilePositionList)
            {
                FxController.CloseTile(tilePosition);
            }
            // The destroy request comes only after all listed tiles have been closed, so the
            // render exists only for its start call.
            SetNeedDestroy();
        }
        public override void OnUpdateProcess(float elapse)
        {
        }
        public override void OnDestroyProcess()
        {
        }
    }

    public class OpenPuzzleFxProcessRender : FxProcessRender
    {
        private readonly OpenPuzzleFxProcess OpenPuzzleStateFxProcess;
        private readonly Puzzle2FxController FxController;
        public OpenPuzzleFxProcessRender(Puzzle2FxController fxController, OpenPuzzleFxProcess stateFxProcess)
            : base(stateFxProcess)
        {
            this.FxController = fxController;
            this.OpenPuzzleStateFxProcess = stateFxProcess;
        }
        public override void OnStartProcess()
        {
            FxController.OpenTile(OpenPuzzleStateFxProcess.TilePosition);
            // As with the close render, this render finishes in OnStartProcess and asks to be
            // destroyed immediately.
            SetNeedDestroy();
        }
        public override void OnUpdateProcess(float elapse)
        {
        }
        public override void OnDestroyProcess()
        {
        }
    }
}
