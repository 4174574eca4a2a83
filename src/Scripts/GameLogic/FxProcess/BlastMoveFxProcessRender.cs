/*
 * Starts a blast move through the mosaic effect controller and keeps the returned object until it
 * stops reporting InProcess. It then calls SetNeedDestroy, and teardown destroys the object.
 */
namespace GameLogic
{
    /// <summary>
    /// Derives from FxProcessRender rather than ControllerFxProcessRender, so it stores its own
    /// controller reference.
    /// </summary>
    public class BlastMoveFxProcessRender : FxProcessRender
    {
        public BlastMoveFxProcessRender(IMosaicFxController mosaicFxController, BlastMoveFxProcess stateFxProcess) 
            : base(stateFxProcess)
        {
            MosaicFxController = mosaicFxController;
            BlastMoveStateFxProcess = stateFxProcess;
        }

        public override void OnStartProcess()
        {
            FxObject = MosaicFxController.BlastMove(BlastMoveStateFxProcess.OldCellCoord, BlastMoveStateFxProcess.NewCellCoord,
                BlastMoveStateFxProcess.Dot, BlastMoveStateFxProcess.BlastVector);
        }

        public override void OnUpdateProcess(float elapse)
        {
            // Lifetime follows the effect object's own state rather than a timer.
            if (!FxObject.InProcess()) SetNeedDestroy();
        }

        public override void OnDestroyProcess()
        {
            FxObject.Destroy();
        }

        private readonly BlastMoveFxProcess BlastMoveStateFxProcess;
        private readonly IMosaicFxController MosaicFxController;
        private BlastMoveFxObject FxObject;
    }
}
