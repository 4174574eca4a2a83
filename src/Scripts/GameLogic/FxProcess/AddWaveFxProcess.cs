/*
 * Immutable request in the Wave group. It holds a grid cell coordinate, an amplitude and a
 * position modificator type, which the render passes unchanged to the controller's AddWave.
 */
using DataBaseLib;
using Utils;

namespace GameLogic
{
    public class AddWaveFxProcess : FxProcess
    {
        public readonly Index2<LevelGrid> CellCoord;
        public readonly float Amplitude;
        public readonly PositionModificatorType PositionModificatorType;

        public AddWaveFxProcess(Index2<LevelGrid> cellCoord, float amplitude, PositionModificatorType positionModificatorType)
            : base(GroupType.Wave)
        {
            CellCoord = cellCoord;
            Amplitude = amplitude;
            PositionModificatorType = positionModificatorType;
        }
    }
}
