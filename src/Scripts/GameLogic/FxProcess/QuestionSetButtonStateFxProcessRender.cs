/*
 * Calls SetNeedDestroy, then passes the answer index and requested AnswerGui state to the
 * controller's QuestionSetButtonState, all during start. The update and teardown bodies are empty,
 * so the process ends in its first step.
 */
namespace GameLogic
{
    public class QuestionSetButtonStateFxProcessRender : ControllerFxProcessRender
    {
        public QuestionSetButtonStateFxProcessRender(IMosaicFxController fxController, QuestionSetButtonStateFxProcess stateFxProcess)
            : base(fxController, stateFxProcess)
        {
            QuestionSetButtonStateFxProcess = stateFxProcess;
        }

        public override void OnStartProcess()
        {
            SetNeedDestroy();
            MosaicFxController.QuestionSetButtonState(QuestionSetButtonStateFxProcess.AnswerIndex, QuestionSetButtonStateFxProcess.AnswerStateType);
        }

        public override void OnUpdateProcess(float elapse) { }
        public override void OnDestroyProcess() { }

        private readonly QuestionSetButtonStateFxProcess QuestionSetButtonStateFxProcess;
    }
}
