namespace GameLogic
{
    // Waits on the splash screen scene until the bundles started by InitState are loaded,
    // then builds the game data and enters the main menu.
    public class AssetBundleLoadingState : State
    {
        public AssetBundleLoadingState(StateMachineData stateMachineData, IStateMachine stateMachine)
            : base(stateMachineData, stateMachine)
        {
        }

        public override void OnUpdate(float elapse)
        {
            if (StateMachineData.AssetBundleManager.InProcess || !StateMachineData.AssetBundleManager.Inited)
            {
                return;
            }
            StateMachineData.InitData();
            GameplayHelper.SetMainMenuState(StateMachine);
        }

        public override MusicType GetMusicType()
        {
            return MusicType.None;
        }
    }
}
