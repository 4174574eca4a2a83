/*
 * Calls SetNeedDestroy and then hands the request's ok flag to the controller's
 * QuestionResultMessage, all during start. The update and teardown bodies are empty, so the
 * process ends in its first step.
 */
namespace GameLogic
{
    public class QuestionResultMessageFxProcessRender : ControllerFxProcessRender
    {
        public QuestionResultMessageFxProcessRender(IMosaicFxController fxController, QuestionResultMessageFxProcess stateFxProcess) 
            : base(fxController, stateFxProcess)
        {
            QuestionResultMessageFxProcess = stateFxProcess;
        }

        public override void OnStartProcess()
        {
            SetNeedDestroy();
            MosaicFxController.QuestionResultMessage(QuestionResultMessageFxProcess.Ok);
        }

        public override void OnUpdateProcess(float elapse) { }
        public override void OnDestroyProcess() { }

        private readonly QuestionResultMessageFxProcess QuestionResultMessageFxProcess;
    }
}
