/*
 * Checks the move and completion rules of puzzles 1 to 5 by building each Progress with a
 * fixed-seed Random and calling its methods directly, with no scene or mouse involved. Array maps
 * each right cell, which names a tile, to the real cell where that tile stands. Each test builds a
 * known layout, makes moves and asserts on Array and Complete. The order of calls inside a test
 * matters, because every assertion reads the state the calls before it left behind.
 */
using System;
using GameLogic;
using UnityEngine;
using Xunit;

namespace Tests
{
    // The move and completion rules of puzzles 1 to 5, by direct calls of their Progress classes (no shuffle: 0 iterations).
    public class PuzzleRuleTests
    {
        /// <summary>
        /// Every test in this class uses level set 1.
        /// </summary>
        private static readonly Index1<LevelSet> Level = new Index1<LevelSet>(1);

        private static Index2<RealCoord> Real(int row, int column) => new Index2<RealCoord>(row, column);

        private static Index2<RightCoord> Right(int row, int column) => new Index2<RightCoord>(row, column);

        [Fact]
        public void AssembleSelectsThenSwapsTwoTiles()
        {
            // On this 3 by 3 board every tile starts on its own cell, so swapping (0,0) with (2,2)
            // and then swapping them back is enough to return Complete to true.
            var p = new Puzzle1Progress(new System.Random(1), new Puzzle1StartSettings(0, 3, 3, Level));
            // With nothing selected, CanMove is false for any target.
            Assert.False(p.CanMove(Right(0, 1)));
            p.Select(Right(0, 0));
            Assert.True(p.SelectedSame(Right(0, 0)));
            // The selected tile is not a valid target for itself.
            Assert.False(p.CanMove(Right(0, 0)));
            p.Move(Right(2, 2));
            Assert.Equal(Real(2, 2), p.Array[Right(0, 0)]);
            Assert.Equal(Real(0, 0), p.Array[Right(2, 2)]);
            // A move uses up the selection, so the swap back below needs a new Select first.
            Assert.True(p.SelectedTileCoord.IsNothing);
            Assert.False(p.Complete);

            p.Select(Right(2, 2));
            // Deselect clears the selection, so even the move that would undo the first swap is
            // refused.
            p.Deselect();
            Assert.False(p.CanMove(Right(0, 0)));
            p.Select(Right(2, 2));
            p.Move(Right(0, 0));
            Assert.True(p.Complete);
        }

        [Fact]
        public void VisualMemoryClosesAMissAndSolvesAMatch()
        {
            // Array is overwritten so that the pairs do not depend on the seed: image 1 sits on
            // the diagonal (0,0),(1,1) and image 2 on the other diagonal.
            var p = new Puzzle2Progress(new System.Random(1), new Puzzle2StartSettings(2, 2, 2, 2, Level));
            p.Array[Right(0, 0)] = p.Array[Right(1, 1)] = new Index1<PuzzleImageSetInfo1>(1);
            p.Array[Right(0, 1)] = p.Array[Right(1, 0)] = new Index1<PuzzleImageSetInfo1>(2);

            p.Open(Right(0, 0));
            // A cell that is open and waiting for its partner cannot be opened again.
            Assert.False(p.CanOpen(Right(0, 0)));
            p.Open(Right(0, 1));
            // A second cell with a different image closes both cells at once, and neither is
            // marked solved.
            Assert.Empty(p.OpenedList);
            Assert.False(p.Solved[Right(0, 0)]);

            p.Open(Right(0, 0));
            p.Open(Right(1, 1));
            // A matching pair is marked solved and stays closed to further Open calls, but two of
            // the four cells are still unsolved.
            Assert.True(p.Solved[Right(0, 0)] && p.Solved[Right(1, 1)]);
            Assert.False(p.CanOpen(Right(1, 1)));
            Assert.False(p.Complete);
            p.Open(Right(1, 0));
            p.Open(Right(0, 1));
            Assert.True(p.Complete);
        }

        [Fact]
        public void SubRefractionTurnsATileAQuarterAndIsDoneWhenAllPointUp()
        {
            // Array holds a count of quarter turns for each tile; zeroing every count and then
            // setting one tile to 2 gives a known state.
            var p = new Puzzle3Progress(new System.Random(1), new Puzzle3StartSettings(2, 2, Level));
            foreach (var i in p.Array.TraverseIndex())
            {
                p.Array[i] = 0;
            }
            p.Array[Right(1, 0)] = 2;
            // Rotate adds one quarter turn, so 2 becomes 3.
            p.Rotate(Right(1, 0));
            Assert.Equal(3, p.Array[Right(1, 0)]);
            Assert.False(p.Complete);
            p.Rotate(Right(1, 0));
            // The count wraps from 3 to 0 rather than reaching 4.
            Assert.Equal(0, p.Array[Right(1, 0)]);
            Assert.True(p.Complete);
        }

        [Fact]
        public void LightProjectionMovesATileIntoANeighbouringHoleAndAcceptsBothAlignments()
        {
            // With these settings the 2 by 2 board has one hole, at (1,1), the last cell.
            var p = new Puzzle4Progress(new System.Random(1), new Puzzle4StartSettings(1, 0, 2, 2, Level));
            Assert.Equal(Real(1, 1), p.HoleArray[new Index1<HoleSetInfo>(0)]);
            // Only an orthogonal neighbour of the hole may move into it; a diagonal neighbour and
            // the hole itself are refused.
            Assert.True(p.CanMove(Real(0, 1), Real(1, 1)));
            Assert.False(p.CanMove(Real(0, 0), Real(1, 1)));
            Assert.False(p.CanMove(Real(1, 1), Real(0, 1)));
            p.Move(Real(0, 1), Real(1, 1));
            // Tile (0,1) now stands on real (1,1), and the cell it left has become the hole.
            Assert.Equal(Real(1, 1), p.Array[Right(0, 1)]);
            Assert.True(p.IsHole(Real(0, 1)));
            Assert.False(p.Complete);
            p.Move(Real(1, 1), Real(0, 1));
            Assert.True(p.Complete);

            // one row slid right by one, the hole on the left, is done too
            var row = new Puzzle4Progress(new System.Random(1), new Puzzle4StartSettings(1, 0, 1, 3, Level));
            // Trace: the tiles start at real columns 0 and 1 with the hole at 2; after these two
            // moves they stand at 1 and 2 with the hole at 0.
            row.Move(Real(0, 1), Real(0, 2));
            Assert.False(row.Complete);
            row.Move(Real(0, 0), Real(0, 1));
            // This layout is not the home layout, so here Complete rests on the shifted-alignment
            // check that IsCompleteRight reports.
            Assert.True(row.IsCompleteRight());
            Assert.True(row.Complete);
        }

        [Fact]
        public void WireConnectionShiftsAWholeRowOrColumnAroundTheEdge()
        {
            var p = new Puzzle5Progress(new System.Random(1), new Puzzle5StartSettings(0, 3, 3, Level));
            // A horizontal drag by one shifts row 0 one place to the right, cyclically: the tile
            // from column 2 wraps to column 0, and row 1 stays where it was.
            p.Move(Real(0, 0), Puzzle5Progress.DragDirectionType.Horisontal, new IndexDelta2<RealCoord>(0, 1), Vector3.zero);
            Assert.Equal(Real(0, 1), p.Array[Right(0, 0)]);
            Assert.Equal(Real(0, 0), p.Array[Right(0, 2)]);
            Assert.Equal(Real(1, 0), p.Array[Right(1, 0)]);
            // Column 2 is shifted down by two: the tile at real (0,2) moves to (2,2), and the one
            // at (2,2) wraps to (1,2), since (2 + 2) % 3 = 1.
            p.Move(Real(0, 2), Puzzle5Progress.DragDirectionType.Vertical, new IndexDelta2<RealCoord>(2, 0), Vector3.zero);
            Assert.Equal(Real(2, 2), p.Array[Right(0, 1)]);
            Assert.Equal(Real(1, 2), p.Array[Right(2, 2)]);
            Assert.False(p.Complete);

            // One more shift of column 2 brings its total to three, and two more places for row 0
            // bring its total to three; both are full cycles on a size of 3, so every tile is
            // home.
            p.Move(Real(0, 2), Puzzle5Progress.DragDirectionType.Vertical, new IndexDelta2<RealCoord>(1, 0), Vector3.zero);
            p.Move(Real(0, 1), Puzzle5Progress.DragDirectionType.Horisontal, new IndexDelta2<RealCoord>(0, 2), Vector3.zero);
            Assert.True(p.Complete);
        }
    }
}
