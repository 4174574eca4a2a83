/*
 * Runs the level menu screen. Its constructor draws the current level's boxes and page dots from
 * the profile's visual values. Sync then compares them with the logic values, queues an effect for
 * each difference and brings the visual values up to date. After that the panels report clicks
 * through their listener interfaces, and the controller either swaps between the level view and
 * the help view or asks the state machine for another state. OnUpdate must be called every frame
 * so the panels and effects advance.
 */
using System;
using DataBaseLib;
using Utils;

namespace GameLogic
{
    public class LevelMenuController :
        LevelPanelGui.IListener,
        LevelArrowPanelGui.IListener,
        LevelBoxContainerGui.IListener,
        LevelHelpPanelGui.IListener,
        LevelTopRightPanelGui.IListener,
        AchievementPanelGui.IListener,
        LevelTopLeftPanelGui.IListener
    {
        private readonly LevelMenuSceneHierarchy LevelMenuSceneHierarchy;
        private readonly LevelPanelGui LevelPanelGui;
        private readonly LevelArrowPanelGui LevelArrowPanelGui;
        private readonly LevelBoxContainerGui LevelBoxContainerGui;
        private readonly LevelTopLeftPanelGui LevelTopLeftPanelGui;
        private readonly LevelTopRightPanelGui LevelTopRightPanelGui;
        private readonly LevelHelpPanelGui LevelHelpPanelGui;
        private readonly AchievementPanelGui AchievementPanelGui;
        private readonly StateMachineData StateMachineData;
        private readonly IStateMachine StateMachine;
        private readonly LevelMenuFxController FxController;

        /// <summary>
        /// Remember whether each arrow was shown on entry, so closing the help view brings back
        /// only the arrows that were visible before it opened.
        /// </summary>
        private bool NeedShowLeftArrow;
        private bool NeedShowRightArrow;

        /// <summary>
        /// The level view is the default; the book button switches to Help and the close button
        /// switches back.
        /// </summary>
        private StateType State = StateType.Level;

        public LevelMenuController
        (
            LevelMenuSceneHierarchy levelMenuSceneHierarchy,
            LevelPanelGui levelPanelGui,
            LevelArrowPanelGui levelArrowPanelGui,
            LevelBoxContainerGui levelBoxContainerGui,
            LevelTopLeftPanelGui levelTopLeftPanelGui,
            LevelTopRightPanelGui levelTopRightPanelGui,
            LevelHelpPanelGui levelHelpPanelGui,
            AchievementPanelGui achievementPanelGui,
            LevelMenuFxController fxController,
            StateMachineData stateMachineData,
            IStateMachine stateMachine
        )
        {
            LevelMenuSceneHierarchy = levelMenuSceneHierarchy;
            LevelPanelGui = levelPanelGui;
            LevelArrowPanelGui = levelArrowPanelGui;
            LevelBoxContainerGui = levelBoxContainerGui;
            LevelTopLeftPanelGui = levelTopLeftPanelGui;
            LevelTopRightPanelGui = levelTopRightPanelGui;
            LevelHelpPanelGui = levelHelpPanelGui;
            AchievementPanelGui = achievementPanelGui;
            StateMachine = stateMachine;
            StateMachineData = stateMachineData;
            FxController = fxController;

            // Passing true refreshes the dots with skipProcess set.
            FxController.RefreshPageDot(true);

            // The lock icon, like Refresh, reads the visual values before Sync overwrites them
            // with the logic ones, so the screen starts from what the player saw last and the
            // queued effects carry the change.
            var lockStatus = StateMachineData.ProfileManager.GetLockStatusVisual(LevelIndex);
            LevelArrowPanelGui.SetLockVisible(lockStatus != LockStatus.None);

            Refresh();
            InitPictures();
            Sync();
        }

        /// <summary>
        /// Read from the profile on every use, so it reflects SetCurrentLevelIndex right away.
        /// </summary>
        private Index1<LevelSet> LevelIndex => StateMachineData.ProfileManager.CurrentProfile.CurrentLevelIndex;

        /// <summary>
        /// The three triggers come from the state machine; each arrow plays its own trigger, and
        /// only Show or ShowInstantly marks it as visible for later restores.
        /// </summary>
        public void OnEnter(AnimationTriggerType closeButtonAnimation, AnimationTriggerType leftArrowButtonAnimation, AnimationTriggerType rightArrowButtonAnimation)
        {
            // The paywall panel is shown only when the profile asks for the button;
            // LevelMenuState.OnExit hides it again every time.
            if (StateMachineData.ProfileManager.GetNeedPaywallButton())
                LevelTopLeftPanelGui.Show();

            LevelArrowPanelGui.LeftArrowButtonPlay(leftArrowButtonAnimation);
            LevelArrowPanelGui.RightArrowButtonPlay(rightArrowButtonAnimation);
            LevelTopRightPanelGui.Play(closeButtonAnimation);

            LevelPanelGui.ShowInstantly();
            LevelBoxContainerGui.ShowInstantly();

            NeedShowLeftArrow = leftArrowButtonAnimation == AnimationTriggerType.Show || leftArrowButtonAnimation == AnimationTriggerType.ShowInstantly;
            NeedShowRightArrow = rightArrowButtonAnimation == AnimationTriggerType.Show || rightArrowButtonAnimation == AnimationTriggerType.ShowInstantly;
        }

        /// <summary>
        /// Walks every sublevel of the current level and queues an effect wherever a visual value
        /// lags behind its logic value. Each effect is chained with StartAfter onto the last one
        /// queued, so they play one after another. After each check the visual value is synced to
        /// the logic value, so returning to the menu does not replay the same effects. The whole
        /// batch goes to FxController.Execute at the end.
        /// </summary>
        private void Sync()
        {
            var moveResult = new MoveResult();
            FxProcess lastFxProcess = null;

            var sublevelSet = SetInfoHelper.SublevelSet;
            foreach (var sublevelIndex in sublevelSet)
            {
                var levelNumber = new LevelNumber(LevelIndex, sublevelIndex);
                var logicState = StateMachineData.ProfileManager.GetSublevelStateTypeLogic(levelNumber);
                var visualState = StateMachineData.ProfileManager.GetSublevelStateTypeVisual(levelNumber);
                // A state change, for example a sublevel that was locked and is now open, is
                // queued before that sublevel's stars.
                if (visualState != logicState)
                {
                    var temp = moveResult.Add(new SetSublevelStateFxProcess(levelNumber, logicState));
                    if (lastFxProcess != null)
                        temp.StartAfter(lastFxProcess);
                    lastFxProcess = temp;
                }

                var logicScore = StateMachineData.ProfileManager.GetSublevelStarLogic(levelNumber);
                var visualScore = StateMachineData.ProfileManager.GetSublevelStarVisual(levelNumber);
                // The puzzle sublevel never gets a star ribbon. Otherwise, a visual score of 1 and
                // a logic score of 3 queue ShowLentaFxProcess(levelNumber, 1, 3).
                if (sublevelIndex != GameplayHelper.PuzzleSubevelIndex && visualScore < logicScore)
                {
                    var temp = moveResult.Add(
                        new ShowLentaFxProcess
                        (
                            levelNumber,
                            visualScore,
                            logicScore
                        )
                    );
                    if (lastFxProcess != null)
                        temp.StartAfter(lastFxProcess);
                    lastFxProcess = temp;
                }

                // Synced on every pass, even when nothing differed.
                StateMachineData.ProfileManager.SyncSublevel(levelNumber);
            }

            var lockStatusLogic = StateMachineData.ProfileManager.GetLockStatusLogic(LevelIndex);
            var lockStatusVisual = StateMachineData.ProfileManager.GetLockStatusVisual(LevelIndex);
            // The profile is synced whenever the two statuses differ. An effect is queued only
            // when the level went from some lock to None.
            if (lockStatusLogic != lockStatusVisual)
            {
                if (lockStatusLogic == LockStatus.None && lockStatusVisual != LockStatus.None)
                {
                    var temp = moveResult.Add(new UnlockRightArrowFxProcess());
                    if (lastFxProcess != null)
                        temp.StartAfter(lastFxProcess);
                }
                StateMachineData.ProfileManager.SyncLockStatus(LevelIndex);
            }

            var unlockedLevelLogic = StateMachineData.ProfileManager.CurrentProfile.UnlockedLevelLogic;
            var unlockedLevelVisual = StateMachineData.ProfileManager.CurrentProfile.UnlockedLevelVisual;
            // The unlocked level is synced here only when this page is the last visually unlocked
            // one. For example, visual 4, logic 5 and current 4 sync it, while current 3 leaves it
            // alone; no effect is queued.
            if (unlockedLevelVisual == LevelIndex && unlockedLevelLogic > LevelIndex)
                StateMachineData.ProfileManager.SyncUnlockedlevel();

            // Each achievement that is in the logic list but not yet in the visual list gets its
            // own effect and is marked as shown straight away.
            foreach (var achievementIndex in StateMachineData.ProfileManager.CurrentProfile.AchievementListLogic)
            {
                if (!StateMachineData.ProfileManager.CurrentProfile.AchievementListVisual.Contains(achievementIndex))
                {
                    var temp = moveResult.Add(new ShowAchievementFxProcess(achievementIndex));
                    if (lastFxProcess != null)
                        temp.StartAfter(lastFxProcess);
                    lastFxProcess = temp;

                    StateMachineData.ProfileManager.SyncAchievementVisual(achievementIndex);
                }
            }

            // SetMainLevelCompleteShowed is called in the same step, so this effect is queued once
            // per profile flag.
            if (StateMachineData.ProfileManager.NeedShowMainLevelsComplete())
            {
                var temp = moveResult.Add(new ShowMainLevelsCompleteFxProcess());
                if (lastFxProcess != null)
                    temp.StartAfter(lastFxProcess);
                lastFxProcess = temp;

                StateMachineData.ProfileManager.SetMainLevelCompleteShowed();
            }

            StateMachineData.SyncAchievement();

            // Runs the whole chain built above; when nothing differed, the MoveResult is empty.
            FxController.Execute(moveResult);
        }

        /// <summary>
        /// In the help view, this restores the level view and only the arrows remembered in
        /// OnEnter. Otherwise it leaves for the main menu.
        /// </summary>
        public void OnCloseButtonClick()
        {
            if (State == StateType.Help)
            {
                State = StateType.Level;
                LevelHelpPanelGui.Hide();
                LevelPanelGui.Show();
                if (NeedShowLeftArrow)
                    LevelArrowPanelGui.LeftArrowButtonShow();
                if (NeedShowRightArrow)
                    LevelArrowPanelGui.RightArrowButtonShow();
                LevelBoxContainerGui.Show();
            }
            else
                GameplayHelper.SetMainMenuState(StateMachine);
        }

        /// <summary>
        /// Shows the level's description from the database and hides the level view and both
        /// arrows; OnCloseButtonClick undoes this.
        /// </summary>
        public void OnBookButtonClick()
        {
            LevelHelpPanelGui.Show(DataBaseHelper.GetLevel(StateMachineData.DataBase, LevelIndex).GetDescription());
            LevelPanelGui.Hide();
            LevelArrowPanelGui.LeftArrowButtonHide();
            LevelArrowPanelGui.RightArrowButtonHide();
            LevelBoxContainerGui.Hide();
            State = StateType.Help;
        }

        /// <summary>
        /// Stores the chosen level in the profile first, then asks for the level menu state again,
        /// so the state is entered with the new index.
        /// </summary>
        public void OnDotClick(Index1<LevelSet> levelIndex)
        {
            StateMachineData.ProfileManager.SetCurrentLevelIndex(levelIndex);
            GameplayHelper.SetLevelMenuState(StateMachine, StateMachineData.ProfileManager);
        }

        public void OnLeftArrowButtonClick()
        {
            // At the first level the click does nothing, and at MaxIndex the right arrow below
            // does nothing either.
            if (LevelIndex == SetInfoHelper.LevelSet.MinIndex)
                return;
            StateMachineData.ProfileManager.SetCurrentLevelIndex(LevelIndex.Plus(-1));
            GameplayHelper.SetLevelMenuState(StateMachine, StateMachineData.ProfileManager);
        }

        public void OnRightArrowButtonClick()
        {
            if (LevelIndex == SetInfoHelper.LevelSet.MaxIndex)
                return;
            StateMachineData.ProfileManager.SetCurrentLevelIndex(LevelIndex.Plus(1));
            GameplayHelper.SetLevelMenuState(StateMachine, StateMachineData.ProfileManager);
        }

        /// <summary>
        /// Called when the right arrow is inactive. Mobile players see a reason for the lock; every
        /// other platform always gets the same "not available" message.
        /// </summary>
        public void OnRightArrowButtonClickInactive()
        {
            if (PlatformHelper.IsMobile())
            {
                var lockStatus = StateMachineData.ProfileManager.GetLockStatusVisual(LevelIndex);
                // Only the two lock reasons are handled; any other status, such as None, does
                // nothing.
                switch (lockStatus)
                {
                    case LockStatus.LockedByLevel:
                        StateMachine.ShowMessagePanel(StateMachineData.GetLocalizedText(LocalizedTextType.MessageLevelsNotAvailible), MessagePanelGui.PanelSize.Small);
                        break;
                    case LockStatus.LockedByPurchase:
                        ShowPaywall();
                        break;
                }
            }
            else
            {
                StateMachine.ShowMessagePanel(StateMachineData.GetLocalizedText(LocalizedTextType.MessageLevelsNotAvailible), MessagePanelGui.PanelSize.Small);
            }
        }

        /// <summary>
        /// Chooses the message by sublevel kind: bonus, puzzle or any other sublevel.
        /// </summary>
        public void OnLevelButtonClickInactive(Index1<SublevelSet> index)
        {
            if (index == GameplayHelper.BonusSubevelIndex)
            {
                StateMachine.ShowMessagePanel(StateMachineData.GetLocalizedText(LocalizedTextType.MessageBonusLevelNotAvailible), MessagePanelGui.PanelSize.Small);
            }
            else if (index == GameplayHelper.PuzzleSubevelIndex)
            {
                StateMachine.ShowMessagePanel(StateMachineData.GetLocalizedText(LocalizedTextType.MessagePuzzleLevelNotAvailible), MessagePanelGui.PanelSize.Small);
            }
            else
            {
                StateMachine.ShowMessagePanel(StateMachineData.GetLocalizedText(LocalizedTextType.MessageLevelNotAvailible), MessagePanelGui.PanelSize.Small);
            }
        }

        /// <summary>
        /// Each panel and the effect controller get the same elapsed time each frame; the effects
        /// only advance through this call.
        /// </summary>
        public void OnUpdate(float elapse)
        {
            LevelPanelGui.OnUpdate(elapse);
            LevelArrowPanelGui.OnUpdate(elapse);
            LevelBoxContainerGui.OnUpdate(elapse);
            LevelHelpPanelGui.OnUpdate(elapse);
            LevelTopLeftPanelGui.OnUpdate(elapse);
            LevelTopRightPanelGui.OnUpdate(elapse);
            AchievementPanelGui.OnUpdate(elapse);
            FxController.OnUpdate(elapse);
        }

        /// <summary>
        /// Reads the LevelNumber that Refresh stored on the box. The two checks are separate ifs,
        /// so a sublevel that matches neither does nothing.
        /// </summary>
        public void OnLevelButtonClick(Index1<SublevelSet> index)
        {
            var levelNumber = LevelBoxContainerGui.LevelBoxGuiArray[index].LevelNumber;
            // Sublevels up to the main index, plus the bonus one, open the mosaic state with the
            // level's data.
            if (levelNumber.Sublevel <= GameplayHelper.MainSubevelIndex || levelNumber.Sublevel == GameplayHelper.BonusSubevelIndex)
            {
                GameplayHelper.SetMosaicState(StateMachine, StateMachineData.LevelDataBase.Get(levelNumber), false, false);
            }
            if (levelNumber.Sublevel == GameplayHelper.PuzzleSubevelIndex)
            {
                GameplayHelper.SetPuzzleState(StateMachine, levelNumber, PuzzleHelper.GetPuzzleStartSetting(StateMachineData.DataBase, levelNumber.Level));
            }
        }

        /// <summary>
        /// A picture is set only for sublevels whose data exists in the level database. The puzzle
        /// sublevel also gets SetPuzzleImage, which runs after any SetLevelData.
        /// </summary>
        private void InitPictures()
        {
            foreach (var sublevelIndex in SetInfoHelper.SublevelSet)
            {
                var levelNumber = new LevelNumber(LevelIndex, sublevelIndex);
                if (StateMachineData.LevelDataBase.Exist(levelNumber))
                {
                    LevelBoxContainerGui.LevelBoxGuiArray[sublevelIndex].SetLevelData(StateMachineData.LevelDataBase.Get(levelNumber).LevelData);
                }
                if (levelNumber.Sublevel == GameplayHelper.PuzzleSubevelIndex)
                {
                    LevelBoxContainerGui.LevelBoxGuiArray[sublevelIndex].SetPuzzleImage();
                }
            }
        }

        /// <summary>
        /// Sets the level caption, then gives each box its LevelNumber (OnLevelButtonClick depends
        /// on it), its sublevel type and its visual state.
        /// </summary>
        private void Refresh()
        {
            LevelBoxContainerGui.SetCaption(DataBaseHelper.GetLevel(StateMachineData.DataBase, LevelIndex).GetCaption());

            foreach (var pair in LevelBoxContainerGui.LevelBoxGuiArray.TraverseWithIndex())
            {
                var gui = pair.Object;
                var sublevelIndex = pair.Index;

                var levelNumber = new LevelNumber(LevelIndex, sublevelIndex);
                var sublevelType = GameplayHelper.GetSublevelType(sublevelIndex);
                gui.LevelNumber = levelNumber;

                var state = StateMachineData.ProfileManager.GetSublevelStateTypeVisual(levelNumber);
                // Stars are shown only for completed sublevels; every other state is drawn with 0.
                if (state == SublevelStateType.Completed)
                {
                    var star = StateMachineData.ProfileManager.GetSublevelStarVisual(levelNumber);
                    gui.Set(state, star, sublevelType, levelNumber);
                }
                else
                {
                    gui.Set(state, 0, sublevelType, levelNumber);
                }
            }
        }

        /// <summary>
        /// Immediate-mode cheat GUI, built anew on every GUI pass. It returns true when any
        /// completion button was pressed, which also sends the player back into the level menu
        /// state.
        /// </summary>
        public bool OnCheatGui()
        {
            var close = false;

            foreach (var sublevelIndex in SetInfoHelper.SublevelSet)
            {
                SublebelCheatButtonGui(sublevelIndex, ref close);
            }

            // Gives every sublevel of this level the maximum stars in the profile before
            // re-entering the level menu.
            if (UnityEngine.GUILayout.Button("Complete All", UnityEngine.GUILayout.Width(200f), UnityEngine.GUILayout.Height(50f)))
            {
                close = true;
                foreach (var sublevelIndex in SetInfoHelper.SublevelSet)
                {
                    StateMachineData.ProfileManager.CompleteSublevel(new LevelNumber(LevelIndex, sublevelIndex), GameplayHelper.MaxStar);
                }
                GameplayHelper.SetLevelMenuState(StateMachine, StateMachineData.ProfileManager);
            }

            // The puzzle button appears only when the super cheat is on.
            if (StateMachineData.CheatManager.SuperCheatEnabled)
            {
                OnGuiPuzzle
                (
                    "Puzzle 10 ()",
                    () =>
                    {
                        // int.Parse throws if the Row or Column field holds text that is not a
                        // whole number.
                        return new Puzzle10StartSettings(100, int.Parse(Row), int.Parse(Column), LevelIndex); 
                    },
                    () =>
                    {
                        OnGuiField("Row ", ref Row);
                        OnGuiField("Column ", ref Column);
                    }
                );
            }

            return close;
        }

        /// <summary>
        /// Cheat text field values are kept as strings because GUILayout.TextField edits and
        /// returns text on every pass; Row and Column are parsed only when the puzzle button is
        /// clicked.
        /// </summary>
        string Row = "5";
        string Column = "8";
        string Iteration = "100";
        string ImageCount = "5";
        string MatchCount = "2";
        string HoleCount = "5";

        /// <summary>
        /// Draws one completion button for a sublevel, and sets close when that button is pressed.
        /// </summary>
        private void SublebelCheatButtonGui(Index1<SublevelSet> sublevelIndex, ref bool close)
        {
            var levelNumber = new LevelNumber(LevelIndex, sublevelIndex);
            var visibility = StateMachineData.ProfileManager.GetSublevelStateTypeLogic(levelNumber);
            // No button for hidden sublevels or for sublevels that already have the maximum logic
            // stars.
            var canCheat = visibility != SublevelStateType.Hidden && StateMachineData.ProfileManager.GetSublevelStarLogic(levelNumber) != GameplayHelper.MaxStar;
            if (canCheat)
            {
                if (UnityEngine.GUILayout.Button("Complete  " + GameplayHelper.GetSublevelTotalNumber(levelNumber), UnityEngine.GUILayout.Width(200f), UnityEngine.GUILayout.Height(50f)))
                {
                    close = true;
                    StateMachineData.ProfileManager.CompleteSublevel(levelNumber, GameplayHelper.MaxStar);
                    GameplayHelper.SetLevelMenuState(StateMachine, StateMachineData.ProfileManager);
                }
                UnityEngine.GUILayout.Space(10f);
            }
            return;
        }

        /// <summary>
        /// Lays out a puzzle button with its input fields in a column to the right. Clicking the
        /// button calls onClick, and a null result starts nothing.
        /// </summary>
        private void OnGuiPuzzle(string puzzleName, Func<StartSettings> onClick, Action fieldGui)
        {
            UnityEngine.GUILayout.BeginHorizontal();
            if (UnityEngine.GUILayout.Button(puzzleName, UnityEngine.GUILayout.Width(150f), UnityEngine.GUILayout.Height(50f)))
            {
                var startSettings = onClick();
                if (startSettings != null)
                    GameplayHelper.SetPuzzleState(StateMachine, new LevelNumber(new Index1<LevelSet>(1), new Index1<SublevelSet>(1)), startSettings);
            }
            UnityEngine.GUILayout.BeginVertical();
            fieldGui();
            UnityEngine.GUILayout.EndVertical();
            UnityEngine.GUILayout.EndHorizontal();
            UnityEngine.GUILayout.Space(20f);
        }

        /// <summary>
        /// The value is passed by ref, so the caller's string field keeps what the player typed.
        /// </summary>
        private void OnGuiField(string name, ref string value)
        {
            UnityEngine.GUILayout.BeginHorizontal();
            UnityEngine.GUILayout.Label(name);
            value = UnityEngine.GUILayout.TextField(value, UnityEngine.GUILayout.Width(50f));
            UnityEngine.GUILayout.EndHorizontal();

        }

        public void OnAchievementOkButtonClick()
        {
            AchievementPanelGui.Hide();
        }

        public void OnPaywallButtonClick()
        {
            ShowPaywall();
        }

        /// <summary>
        /// Opens the paywall state only once the purchase manager is initialized; otherwise it
        /// shows the no-internet message.
        /// </summary>
        private void ShowPaywall()
        {
            if (StateMachineData.PurchaseManager.IsInitialized())
                StateMachine.SetPaywallState();
            else
                StateMachine.ShowMessagePanel(StateMachineData.GetLocalizedText(LocalizedTextType.MessageNoInternet), MessagePanelGui.PanelSize.Small);
        }

        private enum StateType
        {
            Level,
            Help
        }
    }
}
