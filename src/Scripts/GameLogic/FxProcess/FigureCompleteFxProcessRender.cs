/*
 * Plays a figure completion effect driven by an animator built with 1. Start launches the
 * animator, gets the figure effect object from SetFigureCompletion and plays the FigureComplete
 * sound. Each update advances the animator, reshapes its progress with Helper.Impulse and feeds it
 * to the object. When the animator finishes, it calls SetNeedDestroy and teardown destroys the
 * object.
 */
using DataBaseLib;
using UnityEngine;
using Utils;

namespace GameLogic
{
    public class FigureCompleteFxProcessRender : ControllerFxProcessRender
    {
        public FigureCompleteFxProcessRender(IMosaicFxController mosaicFxController, FigureCompleteFxProcess stateFxProcess) 
            : base(mosaicFxController, stateFxProcess)
        {
            FigureCompleteStateFxProcess = stateFxProcess;
        }

        public override void OnStartProcess()
        {
            // The animator is started before the effect object exists, so the first update already
            // has an object to drive.
            MoveAnimator.Start();
            FigureFxObject = MosaicFxController.SetFigureCompletion(FigureCompleteStateFxProcess.FigureProgress);
            SoundManager.Instance.Play(SoundType.FigureComplete);
        }

        public override void OnUpdateProcess(float elapse)
        {
            MoveAnimator.OnUpdate(elapse);
            var progress = Helper.Impulse(MoveAnimator.Progress);
            FigureFxObject.OnUpdate(elapse, progress);

            if (MoveAnimator.Finished) SetNeedDestroy();
        }

        public override void OnDestroyProcess()
        {
            FigureFxObject.Destroy();
        }

        private readonly FigureCompleteFxProcess FigureCompleteStateFxProcess;
        private FigureFxObject FigureFxObject;
        private readonly SimpleAnimator MoveAnimator = new SimpleAnimator(1f);
    }
}
