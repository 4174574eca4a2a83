/*
 * The first state of the state machine. On entry it refreshes the resolution for the current
 * full-screen mode, forces landscape orientation and initialises the asset bundle manager, then
 * moves straight to the splash screen state. It requests no music.
 */
using DataBaseLib;

namespace GameLogic
{
    public class InitState : State
    {
        public InitState(StateMachineData stateMachineData, IStateMachine stateMachine) :
            base(stateMachineData, stateMachine)
        {
        }

        public override void OnEnter(AnimationTriggerType closeButtonAnimation,
            AnimationTriggerType leftArrowButtonAnimation,
            AnimationTriggerType rightArrowButtonAnimation)
        {
			RenderHelper.RefreshResolution(UnityEngine.Screen.fullScreen);

			OrientationHelper.SetScreenOrientationToLandscape();
            // Initialised before the switch to the splash state, so the states that follow can
            // load from asset bundles.
            StateMachineData.AssetBundleManager.Init();

            StateMachine.SetSplashScreenState();
        }

        public override MusicType GetMusicType()
        {
            return MusicType.None;
        }
    }
}
