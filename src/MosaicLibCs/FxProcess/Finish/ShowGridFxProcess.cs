/*
 * Triggers the controller's grid display once at start and keeps the render alive until more than
 * one second of frame time has built up. It never stacks with other processes.
 */
namespace GameLogic {

public class ShowGridFxProcess : FxProcess {
    public ShowGridFxProcess() : base(GroupType.ShowGrid) {
    }

    public override bool IsStakable(FxProcess other) {
        return false;
    }
}

public class ShowGridFxProcessRender : ControllerFxProcessRender {
    float Time;

    public ShowGridFxProcessRender(IMosaicFxController fxController, ShowGridFxProcess stateFxProcess) : base(fxController, stateFxProcess) {
    }

    public override void OnStartProcess() {
        this.MosaicFxController.ShowGrid();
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
