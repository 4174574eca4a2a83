/*
 * Opens the dialog shown before a question. It carries no data of its own and finishes within the
 * start step.
 */
namespace GameLogic {

public class ShowQuestionPreDialogFxProcess : FxProcess {
    public ShowQuestionPreDialogFxProcess() : base(GroupType.FinishGame) {
    }
}

public class ShowQuestionPreDialogFxProcessRender : ControllerFxProcessRender {
    readonly ShowQuestionPreDialogFxProcess ShowQuestionPreFxProcess;

    public ShowQuestionPreDialogFxProcessRender(IMosaicFxController fxController, ShowQuestionPreDialogFxProcess stateFxProcess) : base(fxController, stateFxProcess) {
        this.ShowQuestionPreFxProcess = stateFxProcess;
    }

    public override void OnStartProcess() {
        // Requesting destruction before the controller call does not skip it; both happen in this
        // one start step.
        this.SetNeedDestroy();
        this.MosaicFxController.ShowQuestionPreDialog();
    }

    public override void OnUpdateProcess(float elapse) {
    }

    public override void OnDestroyProcess() {
    }
}
}
