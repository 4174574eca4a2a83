/*
 * Game state for a puzzle level. It finds every puzzle panel in the scene, picks the controller
 * that matches the concrete start settings type, and passes all state-machine callbacks on to that
 * controller. The controller is the listener for five panels, so button clicks on them reach it
 * directly. The state itself keeps only the black overlay panel and the music choice.
 */
using System;
using UnityEngine;
using Utils;
using DataBaseLib;
using Random = UnityEngine.Random;
using UnityEngine.Events;

namespace GameLogic
{
    public class PuzzleState : State
    {
        private readonly PuzzlePanelGui PuzzlePanelGui;
        private readonly PuzzleTopRightPanelGui PuzzleTopRightPanelGui;
        private readonly PuzzleTopLeftPanelGui PuzzleTopLeftPanelGui;
        private readonly PuzzleHelpPanelGui PuzzleHelpPanelGui;
        private readonly PuzzleCompletedPanelGui PuzzleCompletedPanelGui;
        private readonly PuzzleWinPanelGui PuzzleWinPanelGui;
        private readonly ZtmlPanelGui ZtmlPanelGui;
        private readonly BlackZtmlPanelGui BlackZtmlPanelGui;
        private readonly IPuzzleController PuzzleController;
        private readonly StartSettings StartSettings;
        private readonly LevelNumber LevelNumber;

        /// <summary>
        /// The panels are looked up first because each controller receives them through its
        /// constructor. stateMachineData is passed as the localizer for the win panel, since
        /// PuzzleWinPanelGui.Find takes an ILocalizer first.
        /// </summary>
        public PuzzleState(LevelNumber levelNumber, StartSettings startSettings, StateMachineData stateMachineData, IStateMachine stateMachine) : base(stateMachineData, stateMachine)
        {
            PuzzlePanelGui = PuzzlePanelGui.Find();
            PuzzleTopRightPanelGui = PuzzleTopRightPanelGui.Find(stateMachine);
            PuzzleTopLeftPanelGui = PuzzleTopLeftPanelGui.Find(stateMachine);
            PuzzleHelpPanelGui = PuzzleHelpPanelGui.Find(stateMachine);
            PuzzleCompletedPanelGui = PuzzleCompletedPanelGui.Find(stateMachineData);
            PuzzleWinPanelGui = PuzzleWinPanelGui.Find(stateMachineData, stateMachine);
            ZtmlPanelGui = ZtmlPanelGui.Find();
            BlackZtmlPanelGui = BlackZtmlPanelGui.Find();

            // The first branch whose type test passes on startSettings decides the controller, and
            // every controller gets the same panel set; for example, Puzzle3StartSettings builds a
            // Puzzle3Controller. A settings type not listed here throws ImpossibleHappenException,
            // so a new puzzle kind needs its own branch.
            if (startSettings is Puzzle1StartSettings)
                PuzzleController = new Puzzle1Controller(levelNumber, startSettings as Puzzle1StartSettings, PuzzlePanelGui, PuzzleTopRightPanelGui, PuzzleTopLeftPanelGui, PuzzleHelpPanelGui, PuzzleCompletedPanelGui, PuzzleWinPanelGui, ZtmlPanelGui, stateMachineData, stateMachine);
            else if (startSettings is Puzzle2StartSettings)
                PuzzleController = new Puzzle2Controller(levelNumber, startSettings as Puzzle2StartSettings, PuzzlePanelGui, PuzzleTopRightPanelGui, PuzzleTopLeftPanelGui, PuzzleHelpPanelGui, PuzzleCompletedPanelGui, PuzzleWinPanelGui, ZtmlPanelGui, stateMachineData, stateMachine);
            else if (startSettings is Puzzle3StartSettings)
                PuzzleController = new Puzzle3Controller(levelNumber, startSettings as Puzzle3StartSettings, PuzzlePanelGui, PuzzleTopRightPanelGui, PuzzleTopLeftPanelGui, PuzzleHelpPanelGui, PuzzleCompletedPanelGui, PuzzleWinPanelGui, ZtmlPanelGui, stateMachineData, stateMachine);
            else if (startSettings is Puzzle4StartSettings)
                PuzzleController = new Puzzle4Controller(levelNumber, startSettings as Puzzle4StartSettings, PuzzlePanelGui, PuzzleTopRightPanelGui, PuzzleTopLeftPanelGui, PuzzleHelpPanelGui, PuzzleCompletedPanelGui, PuzzleWinPanelGui, ZtmlPanelGui, stateMachineData, stateMachine);
            else if (startSettings is Puzzle5StartSettings)
                PuzzleController = new Puzzle5Controller(levelNumber, startSettings as Puzzle5StartSettings, PuzzlePanelGui, PuzzleTopRightPanelGui, PuzzleTopLeftPanelGui, PuzzleHelpPanelGui, PuzzleCompletedPanelGui, PuzzleWinPanelGui, ZtmlPanelGui, stateMachineData, stateMachine);
            else if (startSettings is Puzzle6StartSettings)
                PuzzleController = new Puzzle6Controller(levelNumber, startSettings as Puzzle6StartSettings, PuzzlePanelGui, PuzzleTopRightPanelGui, PuzzleTopLeftPanelGui, PuzzleHelpPanelGui, PuzzleCompletedPanelGui, PuzzleWinPanelGui, ZtmlPanelGui, stateMachineData, stateMachine);
            else if (startSettings is Puzzle7StartSettings)
                PuzzleController = new Puzzle7Controller(levelNumber, startSettings as Puzzle7StartSettings, PuzzlePanelGui, PuzzleTopRightPanelGui, PuzzleTopLeftPanelGui, PuzzleHelpPanelGui, PuzzleCompletedPanelGui, PuzzleWinPanelGui, ZtmlPanelGui, stateMachineData, stateMachine);
            else if (startSettings is Puzzle8StartSettings)
                PuzzleController = new Puzzle8Controller(levelNumber, startSettings as Puzzle8StartSettings, PuzzlePanelGui, PuzzleTopRightPanelGui, PuzzleTopLeftPanelGui, PuzzleHelpPanelGui, PuzzleCompletedPanelGui, PuzzleWinPanelGui, ZtmlPanelGui, stateMachineData, stateMachine);
            else if (startSettings is Puzzle9StartSettings)
                PuzzleController = new Puzzle9Controller(levelNumber, startSettings as Puzzle9StartSettings, PuzzlePanelGui, PuzzleTopRightPanelGui, PuzzleTopLeftPanelGui, PuzzleHelpPanelGui, PuzzleCompletedPanelGui, PuzzleWinPanelGui, ZtmlPanelGui, stateMachineData, stateMachine);
            else if (startSettings is Puzzle10StartSettings)
                PuzzleController = new Puzzle10Controller(levelNumber, startSettings as Puzzle10StartSettings, PuzzlePanelGui, PuzzleTopRightPanelGui, PuzzleTopLeftPanelGui, PuzzleHelpPanelGui, PuzzleCompletedPanelGui, PuzzleWinPanelGui, ZtmlPanelGui, stateMachineData, stateMachine);
            else
                throw new ImpossibleHappenException();

            // The controller is passed as each panel's IListener, so these calls must follow its
            // creation. They bind each panel button's click to the controller.
            PuzzleTopRightPanelGui.SetListener(PuzzleController);
            PuzzleTopLeftPanelGui.SetListener(PuzzleController);
            PuzzleHelpPanelGui.SetListener(PuzzleController);
            PuzzleCompletedPanelGui.SetListener(PuzzleController);
            PuzzleWinPanelGui.SetListener(PuzzleController);
        }

        /// <summary>
        /// The animation triggers for the close and arrow buttons are handed on unchanged.
        /// </summary>
        public override void OnEnter(AnimationTriggerType closeButtonAnimation, AnimationTriggerType leftArrowButtonAnimation, AnimationTriggerType rightArrowButtonAnimation)
        {
            PuzzleController.OnEnter(closeButtonAnimation, leftArrowButtonAnimation, rightArrowButtonAnimation);
        }

        public override void OnExit(bool hideCloseButton, bool hideLeftArrowButton, bool hideRightArrowButton)
        {
            PuzzleController.OnExit(hideCloseButton, hideLeftArrowButton, hideRightArrowButton);
        }

        public override void OnUpdate(float elapse)
        {
            PuzzleController.OnUpdate(elapse);
        }

        /// <summary>
        /// The black overlay panel is found by the state but not given to the controller; the state
        /// machine reads it through this override.
        /// </summary>
        public override BlackZtmlPanelGui GetBlackZtmlPanelGui()
        {
            return BlackZtmlPanelGui;
        }

        public override bool OnCheatGui()
        {
            return PuzzleController.OnCheatGui();
        }

        public override MusicType GetMusicType()
        {
            // Every puzzle kind plays the gameplay music, whichever controller is active.
            return MusicType.Gameplay;
        }
    }
}
