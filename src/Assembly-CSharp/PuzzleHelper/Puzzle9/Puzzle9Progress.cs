/*
 * Holds the state of a tile-swapping puzzle as a grid keyed by right coordinate, where each cell
 * stores the real coordinate of the piece now sitting there. The constructor first fills the grid
 * with the identity mapping, which is the solved layout. It then scrambles it by swapping random
 * pairs of distinct cells whose row+column parity matches. Move finds the two cells holding the
 * given real positions, swaps them, latches completion, and returns a MoveResult with a swap
 * effect and a short timeout. Puzzle9StartSettings adds the number of scramble swaps.
 */
using System;
using System.Linq;
using DataBaseLib;
using UnityEngine;
using Utils;

namespace GameLogic
{
    public class Puzzle9Progress : PuzzleProgress<Puzzle9StartSettings>
    {
        public RightCoord SetInfoRight;
        public RealCoord SetInfoReal;
        /// <summary>
        /// Maps each right coordinate to the real coordinate of the piece in that cell. Since it
        /// starts as the identity and is only ever changed by swaps, every real coordinate appears
        /// exactly once.
        /// </summary>
        public Array2<RightCoord, Index2<RealCoord>> Array;
        public Maybe<Index2<RightCoord>> SelectedTileCoord;

        public Puzzle9Progress(System.Random random, Puzzle9StartSettings startSettings)
            : base(startSettings)
        {
            SetInfoRight = new RightCoord(StartSettings.Row, StartSettings.Column, 0, 0);
            SetInfoReal = new RealCoord(StartSettings.Row, StartSettings.Column, 0, 0);
            Array = new Array2<RightCoord, Index2<RealCoord>>(SetInfoRight);
            SelectedTileCoord.SetToNull();
            // Must run after Array is created, because Generate writes into it.
            Generate(random);
        }

        void Generate(System.Random random)
        {
            foreach (var index in SetInfoRight)
            {
                Array.Set(index, index.ToOtherIndex<RealCoord>());
            }

            // Each of the Iteration steps performs one random swap.
            foreach (var _ in Helper.Traverse(StartSettings.Iteration))
            {
                var index1 = SetInfoRight.GetRandom(random);
                Index2<RightCoord> index2;
                do
                {
                    index2 = SetInfoRight.GetRandom(random);
                } while (IsOdd(index1) != IsOdd(index2) || index1 == index2);

                Array.Swap(index1, index2);
            }
        }

        /// <summary>
        /// True when row+column is odd. For example, (1,2) gives 3 % 2 = 1, so it is true.
        /// </summary>
        static bool IsOdd<T>(Index2<T> index) { return (index.Row + index.Column) % 2 == 1; }

        public bool CanMove(Index2<RealCoord> realPosition1, Index2<RealCoord> realPosition2)
        {
            return ArrayHelper.IsNearDiagonal(realPosition1, realPosition2);
        }

        public MoveResult Move(Index2<RealCoord> realPosition1, Index2<RealCoord> realPosition2)
        {
            if (!CanMove(realPosition1, realPosition2))
            {
                // A move that fails CanMove throws, so callers should check CanMove first.
                throw new Exception();
            }

            // Looks up which cell currently holds each real position. .Value relies on the
            // permutation rule above, which guarantees that every real coordinate is found.
            var index1 = Array.FindIndex(i => CompareHelper.IsEqual(i, realPosition1)).Value;
            var index2 = Array.FindIndex(i => CompareHelper.IsEqual(i, realPosition2)).Value;

            Array.Swap(index1, index2);

            // Updates the Complete flag that the controller polls before declaring a win.
            CheckComplete();

            var result = new MoveResult();

            // The effect receives the cell contents read after the swap.
            var fx = result.Add(new SwapPuzzleFxProcess(index1, index2, Array[index1], Array[index2]));
            var dx = result.Add(new TimeoutFxProcess(0.333f, FxProcess.GroupType.PuzzleSimple));

            return result;
        }

        public override bool IsComplete()
        {
            return Array.TraverseWithIndex().All(pair =>
            {
                var realCoord = pair.Object;
                // Solved when every cell's content converts back to that same cell's right
                // coordinate.
                return realCoord.ToOtherIndex<RightCoord>() == pair.Index;
            });
        }
    }

    public class Puzzle9StartSettings : StartSettings
    {
        /// <summary>
        /// Number of random swaps Generate makes. The level factory passes 100.
        /// </summary>
        public readonly int Iteration;

        public Puzzle9StartSettings(int iteration, int row, int column, Index1<LevelSet> levelIndex)
            : base(row, column, PuzzleType.Puzzle_Push, levelIndex)
        {
            Iteration = iteration;
        }
    }
}
