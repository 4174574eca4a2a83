/*
 * Shows the grid result for a given phase through the controller, then waits just over one second
 * of frame time before destruction.
 */
namespace GameLogic {

public class ShowGridResultFxProcess : FxProcess {
    public readonly int Phase;
    public ShowGridResultFxProcess(int phase) : base(GroupType.FinishGame) {
        this.Phase = phase;
    }
}

public class ShowGridResultFxProcessRender : ControllerFxProcessRender {
    readonly ShowGridResultFxProcess ShowGridResultFxProcess;
    float Time;

    public ShowGridResultFxProcessRender(IMosaicFxController fxController, ShowGridResultFxProcess stateFxProcess) : base(fxController, stateFxProcess) {
        this.ShowGridResultFxProcess = stateFxProcess;
    }

    public override void OnStartProcess() {
        // The phase number is passed on unchanged; its meaning is left to the controller.
        this.MosaicFxController.ShowGridResult(this.ShowGridResultFxProcess.Phase);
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
