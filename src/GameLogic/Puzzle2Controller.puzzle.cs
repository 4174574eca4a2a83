/*
 * Runs the memory-matching puzzle. The base class factory overrides build its progress, grid and
 * effect controller. Each frame, the hovered tile and mouse clicks become Open calls on
 * Puzzle2Progress. The MoveResult each call returns goes to Puzzle2FxController, which maps each
 * effect process to a renderer or applies it to the grid and plays the matching sound. The grid
 * manager is the state both classes act on: the controller moves its selection frame, and the
 * effect controller flips and hides its tiles.
 */
using DataBaseLib;
using UnityEngine;
using Utils;

namespace GameLogic
{
    public class Puzzle2Controller : PuzzleController<Puzzle2StartSettings, Puzzle2Progress,
    Puzzle2GridManager, Puzzle2FxController>
    {
        public Puzzle2Controller(LevelNumber levelNumber, Puzzle2StartSettings puzzle2StartSettings,
            PuzzlePanelGui puzzlePanelGui, PuzzleTopRightPanelGui puzzleTopRightPanelGui,
            PuzzleTopLeftPanelGui puzzleTopLeftPanelGui, PuzzleHelpPanelGui puzzleHelpPanelGui, 
            PuzzleCompletedPanelGui puzzleCompletedPanelGui,PuzzleWinPanelGui puzzleWinPanelGui, ZtmlPanelGui ztmlPanelGui,
            StateMachineData stateMachineData, IStateMachine stateMachine)
            : base(levelNumber, puzzle2StartSettings, puzzlePanelGui, puzzleTopRightPanelGui,
                  puzzleTopLeftPanelGui, puzzleHelpPanelGui, puzzleCompletedPanelGui, puzzleWinPanelGui, ztmlPanelGui, stateMachineData, stateMachine)
        {
        }

        protected override Puzzle2Progress ConstructPuzzleProgress(System.Random random, Puzzle2StartSettings startSettings)
        {
            return new Puzzle2Progress(random, startSettings);
        }

        protected override Puzzle2GridManager ConstructGridManager(Puzzle2Progress progress)
        {
            return new Puzzle2GridManager(progress, StateMachineData.AssetBundleManager);
        }

        protected override Puzzle2FxController ConstructPuzzleFxController(Puzzle2GridManager gridManager)
        {
            return new Puzzle2FxController(gridManager);
        }


        protected override void OnWin()
        {
            // nothing
        }

        /// <summary>
        /// The localized description holds a "{count}" placeholder that is replaced with
        /// MatchCount, so a level needing 3 equal tiles per group shows 3.
        /// </summary>
        protected override string GetPuzzleDesription()
        {
            string text = StateMachineData.GetLocalizedText(LocalizedTextType.PuzzleMemoryDescription);
            text = text.Replace("{count}", StartSettings.MatchCount.ToString());
            return text;
        }

        public override void OnUpdate(float elapse)
        {
            base.OnUpdate(elapse);

            // base.OnUpdate runs first so the base per-frame work is never skipped, and input is
            // then ignored while the controller is disabled.
            if (!Enable)
            {
                return;
            }

            Puzzle2TileRender selectedPuzzleTileRender = GridManager.GetSelectedPuzzleTile(Camera);
            if (selectedPuzzleTileRender != null)
            {
                // A hovered tile is dropped when its cell is already solved or the tile is face
                // up, so it gets neither the selection frame nor a click.
                if (Progress.Solved[selectedPuzzleTileRender.RightCoord] || !selectedPuzzleTileRender.CanbeSelected())
                {
                    selectedPuzzleTileRender = null;
                }
            }

            if (selectedPuzzleTileRender != null)
            {
                GridManager.ShowSelection(selectedPuzzleTileRender, 1);
            }
            else
            {
                GridManager.HideSelection();
            }

            if (selectedPuzzleTileRender != null && Input.GetMouseButtonDown(0))
            {
                // CanOpen checks the progress data for solved and already-open cells, and Open
                // throws when those checks fail, so this guard must stay in front of it.
                if (Progress.CanOpen(selectedPuzzleTileRender.RightCoord))
                {
                    MoveResult moveResult = Progress.Open(selectedPuzzleTileRender.RightCoord);
                    FxController.Execute(moveResult);
                }
            }
        }        
    }

    public class Puzzle2FxController : PuzzleFxController<Puzzle2GridManager>
    {
        public Puzzle2FxController(Puzzle2GridManager puzzle2GridManager) : base(puzzle2GridManager)
        {
           
        }

        /// <summary>
        /// Returns null for every process; this puzzle chooses its renderers in GetFxProcessRender
        /// instead.
        /// </summary>
        public override FxProcessRender GetPuzzleFxProcessRender(FxProcess fxProcess)
        {
            return null;
        }


        /// <summary>
        /// Hide processes get the generic puzzle renderer, and open and close processes get
        /// dedicated renderers. Any other type falls back to the base mapping.
        /// </summary>
        public override FxProcessRender GetFxProcessRender(FxProcess fxProcess)
        {
            if (fxProcess is HidePuzzleFxProcess)
            {
                FxProcessRender fxProcessRender = new PuzzleFxProcessRender<Puzzle2GridManager>(this, fxProcess);
                return fxProcessRender;
            }
            else if (fxProcess is OpenPuzzleFxProcess)
            {
                OpenPuzzleFxProcess openPuzzleFxProcess = fxProcess as OpenPuzzleFxProcess;
                FxProcessRender fxProcessRender = new OpenPuzzleFxProcessRender(this, openPuzzleFxProcess);
                return fxProcessRender;
            }
            else if (fxProcess is ClosePuzzleFxProcess)
            {
                ClosePuzzleFxProcess closePuzzleFxProcess = fxProcess as ClosePuzzleFxProcess;
                FxProcessRender fxProcessRender = new ClosePuzzleFxProcessRender(this, closePuzzleFxProcess);
                return fxProcessRender;
            }
            else
            {
                return base.GetFxProcessRender(fxProcess);
            }
        }

        /// <summary>
        /// Only hide processes are applied here: every listed cell's tile is hidden and one hide
        /// sound plays for the whole group. Any other process type reaching Execute throws.
        /// </summary>
        public override void Execute(FxProcess fxProcess)
        {
            if (fxProcess is HidePuzzleFxProcess)
            {
                HidePuzzleFxProcess hidePuzzleFxProcess = fxProcess as HidePuzzleFxProcess;
                foreach (var index in hidePuzzleFxProcess.TilePositionList)
                {
                    GridManager.HidePuzzleTile(index);
                }

				SoundManager.Instance.Play(SoundType.PuzzleMemoryHide);
            }
            else
            {
                throw new System.Exception(string.Format("Unknown stateFxProcess {0}", fxProcess.GetType().Name.Envelope()));
            }
        }
        
        /// <summary>
        /// Flips one tile face up on the grid and plays the open sound; CloseTile does the reverse
        /// with its own sound. Neither touches Puzzle2Progress.
        /// </summary>
        public void OpenTile(Index2<RightCoord> index)
        {
            GridManager.OpenPuzzleTile(index);

			SoundManager.Instance.Play(SoundType.PuzzleMemoryOpen);
		}

		public void CloseTile(Index2<RightCoord> index)
        {
            GridManager.ClosePuzzleTile(index);

			SoundManager.Instance.Play(SoundType.PuzzleMemoryClose);
		}
    }
}
