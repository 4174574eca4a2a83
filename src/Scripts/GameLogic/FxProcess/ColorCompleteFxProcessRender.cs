/*
 * Calls the controller's SetColorCompletion for the request's color slot, always passing true,
 * then calls SetNeedDestroy in the same start step. It keeps its own controller reference because
 * it derives from FxProcessRender.
 */
using UnityEngine;

namespace GameLogic
{
    public class ColorCompleteFxProcessRender : FxProcessRender
    {
        public ColorCompleteFxProcessRender(IMosaicFxController mosaicFxController, ColorCompleteFxProcess stateFxProcess) : base(stateFxProcess)
        {
            ColorCompleteStateFxProcess = stateFxProcess;
            MosaicFxController = mosaicFxController;
        }

        public override void OnStartProcess()
        {
            MosaicFxController.SetColorCompletion(ColorCompleteStateFxProcess.ColorIndex, true);
            SetNeedDestroy();
        }

        public override void OnUpdateProcess(float elapse) { }
        public override void OnDestroyProcess() { }

        private readonly ColorCompleteFxProcess ColorCompleteStateFxProcess;
        private readonly IMosaicFxController MosaicFxController;
    }
}
