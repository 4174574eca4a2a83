/*
 * Immutable request in the BonusFly group naming the grid cell a bonus comes from, the bonus type
 * and a count. MoneyFxProcessRender shows that count as text.
 */
using DataBaseLib;
using UnityEngine;
using Utils;

namespace GameLogic
{
    public class PickBonusFxProcess : FxProcess
    {
        public readonly Index2<LevelGrid> CellCoord;
        public readonly BonusType BonusType;
        public readonly int Count;

        public PickBonusFxProcess(Index2<LevelGrid> cellCoord, BonusType bonusType, int count) : base(GroupType.BonusFly)
        {
            CellCoord = cellCoord;
            BonusType = bonusType;
            Count = count;
        }
    }
}
