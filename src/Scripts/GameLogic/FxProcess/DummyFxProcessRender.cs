/*
 * Does no visual work. It calls SetNeedDestroy as soon as it starts, so a dummy process ends in
 * its first start step.
 */
namespace GameLogic
{
    public class DummyFxProcessRender : FxProcessRender
    {
        public DummyFxProcessRender(DummyFxProcess fxProcess) : base(fxProcess)
        {
            DummyFxProcess = fxProcess;
        }

        public override void OnStartProcess()
        {
            SetNeedDestroy();
        }

        public override void OnUpdateProcess(float elapse) { }
        public override void OnDestroyProcess() { }

        private readonly DummyFxProcess DummyFxProcess;
    }
}
