/*
 * Plays the level menu's effects. The base FxController asks GetFxProcessRender for a render for
 * each queued process, and this class maps every process type from LevelMenuController.Sync to its
 * render. The renders reach the panels through the public properties and use ShowMessage,
 * StoreStats and RefreshPageDot as helpers. Running a single process through Execute is not
 * supported.
 */
using DataBaseLib;
using System;

namespace GameLogic
{
    public class LevelMenuFxController : FxController, ILevelMenuFxController
    {
        private readonly IStateMachineShowDialoguePanel StateMachine;
        private readonly StateMachineData StateMachineData;

        public LevelMenuFxController
        (
            IStateMachineShowDialoguePanel stateMachine,
            StateMachineData stateMachineData,
            LevelPanelGui levelPanelGui,
            LevelArrowPanelGui levelArrowPanelGui,
            LevelBoxContainerGui levelBoxContainerGui,
            LevelMenuSceneHierarchy levelMenuSceneHierarchy,
            AchievementPanelGui achievementPanelGui
        )
        {
            StateMachine = stateMachine;
            StateMachineData = stateMachineData;
            LevelPanelGui = levelPanelGui;
            LevelArrowPanelGui = levelArrowPanelGui;
            LevelBoxContainerGui = levelBoxContainerGui;
            LevelMenuSceneHierarchy = levelMenuSceneHierarchy;
            AchievementPanelGui = achievementPanelGui;
        }

        public LevelPanelGui LevelPanelGui { get; set; }
        public LevelArrowPanelGui LevelArrowPanelGui { get; set; }
        public LevelBoxContainerGui LevelBoxContainerGui { get; set; }
        public LevelMenuSceneHierarchy LevelMenuSceneHierarchy { get; set; }
        public AchievementPanelGui AchievementPanelGui { get; set; }

        /// <summary>
        /// Only this single-process overload throws; LevelMenuController passes a whole MoveResult
        /// to a different overload.
        /// </summary>
        public override void Execute(FxProcess fxProcess)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Checks are plain type tests, so a process type with no branch here ends in the generic
        /// exception.
        /// </summary>
        public override FxProcessRender GetFxProcessRender(FxProcess fxProcess)
        {
            if (fxProcess is ShowMainLevelsCompleteFxProcess)
                return new ShowMainLevelsCompleteFxProcessRender(this, fxProcess as ShowMainLevelsCompleteFxProcess);
            if (fxProcess is ShowAchievementFxProcess)
                return new ShowAchievementFxProcessRender(this, fxProcess as ShowAchievementFxProcess);
            if (fxProcess is ShowLentaFxProcess)
                return new ShowLentaFxProcessRender(this, fxProcess as ShowLentaFxProcess);
            if (fxProcess is SetSublevelStateFxProcess)
                return new SetSublevelStateFxProcessRender(this, fxProcess as SetSublevelStateFxProcess);
            if (fxProcess is UnlockRightArrowFxProcess)
                return new UnlockRightArrowFxProcessRender(this, fxProcess as UnlockRightArrowFxProcess);
            throw new Exception();
        }

        /// <summary>
        /// A dot is enabled when its index is at most the visually unlocked level, and it is marked
        /// current when it matches the current level. For example, unlocked 3 and current 2 enable
        /// dots 1 to 3 and mark dot 2. OnUpdate(0) then applies the new values without letting any
        /// time pass.
        /// </summary>
        public void RefreshPageDot(bool skipProcess)
        {
            var levelIndex = StateMachineData.ProfileManager.CurrentProfile.CurrentLevelIndex;
            var unlocked = StateMachineData.ProfileManager.CurrentProfile.UnlockedLevelVisual;

            foreach (var pair in LevelPanelGui.PageDotGui.TraverseWithIndex())
            {
                pair.Object.SetCurrent(pair.Index <= unlocked, pair.Index == levelIndex, skipProcess);
                pair.Object.OnUpdate(0);
            }
        }

        public void ShowMessage(LocalizedTextType text, MessagePanelGui.PanelSize size)
        {
            StateMachine.ShowMessagePanel(StateMachineData.GetLocalizedText(text), size);
        }

        public void StoreStats()
        {
            StateMachineData.PlatformController.StoreStats();
        }
    }
}
