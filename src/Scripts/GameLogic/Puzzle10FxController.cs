/*
 * Turns the sliding-column puzzle's effect processes into tile animations on the grid manager.
 * GetPuzzleFxProcessRender wraps the move, drop and hole-reveal process types in the same generic
 * render and returns null for any other type. Execute applies each of those three types directly
 * to the tiles and throws for anything else.
 */
using System;
using Utils;

namespace GameLogic
{
    public class Puzzle10FxController : PuzzleFxController<Puzzle10GridManager>
    {
        public Puzzle10FxController(Puzzle10GridManager puzzle10GridManager)
            : base(puzzle10GridManager)
        {
        }

        public override FxProcessRender GetPuzzleFxProcessRender(FxProcess fxProcess)
        {
            // All three handled types share one generic render class; returning null means the
            // process type is not handled here.
            if (fxProcess is Puzzle10MovePuzzleFxProcess)
            {
                return new PuzzleFxProcessRender<Puzzle10GridManager>(this, fxProcess);
            }
            if (fxProcess is Puzzle10DropPuzzleFxProcess)
            {
                return new PuzzleFxProcessRender<Puzzle10GridManager>(this, fxProcess);
            }
            if (fxProcess is Puzzle10ShowHoleFxProcess)
            {
                return new PuzzleFxProcessRender<Puzzle10GridManager>(this, fxProcess);
            }
            return null;
        }

        public override void Execute(FxProcess fxProcess)
        {
            if (fxProcess is Puzzle10MovePuzzleFxProcess)
            {
                var moveFxPeocess = fxProcess as Puzzle10MovePuzzleFxProcess;
                // The tile is found by its RightCoord slot, which never changes, and then animated
                // towards the RealCoord cell it now occupies.
                var puzzleTileRender = GridManager.GetPuzzleTile(moveFxPeocess.RightCoord);
                puzzleTileRender.MoveTo(moveFxPeocess.RealCoord);
            }
            else if (fxProcess is Puzzle10ShowHoleFxProcess)
            {
                GridManager.ShowHole();
            }
            else if (fxProcess is Puzzle10DropPuzzleFxProcess)
            {
                var dropFxPeocess = fxProcess as Puzzle10DropPuzzleFxProcess;
                var puzzleTileRender = GridManager.GetPuzzleTile(dropFxPeocess.RightCoord);
                // Drops use MoveImpTo, which differs from MoveTo only in passing the vector (0, 1,
                // 0) and Helper.Trivial instead of Vector3.zero and Helper.Square.
                puzzleTileRender.MoveImpTo(dropFxPeocess.RealCoord);
            }
            else
            {
                // Any process type not listed above is treated as an error rather than ignored.
                throw new Exception(string.Format("Unknown stateFxProcess {0}", fxProcess.GetType().Name.Envelope()));
            }
        }
    }
}
