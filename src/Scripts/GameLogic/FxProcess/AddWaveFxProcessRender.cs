/*
 * Forwards the request's cell coordinate, amplitude and position modificator type to the
 * controller's AddWave during start. It calls SetNeedDestroy in the same step, so update and
 * teardown have no work.
 */
namespace GameLogic
{
    public class AddWaveFxProcessRender : ControllerFxProcessRender
    {
        public AddWaveFxProcessRender(IMosaicFxController mosaicFxController, AddWaveFxProcess stateFxProcess) 
            : base(mosaicFxController, stateFxProcess)
        {
            AddWaveStateFxProcess = stateFxProcess;
        }

        public override void OnStartProcess()
        {
            MosaicFxController.AddWave(AddWaveStateFxProcess.CellCoord, AddWaveStateFxProcess.Amplitude, AddWaveStateFxProcess.PositionModificatorType);
            SetNeedDestroy();
        }

        public override void OnUpdateProcess(float elapse) { }
        public override void OnDestroyProcess() { }

        private readonly AddWaveFxProcess AddWaveStateFxProcess;
    }
}
