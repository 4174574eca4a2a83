/*
 * Applies the requested LevelProgress state through the controller's SetState during start, after
 * calling SetNeedDestroy. The change happens immediately and no update or teardown work follows.
 */
namespace GameLogic
{
    public class MosaicSetStateFxProcessRender : ControllerFxProcessRender
    {
        public MosaicSetStateFxProcessRender(IMosaicFxController fxController, MosaicSetStateFxProcess stateFxProcess)
            : base(fxController, stateFxProcess)
        {
            MosaicSetStateStateFxProcess = stateFxProcess;
        }

        public override void OnStartProcess()
        {
            SetNeedDestroy();
            MosaicFxController.SetState(MosaicSetStateStateFxProcess.State);
        }

        public override void OnUpdateProcess(float elapse) { }
        public override void OnDestroyProcess() { }

        private readonly MosaicSetStateFxProcess MosaicSetStateStateFxProcess;
    }
}
