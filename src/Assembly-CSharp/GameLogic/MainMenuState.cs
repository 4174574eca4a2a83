/*
 * Main-menu state of the game's state machine. On construction it finds every menu panel in the
 * scene, builds one MainMenuController over them and registers that controller as the listener on
 * each panel. After that it forwards enter, update and localization calls to the controller and
 * hides the top-right panel on exit when asked. It also draws immediate-mode debug and cheat
 * buttons.
 */
using UnityEngine;
using Utils;
using DataBaseLib;

namespace GameLogic
{
    public class MainMenuState: State
    {
        private readonly GreetingPanel GreetingPanel;

        private readonly MainPanelGui MainPanelGui;
        private readonly MainTopRightPanelGui MainTopRightPanelGui;
        private readonly ZtmlPanelGui ZtmlPanelGui;
        private readonly BlackZtmlPanelGui BlackZtmlPanelGui;
        private readonly HelpPanelGui HelpPanelGui;
        private readonly SettingsPanelGui SettingsPanelGui;
        private readonly DifficultyPanelGui DifficultyPanelGui;
        private readonly ProfilePanelGui ProfilePanelGui;
        private readonly UiMenuLayoutGui UiMenuLayoutGui;
        private readonly UiMoreGamesGui UiMoreGamesGui;

        private readonly MainMenuController MainMenuController;
        private readonly LogoPersPanelGui LogoPersPanelGui;

        public MainMenuState(StateMachineData stateMachineData, IStateMachine stateMachine): base(stateMachineData, stateMachine)
        {
            // Every panel is looked up before the controller is created, because the controller's
            // constructor already uses them for the settings refresh, the more-games init and the
            // profile slots.
            GreetingPanel = GreetingPanel.Find(this);

            MainPanelGui = MainPanelGui.Find(stateMachine);
            MainTopRightPanelGui = MainTopRightPanelGui.Find(stateMachine);
            ZtmlPanelGui = ZtmlPanelGui.Find();
            HelpPanelGui = HelpPanelGui.Find(stateMachine, stateMachineData);
            SettingsPanelGui = SettingsPanelGui.Find(SettingsWindowPanelGui.StateType.MainMenu, stateMachine, stateMachineData.ApplicationConfig, stateMachineData.SettingsManager, stateMachineData.CursorManager, stateMachineData.AssetBundleManager, stateMachineData.ResourceReferenceManager, stateMachineData);
            DifficultyPanelGui = DifficultyPanelGui.Find(stateMachineData, stateMachine);
            ProfilePanelGui = ProfilePanelGui.Find(stateMachine, stateMachineData);
            LogoPersPanelGui = LogoPersPanelGui.Find(stateMachineData.StreamingAssetsLoader, stateMachineData.AssetBundleManager);
            BlackZtmlPanelGui = BlackZtmlPanelGui.Find();
            UiMenuLayoutGui = UiMenuLayoutGui.Find(stateMachineData);
            UiMoreGamesGui = UiMoreGamesGui.Find(stateMachineData);

            // Listeners are attached only after the controller exists; one instance serves all
            // eight panels.
            MainMenuController = new MainMenuController(MainPanelGui, GreetingPanel, MainTopRightPanelGui, ZtmlPanelGui, HelpPanelGui, SettingsPanelGui, DifficultyPanelGui, ProfilePanelGui, UiMenuLayoutGui, UiMoreGamesGui, LogoPersPanelGui, stateMachineData, stateMachine);
            MainPanelGui.SetListener(MainMenuController);
            MainTopRightPanelGui.SetListener(MainMenuController);
            HelpPanelGui.SetListener(MainMenuController);
            SettingsPanelGui.SetListener(MainMenuController);
            ProfilePanelGui.SetListener(MainMenuController);
            DifficultyPanelGui.SetListener(MainMenuController);
            UiMenuLayoutGui.SetListener(MainMenuController);
            UiMoreGamesGui.SetListener(MainMenuController);

        }

        public override void RefreshLocalization()
        {
            MainMenuController.RefreshLocalization();
        }

        public override void OnUpdate(float elapse)
        {
            MainMenuController.OnUpdate(elapse);
        }

        public override void OnEnter(AnimationTriggerType closeButtonAnimation, AnimationTriggerType leftArrowButtonAnimation, AnimationTriggerType rightArrowButtonAnimation)
        {
            MainMenuController.OnEnter(closeButtonAnimation, leftArrowButtonAnimation, rightArrowButtonAnimation);
        }

        /// <summary>
        /// Returns the black Ztml panel found in the constructor; the controller is not given this
        /// panel.
        /// </summary>
        public override BlackZtmlPanelGui GetBlackZtmlPanelGui()
        {
            return BlackZtmlPanelGui;
        }

        /// <summary>
        /// Only the close-button flag is acted on; the arrow flags have no effect here.
        /// </summary>
        public override void OnExit(bool hideCloseButton, bool hideLeftArrowButton, bool hideRightArrowButton)
        {
            if (hideCloseButton)
            {
                MainTopRightPanelGui.Hide();
            }
        }

        /// <summary>
        /// Draws immediate-mode GUI on each GUI pass. The Editor and reset-purchase buttons appear
        /// only when a current profile exists and its player name equals the literal below.
        /// GUILayout.Button returns true on the pass in which it is clicked.
        /// </summary>
        public override void OnGui()
        {
            if((StateMachineData.ProfileManager.CurrentProfile != null) && (StateMachineData.ProfileManager.CurrentProfile.PlayerName == "debugplayer"))
            {
                if (GUILayout.Button("Editor", GUILayout.Width(180), GUILayout.Height(50)))
                {
                    StateMachine.SetEditorState();
                }
                if (GUILayout.Button("Reset purchase", GUILayout.Width(180), GUILayout.Height(50)))
                {
                    StateMachineData.SettingsManager.PurchaseUnlockAllLevels.Value = false;
                }
            }

        }

        /// <summary>
        /// Returns true if any cheat button was clicked during this GUI pass. Complete-all-levels
        /// is always offered, while the editor and the two reset buttons also need
        /// CheatManager.SuperCheatEnabled.
        /// </summary>
        public override bool OnCheatGui()
        {
            bool retValue = false;

            if (GUILayout.Button("Complete all levels", GUILayout.Width(180), GUILayout.Height(50)))
            {
                StateMachineData.ProfileManager.CheatCompleteAll();
                retValue = true;
            }
            if (StateMachineData.CheatManager.SuperCheatEnabled)
            {
                if (GUILayout.Button("Editor", GUILayout.Width(180), GUILayout.Height(50)))
                {
                    StateMachine.SetEditorState();
                    retValue = true;
                }
                if (GUILayout.Button("Reset current profile", GUILayout.Width(180), GUILayout.Height(50)))
                {
                    StateMachineData.ProfileManager.Reset();
                    retValue = true;
                }
                if (GUILayout.Button("Reset all profiles", GUILayout.Width(180), GUILayout.Height(50)))
                {
                    StateMachineData.SettingsManager.ResetAllProfile();
                    retValue = true;
                }
            }
            return retValue;
        }
    }
}
