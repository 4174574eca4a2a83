/*
 * Shows an explosion from the mosaic effect controller at the request's coordinate and plays a
 * sound picked by explosion type. Updates add up elapsed time, call Finish past 0.5 s and
 * SetNeedDestroy past 2 s. Teardown destroys the explosion object.
 */
using DataBaseLib;

namespace GameLogic
{
    public class AddExplosionFxProcessRender : ControllerFxProcessRender
    {
        public AddExplosionFxProcessRender(IMosaicFxController mosaicFxController, AddExplosionFxProcess stateFxProcess) 
            : base(mosaicFxController, stateFxProcess)
        {
            AddExplosionStateFxProcess = stateFxProcess;
        }

        public override void OnStartProcess()
        {
            ExplosionFxObject = MosaicFxController.AddExplosion(AddExplosionStateFxProcess.Coord, AddExplosionStateFxProcess.ExplosionType);
            // Only Sparcle, PuzleWaveRed and Explosion1 have a sound here; any other explosion
            // type plays silently.
            if (AddExplosionStateFxProcess.ExplosionType == ExplosionType.Sparcle) SoundManager.Instance.Play(SoundType.SparkleExplosion);
            if (AddExplosionStateFxProcess.ExplosionType == ExplosionType.PuzleWaveRed) SoundManager.Instance.Play(SoundType.BigRedExplosion);
            if (AddExplosionStateFxProcess.ExplosionType == ExplosionType.Explosion1) SoundManager.Instance.Play(SoundType.BigYellowExplosion);
        }

        public override void OnUpdateProcess(float elapse)
        {
            Time += elapse;
            // Once the total passes 0.5, Finish is called again on each update. With 0.3 s frames
            // the second update reaches 0.6: it calls Finish but not yet SetNeedDestroy.
            if (Time > 0.5f) Finish();
            if (Time > 2.0f) SetNeedDestroy();
        }

        public override void OnDestroyProcess()
        {
            ExplosionFxObject.Destroy();
        }

        private readonly AddExplosionFxProcess AddExplosionStateFxProcess;
        private float Time;
        private IFxObject ExplosionFxObject;
    }
}
