/*
 * Holds the state of the swap puzzle. Array maps each slot to the RealCoord of the tile currently
 * shown there, and SelectedTileCoord is the first picked slot or Nothing. Generation starts from
 * the solved layout and applies Iteration random swaps. Select and Deselect set or clear the pick.
 * Move swaps the picked slot with another one, clears the pick and checks for completion.
 */
using System;
using System.Linq;
using Utils;
using DataBaseLib;

namespace GameLogic
{
    public class Puzzle1Progress : PuzzleProgress<Puzzle1StartSettings>
    {
        public RightCoord SetInfo;

        public Array2<RightCoord, Index2<RealCoord>> Array;
        public Maybe<Index2<RightCoord>> SelectedTileCoord;

        public Puzzle1Progress(System.Random random, Puzzle1StartSettings startSettings)
            : base(startSettings)
        {
            StartSettings = startSettings;
            SetInfo = new RightCoord(StartSettings.Row, StartSettings.Column, 0, 0);
            Array = new Array2<RightCoord, Index2<RealCoord>>(SetInfo);
            SelectedTileCoord.SetToNull();
            Generate(random);
        }
        private void Generate(System.Random random)
        {
            var list = this.Array.TraverseIndex().ToList();
            foreach (var rightCoord in this.Array.TraverseIndex())
            {
                // Each slot first holds its own coordinate, which is the solved state that
                // IsComplete tests for.
                Array.Set(rightCoord, new Index2<RealCoord>(rightCoord.Value1, rightCoord.Value2));
            }
            // Each iteration picks two slots independently, so they can be the same slot and that
            // swap changes nothing. With an Iteration of 0 the puzzle starts solved.
            foreach (var unused in StartSettings.Iteration.Traverse())
            {
                var key = list.GetRandom(random);
                var key2 = list.GetRandom(random);
                this.Array.Swap(key, key2);
            }
        }
        public FxProcess Select(Index2<RightCoord> coord)
        {
            this.SelectedTileCoord = ArrayHelper.Just(coord);
            return new SelectPuzzleFxProcess(coord);
        }
        public FxProcess Deselect()
        {
            this.SelectedTileCoord.SetToNull();
            return new DeselectPuzzleFxProcess();
        }
        public MoveResult Move(Index2<RightCoord> coord)
        {
            // Move relies on a prior selection; CanMove checks both that one exists and that the
            // target is a different slot.
            var selectedTileCoord = SelectedTileCoord.Value;
            var coord2 = coord;
            Array.Swap(selectedTileCoord, coord2);
            SelectedTileCoord.SetToNull();
            CheckComplete();
            var moveResult = new MoveResult();
            // The swap process is built after the Array swap, so Array.Get returns each slot's new
            // contents. The one-second timeout starts only after the swap effect.
            var swapPuzzleFxProcess = moveResult.Add(new SwapPuzzleFxProcess(selectedTileCoord, coord2, Array.Get(selectedTileCoord), Array.Get(coord2)));
            var timeoutFxProcess = moveResult.Add(new TimeoutFxProcess(1f, FxProcess.GroupType.PuzzleSimple));
            timeoutFxProcess.StartAfter(swapPuzzleFxProcess);
            return moveResult;
        }
        public bool CanMove(Index2<RightCoord> coord)
        {
            // Returns true only when a selection exists and the target is a different slot.
            // SelectedSame covers the case where the same slot is picked again.
            return this.SelectedTileCoord.IsJust && (!(this.SelectedTileCoord.Value.IsEqual(coord)));
        }
        public bool SelectedSame(Index2<RightCoord> coord)
        {
            return (this.SelectedTileCoord.IsJust && this.SelectedTileCoord.Value.IsEqual(coord));
        }
        public override bool IsComplete()
        {
            // The puzzle is solved when every slot's index, converted to a RealCoord, equals the
            // coordinate stored in that slot.
            return Array.TraverseWithIndex().All((pair) =>
                             {
                                 var key = pair.Index;
                                 return key.ToOtherIndex<RealCoord>() == pair.Object;
                             });
        }
    }
}
