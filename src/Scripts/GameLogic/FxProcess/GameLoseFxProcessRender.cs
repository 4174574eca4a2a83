/*
 * Calls ShowGameLose on start, then adds up update time and calls SetNeedDestroy once the total
 * passes 1 second. Teardown has nothing to release.
 */
namespace GameLogic
{
    public class GameLoseFxProcessRender : ControllerFxProcessRender
    {
        public GameLoseFxProcessRender(IMosaicFxController fxController, GameLoseFxProcess stateFxProcess) : base(fxController, stateFxProcess) { }

        public override void OnStartProcess()
        {
            MosaicFxController.ShowGameLose();
        }

        public override void OnUpdateProcess(float elapse)
        {
            Time += elapse;
            if (Time > 1.0f) SetNeedDestroy();
        }

        public override void OnDestroyProcess() { }

        private float Time;
    }
}
