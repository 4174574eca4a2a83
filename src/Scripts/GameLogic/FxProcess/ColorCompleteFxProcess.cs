/*
 * Immutable request to mark one level color slot complete, in a group the caller chooses.
 */
using UnityEngine;
using Utils;

namespace GameLogic
{
    public class ColorCompleteFxProcess : FxProcess
    {
        public readonly Index1<LevelColorSlot> ColorIndex;

        public ColorCompleteFxProcess(Index1<LevelColorSlot> colorIndex, GroupType group) : base(group)
        {
            ColorIndex = colorIndex;
        }
    }
}
