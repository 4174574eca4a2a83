/*
 * Waits a set time and does nothing else. The render takes no controller and requests destruction
 * once frame time reaches the timeout.
 */
namespace GameLogic {

public class TimeoutFxProcess : FxProcess {
    public readonly float Timeout;

    public TimeoutFxProcess(float timeout, GroupType group) : base(group) {
        this.Timeout = timeout;
    }
}

public class TimeoutFxProcessRender : FxProcessRender {
    readonly TimeoutFxProcess TimeoutStateFxProcess;
    float Time;

    public TimeoutFxProcessRender(TimeoutFxProcess stateFxProcess) : base(stateFxProcess) {
        this.TimeoutStateFxProcess = stateFxProcess;
    }

    public override void OnStartProcess() {
    }

    public override void OnUpdateProcess(float elapse) {
        this.Time += elapse;
        // Uses >=, so a timeout of zero or below ends on the first update.
        if (this.Time >= this.TimeoutStateFxProcess.Timeout) {
            this.SetNeedDestroy();
        }
    }

    public override void OnDestroyProcess() {
    }
}
}
