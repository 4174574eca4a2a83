/*
 * Generic base for the screen that runs one puzzle. It wires the shared help, completion, win,
 * top-bar and overlay panels, and builds the puzzle's progress, grid manager and effects
 * controller through three abstract factories. OnUpdate drives all of these every frame. Winning
 * happens in two steps. First, OnUpdate calls Win once progress reports completion, no effect is
 * running and Enable is set, which shows the completed panel. Second, a click on that panel
 * records the sublevel, shows the win panel with the money change, hides the top bars and starts
 * fireworks.
 */
using System;
using DataBaseLib;
using UnityEngine;

namespace GameLogic
{
    public abstract class PuzzleController<TStartSettings, TPuzzleProgress, TGridManager, TPuzzleFxController>
        : IPuzzleController,
          PuzzleHelpPanelGui.IListener,
          PuzzleWinPanelGui.IListener,
          PuzzleTopRightPanelGui.IListener,
          PuzzleTopLeftPanelGui.IListener,
          PuzzleCompletedPanelGui.IListener
        where TStartSettings : StartSettings
        where TPuzzleProgress : IPuzzleProgress
        where TGridManager : IPuzzleGridManager
        where TPuzzleFxController : FxController
    {
        protected readonly SceneHierarchy SceneHierarchy;
        protected readonly TStartSettings StartSettings;
        protected readonly Camera Camera;
        readonly TextGui MosaicNumberText;
        readonly PuzzlePanelGui PuzzlePanelGui;
        readonly PuzzleTopRightPanelGui PuzzleTopRightPanelGui;
        readonly PuzzleTopLeftPanelGui PuzzleTopLeftPanelGui;
        readonly PuzzleHelpPanelGui PuzzleHelpPanelGui;
        readonly PuzzleCompletedPanelGui PuzzleCompletedPanelGui;
        readonly PuzzleWinPanelGui PuzzleWinPanelGui;
        readonly ZtmlPanelGui ZtmlPanelGui;
        protected readonly StateMachineData StateMachineData;
        readonly IStateMachine StateMachine;
        /// <summary>
        /// Gates the win check. It is cleared while help is open and once Win runs.
        /// </summary>
        protected bool Enable = true;
        readonly LevelNumber LevelNumber;
        protected readonly TPuzzleProgress Progress;
        protected readonly TGridManager GridManager;
        protected readonly TPuzzleFxController FxController;

        protected PuzzleController(
            LevelNumber levelNumber,
            TStartSettings startSettings,
            PuzzlePanelGui puzzlePanelGui,
            PuzzleTopRightPanelGui puzzleTopRightPanelGui,
            PuzzleTopLeftPanelGui puzzleTopLeftPanelGui,
            PuzzleHelpPanelGui puzzleHelpPanelGui,
            PuzzleCompletedPanelGui puzzleCompletedPanelGui,
            PuzzleWinPanelGui puzzleWinPanelGui,
            ZtmlPanelGui ztmlPanelGui, StateMachineData stateMachineData, IStateMachine stateMachine)
        {
            LevelNumber = levelNumber;
            StartSettings = startSettings;
            PuzzlePanelGui = puzzlePanelGui;
            PuzzleTopRightPanelGui = puzzleTopRightPanelGui;
            PuzzleTopLeftPanelGui = puzzleTopLeftPanelGui;
            PuzzleHelpPanelGui = puzzleHelpPanelGui;
            PuzzleCompletedPanelGui = puzzleCompletedPanelGui;
            PuzzleWinPanelGui = puzzleWinPanelGui;
            ZtmlPanelGui = ztmlPanelGui;
            StateMachine = stateMachine;
            StateMachineData = stateMachineData;

            MosaicNumberText = new TextGui(RenderHelper.Find("MosaicNumberText"));
            MosaicNumberText.SetText(GameplayHelper.GetSublevelTotalNumber(LevelNumber));

            // Hierarchy
            SceneHierarchy = new SceneHierarchy();

            // Common
            Camera = Camera.main;

            // Puzzle
            Progress = ConstructPuzzleProgress(stateMachineData.Random, startSettings);
            // The factories run in order, each taking the result of the previous one, so the grid
            // manager sees fully built progress.
            GridManager = ConstructGridManager(Progress);
            FxController = ConstructPuzzleFxController(GridManager);

            // Shows the top-left panel without animation.
            PuzzleTopLeftPanelGui.ShowInstantly();
        }

        /// <summary>
        /// These are called from the base constructor, so an override runs before the derived
        /// class's own constructor body. Derived fields are not yet set at that point.
        /// </summary>
        protected abstract TPuzzleProgress ConstructPuzzleProgress(System.Random random, TStartSettings startSettings);
        protected abstract TGridManager ConstructGridManager(TPuzzleProgress progress);
        protected abstract TPuzzleFxController ConstructPuzzleFxController(TGridManager gridManager);

        // events
        public void OnCloseButtonClick()
        {
            // The level-menu switch is handed to the dialogue as its action.
            StateMachine.ShowDialoguePanel(
                StateMachineData.GetLocalizedText(LocalizedTextType.Exit),
                () => GameplayHelper.SetLevelMenuState(StateMachine, StateMachineData.ProfileManager));
        }

        public void OnInfoButtonClick()
        {
            ZtmlPanelGui.SetVisible(true);

            PuzzleHelpPanelGui.Show(GetPuzzleDesription());

            // Completion reached while help is open is not acted on until
            // OnPuzzleHelpOkButtonClick sets Enable again.
            Enable = false;
        }


        public virtual void OnUpdate(float elapse)
        {
            ZtmlPanelGui.OnUpdate(elapse);

            PuzzleTopRightPanelGui.OnUpdate(elapse);
            PuzzleTopLeftPanelGui.OnUpdate(elapse);
            PuzzleHelpPanelGui.OnUpdate(elapse);
            PuzzleCompletedPanelGui.OnUpdate(elapse);
            PuzzleWinPanelGui.OnUpdate(elapse);

            FxController.OnUpdate(elapse);
            GridManager.OnUpdate(elapse);

            // Waiting for the effects to finish lets the last swap animation play out before the
            // completed panel appears.
            if (!FxController.InProcess())
            {
                if (Progress.Complete && Enable)
                {
                    Win();
                }
            }
        }

        public void OnEnter(
            AnimationTriggerType closeButtonAnimation,
            AnimationTriggerType leftArrowButtonAnimation,
            AnimationTriggerType rightArrowButtonAnimation)
        {
            PuzzleTopRightPanelGui.Play(closeButtonAnimation);
        }

        public void OnExit(
            bool hideCloseButton,
            bool hideLeftArrowButton,
            bool hideRightArrowButton)
        {
            if (hideCloseButton)
            {
                PuzzleTopRightPanelGui.Hide();
            }
        }

        public void OnPuzzleHelpOkButtonClick()
        {
            ZtmlPanelGui.SetVisible(false);

            PuzzleHelpPanelGui.Hide();
            // Re-allows the win check that was blocked by OnInfoButtonClick.
            Enable = true;
        }

        public void OnPuzzleWinOkButtonClick()
        {
            GameplayHelper.SetLevelMenuState(StateMachine, StateMachineData.ProfileManager);
        }

        protected void Win()
        {
            // Clearing Enable stops OnUpdate from calling Win again on later frames.
            Enable = false;
            PuzzleCompletedPanelGui.Show();
            OnWin();
        }

        protected abstract void OnWin();

        public bool OnCheatGui()
        {
            FxController.OnCheatGui(StateMachineData.CheatManager.GetCheatKey(KeyCode.P));
            // Always returns false.
            return false;
        }


        protected abstract string GetPuzzleDesription();

        public void OnPuzzleCompletedClick()
        {
            // existReward is read before CompleteSublevel, which may change it. Money is sampled
            // around the call so the win panel can show the change, for example 100 before and 150
            // after.
            var existReward = StateMachineData.ProfileManager.ExistMoneyReward(LevelNumber);
            var beginMoney = StateMachineData.ProfileManager.CurrentProfile.Money;
            StateMachineData.ProfileManager.CompleteSublevel(LevelNumber, GameplayHelper.MaxStar);
            var endMoney = StateMachineData.ProfileManager.CurrentProfile.Money;

            PuzzleCompletedPanelGui.Hide();

            PuzzleWinPanelGui.Show(beginMoney, endMoney, existReward);

            PuzzleTopRightPanelGui.Hide();
            PuzzleTopLeftPanelGui.Hide();

            ZtmlPanelGui.SetVisible(true);

            SoundManager.Instance.Play(SoundType.PuzzleWin2);

            // Starts the fireworks result that the progress builds.
            FxController.Execute(Progress.OnCompletePanelClick());
        }
    }
}
