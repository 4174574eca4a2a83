/*
 * Turns puzzle 8 effect processes into visuals and sound. Selecting shows the second, red
 * highlight on the picked tile and plays the picked sound, and deselecting hides it. A swap
 * animates both tiles, clears both highlights and plays the moved sound. Only swap processes get a
 * process render; other process types get null there. Execute throws for any process type it does
 * not know.
 */
using System;
using DataBaseLib;
using Utils;

namespace GameLogic
{
    public class Puzzle8FxController : PuzzleFxController<Puzzle8GridManager>
    {
        public Puzzle8FxController(Puzzle8GridManager puzzle8GridManager)
            : base(puzzle8GridManager)
        {
        }

        public override FxProcessRender GetPuzzleFxProcessRender(FxProcess fxProcess)
        {
            if (fxProcess is SwapPuzzleFxProcess)
                return new PuzzleFxProcessRender<Puzzle8GridManager>(this, fxProcess);

            return null;
        }

        public override void Execute(FxProcess fxProcess)
        {
            if (fxProcess is SelectPuzzleFxProcess)
            {
                var selectPuzzleFxProcess = fxProcess as SelectPuzzleFxProcess;
                
                GridManager.ShowSelection2(selectPuzzleFxProcess.TileCoord, 1.0f);
                SoundManager.Instance.Play(SoundType.puzzle_picked);
            }
            else if (fxProcess is DeselectPuzzleFxProcess)
            {
                var deselectPuzzleFxProcess = fxProcess as DeselectPuzzleFxProcess;

                GridManager.HideSelection2();
            }
            else if (fxProcess is SwapPuzzleFxProcess)
            {
                var swapPuzzleFxProcess = fxProcess as SwapPuzzleFxProcess;

                Puzzle8TileRender tileRender1 = GridManager.GetPuzzleTile(swapPuzzleFxProcess.RightTileCoord1);
                // The process is built after the swap in Progress.Move, so each tile starts from
                // the position the other tile now holds and ends at its own new one.
                tileRender1.MoveTo(swapPuzzleFxProcess.RealTileCoord2, swapPuzzleFxProcess.RealTileCoord1, 2.0f);
                Puzzle8TileRender tileRender2 = GridManager.GetPuzzleTile(swapPuzzleFxProcess.RightTileCoord2);
                // The two tiles travel at different depths, 2.0 and 2.2, instead of the 0.5
                // resting depth, so their paths do not sit in the same plane.
                tileRender2.MoveTo(swapPuzzleFxProcess.RealTileCoord1, swapPuzzleFxProcess.RealTileCoord2, 2.2f);

                GridManager.HideSelection1();
                GridManager.HideSelection2();
                
                SoundManager.Instance.Play(SoundType.puzzle_moved);
            }
            else
                throw new Exception("Unknown stateFxProcess {0}".Fmt(fxProcess.GetType().Name.Envelope()));
        }
    }
}
