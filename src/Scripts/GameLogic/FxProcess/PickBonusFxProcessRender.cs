/*
 * Animates a picked bonus across the grid in three animator stages: a fade-in built with 0.5, a
 * flight built with 1.0, and a wait built with 1.0 while a trail flash plays. Start creates the
 * bonus object under the grid at the start position. Each update advances all three animators and
 * moves on as each stage finishes: it calls Finish when the flight ends and SetNeedDestroy when
 * the wait ends. Teardown then destroys the bonus object and the trail flash.
 */
using UnityEngine;
using Utils;

namespace GameLogic
{
    public class PickBonusFxProcessRender : FxProcessRender
    {
        public PickBonusFxProcessRender(GameObject gridGameObject, Vector3 startPosition, Vector3 endPosition, PickBonusFxProcess stateFxProcess)
            : base(stateFxProcess)
        {
            GridGameObject = gridGameObject;
            PickBonusStateFxProcess = stateFxProcess;
            StartPosition = startPosition;
            EndPosition = endPosition;
            // Both endpoints get z set to the negated GridHelper.LayerBonus, so interpolation
            // keeps the bonus at that depth.
            StartPosition.z = -GridHelper.LayerBonus;
            EndPosition.z = -GridHelper.LayerBonus;
        }

        public override void OnStartProcess()
        {
            FxObject = new BonusFxObject(PickBonusStateFxProcess.BonusType);
            FxObject.Transform.SetParent(GridGameObject.transform);
            FxObject.Transform.localPosition = StartPosition;
            ShowAnimator.Start();
        }

        public override void OnUpdateProcess(float elapse)
        {
            ShowAnimator.OnUpdate(elapse);
            FlyAnimator.OnUpdate(elapse);
            WaitTrailAnimator.OnUpdate(elapse);
            // The trail flash exists only after the flight ends, hence the null check.
            if (TrailFlashFxObject != null) TrailFlashFxObject.OnUpdate(elapse);

            if (ShowAnimator.Finished) FlyAnimator.Start();

            if (ShowAnimator.InProgress)
            {
                FxObject.MainSpriteRenderer.color = RenderHelper.WhiteColor(ShowAnimator.Progress);
            }
            
            if (FlyAnimator.InProgress) 
            {
                // The path is the straight interpolation between the endpoints, plus a y term of 2
                // times Helper.Impulse of progress, plus a spiral offset from
                // MosaicCellRender.Spiral keyed by the cell coordinate.
                var localPosition = RenderHelper.Interpolate(FlyAnimator.Progress, StartPosition, EndPosition)
                    + new Vector3(0, 2 * Helper.Impulse(FlyAnimator.Progress), 0)
                    + MosaicCellRender.Spiral(FlyAnimator.Progress, 1.0f, PickBonusStateFxProcess.CellCoord);
                FxObject.Transform.localPosition = localPosition;
            }

            if (FlyAnimator.Finished)
            {
                // The flash is placed under the trail's parent at the trail's local position moved
                // 0.1 toward negative z. The main object is then hidden so only the flash remains
                // visible.
                TrailFlashFxObject = F3DHelper.CreateTrailFlash(FxObject.TrailGameObject.transform.parent, FxObject.TrailGameObject.transform.localPosition + new Vector3(0, 0, -0.1f));
                FxObject.MainGameObject.SetActive(false);
                WaitTrailAnimator.Start();

                Finish();
            }

            if (WaitTrailAnimator.Finished) SetNeedDestroy();
        }

        public override void OnDestroyProcess()
        {
            FxObject.Destroy();
            TrailFlashFxObject.Destroy();
        }

        private readonly PickBonusFxProcess PickBonusStateFxProcess;
        private readonly GameObject GridGameObject;
        private BonusFxObject FxObject;
        private readonly SimpleAnimator ShowAnimator = new SimpleAnimator(0.5f);
        private readonly SimpleAnimator FlyAnimator = new SimpleAnimator(1.0f);
        private readonly SimpleAnimator WaitTrailAnimator = new SimpleAnimator(1.0f);
        private readonly Vector3 StartPosition;
        private readonly Vector3 EndPosition;
        private TrailFlashFxObject TrailFlashFxObject;
    }
}
