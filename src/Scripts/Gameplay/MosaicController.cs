/*
 * Runs one mosaic level. It connects the level's progress model to the scene, the mouse input and
 * the GUI panels. The constructor initialises LevelProgress, can let a bot auto-complete it, and
 * plays the initial MoveResult through the fx controller. After that, OnUpdate ticks every panel
 * and manager each frame and then reads input. A button press on a cell starts a CounterManager
 * selection, and releasing the matching button commits it as a move or a bonus move. Most actions
 * follow one pattern: LevelProgress returns a MoveResult and FxController.Execute applies it to
 * the view, with many callbacks gated on the state that MosaicEyeController reports.
 */
using DataBaseLib;
using NetLoggerLib;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Utils;

namespace GameLogic
{
    /// <summary>
    /// Implements each panel's listener interface, so the panels, grid canvas and dialogs call back
    /// into this class instead of touching LevelProgress themselves.
    /// </summary>
    public class MosaicController : IMosaicController, MosaicRightPanelGui.IListener, LoseResultPanelGui.IListener,
        WinResultPanelGui.IListener, MosaicGridCanvas.IListener, QuestionPanelGui.IListener, SettingsPanelGui.IListener,
        HelpPanelGui.IListener, DifficultyPanelGui.IListener
    {
        #region Objects

        private readonly MosaicSceneHierarchy MosaicSceneHierarchy;
        private readonly MosaicEyeController MosaicEyeController;
        private readonly LevelData LevelData;
        private readonly LevelNumber LevelNumber;
        private readonly LevelProgress LevelProgress;

        private readonly ZtmlPanelGui ZtmlPanelGui;
        private readonly SettingsPanelGui SettingsPanelGui;
        private readonly HelpPanelGui HelpPanelGui;
        private readonly DifficultyPanelGui DifficultyPanelGui;
        private readonly MosaicRightPanelGui MosaicRightPanelGui;
        private readonly MosaicTopPanelGui MosaicTopPanelGui;
        private readonly LoseResultPanelGui LoseResultPanelGui;
        private readonly WinResultPanelGui WinResultPanelGui;
        private readonly MosaicMessagePanelGui MosaicMessagePanelGui;
        private readonly QuestionPanelGui QuestionPanelGui;


        private readonly StateMachineData StateMachineData;
        private readonly IStateMachine StateMachine;

        private readonly MosaicGridManager MosaicGridManager;
        private readonly BotController BotController;

        private readonly CounterManager CounterManager;

        private readonly MosaicFxController FxController;

        private readonly TargetManager TargetManager;
                
        private readonly LightController LightController;

        private readonly TextGui MosaicNumberText;

        /// <summary>
        /// Cached bot plan that MakeBotMove uses up one move at a time. Null means no plan has been
        /// computed yet. It is set back to null once it empties, so the next cheat press recomputes
        /// the plan from the current progress.
        /// </summary>
        private List<BotMove> BotMoveList;

        #endregion Objects

        #region Init

        /// <summary>
        /// The order matters here. The result of Init is captured before the optional
        /// auto-complete, and it is executed only after RefreshAll, so the fx controller applies it
        /// to a view that has already been refreshed.
        /// </summary>
        public MosaicController(LevelData levelData, LevelNumber levelNumber, LevelProgress levelProgress, bool autoComplete,
            MosaicSceneHierarchy mosaicSceneHierarchy, MosaicEyeController mosaicEyeController,
            MosaicFxController fxController, CounterManager counterManager, MosaicGridManager mosaicGridManager, 
            TargetManager targetManager, LightController lightController,
            ZtmlPanelGui ztmlPanelGui, SettingsPanelGui settingsPanelGui, HelpPanelGui helpPanelGui, DifficultyPanelGui difficultyPanelGui,
            MosaicRightPanelGui mosaicRightPanelGui, MosaicTopPanelGui mosaicTopPanelGui,
            LoseResultPanelGui loseResultPanelGui, WinResultPanelGui winResultPanelGui, MosaicMessagePanelGui mosaicMessagePanelGui,
            QuestionPanelGui questionPanelGui, StateMachineData stateMachineData, IStateMachine stateMachine)
        {
            FxController = fxController;

            LevelData = levelData;
            LevelNumber = levelNumber;

            MosaicSceneHierarchy = mosaicSceneHierarchy;
            MosaicEyeController = mosaicEyeController;
            CounterManager = counterManager;

            ZtmlPanelGui = ztmlPanelGui;
            SettingsPanelGui = settingsPanelGui;
            HelpPanelGui = helpPanelGui;
            DifficultyPanelGui = difficultyPanelGui;
            MosaicRightPanelGui = mosaicRightPanelGui;
            MosaicTopPanelGui = mosaicTopPanelGui;
            LoseResultPanelGui = loseResultPanelGui;

            WinResultPanelGui = winResultPanelGui;
            MosaicMessagePanelGui = mosaicMessagePanelGui;
            QuestionPanelGui = questionPanelGui;

            StateMachineData = stateMachineData;
            StateMachine = stateMachine;

            MosaicGridManager = mosaicGridManager;

            TargetManager = targetManager;
            
            LightController = lightController;

            // The on-screen level number is set once, from LevelNumber.
            MosaicNumberText = new TextGui(RenderHelper.Find("MosaicNumberText"));
            MosaicNumberText.SetText(GameplayHelper.GetSublevelTotalNumber(LevelNumber));

            LevelProgress = levelProgress;
            // The bot is given the same LevelProgress instance, so AutoComplete below works on the
            // live progress.
            BotController = new BotController(LevelProgress);
            MoveResult initMoveResult = levelProgress.Init();

            if (autoComplete)
            {
                BotController.AutoComplete();
            }

            RefreshAll();

            FxController.Execute(initMoveResult);

            SettingsPanelGui.RefreshAll();

            // The chest is shown only when the progress reports a money reward.
            MosaicRightPanelGui.SetChestVisible(LevelProgress.ExistMoneyReward);

            // At startup the crystal and dot indices are pulled from the settings. Later changes
            // arrive through OnSelectCrystal and OnSelectDot.
            MosaicEyeController.SetCrystalIndex( StateMachineData.SettingsManager.CurrentCrystalIndex);
            MosaicEyeController.SetDotIndex(StateMachineData.SettingsManager.CurrentDotIndex);
            RefreshDarkTheme();
        }

        public void RefreshLocalization()
        {
            WinResultPanelGui.RefreshLocalization();
            LoseResultPanelGui.RefreshLocalization();
            SettingsPanelGui.RefreshLocalization();
            DifficultyPanelGui.RefreshLocalization();
            HelpPanelGui.RefreshLocalization();
        }

        #endregion Init

        #region Updates

        /// <summary>
        /// Ticks LevelProgress first, then every view and manager, and reads input last, so the
        /// input handling sees this frame's updated state.
        /// </summary>
        public void OnUpdate(float elapse)
        {
            LevelProgress.OnUpdate(elapse);

            MosaicEyeController.OnUpdate(elapse);
            SettingsPanelGui.OnUpdate(elapse);
            HelpPanelGui.OnUpdate(elapse);
            DifficultyPanelGui.OnUpdate(elapse);
            LoseResultPanelGui.OnUpdate(elapse);
            WinResultPanelGui.OnUpdate(elapse);
            MosaicMessagePanelGui.OnUpdate(elapse);
            ZtmlPanelGui.OnUpdate(elapse);

            MosaicGridManager.OnUpdate(elapse);
            FxController.OnUpdate(elapse);
            MosaicRightPanelGui.OnUpdate(elapse);
            MosaicTopPanelGui.OnUpdate(elapse);
            QuestionPanelGui.OnUpdate(elapse);

            UpdateControl();
            // Cheat key B plays one bot move per press.
            CheckCheatBotMove();
        }

        private void CheckCheatBotMove()
        {
            if (StateMachineData.CheatManager.GetCheatKeyDown(KeyCode.B))
            {
                MakeBotMove();
            }
        }

        /// <summary>
        /// Computes the plan lazily with a fresh BotController; if the plan is empty, it logs an
        /// error and stops. It applies the first move, but removes that move only when MakeMove
        /// reports true in First. For example, with the list [A, B], if A returns false the list
        /// stays [A, B] and the next press tries A again.
        /// </summary>
        private void MakeBotMove()
        {
            if (BotMoveList is null)
            {
                BotController botController = new BotController(LevelProgress);
                BotMoveList = botController.CalcIteration();
                if (!BotMoveList.Any())
                {
                    Debug.LogError("No moves !!");
                    return;
                }
            }
            if (BotMoveList.Any())
            {
                BotMove botMove = BotMoveList.First();

                // Whatever the outcome, the move's MoveResult is always executed.
                Cortege2<bool, MoveResult> result = LevelProgress.MakeMove(botMove);
                FxController.Execute(result.Second);
                if (result.First)
                {
                    BotMoveList.RemoveAt(0);
                }
                if (!BotMoveList.Any())
                {
                    BotMoveList = null;
                }
            }
        }

        #endregion Updates

        #region Mouse Control

        /// <summary>
        /// Maps the pointer to a grid cell and returns Nothing when the cell is outside the level.
        /// On mobile a cell is returned only while button 0 is held or on the frame it is released.
        /// On desktop any in-range pointer position counts, which gives hover highlighting.
        /// </summary>
        private Maybe<Index2<LevelGrid>> GetMouseCellCoord()
        {
            Index2<LevelGrid> cellCoord = MosaicSceneHierarchy.MousePositionToCellCoord(Input.mousePosition);
            if (PlatformHelper.IsMobile())
            {
                if (Input.GetMouseButton(0) || Input.GetMouseButtonUp(0))
                {
                    if (LevelData.InRange(cellCoord))
                    {
                        return new Maybe<Index2<LevelGrid>>(cellCoord);
                    }
                }
                return Maybe<Index2<LevelGrid>>.Nothing();
            }
            else
            {
                if (LevelData.InRange(cellCoord))
                {
                    return new Maybe<Index2<LevelGrid>>(cellCoord);
                }
                return Maybe<Index2<LevelGrid>>.Nothing();
            }
        }

        /// <summary>
        /// Per-frame input handling. The left button uses the current click mode and the right
        /// button uses the other one. For example, if ClickMode is SetDot, button 0 places dots and
        /// button 1 sets colours.
        /// </summary>
        private void UpdateControl()
        {
            Maybe<Index2<LevelGrid>> mouseCellCoord = GetMouseCellCoord();

            ClickMode clickMode0 = LevelProgress.ClickMode;
            ClickMode clickMode1 = LevelProgress.ClickMode == ClickMode.SetColor ? ClickMode.SetDot : ClickMode.SetColor;
            BonusType selectedBonusType = LevelProgress.SelectedBonusType;

            // If CounterManager.MoreCell() is true while a bonus is selected, the bonus is
            // dropped, so the selection is committed as a normal move.
            if ((CounterManager.MoreCell())&&(selectedBonusType != BonusType.Nothing))
            {
                UnselectBonus();
            }

            // Hover effects, highlighting and new selections happen only when the pointer is on
            // the grid, the level is in Gameplay and the state machine is focused. Otherwise the
            // light, target and shake are cleared, and the counter is refreshed with Nothing.
            if (mouseCellCoord.IsJust && (MosaicEyeController.LevelProgressState == LevelProgress.StateType.Gameplay)
                && StateMachine.IsStateFocused())
            {
                FxController.SetShakedCell(selectedBonusType, mouseCellCoord.Value);
                LightController.Set(mouseCellCoord.Value);
                CounterManager.Refresh(mouseCellCoord);
                CheckMouseDown(mouseCellCoord.Value, 0, clickMode0);
                CheckMouseDown(mouseCellCoord.Value, 1, clickMode1);
            }
            else
            {
                LightController.Hide();
                TargetManager.Hide();
                MosaicGridManager.ResetShakedCell();
                CounterManager.Refresh(Maybe<Index2<LevelGrid>>.Nothing());
            }

            // When button 0 is released, a started selection made in button 0's mode is committed.
            // In SetColor mode with a bonus selected it becomes a bonus move; otherwise it becomes
            // a move over the counter's cell list. A selection that was not marked Selected is
            // just stopped.
            if(Input.GetMouseButtonUp(0))
            {
                if (CounterManager.Started)
                {
                    if (CounterManager.ClickMode == clickMode0)
                    {
                        if (CounterManager.Selected)
                        {
                            if ((clickMode0 == ClickMode.SetColor) && (LevelProgress.SelectedBonusType != BonusType.Nothing))
                            {
                                MakeMoveBonus();
                            }
                            else
                            {
                                MakeMove(CounterManager.GetMoveList(), clickMode0);
                            }
                        }
                        else
                        {
                            CounterManager.Stop();
                        }
                    }
                }
            }
            // Both buttons go through the same release rule, each checked against its own click
            // mode.
            CheckMouseUp(0, clickMode0);
            CheckMouseUp(1, clickMode1);
        }

        /// <summary>
        /// Pressing a button on a cell starts a counter selection tagged with that button's click
        /// mode.
        /// </summary>
        private void CheckMouseDown(Index2<LevelGrid> cellCoord, int button, ClickMode buttonClickMode)
        {
            if (Input.GetMouseButtonDown(button))
            {
                CounterManager.Start(cellCoord, buttonClickMode);
            }
        }

        /// <summary>
        /// A release commits only a selection that was started in this button's mode, so releasing
        /// the other button leaves the selection alone.
        /// </summary>
        private void CheckMouseUp(int button, ClickMode buttonClickMode)
        {
            if (Input.GetMouseButtonUp(button))
            {
                if (CounterManager.Started)
                {
                    if (CounterManager.ClickMode == buttonClickMode)
                    {
                        if (CounterManager.Selected)
                        {
                            if ((buttonClickMode == ClickMode.SetColor) && (LevelProgress.SelectedBonusType != BonusType.Nothing))
                            {
                                MakeMoveBonus();
                            }
                            else
                            {
                                MakeMove(CounterManager.GetMoveList(), buttonClickMode);
                            }
                        }
                        else
                        {
                            CounterManager.Stop();
                        }
                    }
                }
            }
        }

        #endregion Mouse Control

        #region Move

        /// <summary>
        /// Targets the counter's cell when a selection is running, and otherwise uses (0, 0). That
        /// fallback covers callers such as OnEyeButtonClick, which start no selection.
        /// </summary>
        private void MakeMoveBonus()
        {
            Index2<LevelGrid> cellCoord = CounterManager.Started ? CounterManager.GetCellCoord() : new Index2<LevelGrid>(0, 0);
            MoveResult moveResult = LevelProgress.MakeMoveBonus(cellCoord);
            FxController.Execute(moveResult);

            OnEndMove();
        }

        private void MakeMove(IEnumerable<Index2<LevelGrid>> cellCoordList, ClickMode clickMode)
        {
            MoveResult moveResult = LevelProgress.MakeMove(cellCoordList, clickMode);
            FxController.Execute(moveResult);

            OnEndMove();
        }

        /// <summary>
        /// Every committed move ends the counter selection.
        /// </summary>
        private void OnEndMove()
        {
            CounterManager.Stop();
        }

        #endregion Move

        #region Refresh

        private void RefreshAll()
        {
            FxController.RefreshAll();
        }

        #endregion Refresh

        #region Listeners

        #region MosaicRightPanelGui.IListener
        /// <summary>
        /// Only acts during Gameplay, and ignores colour slots that are already completed.
        /// </summary>
        public void OnColorButtonClick(Index1<LevelColorSlot> index)
        {
            if (MosaicEyeController.LevelProgressState == LevelProgress.StateType.Gameplay)
            {
                if (LevelProgress.ColorProgressList.Get(index).Completed)
                {
                    return;
                }
                SwitchColor(index);
            }
        }

        public void SwitchColor(Index1<LevelColorSlot> index)
        {
            MoveResult switchResult = LevelProgress.SwitchColor(index);
            FxController.Execute(switchResult);
        }

        /// <summary>
        /// Dismissing the lose panel restarts the level.
        /// </summary>
        public void OnLoseResultOkButtonClick()
        {
            MoveResult restartResult = LevelProgress.Restart();
            FxController.Execute(restartResult);
        }

        public void OnWinResultOkButtonClick()
        {
            GameplayHelper.SetLevelMenuState(StateMachine, StateMachineData.ProfileManager);
        }

        /// <summary>
        /// The eye bonus is selected and, when it is available, applied at once without a grid
        /// click.
        /// </summary>
        public void OnEyeButtonClick()
        {
            SelectBonus(BonusType.Eye);
            if (LevelProgress.BonusState[BonusType.Eye].IsAvailable())
            {
                MakeMoveBonus();
            }
        }

        public void OnAreaButtonClick()
        {
            SelectBonus(BonusType.Area);
        }

        public void OnFillButtonClick()
        {
            SelectBonus(BonusType.Fill);
        }

        public void OnBlastButtonClick()
        {
            SelectBonus(BonusType.Blast);
        }

        /// <summary>
        /// Settings can be opened only during Gameplay. The settings panel is shown together with
        /// ZtmlPanelGui, and the model's result for opening it is executed.
        /// </summary>
        public void OnCloseButtonClick()
        {
            if (MosaicEyeController.LevelProgressState == LevelProgress.StateType.Gameplay)
            {
                SettingsPanelGui.SetVisible(true);
                ZtmlPanelGui.SetVisible(true, false);

                MoveResult openSettingsPanelResult = LevelProgress.OpenSettingsPanel();
                FxController.Execute(openSettingsPanelResult);
            }
        }

        /// <summary>
        /// The restart runs only from the dialog's confirm callback, so it happens later, when the
        /// player confirms.
        /// </summary>
        public void OnRestartButtonClick()
        {
            StateMachine.ShowDialoguePanel(StateMachineData.GetLocalizedText(LocalizedTextType.RestartLevelMessage),
                () =>
                {
                    MoveResult restartResult = LevelProgress.Restart();
                    FxController.Execute(restartResult);
                }
            );
        }

        /// <summary>
        /// Toggles the bonus selection and ignores bonuses that are not available. For example, if
        /// Area is selected, clicking Area clears the selection, while clicking Fill switches to
        /// Fill.
        /// </summary>
        private void SelectBonus(BonusType bonusType)
        {
            if (LevelProgress.BonusState[bonusType].IsAvailable())
            {
                if (LevelProgress.SelectedBonusType == bonusType)
                {
                    UnselectBonus();
                }
                else
                {
                    LevelProgress.SelectedBonusType = bonusType;
                    FxController.SelectBonus(bonusType);
                }
            }
        }

        private void UnselectBonus()
        {
            LevelProgress.SelectedBonusType = BonusType.Nothing;
            FxController.SelectBonus(BonusType.Nothing);
        }

        #endregion MosaicRightPanelGui.IListener

        /// <summary>
        /// Cheat that fills the bonuses; only the bonus visuals are refreshed afterwards.
        /// </summary>
        public void CheatFillBonus()
        {
            LevelProgress.CheatFillBonus();
            FxController.RefreshAllBonus();
        }

        #region MosaicGridCanvas.IListener

        /// <summary>
        /// UpdateControl derives both buttons' modes from ClickMode every frame, so flipping it
        /// here swaps the roles of the left and right buttons.
        /// </summary>
        public void OnGridSwitchModeClick()
        {
            LevelProgress.ClickMode = LevelProgress.ClickMode == ClickMode.SetColor ? ClickMode.SetDot : ClickMode.SetColor;
            FxController.RefreshMosaicMode();
        }

        /// <summary>
        /// While the pointer is over the eye, everything except the picture is hidden, and it is
        /// shown again when the pointer leaves.
        /// </summary>
        public void OnGridEyeStartOver()
        {
            FxController.HideAllExectPicture();
        }

        public void OnGridEyeEndOver()
        {
            FxController.ShowAll();
        }

        #endregion MosaicGridCanvas.IListener

        /// <summary>
        /// Cheat paths that end the level as a win with the given star count, or as a loss, through
        /// the normal MoveResult pipeline.
        /// </summary>
        public void CompleteGameWin(int star)
        {
            MoveResult moveResult = LevelProgress.CheatCompleteWin(star);
            FxController.Execute(moveResult);
        }

        public void CompleteGameLose()
        {
            MoveResult moveResult = LevelProgress.CheatCompleteLose();
            FxController.Execute(moveResult);
        }

        #region QuestionPanelGui.IListener

        /// <summary>
        /// Answers are accepted only while a question is being shown.
        /// </summary>
        public void OnAnswerClick(Index1<AnswerSet> index)
        {
            if (MosaicEyeController.LevelProgressState == LevelProgress.StateType.QuestionShow)
            {
                MoveResult moveResult = LevelProgress.GiveAnswer(index);
                FxController.Execute(moveResult);
            }
        }

        /// <summary>
        /// The OK button acts only after an answer has been given.
        /// </summary>
        public void OnQuestionOkButtonClick()
        {
            if (MosaicEyeController.LevelProgressState == LevelProgress.StateType.QuestionAnswered)
            {
                MoveResult moveResult = LevelProgress.QuestionOkClick();
                FxController.Execute(moveResult);
            }
        }

        /// <summary>
        /// Cancelling the dialog before a question restarts the level.
        /// </summary>
        public void OnQuestionPreDialogCancel()
        {
            MoveResult moveResult = LevelProgress.Restart();
            FxController.Execute(moveResult);
        }

        public void OnQuestionPreDialogOk()
        {
            MoveResult moveResult = LevelProgress.MoveQuestionPreDialogOk();
            FxController.Execute(moveResult);
        }

        /// <summary>
        /// The good and bad result panels both close through QuestionOkClick, like the OK button,
        /// but without checking the state.
        /// </summary>
        public void OnQuestionGoodResultClose()
        {
            MoveResult useMoneyResult = LevelProgress.QuestionOkClick();
            FxController.Execute(useMoneyResult);
        }

        public void OnQuestionBadResultClose()
        {
            MoveResult useMoneyResult = LevelProgress.QuestionOkClick();
            FxController.Execute(useMoneyResult);
        }

        #endregion QuestionPanelGui.IListener

        #region SettingsPanelGui.IListener

        /// <summary>
        /// Settings in this scene is left through the back, skip or main-menu callbacks. This one
        /// throws ImpossibleHappenException if it is called.
        /// </summary>
        public void OnSettingsOkButtonClick()
        {
            throw new ImpossibleHappenException();
        }

        public void OnSettingsSetSoundVolume(float volume)
        {
            // Volume changes only write the setting value.
            StateMachineData.SettingsManager.SoundVolume.Value = volume;
        }

        public void OnSettingsSetMusicVolume(float volume)
        {
            StateMachineData.SettingsManager.MusicVolume.Value = volume;
        }

        public void OnChangeFullscreen(bool fullscreen)
        {
            RenderHelper.RefreshResolution(fullscreen);
        }

        public void OnChangeCustomCursor(bool customCursor)
        {
            StateMachineData.CursorManager.UseCustomCursor = customCursor;
        }

        /// <summary>
        /// Stores the setting, then reapplies the theme to the light and the grid.
        /// </summary>
        public void OnChangeDarkTheme(bool darkTheme)
        {
            StateMachineData.SettingsManager.DarkTheme.Value = darkTheme;
            RefreshDarkTheme();
        }

        /// <summary>
        /// The difficulty panel replaces the settings panel and opens with the profile's current
        /// mode.
        /// </summary>
        public void OnSettingsDifficultyButtonClick()
        {
            SettingsPanelGui.SetVisible(false);
            DifficultyPanelGui.Show(StateMachineData.ProfileManager.CurrentProfile.GameplayMode);
        }

        public void OnSettingsInstructionButtonClick()
        {
            HelpPanelGui.Show();
            SettingsPanelGui.SetVisible(false);
        }

        /// <summary>
        /// Marks the level as skipped before returning to the level menu.
        /// </summary>
        public void OnSettingsSkipButtonClick()
        {
            LevelProgress.Skip();
            GameplayHelper.SetLevelMenuState(StateMachine, StateMachineData.ProfileManager);
        }

        public void OnSettingsMainMenuButtonClick()
        {
            GameplayHelper.SetLevelMenuState(StateMachine, StateMachineData.ProfileManager);
        }

        /// <summary>
        /// Hides both panels, then executes the model's result for closing settings.
        /// </summary>
        public void OnSettingsBackButtonClick()
        {
            SettingsPanelGui.SetVisible(false);
            ZtmlPanelGui.SetVisible(false, false);
            MoveResult closeSettingsPanelResult = LevelProgress.CloseSettingsPanel();
            FxController.Execute(closeSettingsPanelResult);
        }
        #endregion SettingsPanelGui.IListener

        #region  HelpPanelGui.IListener

        /// <summary>
        /// Closing help returns to the settings panel.
        /// </summary>
        public void OnHelpOkButtonClick()
        {
            SettingsPanelGui.SetVisible(true);
            HelpPanelGui.Hide();
        }
                
        #endregion  HelpPanelGui.IListener

        #region DifficultyPanelGui.IListener

        /// <summary>
        /// The previous mode is read before SetGameplayMode stores the new one, so the two can be
        /// compared. If the mode is unchanged, the panel goes back to settings. If it changed,
        /// LevelProgress gets the new mode and a restart dialog is shown. The profile already holds
        /// the new mode whichever way the dialog is answered.
        /// </summary>
        public void OnDifficultyWindowClose(GameplayMode gameplayMode)
        {
            GameplayMode last = StateMachineData.ProfileManager.CurrentProfile.GameplayMode;
            StateMachineData.ProfileManager.SetGameplayMode(gameplayMode);
            if (last == gameplayMode)
            {
                SettingsPanelGui.SetVisible(true);
                DifficultyPanelGui.SetVisible(false);
            }
            else
            {
                LevelProgress.SetGameplayMode(gameplayMode);
                StateMachine.ShowDialoguePanel(StateMachineData.GetLocalizedText(LocalizedTextType.RestartLevelMessage),
                OnConfirmDifficulty, OnRejectDifficulty);
            }
        }

        /// <summary>
        /// On confirm, the level restarts and the overlay panels are hidden.
        /// </summary>
        private void OnConfirmDifficulty()
        {
            MoveResult restartResult = LevelProgress.Restart();
            FxController.Execute(restartResult);
            ZtmlPanelGui.SetVisible(false, false);
            DifficultyPanelGui.SetVisible(false);
        }

        /// <summary>
        /// On reject, the panels close and settings is closed without restarting.
        /// </summary>
        private void OnRejectDifficulty()
        {
            ZtmlPanelGui.SetVisible(false, false);
            DifficultyPanelGui.SetVisible(false);
            MoveResult closeSettingsPanelResult = LevelProgress.CloseSettingsPanel();
            FxController.Execute(closeSettingsPanelResult);
        }

        #endregion DifficultyPanelGui.IListener

        
        private void RefreshDarkTheme()
        {
            LightController.RefreshDarkTheme();
            MosaicGridManager.RefreshDarkTheme();
        }

        #region ISelectLanguageListener

        public void OnSelectLanguage(string languageId)
        {
            StateMachine.SwitchLanguage(languageId);
        }

        /// <summary>
        /// The eye controller takes the current index from SettingsManager, then the grid refreshes
        /// its visuals.
        /// </summary>
        public void OnSelectCrystal(Index1<CrystalSet> crystalIndex)
        {
            MosaicEyeController.SetCrystalIndex(StateMachineData.SettingsManager.CurrentCrystalIndex);
            MosaicGridManager.RefreshCrystalIndex();
        }

        public void OnSelectDot(Index1<DotSet> dotIndex)
        {
            MosaicEyeController.SetDotIndex(StateMachineData.SettingsManager.CurrentDotIndex);
            MosaicGridManager.RefreshDotIndex();
        }

        #endregion ISelectLanguageListener

        #endregion Listeners
    }
}
