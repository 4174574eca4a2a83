/*
 * Carries no data; it only tags a grid shake request with the GridShake group.
 */
namespace GameLogic
{
    public class AddGridShakeFxProcess : FxProcess
    {
        public AddGridShakeFxProcess() 
            : base(GroupType.GridShake) { }
    }
}
