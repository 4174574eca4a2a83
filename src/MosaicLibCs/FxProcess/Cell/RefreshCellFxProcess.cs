/*
 * Asks the controller to redraw one cell, with flags for animation and sound, as a one-shot effect
 * whose group the caller chooses.
 */
namespace GameLogic {

public class RefreshCellFxProcess : FxProcess {
    public readonly Index2<LevelGrid> CellCoord;
    public readonly bool Animation;
    public readonly bool PlaySound;

    public RefreshCellFxProcess(Index2<LevelGrid> cellCoord, bool animation, bool playSound, GroupType group) : base(group) {
        this.CellCoord = cellCoord;
        this.Animation = animation;
        this.PlaySound = playSound;
    }
}

public class RefreshCellFxProcessRender : ControllerFxProcessRender {
    readonly RefreshCellFxProcess RefreshCellStateFxProcess;

    public RefreshCellFxProcessRender(IMosaicFxController mosaicFxController, RefreshCellFxProcess stateFxProcess) : base(mosaicFxController, stateFxProcess) {
        this.RefreshCellStateFxProcess = stateFxProcess;
    }

    public override void OnStartProcess() {
        // Destruction is requested before RefreshCell, but the call still runs in this same start
        // step, so the render needs no update.
        this.SetNeedDestroy();
        this.MosaicFxController.RefreshCell(this.RefreshCellStateFxProcess.CellCoord, this.RefreshCellStateFxProcess.Animation, this.RefreshCellStateFxProcess.PlaySound);
    }

    public override void OnUpdateProcess(float elapse) {
    }

    public override void OnDestroyProcess() {
    }
}
}
