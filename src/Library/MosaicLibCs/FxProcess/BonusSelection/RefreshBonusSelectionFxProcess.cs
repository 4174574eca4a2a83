/*
 * Turns a bonus-selection refresh into a one-shot effect. The process only carries a bonus type
 * under the RefreshBonusPanel group, and its render hands that type to the controller's
 * SelectBonus when it starts.
 */
namespace GameLogic {

public class RefreshBonusSelectionFxProcess : FxProcess {
    public readonly DataBaseLib.BonusType BonusType;

    public RefreshBonusSelectionFxProcess(DataBaseLib.BonusType bonusType) : base(GroupType.RefreshBonusPanel) {
        this.BonusType = bonusType;
    }
}

public class RefreshBonusSelectionFxProcessRender : FxProcessRender {
    readonly RefreshBonusSelectionFxProcess RefreshBonusSelectionStateFxProcess;
    readonly IMosaicFxController MosaicFxController;

    public RefreshBonusSelectionFxProcessRender(IMosaicFxController mosaicFxController, RefreshBonusSelectionFxProcess stateFxProcess)
        : base(stateFxProcess) {

        this.RefreshBonusSelectionStateFxProcess = stateFxProcess;
        this.MosaicFxController = mosaicFxController;
    }

    public override void OnStartProcess() {
        // The selection happens in OnStartProcess and destruction is requested straight after, so
        // the update and destroy hooks stay empty.
        this.MosaicFxController.SelectBonus(this.RefreshBonusSelectionStateFxProcess.BonusType);
        this.SetNeedDestroy();
    }

    public override void OnUpdateProcess(float elapse) {
    }

    public override void OnDestroyProcess() {
    }
}
}
