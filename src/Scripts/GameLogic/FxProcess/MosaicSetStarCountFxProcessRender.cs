/*
 * Calls SetNeedDestroy and then passes the request's star count to the controller's SetStarCount,
 * all within start. The process completes on its first start step with nothing left for update or
 * teardown.
 */
namespace GameLogic
{
    public class MosaicSetStarCountFxProcessRender : ControllerFxProcessRender
    {
        public MosaicSetStarCountFxProcessRender(IMosaicFxController fxController, MosaicSetStarCountFxProcess stateFxProcess)
            : base(fxController, stateFxProcess)
        {
            MosaicSetStarCountFxProcess = stateFxProcess;
        }

        public override void OnStartProcess()
        {
            SetNeedDestroy();
            MosaicFxController.SetStarCount(MosaicSetStarCountFxProcess.StarCount);
        }

        public override void OnUpdateProcess(float elapse) { }
        public override void OnDestroyProcess() { }

        private readonly MosaicSetStarCountFxProcess MosaicSetStarCountFxProcess;
    }
}
