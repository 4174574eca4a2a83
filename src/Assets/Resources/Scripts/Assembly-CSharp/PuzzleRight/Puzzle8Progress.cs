/*
 * Holds the state of a select-then-swap puzzle. Array maps each tile's solved slot to its current
 * real position; it starts as the identity and is shuffled with StartSettings.Iteration random
 * swaps, so an Iteration of 0 leaves the grid solved. Select and Deselect set SelectedTileCoord
 * and return matching effect processes. Move swaps the selected tile with another, clears the
 * selection, re-checks completion and returns a swap effect followed by a 1 s timeout. CanMove
 * only allows a different tile whose current real position shares a row or column with the
 * selected tile's.
 */
using System;
using System.Linq;
using DataBaseLib;
using Utils;

namespace GameLogic
{
    public class Puzzle8Progress : PuzzleProgress<Puzzle8StartSettings>
    {
        public RightCoord SetInfo;

        public Array2<RightCoord, Index2<RealCoord>> Array;
        public Maybe<Index2<RightCoord>> SelectedTileCoord;

        public Puzzle8Progress(Random random, Puzzle8StartSettings startSettings) : base(startSettings)
        {
            StartSettings = startSettings;

            SetInfo = new RightCoord(StartSettings.Row, StartSettings.Column, 0, 0);

            Array = new Array2<RightCoord, Index2<RealCoord>>(SetInfo);
            SelectedTileCoord.SetToNull();

            Generate(random);
        }

        private void Generate(Random random)
        {
            // The index list is built once up front so random picks can be drawn from it.
            var tileCoordList = Array.TraverseIndex().ToList();

            foreach (var tileCoord in Array.TraverseIndex())
                Array.Set(tileCoord, new Index2<RealCoord>(tileCoord.Value1, tileCoord.Value2));

            foreach (var unused in Helper.Traverse(StartSettings.Iteration))
            {
                Index2<RightCoord> coord1 = tileCoordList.GetRandom(random);
                Index2<RightCoord> coord2 = tileCoordList.GetRandom(random);

                Array.Swap(coord1, coord2);
            }
        }

        public FxProcess Select(Index2<RightCoord> coord)
        {
            SelectedTileCoord = coord.Just();
            return new SelectPuzzleFxProcess(coord);
        }

        public FxProcess Deselect()
        {
            SelectedTileCoord.SetToNull();
            return new DeselectPuzzleFxProcess();
        }

        public MoveResult Move(Index2<RightCoord> coord)
        {
            // Precondition: a tile must be selected; the controller calls Move only after CanMove,
            // which requires one.
            Index2<RightCoord> selectedTileCoord = SelectedTileCoord.Value;
            Index2<RightCoord> currentTileCoord = coord;

            Array.Swap(selectedTileCoord, currentTileCoord);
            // The selection is cleared before completion is checked, so a win never leaves a tile
            // selected.
            SelectedTileCoord.SetToNull();

            CheckComplete();

            var moveResult = new MoveResult();

            // Positions are read after the swap, so each one is that tile's new real position.
            var swapPuzzleFxProcess = moveResult.Add(new SwapPuzzleFxProcess(selectedTileCoord, currentTileCoord, Array.Get(selectedTileCoord), Array.Get(currentTileCoord)));
            var timeoutFxProcess = moveResult.Add(new TimeoutFxProcess(1.0f, FxProcess.GroupType.PuzzleSimple));
            // The timeout begins only when the swap effect starts, so the two run in sequence.
            timeoutFxProcess.StartAfter(swapPuzzleFxProcess);

            return moveResult;
        }

        public Boolean CanMove(Index2<RightCoord> coord)
        {
            if (SelectedTileCoord.IsJust && CompareHelper.NotEqual(SelectedTileCoord.Value, coord))
            {
                Index2<RealCoord> c1 = Array[SelectedTileCoord.Value];
                Index2<RealCoord> c2 = Array[coord];

                // Example: if the selected tile sits at real (1,2), a tile at (1,0) passes because
                // it is in the same row, while one at (0,0) fails.
                return c1.Row == c2.Row || c1.Column == c2.Column;
            }

            return false;
        }

        public Boolean SelectedSame(Index2<RightCoord> coord)
        {
            return SelectedTileCoord.IsJust && CompareHelper.IsEqual(SelectedTileCoord.Value, coord);
        }

        public override Boolean IsComplete()
        {
            return Array.TraverseWithIndex().All(pair => pair.Index.ToOtherIndex<RealCoord>() == pair.Object);
        }
    }
}
