/*
 * Holds the memory puzzle's state: which image sits in each cell, which cells are solved, and
 * which cells are face up in the current attempt. Generate fills the grid with groups of
 * MatchCount equal images at random cells. Open compares each new cell with the first face-up one
 * and returns a MoveResult of ordered effect processes (open, wait, then hide or close) for the
 * controller to play. The puzzle is complete once every cell is solved.
 */
using System.Collections.Generic;
using static Utils.Helper;
using System;
using Utils;
using System.Linq;
using static DataBaseLib.LocalizedAllText;

namespace GameLogic
{
    public class Puzzle2Progress : PuzzleProgress<Puzzle2StartSettings>
    {
        /// <summary>
        /// Outcome of one Open call: Fail on a mismatch, Ok when the attempt continues, and OpenAll
        /// when a group of MatchCount cells is finished.
        /// </summary>
        private enum MoveResultType
        {
            Fail,
            Ok,
            OpenAll,
        }
        public readonly PuzzleImageSetInfo1 PuzzleImageSetInfo1;

        public readonly RightCoord SetInfo;
        /// <summary>
        /// Cells face up in the current attempt, in opening order. Solved cells never stay in it,
        /// and it is emptied on every finished match or mismatch.
        /// </summary>
        public readonly List<Index2<RightCoord>> OpenedList = new List<Index2<RightCoord>>();
        public Array2<RightCoord, Index1<PuzzleImageSetInfo1>> Array;
        public Array2<RightCoord, bool> Solved;

        public Puzzle2Progress(Random random, Puzzle2StartSettings startSettings) : base(startSettings)
        {
            StartSettings = startSettings;
            PuzzleImageSetInfo1 = new PuzzleImageSetInfo1(startSettings.ImageCount);

            SetInfo = new RightCoord(StartSettings.Row, StartSettings.Column);
            Array = new Array2<RightCoord, Index1<PuzzleImageSetInfo1>>(SetInfo);
            Solved = new Array2<RightCoord, bool>(SetInfo);

            Generate(random);
        }

        private void Generate(Random random)
        {
            List<Index2<RightCoord>> indexList = Array.TraverseIndex().ToList();

            // Each image index is repeated MatchCount times, and the image sequence repeats as the
            // outer integer sequence advances. Each copy goes to a cell taken from indexList. The
            // loop relies on PeekRandom removing the cell it returns and stops once no cells are
            // left. Example: images A and B with MatchCount 2 on a 2x3 grid give A, A, B, B, A, A
            // over the six cells.
            foreach (Index1<PuzzleImageSetInfo1> imageIndex in
                TraverseInteger(0).SelectMany(i => PuzzleImageSetInfo1.SelectMany(imageIndex =>
                Traverse(StartSettings.MatchCount).Select(p => imageIndex))))
            {
                Index2<RightCoord> index = indexList.PeekRandom(random);
                Array.Set(index, imageIndex);
                if (!indexList.Any())
                {
                    break;
                }
            }
        }

        public bool CanOpen(Index2<RightCoord> index)
        {
            if (Solved.Get(index))
            {
                return false;
            }

            if (OpenedList.Any(cell => cell == index))
            {
                return false;
            }

            return true;
        }

        public MoveResult Open(Index2<RightCoord> coord)
        {
            if (!CanOpen(coord))
            {
                throw new Exception();
            }

            MoveResultType moveResultType = MoveResultType.Ok;

            // The first cell of an attempt is always accepted. Later cells are compared only with
            // OpenedList[0], which is enough because every earlier cell matched it.
            if (OpenedList.Count > 0)
            {
                Index2<RightCoord> openedCell = OpenedList[0];
                Index1<PuzzleImageSetInfo1> openedIndex = Array[openedCell];
                Index1<PuzzleImageSetInfo1> index = Array[coord];

                // Example with MatchCount 3: two matching cells are open and a third equal one is
                // opened, so 2 + 1 == 3 gives OpenAll. A different image gives Fail whatever the
                // count.
                if (openedIndex != index)
                {
                    moveResultType = MoveResultType.Fail;
                }
                else if (OpenedList.Count + 1 == StartSettings.MatchCount)
                {
                    moveResultType = MoveResultType.OpenAll;
                }
            }

            MoveResult result = new MoveResult();

            switch (moveResultType)
            {
                case MoveResultType.Ok:
                    OpenedList.Add(coord);
                    result.Add(new OpenPuzzleFxProcess(coord));
                    break;
                case MoveResultType.OpenAll:
                    {
                        // The list is copied before OpenedList is cleared, so clearing does not
                        // empty the list the hide process later walks.
                        List<Index2<RightCoord>> hideList = new List<Index2<RightCoord>>(OpenedList);
                        hideList.Add(coord);
                        foreach (Index2<RightCoord> cell in OpenedList)
                        {
                            Solved[cell] = true;
                        }
                        Solved[coord] = true;

                        OpenedList.Clear();

                        var fxProcess1 = result.Add(new OpenPuzzleFxProcess(coord));
                        var fxWinProcess = result.Add(new TimeoutFxProcess(1, FxProcess.GroupType.PuzzleSimple));
                        var fxProcess2 = result.Add(new HidePuzzleFxProcess(hideList));
                        var fxWinProcess2 = result.Add(new TimeoutFxProcess(1, FxProcess.GroupType.PuzzleSimple));

                        // Order of the effects: the last tile flips, a timeout (1) passes, the
                        // whole group is hidden, then a second timeout (1) follows.
                        fxWinProcess.StartAfter(fxProcess1);
                        fxProcess2.StartAfter(fxWinProcess);
                        fxWinProcess2.StartAfter(fxProcess2);

                    }
                    break;
                case MoveResultType.Fail:
                    {
                        // On a mismatch, every face-up cell plus the new one is turned back. The
                        // new cell's open effect has no StartAfter, and only the close waits for
                        // the timeout.
                        List<Index2<RightCoord>> closeList = new List<Index2<RightCoord>>(OpenedList);
                        closeList.Add(coord);
                        OpenedList.Clear();
                        result.Add(new OpenPuzzleFxProcess(coord));
                        var fxWinProcess2 = result.Add(new TimeoutFxProcess(1, FxProcess.GroupType.PuzzleSimple));
                        var fxProcess2 = result.Add(new ClosePuzzleFxProcess(closeList));

                        fxProcess2.StartAfter(fxWinProcess2);
                    }
                    break;
            }

            // Runs after the solved flags are set, so the base completion check sees a finishing
            // match within this same call.
            CheckComplete();

            return result;
        }

        public override bool IsComplete()
        {
            return Solved.All(a => a);
        }
    }
}
