/*
 * Data-free request for fireworks, placed in the FinishGame group.
 */
namespace GameLogic
{
    public class FireworksFxProcess : FxProcess
    {
        public FireworksFxProcess() :
            base(GroupType.FinishGame)
        { }
    }
}
