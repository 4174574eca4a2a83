/*
 * Starts the mosaic through the controller and refuses to stack with any other process. The render
 * stays alive until frame time passes one second.
 */
namespace GameLogic {

public class StartMosaicFxProcess : FxProcess {
    public StartMosaicFxProcess() : base(GroupType.FinishGame) {
    }

    public override bool IsStakable(FxProcess other) {
        return false;
    }
}

public class StartMosaicFxProcessRender : ControllerFxProcessRender {
    readonly StartMosaicFxProcess StartMosaicStateFxProcess;

    float Time;

    public StartMosaicFxProcessRender(IMosaicFxController fxController, StartMosaicFxProcess stateFxProcess) : base(fxController, stateFxProcess) {
        this.StartMosaicStateFxProcess = stateFxProcess;
    }

    public override void OnStartProcess() {
        this.MosaicFxController.Start();
    }

    public override void OnUpdateProcess(float elapse) {
        this.Time += elapse;
        // The comparison is strict: a total of exactly 1 s keeps the render for one more update.
        if (this.Time > 1f) {
            this.SetNeedDestroy();
        }
    }

    public override void OnDestroyProcess() {
    }
}
}
