/*
 * Reveals the level grid cell by cell in one of four orders, chosen by the variant number. Each
 * order yields cell coordinates paired with an offset. OnStartProcess walks them once and
 * schedules every in-range cell on the controller, with a delay that grows by ShowTimeout per
 * shown cell. It then sets the total duration to the last delay plus one second, and
 * OnUpdateProcess only waits that out.
 */
using System.Collections.Generic;
using System.Linq;

namespace GameLogic {

public class ShowCellFxProcess : FxProcess {
    public ShowCellFxProcess() : base(GroupType.ShowGrid) {
    }

    public override bool IsStakable(FxProcess other) {
        return false;
    }
}

public class ShowCellFxProcessRender : ControllerFxProcessRender {
    /// <summary>
    /// Number of reveal orders; valid variants are 0 to 3.
    /// </summary>
    public const int VariantCount = 4;
    public const float ShowTimeout = 0.002f;

    readonly LevelGrid LevelGrid;
    readonly ShowCellFxProcess ShowCellStateFxProcess;
    readonly Index2<LevelGrid> CenterCellCoord;
    readonly int Variant;

    float Time;
    float Duration;

    public ShowCellFxProcessRender(int variant, LevelGrid levelGrid, IMosaicFxController fxController, ShowCellFxProcess stateFxProcess) : base(fxController, stateFxProcess) {
        this.Variant = variant;
        this.LevelGrid = levelGrid;
        this.ShowCellStateFxProcess = stateFxProcess;
        // The centre uses integer halves: a 7 × 10 grid has centre (3,5).
        this.CenterCellCoord = new Index2<LevelGrid>(this.LevelGrid.RowCount / 2, this.LevelGrid.ColumnCount / 2);
    }

    public override void OnStartProcess() {
        IEnumerable<Utils.Cortege2<Index2<LevelGrid>, IndexDelta2<LevelGrid>>> target = null;
        switch (Variant) {
        case 0:
            target = FromCenter(TraverseCell0());
            break;
        case 1:
            target = TraverseCell1();
            break;
        case 2:
            target = FromCenter(TraverseCell2());
            break;
        case 3:
            target = FromCenter(TraverseCell3());
            break;
        default:
            // Any variant outside 0–3 throws before anything is shown.
            throw new System.Exception();
        }
        var time = 0f;
        foreach (var current in target) {
            var cellCoord = current.First;
            var delta = current.Second;
            // Coordinates off the grid are skipped without advancing the delay, so the orders
            // below may run past the edges.
            if (this.LevelGrid.InRange(cellCoord)) {
                this.MosaicFxController.ShowCell(cellCoord, new UnityEngine.Vector2(delta.Value1, delta.Value2), time);
                time += ShowTimeout;
            }
        }
        // With 100 cells shown the last delay is 100 × 0.002 = 0.2 s, and the render lives until
        // 1.2 s.
        this.Duration = time + 1f;
    }

    public override void OnUpdateProcess(float elapse) {
        this.Time += elapse;
        if (this.Time > this.Duration) {
            this.SetNeedDestroy();
        }
    }

    public override void OnDestroyProcess() {
    }

    /// <summary>
    /// Pairs each cell with its row and column offset from the centre cell.
    /// </summary>
    IEnumerable<Utils.Cortege2<Index2<LevelGrid>, IndexDelta2<LevelGrid>>> FromCenter(IEnumerable<Index2<LevelGrid>> cellCoordList) {
        foreach (var cellCoord in cellCoordList) {
            yield return new Utils.Cortege2<Index2<LevelGrid>, IndexDelta2<LevelGrid>>(cellCoord, cellCoord.Minus(this.CenterCellCoord));
        }
    }

    IEnumerable<Index2<LevelGrid>> TraverseCell0() {
        foreach (var cellCoord in this.LevelGrid) {
            yield return cellCoord;
        }
    }

    /// <summary>
    /// Rows alternate direction, starting with the columns in reverse order. Reversed rows carry
    /// offset (0,3) and forward rows (0,-3), in place of a centre offset.
    /// </summary>
    IEnumerable<Utils.Cortege2<Index2<LevelGrid>, IndexDelta2<LevelGrid>>> TraverseCell1() {
        var odd = false;
        foreach (var row in this.LevelGrid.LevelRow) {
            if (odd) {
                foreach (var column in this.LevelGrid.LevelColumn) {
                    yield return new Utils.Cortege2<Index2<LevelGrid>, IndexDelta2<LevelGrid>>(this.LevelGrid.GetIndex(row, column), new IndexDelta2<LevelGrid>(0, -3));
                }
            } else {
                foreach (var column in this.LevelGrid.LevelColumn.Reverse()) {
                    yield return new Utils.Cortege2<Index2<LevelGrid>, IndexDelta2<LevelGrid>>(this.LevelGrid.GetIndex(row, column), new IndexDelta2<LevelGrid>(0, 3));
                }
            }
            odd = !odd;
        }
    }

    /// <summary>
    /// Fills four quadrants outward from the centre in step: for r = c = 0 with halves 3 and 5, the
    /// four cells are (2,4), (3,4), (2,5) and (3,5).
    /// </summary>
    IEnumerable<Index2<LevelGrid>> TraverseCell2() {
        var rowHalf = this.LevelGrid.RowCount / 2;
        var columnHalf = this.LevelGrid.ColumnCount / 2;
        foreach (var r in Utils.Helper.Traverse(rowHalf + 1)) {
            foreach (var c in Utils.Helper.Traverse(columnHalf + 1)) {
                yield return new Index2<LevelGrid>(rowHalf - r - 1, columnHalf - c - 1);
                yield return new Index2<LevelGrid>(rowHalf + 1 + r - 1, columnHalf - c - 1);
                yield return new Index2<LevelGrid>(rowHalf - r - 1, columnHalf + 1 + c - 1);
                yield return new Index2<LevelGrid>(rowHalf + 1 + r - 1, columnHalf + 1 + c - 1);
            }
        }
    }

    /// <summary>
    /// Walks square rings around the centre, where ring i has sides of 1 + 2i cells. It goes toward
    /// lower rows along the left column, then along the lowest row to higher columns, toward higher
    /// rows along the right column, and back along the highest row. Ring 0 with halves 3 and 5
    /// visits (2,4), (2,5), (3,5), (3,4).
    /// </summary>
    IEnumerable<Index2<LevelGrid>> TraverseCell3() {
        var rowHalf = this.LevelGrid.RowCount / 2;
        var columnHalf = this.LevelGrid.ColumnCount / 2;
        // Rings run to the larger half, so on non-square grids the later rings lie partly off the
        // grid and are trimmed by InRange.
        foreach (var i in Utils.Helper.Traverse(System.Math.Max(rowHalf, columnHalf) + 1)) {
            var n = 1 + i * 2;
            foreach (var t in Utils.Helper.Traverse(n)) {
                yield return new Index2<LevelGrid>(rowHalf - t + i - 1, columnHalf - i - 1);
            }
            foreach (var t in Utils.Helper.Traverse(n)) {
                yield return new Index2<LevelGrid>(rowHalf - i - 1, columnHalf + t - i);
            }
            foreach (var t in Utils.Helper.Traverse(n)) {
                yield return new Index2<LevelGrid>(rowHalf + t - i, columnHalf + i);
            }
            foreach (var t in Utils.Helper.Traverse(n)) {
                yield return new Index2<LevelGrid>(rowHalf + i, columnHalf - t + i - 1);
            }
        }
    }
}
}
