/*
 * Immutable request in the Fake group carrying a star count for the mosaic.
 */
namespace GameLogic
{
    public class MosaicSetStarCountFxProcess : FxProcess
    {
        public readonly int StarCount;

        public MosaicSetStarCountFxProcess(int starCount) : base(GroupType.Fake)
        {
            StarCount = starCount;
        }
    }
}
