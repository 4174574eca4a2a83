/*
 * Builds the progress, grid and animation parts of a puzzle solved by dragging tiles, and turns
 * mouse drags into moves. Pressing on a tile starts a drag. While the button stays held and no
 * animation runs, each new tile under the cursor that Progress.CanMove accepts is moved to, and
 * the drag then continues from that tile. Releasing the button ends the drag, whether or not the
 * cursor is over a tile.
 */
using System;
using Assets.Scripts.Utils;
using DataBaseLib;
using UnityEngine;
using Utils;

namespace GameLogic
{
	public class Puzzle7Controller : PuzzleController<Puzzle7StartSettings, Puzzle7Progress, Puzzle7GridManager, Puzzle7FxController>
	{
		public Puzzle7Controller(
			LevelNumber levelNumber,
			Puzzle7StartSettings puzzle7StartSettings,
			PuzzlePanelGui puzzlePanelGui,
			PuzzleTopRightPanelGui puzzleTopRightPanelGui,
			PuzzleTopLeftPanelGui puzzleTopLeftPanelGui,
			PuzzleHelpPanelGui puzzleHelpPanelGui,
			PuzzleCompletedPanelGui puzzleCompletedPanelGui,
			PuzzleWinPanelGui puzzleWinPanelGui,
			ZtmlPanelGui ztmlPanelGui,
			StateMachineData stateMachineData,
			IStateMachine stateMachine) :
			base(levelNumber, puzzle7StartSettings, puzzlePanelGui, puzzleTopRightPanelGui, puzzleTopLeftPanelGui, puzzleHelpPanelGui, puzzleCompletedPanelGui, puzzleWinPanelGui, ztmlPanelGui, stateMachineData, stateMachine)
		{
		}

		protected override Puzzle7Progress ConstructPuzzleProgress(System.Random random, Puzzle7StartSettings startSettings)
		{
			return new Puzzle7Progress(random, startSettings);
		}

		protected override Puzzle7GridManager ConstructGridManager(Puzzle7Progress progress)
		{
			return new Puzzle7GridManager(progress, StateMachineData.AssetBundleManager);
		}

		protected override Puzzle7FxController ConstructPuzzleFxController(Puzzle7GridManager gridManager)
		{
			return new Puzzle7FxController(gridManager);
		}

		protected override void OnWin()
		{
			GridManager.HideSelection();
		}

		protected override string GetPuzzleDesription()
		{
			return StateMachineData.GetLocalizedText(LocalizedTextType.Puzzle7Name);
		}

		bool Drag;
		Index2<RealCoord> SelectedRealCoord;

		public override void OnUpdate(float elapse)
		{
			base.OnUpdate(elapse);
			if (!Enable)
			{
				return;
			}

			var selectedTile = GridManager.GetSelectedPuzzleTile(Camera);
			if (selectedTile != null)
			{
				// The tile's right coordinate is the Progress.Array index whose value equals the
				// hovered tile's real coordinate; the selection is then shown on the grid tile at
				// that index.
				var selectedIndex = Progress.Array.FindIndex(i => i.IsEqual(selectedTile.RealCoord));
				if (selectedIndex.IsJust)
				{
					if (Input.GetMouseButtonDown(0) && !Drag)
					{
						Drag = true;
						SelectedRealCoord = selectedTile.RealCoord;
						GridManager.ShowSelection(GridManager.PuzzleTile.Get(selectedIndex.Value), 1);
					}
				}
				if (Drag && Input.GetMouseButton(0))
				{
					// Moves are only taken while no animation is running, so a fast drag cannot
					// queue moves on top of tiles still in motion.
					if (!FxController.InProcess())
					{
						if (SelectedRealCoord.NotEqual(selectedTile.RealCoord))
						{
							if (Progress.CanMove(SelectedRealCoord, selectedTile.RealCoord))
							{
								var moveResult = Progress.Move(SelectedRealCoord, selectedTile.RealCoord);
								FxController.Execute(moveResult);
								// The anchor moves to the tile just reached, so the next move is
								// measured from there.
								SelectedRealCoord = selectedTile.RealCoord;
							}
						}
					}
				}
				else if (Drag && !Input.GetMouseButton(0))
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
