/*
 * Forwards an optional colour slot to the controller's button flash under the Fake group, then
 * finishes at once.
 */
namespace GameLogic {

public class SetColorButtonFlashFxProcess : FxProcess {
    public readonly Maybe<Index1<LevelColorSlot>> ColorSlotIndexMaybe;

    /// <summary>
    /// The slot is a Maybe, so an empty value is passed on unchanged to the controller.
    /// </summary>
    public SetColorButtonFlashFxProcess(Maybe<Index1<LevelColorSlot>> colorSlotIndexMaybe) : base(GroupType.Fake) {
        this.ColorSlotIndexMaybe = colorSlotIndexMaybe;
    }
}

public class SetColorButtonFlashFxProcessRender : ControllerFxProcessRender {
    readonly SetColorButtonFlashFxProcess SetColorButtonFlashFxProcess;

    float Time;

    IFxObject ElectroFxObject;

    public SetColorButtonFlashFxProcessRender(IMosaicFxController mosaicFxController, SetColorButtonFlashFxProcess stateFxProcess) : base(mosaicFxController, stateFxProcess) {
        this.SetColorButtonFlashFxProcess = stateFxProcess;
    }

    public override void OnStartProcess() {
        // Nothing is kept between start and destroy; the hooks after this one are empty.
        this.MosaicFxController.SetColorButtonFlash(this.SetColorButtonFlashFxProcess.ColorSlotIndexMaybe);
        this.SetNeedDestroy();
    }

    public override void OnUpdateProcess(float elapse) {
    }

    public override void OnDestroyProcess() {
    }
}

}
