/*
 * The state machine's entry for the level menu. The constructor finds each panel in the scene,
 * builds the effect controller and then the LevelMenuController, which needs that effect
 * controller and runs its first Sync inside its own constructor. It then registers the controller
 * as the listener of all seven panels. The state's update, enter and cheat calls are passed
 * straight to the controller, and OnExit hides whatever the next state asks it to hide.
 */
using DataBaseLib;
using UnityEngine;

namespace GameLogic
{
    public class LevelMenuState : State
    {
        private readonly LevelMenuSceneHierarchy LevelMenuSceneHierarchy;
        private readonly LevelPanelGui LevelPanelGui;
        private readonly LevelArrowPanelGui LevelArrowPanelGui;
        private readonly LevelBoxContainerGui LevelBoxContainerGui;
        private readonly LevelTopLeftPanelGui LevelTopLeftPanelGui;
        private readonly LevelTopRightPanelGui LevelTopRightPanelGui;
        private readonly LevelHelpPanelGui LevelHelpPanelGui;
        private readonly AchievementPanelGui AchievementPanelGui;
        private readonly BlackZtmlPanelGui BlackZtmlPanelGui;
        private readonly LevelMenuController LevelMenuController;
        private readonly LevelMenuFxController FxController;

        public LevelMenuState(StateMachineData stateMachineData, IStateMachine stateMachine)
            : base(stateMachineData, stateMachine)
        {
            LevelMenuSceneHierarchy = new LevelMenuSceneHierarchy();
            LevelPanelGui = GameLogic.LevelPanelGui.Find(stateMachine);
            LevelArrowPanelGui = GameLogic.LevelArrowPanelGui.Find(stateMachine);
            LevelBoxContainerGui = GameLogic.LevelBoxContainerGui.Find(stateMachineData, stateMachine, stateMachineData.AssetBundleManager, stateMachineData.ResourceReferenceManager, stateMachineData.SettingsManager);
            LevelTopLeftPanelGui = GameLogic.LevelTopLeftPanelGui.Find(stateMachine);
            LevelTopRightPanelGui = GameLogic.LevelTopRightPanelGui.Find(stateMachine);
            LevelHelpPanelGui = GameLogic.LevelHelpPanelGui.Find();
            AchievementPanelGui = GameLogic.AchievementPanelGui.Find(stateMachineData.AssetBundleManager, stateMachineData.DataBase, stateMachine);
            // The black panel is only handed out through GetBlackZtmlPanelGui; this state never
            // shows or hides it.
            BlackZtmlPanelGui = GameLogic.BlackZtmlPanelGui.Find();

            FxController = new LevelMenuFxController(stateMachine, stateMachineData, LevelPanelGui, LevelArrowPanelGui, LevelBoxContainerGui, LevelMenuSceneHierarchy, AchievementPanelGui);
            LevelMenuController = new LevelMenuController(LevelMenuSceneHierarchy, LevelPanelGui, LevelArrowPanelGui, LevelBoxContainerGui, LevelTopLeftPanelGui, LevelTopRightPanelGui, LevelHelpPanelGui, AchievementPanelGui, FxController, stateMachineData, stateMachine);

            // Listeners can be set only after the controller exists, because the controller is the
            // listener.
            LevelPanelGui.SetListener(LevelMenuController);
            LevelArrowPanelGui.SetListener(LevelMenuController);
            LevelBoxContainerGui.SetListener(LevelMenuController);
            LevelHelpPanelGui.SetListener(LevelMenuController);
            AchievementPanelGui.SetListener(LevelMenuController);
            LevelTopLeftPanelGui.SetListener(LevelMenuController);
            LevelTopRightPanelGui.SetListener(LevelMenuController);
        }

        public override void OnUpdate(float elapse)
        {
            LevelMenuController.OnUpdate(elapse);
        }

        public override void OnEnter(AnimationTriggerType closeButtonAnimation, AnimationTriggerType leftArrowButtonAnimation, AnimationTriggerType rightArrowButtonAnimation)
        {
            LevelMenuController.OnEnter(closeButtonAnimation, leftArrowButtonAnimation, rightArrowButtonAnimation);
        }

        public override bool OnCheatGui()
        {
            return LevelMenuController.OnCheatGui();
        }

        public override BlackZtmlPanelGui GetBlackZtmlPanelGui()
        {
            return BlackZtmlPanelGui;
        }

        /// <summary>
        /// The paywall panel is always hidden on exit. The close button and the two arrows are
        /// hidden only when the flags say so.
        /// </summary>
        public override void OnExit(bool hideCloseButton, bool hideLeftArrowButton, bool hideRightArrowButton)
        {
            LevelTopLeftPanelGui.Hide();

            if (hideCloseButton)
                LevelTopRightPanelGui.Hide();
            
            if (hideLeftArrowButton)
                LevelArrowPanelGui.LeftArrowButtonHide();

            if (hideRightArrowButton)
                LevelArrowPanelGui.RightArrowButtonHide();
        }
    }
}
