/*
 * Animates an eye bonus flying from a start position to an end position on the grid, then leaves a
 * trail flash behind. The render runs three timers one after another: a 0.5 s pause, a 1 s flight,
 * and a 1 s wait for the trail before destruction. During the flight the bonus shrinks from scale
 * 3 and follows a curved path. The cell coordinate carried by the process is used only for the
 * spiral offset of that flight.
 */
using Utils;
using System;

namespace GameLogic {
public class UseEyeBonusFxProcess : FxProcess {
    public readonly Index2<LevelGrid> CellCoord;

    public UseEyeBonusFxProcess(Index2<LevelGrid> cellCoord) : base(GroupType.BonusFly) {
        this.CellCoord = cellCoord;
    }
}

public class UseEyeBonusFxProcessRender : FxProcessRender {
    const float StartScale = 3f;

    readonly UseEyeBonusFxProcess UseEyeBonusStateFxProcess;
    readonly UnityEngine.Vector3 StartPosition;
    readonly UnityEngine.Vector3 EndPosition;
    readonly UnityEngine.GameObject GridGameObject;

    BonusFxObject FxObject;
    TrailFlashFxObject TrailFlashFxObject;
    readonly SimpleAnimator TimeoutAnimator = new SimpleAnimator(0.5f);
    readonly SimpleAnimator FlyAnimator = new SimpleAnimator(1f);
    readonly SimpleAnimator WaitTrailAnimator = new SimpleAnimator(1f);

    public UseEyeBonusFxProcessRender(UnityEngine.GameObject gridGameObject, UnityEngine.Vector3 startPosition, UnityEngine.Vector3 endPosition, UseEyeBonusFxProcess stateFxProcess) : base(stateFxProcess) {
        this.GridGameObject = gridGameObject;
        this.UseEyeBonusStateFxProcess = stateFxProcess;
        this.StartPosition = startPosition;
        this.EndPosition = endPosition;
        // Both positions are put on the bonus layer depth, whatever z the caller passed.
        this.StartPosition.z = -GridHelper.LayerBonus;
        this.EndPosition.z = -GridHelper.LayerBonus;
    }

    public override void OnStartProcess() {
        this.FxObject = new BonusFxObject(DataBaseLib.BonusType.Eye);
        FxObject.Transform.SetParent(GridGameObject.transform);
        FxObject.Transform.localScale = RenderHelper.FloatToScale(StartScale);
        FxObject.Transform.localRotation = UnityEngine.Quaternion.identity;
        FxObject.Transform.localPosition = this.StartPosition;
        // Only the pause timer starts here; the flight is started from OnUpdateProcess once the
        // pause has finished.
        this.TimeoutAnimator.Start();
    }

    public override void OnUpdateProcess(float elapse) {
        this.TimeoutAnimator.OnUpdate(elapse);
        this.FlyAnimator.OnUpdate(elapse);
        this.WaitTrailAnimator.OnUpdate(elapse);
        if (this.TrailFlashFxObject != null) {
            this.TrailFlashFxObject.OnUpdate(elapse);
        }
        if (this.TimeoutAnimator.Finished) {
            this.FlyAnimator.Start();
        }
        if (this.FlyAnimator.InProgress) {
            // Scale and position both come from the flight progress. Scale runs between StartScale
            // and 1. Position is the start–end blend, lifted on y by twice the impulse curve and
            // offset by the cell's spiral.
            var scale = Helper.Interpolate(this.FlyAnimator.Progress, StartScale, 1f);
            var pos = RenderHelper.Interpolate(this.FlyAnimator.Progress, this.StartPosition, this.EndPosition) + new UnityEngine.Vector3(0f, 2f * Helper.Impulse(this.FlyAnimator.Progress), 0f) + MosaicCellRender.Spiral(this.FlyAnimator.Progress, 1f, this.UseEyeBonusStateFxProcess.CellCoord);
            this.FxObject.Transform.localPosition = pos;
            this.FxObject.Transform.localScale = RenderHelper.FloatToScale(scale);
        }
        if (this.FlyAnimator.Finished) {
            // On landing, the flash is placed under the trail's parent at the trail's local
            // position, shifted by -0.1 on z. The bonus body is then hidden and the trail detached
            // from its parent while the wait timer runs.
            this.TrailFlashFxObject = F3DHelper.CreateTrailFlash(FxObject.TrailGameObject.transform.parent, FxObject.TrailGameObject.transform.localPosition + new UnityEngine.Vector3(0f, 0f, -0.1f));
            FxObject.MainGameObject.SetActive(false);
            FxObject.TrailGameObject.transform.SetParent(null);
            this.WaitTrailAnimator.Start();
            // Finish is called as soon as the flight ends, while destruction waits for the trail
            // timer.
            this.Finish();
        }
        if (this.WaitTrailAnimator.Finished) {
            this.SetNeedDestroy();
        }
    }

    public override void OnDestroyProcess() {
        // Releases the bonus object and the trail flash created on landing.
        this.FxObject.Destroy();
        this.TrailFlashFxObject.Destroy();
    }
}
}
