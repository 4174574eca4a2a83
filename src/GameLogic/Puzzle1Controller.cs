/*
 * Specializes the generic puzzle controller for the tile-swap puzzle. It supplies factories for
 * the progress, grid manager and effect controller, and each frame handles hover highlighting and
 * clicks. Clicking a hovered tile does one of three things: swaps if the progress allows a move to
 * it, deselects if that tile is already selected, or selects it otherwise. Each outcome comes back
 * as an effect process that Puzzle1FxController turns into highlights, tile movement and sounds.
 */
using System;
using System.Linq;
using UnityEngine;
using Utils;

namespace GameLogic
{
    public class Puzzle1Controller : PuzzleController<Puzzle1StartSettings, Puzzle1Progress, Puzzle1GridManager, Puzzle1FxController>
    {
        public Puzzle1Controller(LevelNumber levelNumber, Puzzle1StartSettings startSettings, PuzzlePanelGui puzzlePanelGui, PuzzleTopRightPanelGui puzzleTopRightPanelGui, PuzzleTopLeftPanelGui puzzleTopLeftPanelGui, PuzzleHelpPanelGui puzzleHelpPanelGui, PuzzleCompletedPanelGui puzzleCompletedPanelGui, PuzzleWinPanelGui puzzleWinPanelGui, ZtmlPanelGui ztmlPanelGui, StateMachineData stateMachineData, IStateMachine stateMachine)
            : base(levelNumber, startSettings, puzzlePanelGui, puzzleTopRightPanelGui, puzzleTopLeftPanelGui, puzzleHelpPanelGui, puzzleCompletedPanelGui, puzzleWinPanelGui, ztmlPanelGui, stateMachineData, stateMachine)
        {

        }

        protected override Puzzle1Progress ConstructPuzzleProgress(System.Random random, Puzzle1StartSettings startSettings)
        {
            // The progress is built from the random source and start settings that the base
            // provides.
            return new Puzzle1Progress(random, startSettings);
        }

        protected override Puzzle1GridManager ConstructGridManager(Puzzle1Progress progress)
        {
            // The grid manager reads the progress and gets the asset bundle manager from the
            // shared state data.
            return new Puzzle1GridManager(progress, StateMachineData.AssetBundleManager);
        }

        protected override Puzzle1FxController ConstructPuzzleFxController(Puzzle1GridManager gridManager)
        {
            return new Puzzle1FxController(gridManager);
        }

        public override void OnUpdate(float elapse)
        {
            base.OnUpdate(elapse);
            // When disabled, the base update still runs but hover and clicks are ignored.
            if (!Enable)
            {
                return;
            }


            // Finds the tile under the pointer through the camera; the result is null when no tile
            // is hovered.
            var selectedTileRender = GridManager.GetSelectedPuzzleTile(Camera);
            if (selectedTileRender != null)
            {
                // The hover uses the first highlight and the clicked selection uses the second, so
                // both can show at once.
                GridManager.ShowSelection1(selectedTileRender, 1f);
            }
            else
            {
                GridManager.HideSelection1();
            }

            // Acts only on the frame the left mouse button goes down while a tile is hovered.
            if (selectedTileRender != null && Input.GetMouseButtonDown(0))
            {
                // A permitted move is tested first, so it takes priority over the same-tile and
                // select branches.
                if (Progress.CanMove(selectedTileRender.RightCoord))
                {
                    var moveResult = Progress.Move(selectedTileRender.RightCoord);
                    FxController.Execute(moveResult);
                }
                else if (Progress.SelectedSame(selectedTileRender.RightCoord))
                {
                    // Clicking the tile that is already selected clears the selection.
                    var deselectPuzzleFxProcess = Progress.Deselect();
                    FxController.Execute(deselectPuzzleFxProcess);
                }
                else
                {
                    // Any other tile becomes the new selection.
                    var selectPuzzleFxProcess = Progress.Select(selectedTileRender.RightCoord);
                    FxController.Execute(selectPuzzleFxProcess);
                }
            }

        }

        protected override void OnWin()
        {
            // Clears both highlights once the puzzle is won.
            GridManager.HideSelection1();
            GridManager.HideSelection2();
        }

        protected override string GetPuzzleDesription()
        {
            // Fetches the localized description for this puzzle type.
            return StateMachineData.GetLocalizedText(DataBaseLib.LocalizedTextType.PuzzleDescription01);
        }
    }

    public class Puzzle1FxController : PuzzleFxController<Puzzle1GridManager>
    {
        public Puzzle1FxController(Puzzle1GridManager puzzle1GridManager)
            : base(puzzle1GridManager)
        {

        }


        /// <summary>
        /// Only a swap gets a render object; every other process returns null.
        /// </summary>
        public override FxProcessRender GetPuzzleFxProcessRender(FxProcess fxProcess)
        {
            if (fxProcess is SwapPuzzleFxProcess)
            {
                return new PuzzleFxProcessRender<Puzzle1GridManager>(this, fxProcess);
            }
            else
            {
                return null;
            }
        }
        



        /// <summary>
        /// Dispatches on the concrete process type. Anything other than select, deselect or swap
        /// throws an exception naming the type.
        /// </summary>
        public override void Execute(FxProcess fxProcess)
        {
            if (fxProcess is SelectPuzzleFxProcess)
            {
                var selectPuzzleFxProcess = fxProcess as SelectPuzzleFxProcess;
                // Marks the selected tile with the second highlight at full strength and plays the
                // select sound.
                GridManager.ShowSelection2(selectPuzzleFxProcess.TileCoord, 1f);
                SoundManager.Instance.Play(DataBaseLib.SoundType.Puzzle_TileSelect);
            }
            else if (fxProcess is DeselectPuzzleFxProcess)
            {
                var deselectPuzzleFxProcess = fxProcess as DeselectPuzzleFxProcess;
                GridManager.HideSelection2();
            }
            else if (fxProcess is SwapPuzzleFxProcess)
            {
                var swapPuzzleFxProcess = fxProcess as SwapPuzzleFxProcess;
                // Tiles are looked up by their correct coordinates and moved between the real
                // ones. Tile 1 gets real coordinate 2, then 1, and 2 s. Tile 2 gets the reverse
                // pair and 2.2 s, so it finishes 0.2 s later.
                var tile1 = GridManager.GetPuzzleTile(swapPuzzleFxProcess.RightTileCoord1);
                const float time1 = 2f;
                tile1.MoveTo(swapPuzzleFxProcess.RealTileCoord2, swapPuzzleFxProcess.RealTileCoord1, time1);
                var tile2 = GridManager.GetPuzzleTile(swapPuzzleFxProcess.RightTileCoord2);
                tile2.MoveTo(swapPuzzleFxProcess.RealTileCoord1, swapPuzzleFxProcess.RealTileCoord2, time1 + 0.2f);
                // Both highlights are cleared as soon as the swap starts.
                GridManager.HideSelection1();
                GridManager.HideSelection2();

                SoundManager.Instance.Play(DataBaseLib.SoundType.Puzzle_TileMove);

            }
            else
            {
                throw new Exception(string.Format("Unknown stateFxProcess {0}", fxProcess.GetType().Name.Envelope()));
            }
        }




    }
}
