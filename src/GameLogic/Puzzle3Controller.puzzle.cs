/*
 * Runs the arrows puzzle. Each frame the hovered tile gets the selection frame, and a click calls
 * Puzzle3Progress.Rotate to turn that cell one step. The returned MoveResult goes to
 * Puzzle3FxController, which turns the matching tile render through the grid manager and plays the
 * rotate sound. The base class factory overrides build the progress, grid and effect controller.
 */
using DataBaseLib;
using UnityEngine;
using Utils;

namespace GameLogic
{
    public class Puzzle3Controller : PuzzleController<Puzzle3StartSettings, Puzzle3Progress,
        Puzzle3GridManager, Puzzle3FxController>
    {
        public Puzzle3Controller(LevelNumber levelNumber, Puzzle3StartSettings puzzle3StartSettings,
            PuzzlePanelGui puzzlePanelGui, PuzzleTopRightPanelGui puzzleTopRightPanelGui,
            PuzzleTopLeftPanelGui puzzleTopLeftPanelGui, PuzzleHelpPanelGui puzzleHelpPanelGui, 
            PuzzleCompletedPanelGui puzzleCompletedPanelGui, PuzzleWinPanelGui puzzleWinPanelGui, ZtmlPanelGui ztmlPanelGui,
            StateMachineData stateMachineData, IStateMachine stateMachine)
            : base(levelNumber, puzzle3StartSettings, puzzlePanelGui, puzzleTopRightPanelGui,
                  puzzleTopLeftPanelGui, puzzleHelpPanelGui, puzzleCompletedPanelGui, puzzleWinPanelGui, ztmlPanelGui, stateMachineData, stateMachine)
        {
        }

        protected override Puzzle3Progress ConstructPuzzleProgress(System.Random random, Puzzle3StartSettings startSettings)
        {
            return new Puzzle3Progress(random, startSettings);
        }

        protected override Puzzle3GridManager ConstructGridManager(Puzzle3Progress progress)
        {
            return new Puzzle3GridManager(progress, StateMachineData.AssetBundleManager);
        }

        protected override Puzzle3FxController ConstructPuzzleFxController(Puzzle3GridManager gridManager)
        {
            return new Puzzle3FxController(gridManager);
        }


        public override void OnUpdate(float elapse)
        {
            base.OnUpdate(elapse);

            if (!Enable)
            {
                return;
            }

            // Unlike the memory puzzle, every hovered tile is selectable here.
            Puzzle3TileRender selectedPuzzleTileRender = GridManager.GetSelectedPuzzleTile(Camera);

            if (selectedPuzzleTileRender != null)
            {
                GridManager.ShowSelection(selectedPuzzleTileRender, 1);
            }
            else
            {
                GridManager.HideSelection();
            }

            // No check is needed before Rotate: any cell can be turned at any time, and its
            // direction wraps around after four clicks.
            if (selectedPuzzleTileRender != null && Input.GetMouseButtonDown(0))
            {
                MoveResult moveResult = Progress.Rotate(selectedPuzzleTileRender.RightCoord);
                FxController.Execute(moveResult);
            }
        }


        protected override void OnWin()
        {
            GridManager.HideSelection();
        }


        protected override string GetPuzzleDesription()
        {
            return StateMachineData.GetLocalizedText(LocalizedTextType.PuzzleArrowsDescription);
        }
    }

    public class Puzzle3FxController : PuzzleFxController<Puzzle3GridManager>
    {
        public Puzzle3FxController(Puzzle3GridManager puzzle3GridManager) : base(puzzle3GridManager)
        {
        }

        /// <summary>
        /// Rotate processes get the generic puzzle renderer; any other process gives null here.
        /// </summary>
        public override FxProcessRender GetPuzzleFxProcessRender(FxProcess fxProcess)
        {
            if (fxProcess is RotatePuzzleFxProcess)
            {
                FxProcessRender fxProcessRender = new PuzzleFxProcessRender<Puzzle3GridManager>(this, fxProcess);
                return fxProcessRender;
            }
            return null;
        }

        /// <summary>
        /// Applies a rotate process by turning the tile at its coordinate by its step change, then
        /// plays the rotate sound. Any other process type throws.
        /// </summary>
        public override void Execute(FxProcess fxProcess)
        {
            if (fxProcess is RotatePuzzleFxProcess)
            {
                RotatePuzzleFxProcess rotatePuzzleFxProcess = fxProcess as RotatePuzzleFxProcess;
                GridManager.Rotate(rotatePuzzleFxProcess.TileCoord, rotatePuzzleFxProcess.DirectionChange);

				SoundManager.Instance.Play(SoundType.PuzzleArrangeRotated);
			}
            else
            {
                throw new System.Exception(string.Format("Unknown stateFxProcess {0}", fxProcess.GetType().Name.Envelope()));
            }
        }
    }
}
