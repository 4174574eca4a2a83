/*
 * Receives a controller like the other controller renders but never uses it. It calls
 * SetNeedDestroy on start and has no update or teardown work.
 */
namespace GameLogic
{
    public class EmptyFxProcessRender : ControllerFxProcessRender
    {
        public EmptyFxProcessRender(IMosaicFxController fxController, EmptyFxProcess fxProcess) : base(fxController, fxProcess)
        {
            EmptyFxProcess = fxProcess;
        }

        public override void OnStartProcess()
        {
            SetNeedDestroy();
        }

        public override void OnUpdateProcess(float elapse) { }
        public override void OnDestroyProcess() { }

        private readonly EmptyFxProcess EmptyFxProcess;
    }
}
