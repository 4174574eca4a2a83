/*
 * Handles dragging for the fifteen-style sliding puzzle. Pressing on a tile that is not a hole
 * starts a drag. While the button stays down, moving onto another tile that Puzzle4Progress allows
 * as a move performs that move, and the drag follows the moved tile. Releasing the button ends the
 * drag and hides the selection frame. Moves come back as MoveResults that Puzzle4FxController
 * plays by sliding tiles through the grid manager and showing holes.
 */
using DataBaseLib;
using System.Linq;
using UnityEngine;
using Utils;

namespace GameLogic
{
    public class Puzzle4Controller : PuzzleController<Puzzle4StartSettings, Puzzle4Progress, Puzzle4GridManager, Puzzle4FxController>
    {
        /// <summary>
        /// True from the press that picked a tile until the button is released.
        /// </summary>
        private bool Drag;
        /// <summary>
        /// Current real position of the dragged tile. It is updated after each move so the next
        /// move starts from where the tile now is.
        /// </summary>
        private Index2<RealCoord> SelectedRealPosition;

        public Puzzle4Controller(LevelNumber levelNumber, Puzzle4StartSettings puzzle4StartSettings,
            PuzzlePanelGui puzzlePanelGui, PuzzleTopRightPanelGui puzzleTopRightPanelGui,
            PuzzleTopLeftPanelGui puzzleTopLeftPanelGui, PuzzleHelpPanelGui puzzleHelpPanelGui,
            PuzzleCompletedPanelGui puzzleCompletedPanelGui, PuzzleWinPanelGui puzzleWinPanelGui, ZtmlPanelGui ztmlPanelGui,
            StateMachineData stateMachineData, IStateMachine stateMachine)
            : base(levelNumber, puzzle4StartSettings, puzzlePanelGui, puzzleTopRightPanelGui,
                  puzzleTopLeftPanelGui, puzzleHelpPanelGui, puzzleCompletedPanelGui, puzzleWinPanelGui, ztmlPanelGui, stateMachineData, stateMachine)
        {
        }

        protected override Puzzle4Progress ConstructPuzzleProgress(System.Random random,
             Puzzle4StartSettings startSettings)
        {
            return new Puzzle4Progress(random, startSettings);
        }

        protected override Puzzle4GridManager ConstructGridManager(Puzzle4Progress progress)
        {
            return new Puzzle4GridManager(progress, StateMachineData.AssetBundleManager);
        }

        protected override Puzzle4FxController ConstructPuzzleFxController(Puzzle4GridManager gridManager)
        {
            return new Puzzle4FxController(gridManager);
        }

        public override void OnUpdate(float elapse)
        {
            base.OnUpdate(elapse);

            if (!Enable)
            {
                return;
            }

            Puzzle4TileColliderRender selectedTile = GridManager.GetSelectedPuzzleTile(Camera);

            if (selectedTile != null)
            {
                // Searches Progress.Array for the cell whose value equals the hovered tile's real
                // position. A match gives the index under which that tile's render is stored in
                // GridManager.PuzzleTile.
                Maybe<Index2<RightCoord>> selectedTileIndex = Progress.Array.FindIndex(i => selectedTile.RealPosition.IsEqual(i));
                if (selectedTileIndex.IsJust)
                {
                    if (Input.GetMouseButtonDown(0) &&
                        !Drag)
                    {
                        Index2<RealCoord> realPosition = selectedTile.RealPosition;
                        // Hole positions cannot start a drag.
                        if (!Progress.HoleArray.Any(hole => hole == realPosition))
                        {
                            Drag = true;
                            SelectedRealPosition = selectedTile.RealPosition;
                            GridManager.ShowSelection(GridManager.PuzzleTile.Get(selectedTileIndex.Value), 1);
                        }
                    }
                }

                // Runs only on frames where the pointer is over a tile. Moving over empty space
                // while the button is held leaves the drag as it is.
                if (Drag && Input.GetMouseButton(0))
                {
                    // Example: dragging from position A onto an allowed B moves once, and
                    // SelectedRealPosition then becomes B. Staying over B on later frames
                    // therefore does not repeat the move.
                    if (SelectedRealPosition.NotEqual(selectedTile.RealPosition) &&
                        Progress.CanMove(SelectedRealPosition, selectedTile.RealPosition))
                    {
                        MoveResult moveResult = Progress.Move(SelectedRealPosition, selectedTile.RealPosition);
                        FxController.Execute(moveResult);

                        SelectedRealPosition = selectedTile.RealPosition;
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
                // A release with the pointer off every tile still ends the drag, so the drag
                // cannot stay active after the button is up.
                Drag = false;
                GridManager.HideSelection();
            }
        }

        protected override void OnWin()
        {
            GridManager.HideSelection();
        }

        protected override string GetPuzzleDesription()
        {
            return StateMachineData.GetLocalizedText(LocalizedTextType.Puzzle15Description);
        }
    }

    public class Puzzle4FxController : PuzzleFxController<Puzzle4GridManager>
    {
        public Puzzle4FxController(Puzzle4GridManager puzzle4GridManager) : base(puzzle4GridManager)
        {
        }

        /// <summary>
        /// Both the hole reveal and tile moves use the generic puzzle renderer; any other process
        /// gives null.
        /// </summary>
        public override FxProcessRender GetPuzzleFxProcessRender(FxProcess fxProcess)
        {
            if (fxProcess is FifteenShowHoleFxProcess)
            {
                FxProcessRender fxProcessRender = new PuzzleFxProcessRender<Puzzle4GridManager>(this, fxProcess);
                return fxProcessRender;
            }
            else if (fxProcess is FifteenMovePuzzleFxProcess)
            {
                FxProcessRender fxProcessRender = new PuzzleFxProcessRender<Puzzle4GridManager>(this, fxProcess);
                return fxProcessRender;
            }
            return null;
        }


        /// <summary>
        /// A move process slides the tile at its right position to its real position and plays the
        /// move sound. A show-hole process reveals the holes. Any other type throws.
        /// </summary>
        public override void Execute(FxProcess fxProcess)
        {
            if (fxProcess is FifteenMovePuzzleFxProcess)
            {
                FifteenMovePuzzleFxProcess fifteenFxProcess = fxProcess as FifteenMovePuzzleFxProcess;
                GridManager.Move(fifteenFxProcess.TileRightPosition, fifteenFxProcess.TileRealPosition);

				SoundManager.Instance.Play(SoundType.Puzzle15Move);
			}
            else if (fxProcess is FifteenShowHoleFxProcess)
            {
                GridManager.ShowHoles();
            }
            else
            {
                throw new System.Exception(string.Format("Unknown stateFxProcess {0}", fxProcess.GetType().Name.Envelope()));
            }
        }
    }
}
