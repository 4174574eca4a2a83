/*
 * Connects the sliding-column puzzle variant to the generic puzzle controller. The factory
 * overrides build the progress model from a random source, then the grid renderer from that
 * progress, then the effect controller from that grid; each factory takes the product of the one
 * before it. On each frame, OnUpdate highlights the tile under the camera and starts a drag when
 * the left button is pressed on a playable tile. While the button is held, the dragged tile
 * follows the mouse. On release, the column under the mouse goes to Progress.EndDrag. Each move
 * result from StartDrag or EndDrag is passed to FxController.Execute to be animated.
 */
using System;
using UnityEngine;
using DataBaseLib;
using Utils;

namespace GameLogic
{
    public class Puzzle10Controller : PuzzleController<Puzzle10StartSettings, Puzzle10Progress, Puzzle10GridManager, Puzzle10FxController>
    {
        public Puzzle10Controller(LevelNumber levelNumber, Puzzle10StartSettings puzzle10StartSettings,
            PuzzlePanelGui puzzlePanelGui, PuzzleTopRightPanelGui puzzleTopRightPanelGui, PuzzleTopLeftPanelGui puzzleTopLeftPanelGui, PuzzleHelpPanelGui puzzleHelpPanelGui,
            PuzzleCompletedPanelGui puzzleCompletedPanelGui, PuzzleWinPanelGui puzzleWinPanelGui, ZtmlPanelGui ztmlPanelGui,
            StateMachineData stateMachineData, IStateMachine stateMachine)
            : base(levelNumber, puzzle10StartSettings, puzzlePanelGui, puzzleTopRightPanelGui, puzzleTopLeftPanelGui, puzzleHelpPanelGui,
            puzzleCompletedPanelGui, puzzleWinPanelGui, ztmlPanelGui, stateMachineData, stateMachine)
        {
        }

        protected override Puzzle10Progress ConstructPuzzleProgress(System.Random random, Puzzle10StartSettings startSettings)
        {
            return new Puzzle10Progress(random, startSettings);
        }
        protected override Puzzle10GridManager ConstructGridManager(Puzzle10Progress progress)
        {
            return new Puzzle10GridManager(progress, StateMachineData.AssetBundleManager);
        }
        protected override Puzzle10FxController ConstructPuzzleFxController(Puzzle10GridManager gridManager)
        {
            return new Puzzle10FxController(gridManager);
        }
        protected override void OnWin()
        {
            // On a win, the selection marker is hidden so it does not stay over the solved grid.
            GridManager.HideSelection();
        }
        protected override string GetPuzzleDesription()
        {
            return StateMachineData.GetLocalizedText(LocalizedTextType.Puzzle_10_Description);
        }
        public override void OnUpdate(float elapse)
        {
            // The base update runs before the Enable check, so it keeps running even while this
            // controller ignores input.
            base.OnUpdate(elapse);

            if (!Enable)
            {
                return;
            }
            var selectedPuzzleTile = GridManager.GetSelectedPuzzleTile(Camera);

            if (selectedPuzzleTile != null)
            {
                GridManager.ShowSelection(selectedPuzzleTile, 1f);
            }
            else
            {
                GridManager.HideSelection();
            }

#region
            if (selectedPuzzleTile != null)
            {
                // FindIndex only searches tiles outside the first row, so a hovered first-row tile
                // yields Nothing and cannot be dragged.
                var tileCoord = Progress.FindIndex(selectedPuzzleTile.RealCoord);
                // GetMouseButtonDown is true only on the frame of the press. The IsDrag check
                // matters because StartDrag throws if a drag is already active.
                if (tileCoord.IsJust && Input.GetMouseButtonDown(0) && !Progress.IsDrag())
                {
                    var fxProcess = Progress.StartDrag(tileCoord.Value);
                    FxController.Execute(fxProcess);
                }
            }
            // While the button stays down, the dragged tile is moved straight to the mouse's world
            // position. Puzzle10TileRender.SetPosition clamps that position to the grid's extent.
            if ((Progress.IsDrag() && Input.GetMouseButton(0)))
            {
                var mouseWorldPosition = GridManager.GetMousePosition2(SceneHierarchy.Camera, 2f);
                GridManager.GetPuzzleTile(Progress.SelectedTileCoord.Value).SetPosition(mouseWorldPosition);
            }
            // A release is detected as an active drag with the button no longer held. Only the
            // column projection of the mouse's real coordinate is passed on, because EndDrag
            // chooses the row itself.
            if (Progress.IsDrag() && !Input.GetMouseButton(0))
            {
                var mouseWorldPosition = GridManager.GetMousePosition2(SceneHierarchy.Camera, 2f);
                var realCoord = mouseWorldPosition.GetCoord<RealCoord>();
                var fxProcess = Progress.EndDrag(Progress.SetInfoReal.Projector2.GetProj(realCoord));
                FxController.Execute(fxProcess);
            }
#endregion
        }
    }
}
