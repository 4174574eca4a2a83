/*
 * Stores one direction from 0 to 3 per cell, chosen at random at the start. Rotate advances one
 * cell by a step with wraparound and returns a MoveResult: the rotate effect, followed by a
 * timeout (0.5). The puzzle is complete when every cell is at direction 0.
 */
using static Utils.Helper;
using System;
using Utils;
using System.Linq;

namespace GameLogic
{
    public class Puzzle3Progress : PuzzleProgress<Puzzle3StartSettings>
    {
        public const int DirectionCount = 4;
        public RightCoord SetInfo;
        public Array2<RightCoord, int> Array;
        public Maybe<Index2<RightCoord>> SelectedTileCoord;

        public Puzzle3Progress(Random random, Puzzle3StartSettings startSettings) : base(startSettings)
        {
            StartSettings = startSettings;

            SetInfo = new RightCoord(StartSettings.Row, StartSettings.Column);
            Array = new Array2<RightCoord, int>(SetInfo);

            SelectedTileCoord.SetToNull();

            Generate(random);
        }

        private void Generate(Random random)
        {
            foreach (var index in Array.TraverseIndex())
            {
                Array.Set(index, random.Next(DirectionCount));
            }
        }

        public MoveResult Rotate(Index2<RightCoord> coord)
        {
            int direction = Array.Get(coord);
            // Example: direction 3 becomes (3 + 1) mod 4 = 0, so four clicks bring a cell back to
            // where it started.
            Array.Set(coord, (direction + 1).Mod(DirectionCount));

            // Completion is checked right after the data changes, before the effects are built.
            CheckComplete();

            MoveResult moveResult = new MoveResult();
            var rotatePuzzleFxProcess = moveResult.Add(new RotatePuzzleFxProcess(coord, 1));
            var timeoutFxProcess = moveResult.Add(new TimeoutFxProcess(0.5f, FxProcess.GroupType.PuzzleSimple));
            timeoutFxProcess.StartAfter(rotatePuzzleFxProcess);
            return moveResult;
        }

        public override bool IsComplete()
        {
            return Array.All(direction => direction == 0);
        }
    }
}
