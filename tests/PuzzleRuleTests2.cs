/*
 * Checks the rules of puzzles 6 to 10 by building each Progress with a fixed-seed Random, setting
 * a known layout and calling its move methods directly. Puzzles 7 to 10 are set through Array,
 * which maps each right cell to the real cell its tile stands on, and SolvedExceptSwap leaves them
 * exactly one move from solved. Puzzle 6 is set through its two permutations, RowArray and
 * ColumnArray. Most tests check which moves are allowed before making the one that finishes the
 * puzzle.
 */
using System;
using System.Linq;
using GameLogic;
using Xunit;

namespace Tests
{
    // The move and completion rules of puzzles 6 to 10, by direct calls of their Progress classes.
    public class PuzzleRuleTests2
    {
        /// <summary>
        /// Every test in this class uses level set 6.
        /// </summary>
        private static readonly Index1<LevelSet> Level = new Index1<LevelSet>(6);

        private static Index2<RealCoord> Real(int row, int column) => new Index2<RealCoord>(row, column);

        private static Index2<RightCoord> Right(int row, int column) => new Index2<RightCoord>(row, column);

        // Every tile back home except the two given, which trade places.
        private static void SolvedExceptSwap(Array2<RightCoord, Index2<RealCoord>> array, Index2<RightCoord> a, Index2<RightCoord> b)
        {
            // Puts every tile on the real cell with its own coordinates, which is the solved
            // layout.
            foreach (var i in array.TraverseIndex())
            {
                array[i] = i.ToOtherIndex<RealCoord>();
            }
            // If a and b are the same cell, the board stays fully solved.
            array[a] = b.ToOtherIndex<RealCoord>();
            array[b] = a.ToOtherIndex<RealCoord>();
        }

        [Fact]
        public void ColorMatchingShiftsJoinedRowsOrColumnsAndChecksAtTheDragEnd()
        {
            var p = new Puzzle6Progress(new Random(1), new Puzzle6StartSettings(3, 3, Level));
            for (var i = 0; i < 3; i++)
            {
                // Rows are left home, while right column i goes to real column (i + 1) % 3, that
                // is 0→1, 1→2, 2→0.
                p.RowArray[new Index1<RightRow>(i)] = new Index1<RealRow>(i);
                p.ColumnArray[new Index1<RightColumn>(i)] = new Index1<RealColumn>((i + 1) % 3);
            }
            // right columns 0 and 1 stand side by side at real 1 and 2: they are dragged together
            var columns = p.GetColumnList(Right(2, 0)).ToList();
            // Only the two columns standing next to each other in home order form the joined
            // block; column 2, at real 0, is left out.
            Assert.Equal(new[] { 0, 1 }, columns.Select(c => c.Value).OrderBy(v => v));
            // A shift of +1 would push the block from real 1–2 past the right edge, so only -1 is
            // allowed.
            Assert.False(p.CanShiftColunm(columns, 1));
            Assert.True(p.CanShiftColunm(columns, -1));
            // After the shift the block stands at real 0 and 1, and column 2 is pushed to real 2,
            // which makes ColumnArray the identity.
            p.ShiftColumn(columns, -1);
            Assert.Equal(new[] { 0, 1, 2 }, p.ColumnArray.Select(c => c.Value));
            // The board is already in order, but Complete stays false until DetachColumn ends the
            // drag.
            Assert.False(p.Complete);
            p.DetachColumn(columns);
            Assert.True(p.Complete);

            // a lone row moves down by one and the row below takes its place
            p = new Puzzle6Progress(new Random(1), new Puzzle6StartSettings(3, 3, Level));
            for (var i = 0; i < 3; i++)
            {
                // Right rows 0 and 1 are swapped (real 1 and 0), and row 2 stays home.
                p.RowArray[new Index1<RightRow>(i)] = new Index1<RealRow>(i == 2 ? 2 : 1 - i);
                p.ColumnArray[new Index1<RightColumn>(i)] = new Index1<RealColumn>(i);
            }
            // Rows 1 and 0 are adjacent but in reverse order, so row 1 is not joined to row 0 and
            // the list holds it alone.
            var rows = p.GetRowList(Right(1, 2)).ToList();
            Assert.Equal(new[] { 1 }, rows.Select(r => r.Value));
            // Right row 1 is at real row 0, the top, so it cannot move up.
            Assert.False(p.CanShiftRow(rows, -1));
            p.ShiftRow(rows, 1);
            p.DetachRow(rows);
            Assert.True(p.Complete);
        }

        [Fact]
        public void SortingSwapsOrthogonalNeighboursOnly()
        {
            var p = new Puzzle7Progress(new Random(1), new Puzzle7StartSettings(3, 3, Level));
            // The only two tiles out of place are the horizontal neighbours (1,1) and (1,2).
            SolvedExceptSwap(p.Array, Right(1, 1), Right(1, 2));
            // CanMove accepts any orthogonal pair, even one that leaves both tiles wrong, and
            // refuses diagonal pairs and pairs two cells apart.
            Assert.True(p.CanMove(Real(1, 1), Real(0, 1)));
            Assert.False(p.CanMove(Real(1, 1), Real(0, 0)));
            Assert.False(p.CanMove(Real(1, 0), Real(1, 2)));
            // Move with a pair that is not allowed throws instead of being ignored.
            Assert.Throws<Exception>(() => p.Move(Real(0, 0), Real(1, 1)));

            p.Move(Real(1, 2), Real(1, 1));
            Assert.Equal(Real(1, 1), p.Array[Right(1, 1)]);
            Assert.True(p.Complete);
        }

        [Fact]
        public void PushSwapsTheSelectedTileWithOneInItsRowOrColumn()
        {
            // SolvedExceptSwap below overwrites whatever layout the settings produce.
            var p = new Puzzle8Progress(new Random(1), new Puzzle8StartSettings(100, 3, 3, Level));
            SolvedExceptSwap(p.Array, Right(0, 0), Right(2, 0));
            Assert.False(p.CanMove(Right(0, 0)));

            p.Select(Right(0, 0));
            Assert.True(p.SelectedSame(Right(0, 0)));
            Assert.False(p.CanMove(Right(0, 0)));
            // CanMove is judged by real positions: selected Right(0,0) stands at Real(2,0), so
            // Right(2,2) at Real(2,2) shares its row, Right(1,0) shares its column, and Right(1,1)
            // at Real(1,1) shares neither.
            Assert.True(p.CanMove(Right(2, 2)));
            Assert.True(p.CanMove(Right(1, 0)));
            Assert.False(p.CanMove(Right(1, 1)));
            p.Deselect();
            Assert.True(p.SelectedTileCoord.IsNothing);

            p.Select(Right(2, 0));
            // Right(2,0), at real (0,0), trades places with Right(0,0), at real (2,0), in the same
            // column, which puts both home.
            p.Move(Right(0, 0));
            Assert.True(p.SelectedTileCoord.IsNothing);
            Assert.Equal(Real(2, 0), p.Array[Right(2, 0)]);
            Assert.True(p.Complete);
        }

        [Fact]
        public void ImageSwapperSwapsDiagonalNeighboursAndShufflesWithinTheirColour()
        {
            var p = new Puzzle9Progress(new Random(3), new Puzzle9StartSettings(100, 4, 4, Level));
            // Every tile stands on a cell with the same (row + column) parity as its home, so
            // after seed 3's layout the two colours of the checkerboard never mix.
            Assert.All(p.SetInfoRight, i => Assert.Equal((i.Row + i.Column) % 2, (p.Array[i].Row + p.Array[i].Column) % 2));

            SolvedExceptSwap(p.Array, Right(0, 0), Right(1, 1));
            // A diagonal step keeps parity, so an orthogonal pair is refused; a diagonal pair two
            // cells apart is refused too, while the untouched neighbours (2,0) and (1,1) may swap.
            Assert.False(p.CanMove(Real(0, 0), Real(0, 1)));
            Assert.False(p.CanMove(Real(0, 0), Real(2, 2)));
            Assert.True(p.CanMove(Real(2, 0), Real(1, 1)));
            Assert.Throws<Exception>(() => p.Move(Real(0, 0), Real(1, 0)));
            p.Move(Real(1, 1), Real(0, 0));
            Assert.True(p.Complete);
        }

        [Fact]
        public void JigsawLiftsATileLetsTheTilesAboveFallAndDropsItOnTheNearestColumn()
        {
            var p = new Puzzle10Progress(new Random(1), new Puzzle10StartSettings(100, 3, 3, Level));
            // The tiles of row 0 start on their own cells.
            Assert.All(Enumerable.Range(0, 3), c => Assert.Equal(Real(0, c), p.Array[Right(0, c)]));
            // The six tiles of rows 1 and 2 each stand on a different real cell below row 0.
            Assert.Equal(6, p.SetInfoRight.Where(i => i.Row > 0).Select(i => p.Array[i]).Distinct().Count(i => i.Row > 0));

            // The swap puts Right(1,1) at the bottom of column 1 (real row 2) and Right(2,1) above
            // it at real row 1.
            SolvedExceptSwap(p.Array, Right(2, 1), Right(1, 1));
            Assert.True(p.FindIndex(Real(0, 1)).IsNothing);
            p.StartDrag(Right(1, 1));
            Assert.True(p.IsDrag());
            // Lifting the bottom tile lets Right(2,1) fall from real row 1 to its home at row 2.
            Assert.Equal(Real(2, 1), p.Array[Right(2, 1)]);

            // dropped over a full column it takes that column's free top cell
            p.EndDrag(new Index1<RealColumn>(0));
            Assert.Equal(Real(0, 0), p.Array[Right(1, 1)]);
            Assert.False(p.Complete);

            // dropped beyond the grid it goes to the nearest column with room
            p.StartDrag(Right(1, 1));
            // Column 5 lies outside the 3 columns; the nearest column with room is column 2, whose
            // rows 1 and 2 are full, so the tile takes real (0,2).
            p.EndDrag(new Index1<RealColumn>(5));
            Assert.Equal(Real(0, 2), p.Array[Right(1, 1)]);
            p.StartDrag(Right(1, 1));
            p.EndDrag(new Index1<RealColumn>(1));
            // Column 1 now holds only Right(2,1) at row 2, so the dropped tile lands on top of it
            // at row 1, its home.
            Assert.Equal(Real(1, 1), p.Array[Right(1, 1)]);
            Assert.True(p.Complete);
        }
    }
}
