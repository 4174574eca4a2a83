/*
 * Switches the active colour slot through the controller, with an option to clear the grid, as a
 * one-shot effect whose group the caller sets.
 */
namespace GameLogic {

public class SwitchColorFxProcess : FxProcess {
    public readonly Index1<LevelColorSlot> ColorIndex;
    public readonly bool ClearGrid;

    public SwitchColorFxProcess(Index1<LevelColorSlot> colorIndex, bool clearGrid, GroupType group) : base(group) {
        this.ColorIndex = colorIndex;
        this.ClearGrid = clearGrid;
    }
}

public class SwitchColorFxProcessRender : ControllerFxProcessRender {
    readonly SwitchColorFxProcess SwitchColorStateFxProcess;

    public SwitchColorFxProcessRender(IMosaicFxController mosaicFxController, SwitchColorFxProcess stateFxProcess) : base(mosaicFxController, stateFxProcess) {
        this.SwitchColorStateFxProcess = stateFxProcess;
    }

    public override void OnStartProcess() {
        // The colour index and the clear flag come from the process unchanged; the render has no
        // per-frame work and asks for destruction right after.
        this.MosaicFxController.SwitchColor(this.SwitchColorStateFxProcess.ColorIndex, this.SwitchColorStateFxProcess.ClearGrid);
        this.SetNeedDestroy();
    }

    public override void OnUpdateProcess(float elapse) {
    }

    public override void OnDestroyProcess() {
    }
}
}
