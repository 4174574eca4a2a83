/*
 * Starts the requested music through the SoundManager singleton and calls SetNeedDestroy in the
 * same start step. The controller passed in goes to the base class and is not used here.
 */
namespace GameLogic
{
    public class PlayMusicFxProcessRender : ControllerFxProcessRender
    {
        public PlayMusicFxProcessRender(IMosaicFxController fxController, PlayMusicFxProcess stateFxProcess) 
            : base(fxController, stateFxProcess)
        {
            PlayMusicFxProcess = stateFxProcess;
        }

        public override void OnStartProcess()
        {
            SoundManager.Instance.PlayMusic(PlayMusicFxProcess.MusicType);
            SetNeedDestroy();
        }

        public override void OnUpdateProcess(float elapse) { }

        public override void OnDestroyProcess() { }

        private readonly PlayMusicFxProcess PlayMusicFxProcess;
    }
}
