/*
 * Passes the star count, money range and show-money flag to ShowGameWin on start. It then adds up
 * elapsed time and calls SetNeedDestroy once the total exceeds 1 second; with 0.4 s updates, that
 * happens on the third update at 1.2.
 */
namespace GameLogic
{
    public class GameWinFxProcessRender : ControllerFxProcessRender
    {
        public GameWinFxProcessRender(IMosaicFxController fxController, GameWinFxProcess stateFxProcess) : base(fxController, stateFxProcess)
        {
            GameWinStateFxProcess = stateFxProcess;
        }

        public override void OnStartProcess()
        {
            MosaicFxController.ShowGameWin(GameWinStateFxProcess.Star, GameWinStateFxProcess.MoneyStart, GameWinStateFxProcess.MoneyEnd, GameWinStateFxProcess.ShowMoney);
        }

        public override void OnUpdateProcess(float elapse)
        {
            Time += elapse;
            if (Time > 1.0f) SetNeedDestroy();
        }

        public override void OnDestroyProcess() { }

        private readonly GameWinFxProcess GameWinStateFxProcess;
        private float Time;
    }
}
