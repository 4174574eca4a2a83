/*
 * Data-free request in the FinishGame group that its render turns into ShowGameLose.
 */
namespace GameLogic
{
    public class GameLoseFxProcess : FxProcess
    {
        public GameLoseFxProcess() : base(GroupType.FinishGame) { }
    }
}
