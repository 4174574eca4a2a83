/*
 * Holds the Puzzle4 sliding-tile state and its rules. Array maps each home cell (RightCoord) to
 * the current cell (RealCoord) of the tile that belongs there, and HoleArray lists the current
 * cells of the empty slots. Hole slots also have entries in Array, so Array stays a permutation of
 * the board. The constructor scrambles the board with random legal moves. Move applies one player
 * move into an adjacent hole and returns the animation steps, and the completion check accepts
 * either the solved picture or the same picture shifted one column to the right.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Utils;

namespace GameLogic
{
    public class Puzzle4Progress : PuzzleProgress<Puzzle4StartSettings>
    {
        public const int DirectionCount = 4;

        public RightCoord SetInfoRight;
        public RealCoord SetInfoReal;
        public Array2<RightCoord, Index2<RealCoord>> Array;
        public Array1<HoleSetInfo, Index2<RealCoord>> HoleArray;
        public Maybe<Index2<RightCoord>> SelectedTileCoord;

        public Puzzle4Progress(System.Random random, Puzzle4StartSettings startSettings)
            : base(startSettings)
        {
            SetInfoRight = new RightCoord(StartSettings.Row, StartSettings.Column, 0, 0);
            SetInfoReal = new RealCoord(StartSettings.Row, StartSettings.Column, 0, 0);
            Array = new Array2<RightCoord, Index2<RealCoord>>(SetInfoRight);
            SelectedTileCoord.SetToNull();
            Generate(random);
        }

        void Generate(System.Random random)
        {
            foreach (Index2<RightCoord> i in Array.TraverseIndex())
            {
                // Start from the solved state, where each home cell maps to the same cell as its
                // current coordinate.
                Array.Set(i, i.ToOtherIndex<RealCoord>());
            }

            int hole;
            hole = StartSettings.Hole;
            HoleArray = new Array1<HoleSetInfo, Index2<RealCoord>>(new HoleSetInfo(hole));
            foreach (var j in HoleArray.TraverseIndex())
            {
                // Holes fill the bottom rows of the last column: with 4 rows, 4 columns and 2
                // holes they sit at (2,3) and (3,3).
                HoleArray[j] = new Index2<RealCoord>(SetInfoRight.Count1 - hole + j.Value, SetInfoRight.Count2 - 1);
            }
            List<Index1<HoleSetInfo>> indexList = HoleArray.TraverseIndex().ToList();
            // Scrambles in Iteration random runs. Each run picks a hole, a direction and a length
            // of 0 to 4, then keeps pulling the neighbouring tile into that hole. A run stops
            // early at the board edge or at another hole.
            foreach (int i in Helper.Traverse(StartSettings.Iteration))
            {
                Index1<HoleSetInfo> index = Helper.GetRandom(indexList, random);
                int direction = random.Next(DirectionCount);
                int count = random.Next(5);
                IndexDelta2<RealCoord> delta = GetDelta(direction);
                foreach (int j in Helper.Traverse(count))
                {
                    Index2<RealCoord> hole1 = HoleArray[index];
                    Index2<RealCoord> hole2 = hole1.Plus(delta);
                    if (SetInfoReal.InRange(hole2) && CanMove(hole2, hole1))
                    {
                        Index2<RightCoord> right1, right2;
                        Move2(hole2, hole1, out right1, out right2);
                        HoleArray[index] = hole2;
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Maps 0 and 1 to a one-step decrease and increase of the first (row) index, and 2 and 3
        /// to the same for the second (column) index; any other value throws.
        /// </summary>
        IndexDelta2<RealCoord> GetDelta(int direction)
        {
            switch (direction)
            {
                case 0:
                    return new IndexDelta2<RealCoord>(-1, 0);
                case 1:
                    return new IndexDelta2<RealCoord>(1, 0);
                case 2:
                    return new IndexDelta2<RealCoord>(0, -1);
                case 3:
                    return new IndexDelta2<RealCoord>(0, 1);
            }
            throw new ImpossibleHappenException();
        }

        /// <summary>
        /// A move is legal when ArrayHelper.IsNear accepts the two cells, the first cell holds a
        /// tile and the second cell is a hole.
        /// </summary>
        public bool CanMove(Index2<RealCoord> realPosition1, Index2<RealCoord> realPosition2)
        {
            if (ArrayHelper.IsNear(realPosition1, realPosition2))
            {
                var maybe1 = HoleArray.FindIndex(i => CompareHelper.IsEqual(i, realPosition1));
                var maybe2 = HoleArray.FindIndex(i => CompareHelper.IsEqual(i, realPosition2));
                return maybe1.IsNothing && maybe2.IsJust;
            }
            return false;
        }

        /// <summary>
        /// Throws on an illegal move, then swaps the tile into the hole and builds the effects. The
        /// tile slides to the former hole, a 0.3 s pause follows, and on right-shifted completion
        /// every tile slides to its home cell after that pause.
        /// </summary>
        public MoveResult Move(Index2<RealCoord> realPosition1, Index2<RealCoord> realPosition2)
        {
            if (!CanMove(realPosition1, realPosition2))
            {
                throw new Exception();
            }
            Index2<RightCoord> right1;
            Index2<RightCoord> right2;
            Move2(realPosition1, realPosition2, out right1, out right2);

            CheckComplete();

            MoveResult result = new MoveResult();
            var move = result.Add(new FifteenMovePuzzleFxProcess(right1, realPosition2));

            var showHole = result.Add(new TimeoutFxProcess(0.3f, FxProcess.GroupType.PuzzleSimple));
            showHole.StartAfter(move);
            if (IsCompleteRight())
            {
                ShifteAllLeft(result, showHole);
            }
            // On any completion, a dummy step waits for all effects queued so far; after it, the
            // hole reveal and a 1 s wait run side by side.
            if (IsComplete())
            {
                var before = result.Add(new DummyFxProcess());
                before.StartAfter(result.TraverseFxProcess());

                var hole = result.Add(new FifteenShowHoleFxProcess());
                hole.StartAfter(before);

                var wait = result.Add(new TimeoutFxProcess(1f, FxProcess.GroupType.PuzzleSimple));
                wait.StartAfter(before);
            }
            return result;
        }

        /// <summary>
        /// Queues one slide per home cell, hole entries included, from that cell's tile to its home
        /// position, all starting after the given effect; Array itself is left unchanged.
        /// </summary>
        void ShifteAllLeft(MoveResult moveResult, FxProcess fxProcess)
        {
            foreach (var pair in ArrayHelper.TraverseWithIndex(Array))
            {
                Index2<RightCoord> sourceRight = pair.Index;
                Index2<RealCoord> destReal = sourceRight.ToOtherIndex<RealCoord>();
                var shift = moveResult.Add(new FifteenMovePuzzleFxProcess(sourceRight, destReal));
                shift.StartAfter(fxProcess);
            }
        }

        /// <summary>
        /// Swaps the Array entries of the tile at realPosition1 and of the hole at realPosition2,
        /// then records the hole at realPosition1. The FindIndex Value reads rely on Array covering
        /// every cell; if realPosition2 is not a hole, the method throws.
        /// </summary>
        void Move2(Index2<RealCoord> realPosition1, Index2<RealCoord> realPosition2, out Index2<RightCoord> rightPosition1, out Index2<RightCoord> rightPosition2)
        {
            Maybe<Index1<HoleSetInfo>> maybe = HoleArray.FindIndex(i => CompareHelper.IsEqual(i, realPosition2));
            if (maybe.IsNothing)
            {
                throw new ImpossibleHappenException();
            }
            rightPosition1 = Array.FindIndex(i => CompareHelper.IsEqual(i, realPosition1)).Value;
            rightPosition2 = Array.FindIndex(i => CompareHelper.IsEqual(i, realPosition2)).Value;

            Array[rightPosition1] = realPosition2;
            Array[rightPosition2] = realPosition1;
            HoleArray[maybe.Value] = realPosition1;
        }

        public override bool IsComplete()
        {
            return IsCompleteLeft() || IsCompleteRight();
        }

        public bool IsCompleteLeft()
        {
            return ArrayHelper.TraverseWithIndex(Array).All(pair => IsHole(pair.Object) || (pair.Index == pair.Object.ToOtherIndex<RightCoord>()));
        }

        public bool IsCompleteRight()
        {
            // Right completion means each non-hole tile sits one column to the right of home, for
            // example home (1,2) at current cell (1,3).
            return ArrayHelper.TraverseWithIndex(Array).All(pair => IsHole(pair.Object) || (pair.Index == pair.Object.Plus(new IndexDelta2<RealCoord>(0, -1)).ToOtherIndex<RightCoord>()));
        }

        public bool IsHole(Index2<RealCoord> realCoord)
        {
            return HoleArray.FindIndex(p => CompareHelper.IsEqual(p, realCoord)).IsJust;
        }
    }
}
