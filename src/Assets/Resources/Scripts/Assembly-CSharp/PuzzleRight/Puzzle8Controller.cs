/*
 * Builds the puzzle 8 progress, grid manager and effect controller for the shared puzzle
 * controller, and handles click-to-swap input each frame. The tile under the pointer gets the
 * hover highlight. With no tile selected, any tile is highlighted. Once a tile is selected, only
 * tiles that can be swapped with it are highlighted. A left click makes the move, clears the
 * selection when it hits the selected tile again, or otherwise selects the clicked tile. The
 * FxProcess or MoveResult from the progress goes to the effect controller to be shown.
 */
using System;
using DataBaseLib;
using NetLoggerLib.State;
using UnityEngine;
using Random = System.Random;

namespace GameLogic
{
    public class Puzzle8Controller : PuzzleController<Puzzle8StartSettings, Puzzle8Progress, Puzzle8GridManager, Puzzle8FxController>
    {
        public Puzzle8Controller(LevelNumber levelNumber, Puzzle8StartSettings startSettings, PuzzlePanelGui puzzlePanelGui, PuzzleTopRightPanelGui puzzleTopRightPanelGui,
            PuzzleTopLeftPanelGui puzzleTopLeftPanelGui, PuzzleHelpPanelGui puzzleHelpPanelGui, PuzzleCompletedPanelGui puzzleCompletedPanelGui, PuzzleWinPanelGui puzzleWinPanelGui,
            ZtmlPanelGui ztmlPanelGui, StateMachineData stateMachineData, IStateMachine stateMachine) :
            base(levelNumber, startSettings, puzzlePanelGui, puzzleTopRightPanelGui, puzzleTopLeftPanelGui, puzzleHelpPanelGui, puzzleCompletedPanelGui, puzzleWinPanelGui, ztmlPanelGui, stateMachineData, stateMachine)
        {
        }

        protected override Puzzle8Progress ConstructPuzzleProgress(Random random, Puzzle8StartSettings startSettings)
        {
            return new Puzzle8Progress(random, startSettings);
        }

        protected override Puzzle8GridManager ConstructGridManager(Puzzle8Progress progress)
        {
            return new Puzzle8GridManager(progress, StateMachineData.AssetBundleManager);
        }

        protected override Puzzle8FxController ConstructPuzzleFxController(Puzzle8GridManager gridManager)
        {
            Puzzle8FxController puzzle8FxController = new Puzzle8FxController(gridManager);
            return puzzle8FxController;
        }

        public override void OnUpdate(Single elapse)
        {
            base.OnUpdate(elapse);

            // The base update still runs while disabled; only input handling is skipped.
            if (!Enable)
                return;

            Puzzle8TileRender tileRender = GridManager.GetSelectedPuzzleTile(Camera);

            if (tileRender == null)
                GridManager.HideSelection1();
            else
            {
                // With a selection active, the hover highlight marks only valid swap targets; the
                // selected tile itself fails CanMove, so hovering it hides the highlight.
                if (Progress.SelectedTileCoord.IsJust)
                {
                    if (Progress.CanMove(tileRender.RightCoord))
                    {
                        GridManager.ShowSelection1(tileRender, 1.0f);
                    }
                    else
                        GridManager.HideSelection1();
                }
                else
                    GridManager.ShowSelection1(tileRender, 1.0f);
            }

            if (tileRender != null && Input.GetMouseButtonDown(0))
            {
                // CanMove is false when nothing is selected, so the first click always falls
                // through to selecting.
                if (Progress.CanMove(tileRender.RightCoord))
                {
                    MoveResult moveResult = Progress.Move(tileRender.RightCoord);
                    FxController.Execute(moveResult);
                }
                else
                {
                    // A click on a tile that is neither the selected one nor a valid target
                    // replaces the selection with that tile.
                    if (Progress.SelectedSame(tileRender.RightCoord))
                    {
                        FxProcess selectPuzzleFxProcess = Progress.Deselect();
                        FxController.Execute(selectPuzzleFxProcess);
                    }
                    else
                    {
                        FxProcess selectPuzzleFxProcess = Progress.Select(tileRender.RightCoord);
                        FxController.Execute(selectPuzzleFxProcess);
                    }
                }
            }
        }

        protected override void OnWin()
        {
            // Both highlights are cleared on a win, since input handling no longer hides them.
            GridManager.HideSelection1();
            GridManager.HideSelection2();
        }

        protected override string GetPuzzleDesription()
        {
            return StateMachineData.GetLocalizedText(LocalizedTextType.puzzle_8);
        }
    }
}
