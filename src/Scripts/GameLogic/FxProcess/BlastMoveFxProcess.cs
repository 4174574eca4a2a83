/*
 * Immutable request describing a move from an old grid coordinate to a new one, with a dot flag
 * and a blast vector. Unlike most requests, the caller supplies its group.
 */
using UnityEngine;
using Utils;

namespace GameLogic
{
    public class BlastMoveFxProcess : FxProcess
    {
        public readonly Index2<LevelGrid> OldCellCoord;
        public readonly Index2<LevelGrid> NewCellCoord;
        public readonly bool Dot;
        public readonly Vector3 BlastVector;

        public BlastMoveFxProcess(Index2<LevelGrid> oldCellCoord, Index2<LevelGrid> newCellCoord, bool dot, Vector3 blastVector, GroupType group) : base(group)
        {
            OldCellCoord = oldCellCoord;
            NewCellCoord = newCellCoord;
            Dot = dot;
            BlastVector = blastVector;
        }
    }
}
