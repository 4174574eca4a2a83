/*
 * Restarts the mosaic through the controller when the process starts. The render then stays alive
 * until more than one second of frame time has built up.
 */
namespace GameLogic {

public class RestartMosaicFxProcess : FxProcess {
    public RestartMosaicFxProcess() : base(GroupType.FinishGame) {
    }

    /// <summary>
    /// Returns false for every other process, so a restart never stacks with anything.
    /// </summary>
    public override bool IsStakable(FxProcess other) {
        return false;
    }
}

public class RestartMosaicFxProcessRender : ControllerFxProcessRender {
    readonly RestartMosaicFxProcess RestartMosaicStateFxProcess;

    /// <summary>
    /// Seconds of frame time added up since the process started.
    /// </summary>
    float Time;

    public RestartMosaicFxProcessRender(IMosaicFxController fxController, RestartMosaicFxProcess stateFxProcess) : base(fxController, stateFxProcess) {
        this.RestartMosaicStateFxProcess = stateFxProcess;
    }

    public override void OnStartProcess() {
        this.MosaicFxController.Restart();
    }

    public override void OnUpdateProcess(float elapse) {
        this.Time += elapse;
        if (this.Time > 1f) {
            this.SetNeedDestroy();
        }
    }

    public override void OnDestroyProcess() {
    }
}
}
