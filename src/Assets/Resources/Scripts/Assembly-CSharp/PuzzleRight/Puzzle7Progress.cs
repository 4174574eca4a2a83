/*
 * Keeps the state of a neighbour-swap puzzle. Array maps each solved slot, a RightCoord index, to
 * the real position of the tile that belongs there; it starts as the identity and is then
 * shuffled. Move takes two real positions that CanMove accepts, finds the slots holding them,
 * swaps those entries and re-checks completion. It returns a mirror-move effect for both slots
 * plus a 0.333 s timeout. The puzzle is solved when every slot again holds the real position with
 * its own row and column.
 */
using System;
using System.Linq;
using DataBaseLib;
using Utils;

namespace GameLogic
{
    public class Puzzle7Progress : PuzzleProgress<Puzzle7StartSettings>
    {
        public RightCoord SetInfoRight;
        public RealCoord SetInfoReal;

        public Array2<RightCoord, Index2<RealCoord>> Array;
        public Maybe<Index2<RightCoord>> SelectedTileCoord;

        public Puzzle7Progress(Random random, Puzzle7StartSettings startSettings) : base(startSettings)
        {
            SetInfoRight = new RightCoord(StartSettings.Row, StartSettings.Column, 0, 0);
            SetInfoReal = new RealCoord(StartSettings.Row, StartSettings.Column, 0, 0);

            Array = new Array2<RightCoord, Index2<RealCoord>>(SetInfoRight);
            SelectedTileCoord.SetToNull();

            Generate(random);
        }

        private void Generate(Random random)
        {
            foreach (var tileCoord in SetInfoRight)
                Array.Set(tileCoord, tileCoord.ToOtherIndex<RealCoord>());

            // Runs 50 rounds of picking two random slots; rounds where both picks match are
            // skipped, so fewer than 50 swaps can happen.
            foreach (var unused in Helper.Traverse(50))
            {
                Index2<RightCoord> coord1 = SetInfoRight.GetRandom(random);
                Index2<RightCoord> coord2 = SetInfoRight.GetRandom(random);

                if (coord1 != coord2)
                    Array.Swap(coord1, coord2);
            }
        }

        public bool CanMove(Index2<RealCoord> realPosition1, Index2<RealCoord> realPosition2)
        {
            return ArrayHelper.IsNear(realPosition1, realPosition2);
        }

        public MoveResult Move(Index2<RealCoord> realPosition1, Index2<RealCoord> realPosition2)
        {
            if (!CanMove(realPosition1, realPosition2))
                throw new Exception();

            // Generate only swaps entries of the identity mapping, so each real position sits in
            // exactly one slot and each lookup finds it.
            Index2<RightCoord> rightCoord1 = Array.FindIndex(i => CompareHelper.IsEqual(i, realPosition1)).Value;
            Index2<RightCoord> rightCoord2 = Array.FindIndex(i => CompareHelper.IsEqual(i, realPosition2)).Value;
            Array.Swap(rightCoord1, rightCoord2);
            CheckComplete();

            var moveResult = new MoveResult();

            var process = moveResult.Add(new MirrorMovePuzzleFxProcess(rightCoord1, rightCoord2));
            // 333 * 0.001f gives 0.333 s, the same length as the tile render's flip animator.
            var timeout = moveResult.Add(new TimeoutFxProcess(333 * 0.001f, FxProcess.GroupType.PuzzleSimple));

            return moveResult;
        }

        public override bool IsComplete()
        {
            return Array.TraverseWithIndex().All(pair => pair.Object.ToOtherIndex<RightCoord>() == pair.Index);
        }
    }
}
