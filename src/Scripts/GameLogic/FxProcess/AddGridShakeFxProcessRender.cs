/*
 * Asks the mosaic effect controller for a grid shake as soon as it starts, then calls
 * SetNeedDestroy at once. Its update and teardown steps are left empty because nothing remains to
 * run or release.
 */
namespace GameLogic
{
    public class AddGridShakeFxProcessRender : ControllerFxProcessRender
    {
        public AddGridShakeFxProcessRender(IMosaicFxController mosaicFxController, AddGridShakeFxProcess stateFxProcess) 
            : base(mosaicFxController, stateFxProcess)
        {
            AddGridShakeStateFxProcess = stateFxProcess;
        }

        public override void OnStartProcess()
        {
            MosaicFxController.AddGridShake();
            SetNeedDestroy();
        }

        public override void OnUpdateProcess(float elapse) { }
        public override void OnDestroyProcess() { }

        private readonly AddGridShakeFxProcess AddGridShakeStateFxProcess;
    }
}
