/*
 * Runs the gameplay state for one mosaic level. The constructor builds the whole scene in order:
 * scene hierarchy, GUI panels found in the scene, the level progress model, the grid, target,
 * light, effect and counter managers, and then MosaicController, which receives every one of them.
 * Per-frame updates and localization are passed to that controller, and it is set as the listener
 * of the interactive panels. OnGui adds a button to return to the editor, and OnCheatGui adds
 * debug buttons that end the level, fill bonuses or raise bonus levels during gameplay.
 */
using DataBaseLib;
using NetLoggerLib;
using UnityEngine;
using Utils;

namespace GameLogic
{
	public class MosaicState : State
	{
		/// <summary>
		/// Both level properties read through LevelPair, so they reflect the pair given to the
		/// constructor.
		/// </summary>
		private LevelNumber LevelNumber => LevelPair.LevelNumber;

		private LevelData LevelData => LevelPair.LevelData;

		private readonly MosaicSceneHierarchy MosaicSceneHierarchy;
		private readonly MosaicEyeController MosaicEyeController;
		private readonly ZtmlPanelGui ZtmlPanelGui;
		private readonly SettingsPanelGui SettingsPanelGui;
		private readonly HelpPanelGui HelpPanelGui;
		private readonly DifficultyPanelGui DifficultyPanelGui;
		private readonly MosaicRightPanelGui MosaicRightPanelGui;
		private readonly MosaicTopPanelGui MosaicTopPanelGui;
		private readonly LoseResultPanelGui LoseResultPanelGui;
		private readonly WinResultPanelGui WinResultPanelGui;
		private readonly MosaicMessagePanelGui MosaicMessagePanelGui;
		private readonly BlackZtmlPanelGui BlackZtmlPanelGui;
		private readonly QuestionPanelGui QuestionPanelGui;
		private readonly MosaicGridManager MosaicGridManager;
		private readonly TargetManager TargetManager;
		private readonly LightController LightController;
		private readonly MosaicController MosaicController;
		private readonly LevelPair LevelPair;
		private readonly LevelProgress LevelProgress;
		private readonly CounterManager CounterManager;
		private readonly GameObjectGui FxPanel;
		private readonly MosaicFxController FxController;
		private readonly bool FromEditor;

		public MosaicState (LevelPair levelPair, bool autoComplete, bool fromEditor, StateMachineData stateMachineData, IStateMachine stateMachine) : base (stateMachineData, stateMachine)
		{
			FromEditor = fromEditor;
			LevelPair = levelPair;
			// SceneHierarchy
			MosaicSceneHierarchy = new MosaicSceneHierarchy (LevelData);
			MosaicEyeController = new MosaicEyeController ();
			// Gui
			SettingsPanelGui = GameLogic.SettingsPanelGui.Find (SettingsWindowPanelGui.StateType.Mosaic, stateMachine, stateMachineData.ApplicationConfig, stateMachineData.SettingsManager, stateMachineData.CursorManager, stateMachineData.AssetBundleManager, stateMachineData.ResourceReferenceManager, stateMachineData);
			HelpPanelGui = GameLogic.HelpPanelGui.Find (stateMachine, stateMachineData);
			DifficultyPanelGui = GameLogic.DifficultyPanelGui.Find (stateMachineData, stateMachine);
			// stateMachineData itself is passed as the localizer.
			MosaicRightPanelGui = GameLogic.MosaicRightPanelGui.Find (stateMachine, MosaicEyeController, stateMachineData, stateMachineData.FocusManager);
			MosaicTopPanelGui = GameLogic.MosaicTopPanelGui.Find (stateMachineData);
			FxPanel = FxPanelGui.Find ();
			ZtmlPanelGui = GameLogic.ZtmlPanelGui.Find ();
			LoseResultPanelGui = GameLogic.LoseResultPanelGui.Find (stateMachineData);
			WinResultPanelGui = GameLogic.WinResultPanelGui.Find (stateMachineData);
			MosaicMessagePanelGui = GameLogic.MosaicMessagePanelGui.Find (stateMachineData);
			BlackZtmlPanelGui = GameLogic.BlackZtmlPanelGui.Find ();
			QuestionPanelGui = GameLogic.QuestionPanelGui.Find (stateMachineData);
			// Model
			LevelProgress = new LevelProgress (LevelData, levelPair.LevelNumber, ProfileManager.GetBonusDictionary (), false, stateMachineData.ProfileManager.CurrentProfile.GameplayMode, StateMachineData.ProfileManager, DataBase);

			MosaicGridManager = new MosaicGridManager (stateMachineData.ResourceReferenceManager, stateMachine, stateMachineData.SettingsManager, MosaicSceneHierarchy, LevelData, LevelProgress, stateMachineData.PaletteData, MosaicEyeController);
			TargetManager = new TargetManager (LevelData, MosaicSceneHierarchy.GridGameObject, stateMachineData.SettingsManager);
			LightController = new LightController (LevelData.LevelGrid, MosaicSceneHierarchy.GridGameObject, stateMachineData.SettingsManager);
			// Gets most panels and managers so that effects can update them directly. The
			// controller is added later at 527.
			FxController = new MosaicFxController (FxPanel, stateMachineData.Random, stateMachine, stateMachineData.PaletteData, stateMachineData.DataBase,
				stateMachineData.SettingsManager, LevelData, LevelProgress, MosaicSceneHierarchy,
				MosaicEyeController, MosaicRightPanelGui,
				MosaicTopPanelGui, MosaicGridManager, TargetManager,
				LightController, LoseResultPanelGui, WinResultPanelGui,
				MosaicMessagePanelGui, QuestionPanelGui, ZtmlPanelGui);
			CounterManager = new CounterManager (MosaicEyeController, MosaicSceneHierarchy.GridGameObject);
			// Controller
			MosaicController = new MosaicController (LevelData,
				LevelNumber, LevelProgress, autoComplete,
				MosaicSceneHierarchy,
				MosaicEyeController, FxController, CounterManager,
				MosaicGridManager, TargetManager, LightController, ZtmlPanelGui,
				SettingsPanelGui, HelpPanelGui, DifficultyPanelGui,
				MosaicRightPanelGui, MosaicTopPanelGui,
				LoseResultPanelGui, WinResultPanelGui, MosaicMessagePanelGui,
				QuestionPanelGui, StateMachineData, stateMachine);
			// The controller needs the effect controller in its constructor, so the back reference
			// can only be set once both exist.
			FxController.SetMosaicController (MosaicController);
			// Listeners
			MosaicRightPanelGui.SetListener (MosaicController);
			LoseResultPanelGui.SetListener (MosaicController);
			WinResultPanelGui.SetListener (MosaicController);
			MosaicGridManager.SetListener (MosaicController);
			QuestionPanelGui.SetListener (MosaicController);
			SettingsPanelGui.SetListener (MosaicController);
			HelpPanelGui.SetListener (MosaicController);
			DifficultyPanelGui.SetListener (MosaicController);
		}

		public override void OnUpdate (float elapse)
		{
			MosaicController.OnUpdate (elapse);
		}

		public override void RefreshLocalization ()
		{
			MosaicController.RefreshLocalization ();
		}

		public override void OnGui ()
		{
			// The button is drawn only when the level was opened from the editor, and it returns
			// to the editor with the same LevelPair.
			if (FromEditor) {
				if (GUILayout.Button ("BACK TO EDITOR")) {
					StateMachine.SetEditorState (LevelPair);
				}
			}
		}

		public override bool OnCheatGui ()
		{
			// Becomes true only when a lose, win or fill-bonus cheat actually ran. Each cheat does
			// nothing outside the Gameplay state.
			var levelCompleted = false;

			// Lose, the effect cheats and the per-bonus level buttons need SuperCheatEnabled. The
			// star and fill buttons only need the cheat GUI.
			if (StateMachineData.CheatManager.SuperCheatEnabled) {
				if (GUILayout.Button ("Lose", GUILayout.Width (180f), GUILayout.Height (50f))) {
					if (MosaicEyeController.LevelProgressState == LevelProgress.StateType.Gameplay) {
						MosaicController.CompleteGameLose ();
						levelCompleted = true;
					}
				}
			}

			if (GUILayout.Button ("Complete 1 star", GUILayout.Width (180f), GUILayout.Height (50f))) {
				if (MosaicEyeController.LevelProgressState == LevelProgress.StateType.Gameplay) {
					MosaicController.CompleteGameWin (1);
					levelCompleted = true;
				}
			}

			if (GUILayout.Button ("Complete 2 star", GUILayout.Width (180f), GUILayout.Height (50f))) {
				if (MosaicEyeController.LevelProgressState == LevelProgress.StateType.Gameplay) {
					MosaicController.CompleteGameWin (2);
					levelCompleted = true;
				}
			}

			if (GUILayout.Button ("Complete 3 star", GUILayout.Width (180f), GUILayout.Height (50f))) {
				if (MosaicEyeController.LevelProgressState == LevelProgress.StateType.Gameplay) {
					MosaicController.CompleteGameWin (3);
					levelCompleted = true;
				}
			}

			GUILayout.Space(20);

			if (GUILayout.Button ("Fill Bonus", GUILayout.Width (180f), GUILayout.Height (50f))) {
				if (MosaicEyeController.LevelProgressState == LevelProgress.StateType.Gameplay) {
					MosaicController.CheatFillBonus();
					levelCompleted = true;
				}
			}

			if (StateMachineData.CheatManager.SuperCheatEnabled) {
				FxController.OnCheatGui (StateMachineData.CheatManager.GetCheatKey (KeyCode.P));
				CheatBonusButton (BonusType.Eye);
				CheatBonusButton (BonusType.Area);
				CheatBonusButton (BonusType.Fill);
				CheatBonusButton (BonusType.Blast);
			}

			return levelCompleted;
		}

		private bool CheatBonusButton (BonusType bonusType) {
			// The level is read once, so at most one branch shows per frame. Clicking at Level1
			// raises the state to Level2, but the Level2 button is still skipped this frame
			// because bonusLevel holds the old value.
			var bonusLevel = LevelProgress.BonusState [bonusType].BonusLevelType;
			if (bonusLevel == BonusLevelType.Level1) {
				if (GUILayout.Button (bonusType + " (Level 1)", GUILayout.Width (180f), GUILayout.Height (50f))) {
					var state = LevelProgress.BonusState [bonusType];
					// Steps the level by adding one to its underlying enum value, then refreshes
					// every bonus display.
					state.BonusLevelType = (BonusLevelType)((int)state.BonusLevelType + 1);
					FxController.RefreshAllBonus ();
				}
			}
			if (bonusLevel == BonusLevelType.Level2) {
				if (GUILayout.Button (bonusType + " (Level 2)", GUILayout.Width (180f), GUILayout.Height (50f))) {
					var state = LevelProgress.BonusState [bonusType];
					state.BonusLevelType = (BonusLevelType)((int)state.BonusLevelType + 1);
					FxController.RefreshAllBonus ();
				}
			}
			if (bonusLevel == BonusLevelType.Level3) {
				if (GUILayout.Button (bonusType + " (Level 3)", GUILayout.Width (180f), GUILayout.Height (50f))) {
					// At Level3 the level is not raised, and clicking only refreshes the displays.
					FxController.RefreshAllBonus ();
				}
			}
			return false;
		}

		public override BlackZtmlPanelGui GetBlackZtmlPanelGui ()
		{
			return BlackZtmlPanelGui;
		}

		public override MusicType GetMusicType ()
		{
			return MusicType.Gameplay;
		}
	}
}
