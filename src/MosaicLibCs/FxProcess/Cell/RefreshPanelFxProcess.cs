/*
 * Pushes a bonus counter value to the panel through the controller and can play a pickup sound.
 * All of this finishes within the start step.
 */
namespace GameLogic {

public class RefreshPanelFxProcess : FxProcess {
    public readonly DataBaseLib.BonusType BonusType;
    public readonly int Value;
    public readonly bool PickSound;

    public RefreshPanelFxProcess(DataBaseLib.BonusType bonusType, int value, bool pickSound, GroupType group) : base(group) {
        this.BonusType = bonusType;
        this.Value = value;
        this.PickSound = pickSound;
    }

    /// <summary>
    /// Two panel refreshes stack only when both carry the same bonus type and share the same group;
    /// any other process type returns false.
    /// </summary>
    public override bool IsStakable(FxProcess other) {
        if (other is RefreshPanelFxProcess) {
            var stateProcess = other as RefreshPanelFxProcess;
            return (this.BonusType == stateProcess.BonusType) && (this.Group == other.Group);
        }
        return false;
    }
}

public class RefreshPanelFxProcessRender : ControllerFxProcessRender {
    readonly RefreshPanelFxProcess RefreshPanelStateFxProcess;

    public RefreshPanelFxProcessRender(IMosaicFxController mosaicFxController, RefreshPanelFxProcess stateFxProcess) : base(mosaicFxController, stateFxProcess) {
        this.RefreshPanelStateFxProcess = stateFxProcess;
    }

    public override void OnStartProcess() {
        // The third argument is always true here; PickSound only decides the extra sound below.
        this.MosaicFxController.RefreshPanel(this.RefreshPanelStateFxProcess.BonusType, this.RefreshPanelStateFxProcess.Value, true);
        if (this.RefreshPanelStateFxProcess.PickSound) {
            // Only Eye and HotSpot have a sound; other bonus types stay silent even with PickSound
            // set.
            switch(this.RefreshPanelStateFxProcess.BonusType) {
            case DataBaseLib.BonusType.Eye:
                SoundManager.Instance.Play(DataBaseLib.SoundType.IncreaseEye);
                break;
            case DataBaseLib.BonusType.HotSpot:
                SoundManager.Instance.Play(DataBaseLib.SoundType.IncreaseSpot);
                break;
            }
        }
        this.SetNeedDestroy();
    }

    public override void OnUpdateProcess(float elapse) {
    }

    public override void OnDestroyProcess() {
    }
}
}
