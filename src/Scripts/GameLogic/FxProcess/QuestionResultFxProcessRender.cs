/*
 * Calls SetNeedDestroy and then passes the request's ok flag to the controller's QuestionResult,
 * all during start. The update and teardown bodies are empty, so the process ends in its first
 * step.
 */
namespace GameLogic
{
    public class QuestionResultFxProcessRender : ControllerFxProcessRender
    {
        public QuestionResultFxProcessRender(IMosaicFxController fxController, QuestionResultFxProcess stateFxProcess) 
            : base(fxController, stateFxProcess)
        {
            QuestionResultStateFxProcess = stateFxProcess;
        }

        public override void OnStartProcess()
        {
            SetNeedDestroy();
            MosaicFxController.QuestionResult(QuestionResultStateFxProcess.Ok);
        }

        public override void OnUpdateProcess(float elapse) { }
        public override void OnDestroyProcess() { }

        private readonly QuestionResultFxProcess QuestionResultStateFxProcess;
    }
}
