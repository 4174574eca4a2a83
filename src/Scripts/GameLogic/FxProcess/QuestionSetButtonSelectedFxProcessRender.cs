/*
 * Calls SetNeedDestroy, then marks the indexed answer button selected by calling
 * QuestionSetButtonSelected with true; this render has no path that passes false. The process ends
 * in its start step.
 */
namespace GameLogic
{
    public class QuestionSetButtonSelectedFxProcessRender : ControllerFxProcessRender
    {
        public QuestionSetButtonSelectedFxProcessRender(IMosaicFxController fxController, QuestionSetButtonSelectedFxProcess stateFxProcess)
            : base(fxController, stateFxProcess)
        {
            QuestionSetButtonSelectedFxProcess = stateFxProcess;
        }

        public override void OnStartProcess()
        {
            SetNeedDestroy();
            MosaicFxController.QuestionSetButtonSelected(QuestionSetButtonSelectedFxProcess.AnswerIndex, true);
        }

        public override void OnUpdateProcess(float elapse) { }
        public override void OnDestroyProcess() { }

        private readonly QuestionSetButtonSelectedFxProcess QuestionSetButtonSelectedFxProcess;
    }
}
