/*
 * During start, sends the bonus type and state to the controller's RefreshBonus, calls
 * SetNeedDestroy and, when the request asks for it, plays the BonusCellOpenMoney sound. It keeps
 * its own controller reference because it derives from FxProcessRender rather than
 * ControllerFxProcessRender.
 */
using DataBaseLib;

namespace GameLogic
{
    public class RefreshBonusFxProcessRender : FxProcessRender
    {
        public RefreshBonusFxProcessRender(IMosaicFxController mosaicFxController, RefreshBonusFxProcess stateFxProcess) 
            : base(stateFxProcess)
        {
            RefreshBonusFxProcess = stateFxProcess;
            MosaicFxController = mosaicFxController;
        }

        public override void OnStartProcess()
        {
            MosaicFxController.RefreshBonus(RefreshBonusFxProcess.BonusType, RefreshBonusFxProcess.BonusState);
            SetNeedDestroy();
            if (RefreshBonusFxProcess.PickSound) SoundManager.Instance.Play(SoundType.BonusCellOpenMoney);
        }

        public override void OnUpdateProcess(float elapse) { }
        public override void OnDestroyProcess() { }

        private readonly RefreshBonusFxProcess RefreshBonusFxProcess;
        private readonly IMosaicFxController MosaicFxController;
    }
}
