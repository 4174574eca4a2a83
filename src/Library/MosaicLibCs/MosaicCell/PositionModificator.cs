/*
 * Base for time-limited cell displacements centred on one source cell. Subclasses turn a cell's
 * row and column offset from that cell into a 2D shift, while the base adds up time and reports
 * expiry after 5 seconds.
 */
using Utils;

namespace GameLogic {
public abstract class PositionModificator {
    const float Duration = 5f;

    protected readonly Index2<LevelGrid> CellCoord;
    protected readonly float Amplitude;

    protected float Time;

    public PositionModificator(float amplitude, Index2<LevelGrid> cellCoord) {
        this.Amplitude = amplitude;
        this.CellCoord = cellCoord;
    }

    public void OnUpdate(float elapse) {
        this.Time += elapse;
    }

    public UnityEngine.Vector2 GetShift(Index2<LevelGrid> cellCoord) {
        // The delta is (row difference, column difference): source (2,3) and cell (4,1) give
        // (2,-2).
        var delta = new UnityEngine.Vector2(cellCoord.Row - this.CellCoord.Row, cellCoord.Column - this.CellCoord.Column);
        return GetShift(delta);
    }

    protected abstract UnityEngine.Vector2 GetShift(UnityEngine.Vector2 delta);

    public bool TimeExired() {
        return this.Time > Duration;
    }
}
}
