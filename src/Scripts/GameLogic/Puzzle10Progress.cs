/*
 * Holds the state of the sliding-column puzzle. Array maps each tile's home slot (RightCoord) to
 * the cell where it currently sits (RealCoord), and SelectedTileCoord is the dragged tile or
 * Nothing. Generation places every tile at home and then shuffles all rows except the first, so
 * first-row tiles stay at home and out of play. StartDrag lifts a tile and shifts the tiles in the
 * same column down to fill the gap. EndDrag drops it into a free cell of the nearest column that
 * has one and, once every tile is home, queues the hole reveal. StartDrag and EndDrag must
 * alternate.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Utils;

namespace GameLogic
{
    public class Puzzle10Progress : PuzzleProgress<Puzzle10StartSettings>
    {
        public RightCoord SetInfoRight;
        public RealCoord SetInfoReal;
        public Array2<RightCoord, Index2<RealCoord>> Array;
        public Maybe<Index2<RightCoord>> SelectedTileCoord;

        public Puzzle10Progress(System.Random random, Puzzle10StartSettings startSettings)
            : base(startSettings)
        {
            // The RightCoord and RealCoord sets have the same row and column counts, so the two
            // kinds of index convert one to one.
            SetInfoRight = new RightCoord(StartSettings.Row, StartSettings.Column, 0, 0);
            SetInfoReal = new RealCoord(StartSettings.Row, StartSettings.Column, 0, 0);
            Array = new Array2<RightCoord, Index2<RealCoord>>(SetInfoRight);
            SelectedTileCoord.SetToNull();
            Generate(random);
        }
        private void Generate(System.Random random)
        {
            foreach (var rightCoord in SetInfoRight)
            {
                Array.Set(rightCoord, rightCoord.ToOtherIndex<RealCoord>());
            }
            // Only the cells produced by TraverseExceptFirstRow are shuffled, so the first row
            // always starts solved.
            Array.Shuffle(random, TraverseExceptFirstRow());
        }

        private System.Collections.Generic.IEnumerable<Index2<RightCoord>> TraverseExceptFirstRow()
        {
            foreach (var rightRow in SetInfoRight.Projector1.SetInfo)
            {
                // The row with the smallest index is skipped. The same traversal is used by
                // shuffling and by both FindIndex methods, which keeps first-row tiles out of
                // play.
                if (rightRow != SetInfoRight.Projector1.SetInfo.MinIndex)
                {
                    foreach (var rightColumn in SetInfoRight.Projector2.SetInfo)
                    {
                        yield return SetInfoRight.GetIndex(rightRow, rightColumn);
                    }
                }
            }
        }

        public bool IsDrag()
        {
            return this.SelectedTileCoord.IsJust;
        }
        public MoveResult StartDrag(Index2<RightCoord> rightCoord)
        {
            // Starting a second drag while one is active is an error; callers check IsDrag first.
            if (this.SelectedTileCoord.IsJust)
            {
                throw new System.Exception();
            }
            // The dragged tile's Array entry keeps its old cell during the drag. Only
            // SelectedTileCoord marks it as lifted.
            var realCoord = Array[rightCoord];
            SelectedTileCoord = new Maybe<Index2<RightCoord>>(rightCoord);
            Maybe<Index2<RightCoord>> findMaybe;
            findMaybe = new Maybe<Index2<RightCoord>>();
            var moveResult = new MoveResult();
            // Each step moves the tile at the row index one lower into the current cell and
            // continues from there until a cell has no playable tile. For example, lifting from
            // real (3,1) moves (2,1) to (3,1) and then (1,1) to (2,1), and the loop stops at (0,1)
            // because first-row tiles are never found.
            do
            {
                var realCoord_next = realCoord.Plus(new IndexDelta2<RealCoord>(-1, 0));
                findMaybe = FindIndex(realCoord_next);
                if (findMaybe.IsJust)
                {
                    moveResult.Add(new Puzzle10MovePuzzleFxProcess(findMaybe.Value, realCoord));
                    Array[findMaybe.Value] = realCoord;
                }
                realCoord = realCoord_next;
            } while (findMaybe.IsJust);

            return moveResult;
        }
        /// <summary>
        /// Returns the first non-first-row slot whose current cell equals realCoord. During a drag
        /// this can also match the dragged tile's stale entry.
        /// </summary>
        public Maybe<Index2<RightCoord>> FindIndex(Index2<RealCoord> realCoord)
        {
            foreach (var rightCoord in TraverseExceptFirstRow())
            {
                if (Array[rightCoord] == realCoord)
                {
                    return new Maybe<Index2<RightCoord>>(rightCoord);
                }
            }
            return Maybe<Index2<RightCoord>>.Nothing();
        }
        /// <summary>
        /// Same as FindIndex, but it skips the dragged tile so its stale entry does not make a cell
        /// look occupied. It reads SelectedTileCoord.Value, so it is only meaningful during a drag.
        /// </summary>
        public Maybe<Index2<RightCoord>> FindIndex2(Index2<RealCoord> realCoord)
        {
            foreach (var rightCoord in TraverseExceptFirstRow())
            {
                if ((Array[rightCoord] == realCoord) && (rightCoord != SelectedTileCoord.Value))
                {
                    return new Maybe<Index2<RightCoord>>(rightCoord);
                }
            }
            return Maybe<Index2<RightCoord>>.Nothing();
        }

        public MoveResult EndDrag(Index1<RealColumn> realColumn)
        {
            // The target cell is chosen while the dragged tile is still excluded by FindIndex2,
            // which is why the selection is cleared only after this.
            var coord = FindNearestEmptyColumn(realColumn);
            var moveResult = new MoveResult();
            moveResult.Add(new Puzzle10DropPuzzleFxProcess(SelectedTileCoord.Value, coord));
            // Array is updated after the drop process is created, so the process carries the slot
            // and its new cell.
            Array[SelectedTileCoord.Value] = coord;
            SelectedTileCoord = Maybe<Index2<RightCoord>>.Nothing();
            CheckComplete();

            if (IsComplete())
            {
                // If the puzzle is solved, a dummy process waits for all earlier processes to
                // finish. The hole reveal and a one-second timeout then both start after the
                // dummy.
                var dummyFxProcess = moveResult.Add(new DummyFxProcess());
                dummyFxProcess.StartAfter(moveResult.TraverseFxProcess());
                var pfxProcess = moveResult.Add(new Puzzle10ShowHoleFxProcess());
                pfxProcess.StartAfter(dummyFxProcess);
                var timeoutFxProcess = moveResult.Add(new TimeoutFxProcess(1f, FxProcess.GroupType.PuzzleSimple));
                timeoutFxProcess.StartAfter(dummyFxProcess);
            }

            return moveResult;
        }

        Index2<RealCoord> FindNearestEmptyColumn(Index1<RealColumn> realColumn)
        {
            // Each offset from Helper.Traverse(20) is tried first to the right (+delta) and then
            // to the left (-delta), and the first column with a free cell wins. If none of these
            // columns has one, an exception is thrown.
            foreach (var delta in Utils.Helper.Traverse(20))
            {
                var realCoord1 = FindEmpty(realColumn.Plus(delta));
                if (realCoord1.IsJust)
                {
                    return SetInfoReal.GetIndex(realCoord1.Value, realColumn.Plus(delta));
                }
                var realCoord2 = FindEmpty(realColumn.Plus(-delta));
                if (realCoord2.IsJust)
                {
                    return SetInfoReal.GetIndex(realCoord2.Value, realColumn.Plus(-delta));
                }
            }
            throw new Exception();
        }
        Maybe<Index1<RealRow>> FindEmpty(Index1<RealColumn> realColumn)
        {
            // Columns outside the grid are reported as having no free cell, so offsets past either
            // edge are simply skipped.
            if (!SetInfoReal.Projector2.SetInfo.InRange(realColumn))
            {
                return Maybe<Index1<RealRow>>.Nothing();
            }

            // Rows are scanned from the highest index down, and the first cell not held by a
            // playable tile other than the dragged one is returned. First-row cells never count as
            // occupied here.
            foreach (var realRow in SetInfoReal.Projector1.SetInfo.Reverse())
            {
                var coord = SetInfoReal.GetIndex(realRow, realColumn);
                if (FindIndex2(coord).IsNothing)
                {
                    return  new Maybe<Index1<RealRow>>(realRow);
                }
            }
            return Maybe<Index1<RealRow>>.Nothing();
        }
        public override bool IsComplete()
        {
            // The puzzle is solved when every slot's current cell, converted to a RightCoord,
            // equals the slot itself.
            return Array.TraverseWithIndex().All((pair) =>
            {
                var realCoord = pair.Object;
                return realCoord.ToOtherIndex<RightCoord>() == pair.Index;
            });
        }
    }
}
