/*
 * Opens the question with the given number through the controller, as a one-shot effect in the
 * FinishGame group.
 */
namespace GameLogic {

public class ShowQuestionFxProcess : FxProcess {
    public readonly QuestionNumber QuestionNumber;

    public ShowQuestionFxProcess(QuestionNumber questionNumber) : base(GroupType.FinishGame) {
        this.QuestionNumber = questionNumber;
    }
}

public class ShowQuestionFxProcessRender : ControllerFxProcessRender {
    readonly ShowQuestionFxProcess ShowQuestionStateFxProcess;

    public ShowQuestionFxProcessRender(IMosaicFxController fxController, ShowQuestionFxProcess stateFxProcess) : base(fxController, stateFxProcess) {
        this.ShowQuestionStateFxProcess = stateFxProcess;
    }

    public override void OnStartProcess() {
        // Destruction is requested first, yet ShowQuestion still runs within this start step; no
        // per-frame work follows.
        this.SetNeedDestroy();
        this.MosaicFxController.ShowQuestion(this.ShowQuestionStateFxProcess.QuestionNumber);
    }

    public override void OnUpdateProcess(float elapse) {
    }

    public override void OnDestroyProcess() {
    }
}
}
