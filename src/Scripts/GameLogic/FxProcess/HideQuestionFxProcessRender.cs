/*
 * Calls SetNeedDestroy and then the controller's HideQuestion, both within the start step. The
 * update and teardown bodies are empty, so nothing else happens for this process.
 */
namespace GameLogic
{
    public class HideQuestionFxProcessRender : ControllerFxProcessRender
    {
        public HideQuestionFxProcessRender(IMosaicFxController fxController, HideQuestionFxProcess stateFxProcess) : base(fxController, stateFxProcess)
        {
            HideQuestionStateFxProcess = stateFxProcess;
        }

        public override void OnStartProcess()
        {
            SetNeedDestroy();
            MosaicFxController.HideQuestion();
        }

        public override void OnUpdateProcess(float elapse)
        {
            
        }

        public override void OnDestroyProcess()
        {
            
        }

        private readonly HideQuestionFxProcess HideQuestionStateFxProcess;
    }
}
