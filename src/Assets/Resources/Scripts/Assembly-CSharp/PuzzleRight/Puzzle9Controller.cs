/*
 * Handles drag-to-swap for puzzle 9. Pressing the button on a tile starts a drag and highlights
 * it. While the button is held, moving onto another tile whose real position CanMove accepts makes
 * a move, and the drag origin follows the dragged tile so the drag can go on. Releasing the
 * button, over a tile or not, ends the drag and hides the highlight. A move starts only when no
 * effect is running.
 */
using System;
using DataBaseLib;
using NetLoggerLib.State;
using UnityEngine;
using Utils;
using Random = System.Random;

namespace GameLogic
{
	public class Puzzle9Controller : PuzzleController<Puzzle9StartSettings, Puzzle9Progress, Puzzle9GridManager, Puzzle9FxController>
	{
		/// <summary>
		/// Drag is true from press until release. SelectedRealCoord is the real position of the
		/// dragged tile and is updated after each move.
		/// </summary>
		private Boolean Drag;
		private Index2<RealCoord> SelectedRealCoord;

		public Puzzle9Controller(LevelNumber levelNumber, Puzzle9StartSettings puzzle9StartSettings, PuzzlePanelGui puzzlePanelGui, PuzzleTopRightPanelGui puzzleTopRightPanelGui,
			PuzzleTopLeftPanelGui puzzleTopLeftPanelGui, PuzzleHelpPanelGui puzzleHelpPanelGui, PuzzleCompletedPanelGui puzzleCompletedPanelGui, PuzzleWinPanelGui puzzleWinPanelGui,
			ZtmlPanelGui ztmlPanelGui, StateMachineData stateMachineData, IStateMachine stateMachine) :
			base(levelNumber, puzzle9StartSettings, puzzlePanelGui, puzzleTopRightPanelGui, puzzleTopLeftPanelGui, puzzleHelpPanelGui, puzzleCompletedPanelGui, puzzleWinPanelGui, ztmlPanelGui, stateMachineData, stateMachine)
		{
		}

		protected override Puzzle9Progress ConstructPuzzleProgress(Random random, Puzzle9StartSettings startSettings)
		{
			return new Puzzle9Progress(random, startSettings);
		}

		protected override Puzzle9GridManager ConstructGridManager(Puzzle9Progress progress)
		{
			return new Puzzle9GridManager(progress, StateMachineData.AssetBundleManager);
		}

		protected override Puzzle9FxController ConstructPuzzleFxController(Puzzle9GridManager gridManager)
		{
			Puzzle9FxController puzzle9FxController = new Puzzle9FxController(gridManager);
			return puzzle9FxController;
		}

	    protected override void OnWin()
	    {
            GridManager.HideSelection();
	    }

	    protected override string GetPuzzleDesription()
	    {
	        return StateMachineData.GetLocalizedText(LocalizedTextType.puzzle_9);
	    }

	    public override void OnUpdate(Single elapse)
		{
			base.OnUpdate(elapse);

			if (!Enable)
				return;

			Puzzle9TileRender selectedTile = GridManager.GetSelectedPuzzleTile(Camera);
		    if (selectedTile != null)
		    {
		        // Looks for the slot whose Array entry equals the real position of the tile under
		        // the pointer.
		        Maybe<Index2<RightCoord>> maybe = Progress.Array.FindIndex(i => CompareHelper.IsEqual(selectedTile.RealCoord, i));
		        if (maybe.IsJust)
		        {
		            if (Input.GetMouseButtonDown(0) && !Drag)
		            {
		                Drag = true;
		                SelectedRealCoord = selectedTile.RealCoord;
		                GridManager.ShowSelection(GridManager.PuzzleTile.Get(maybe.Value), 1.0f);
		            }
		        }

		        if (Drag && Input.GetMouseButton(0))
		        {
		            // The target must differ from the drag origin and pass CanMove, and no effect
		            // may still be playing. Otherwise the check simply repeats on the next frame
		            // while the button is held.
		            if (!FxController.InProcess() && CompareHelper.NotEqual(SelectedRealCoord, selectedTile.RealCoord) && Progress.CanMove(SelectedRealCoord, selectedTile.RealCoord))
		            {
		                MoveResult moveResult= Progress.Move(SelectedRealCoord, selectedTile.RealCoord);
		                FxController.Execute(moveResult);

		                // The origin follows the tile to its new spot, so dragging on moves the
		                // same tile again.
		                SelectedRealCoord = selectedTile.RealCoord;
		            }
		        }
		        else
		            if (Drag && !Input.GetMouseButton(0))
		            {
		                Drag = false;
		                GridManager.HideSelection();
		            }
		    }
		    else if (Drag && !Input.GetMouseButton(0))
		    {
		        Drag = false;
		        GridManager.HideSelection();
		    }
		}
	}
}
