/*
 * Tracks the state of one puzzle level and turns each player action into state changes plus a
 * MoveResult. The state covers opened cells, per-color dots and mistakes, lives, stars, money,
 * bonus charges, and completion of groups, lines, colors and figures. Each MoveResult is a list of
 * FxProcess steps ordered with StartAfter for playback. The constructor builds per-color progress
 * and calls Clear, which picks a level data filter for the gameplay mode, rebuilds clue groups and
 * scatters bonuses; Init or Restart then auto-completes lines that have no groups. After any cell
 * change, CheckCompleteCell cascades through line, color and figure checks into CheckGameComplete,
 * which moves State to Win, Lose or the question flow.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using DataBaseLib;
using Utils;

namespace GameLogic
{
    public class LevelProgress
    {
        /// <summary>
        /// Phases of the level. Start lasts until Init or Restart finishes and Gameplay is where
        /// moves count. Win and Lose are final, and a loss with an unused question goes through
        /// QuestionPre, QuestionShow and QuestionAnswered. SettingsPanel is only sent as a visual
        /// state by OpenSettingsPanel; the State field itself is never set to it here.
        /// </summary>
        public enum StateType
        {
            Start,
            Gameplay,
            Win,
            Lose,
            QuestionPre,
            QuestionShow,
            QuestionAnswered,
            SettingsPanel
        }

        /// <summary>
        /// Delay step between consecutive cells in staggered effects: multi-cell moves, auto-dot
        /// waves and the completed-color wave. For example, the third cell of a drag starts at 2 ×
        /// 0.05 = 0.10.
        /// </summary>
        private const float MoveTimeout = 0.05f;
        /// <summary>
        /// Delay step per ring of the Fill bonus spread, so ring 2 starts at 2 × 0.15 = 0.30.
        /// </summary>
        private const float FillMoveTimeout = 0.15f;

        /// <summary>
        /// Starts as Unsellected so the first RefreshLevelDataFilter sees a difference from
        /// GameplayModeAfterRestart and builds the filter and group data.
        /// </summary>
        public GameplayMode GameplayMode;
        /// <summary>
        /// Pending mode, applied by the next Clear (construction or Restart). SetGameplayMode
        /// writes only this field, so the running game keeps its mode.
        /// </summary>
        private GameplayMode GameplayModeAfterRestart;
        /// <summary>
        /// Charge per active bonus. Most changes replace an entry with a clone (CloneFill,
        /// CloneEmpty, CloneAdd), while OnUpdate calls OnUpdate on the stored instances.
        /// </summary>
        public readonly Dictionary<BonusType, BonusState> BonusState = new Dictionary<BonusType, BonusState>();
        /// <summary>
        /// Single random source used for bonus placement, Eye reveals and Blast targets.
        /// </summary>
        public readonly Random Random;
        public readonly DataBase DataBase;
        public readonly IMosaicProfileManager ProfileManager;
        public readonly LevelData LevelData;
        public readonly LevelNumber LevelNumber;
        /// <summary>
        /// One ColorProgress per color slot, holding that color's CellDot and CellMistake grids,
        /// its row and column progress and its figures.
        /// </summary>
        public readonly Array1<LevelColorSlot, ColorProgress> ColorProgressList;
        /// <summary>
        /// Shared by all colors: an opened cell has had its true color revealed, whichever color
        /// was selected at the time.
        /// </summary>
        public readonly Array2<LevelGrid, bool> CellOpened;
        /// <summary>
        /// Bonus hidden under each cell; None when the cell has no bonus or its bonus was already
        /// picked.
        /// </summary>
        public readonly Array2<LevelGrid, BonusType> CellBonusType;
        /// <summary>
        /// Sets the starting life count in Clear and the restored count after a correct answer in
        /// GiveAnswer.
        /// </summary>
        public readonly BonusLevelType LifeBonusLevelType;
        /// <summary>
        /// Money added per Money bonus pickup, read once from the sublevel table.
        /// </summary>
        private readonly int CoinMoney;
        /// <summary>
        /// Gates whether Money bonuses are placed at all, and is also passed to GameWinFxProcess.
        /// </summary>
        public readonly bool ExistMoneyReward;
        /// <summary>
        /// Maps a cell to its logic color, which all rules use, and to its visual color, which
        /// Blast uses for targets. It is replaced when the mode changes.
        /// </summary>
        public ILevelDataFilter LevelDataFilter;
        public ClickMode ClickMode;
        /// <summary>
        /// Color that moves, dots and bonuses act on. It changes through SwitchColor and through
        /// the automatic switch after the selected color completes.
        /// </summary>
        public Index1<LevelColorSlot> SelectedColorIndex;
        /// <summary>
        /// Set from outside before MakeMoveBonus, and reset to None by ResetBonusProgress.
        /// </summary>
        public BonusType SelectedBonusType;
        public int Money;
        /// <summary>
        /// Lives left. Mistakes can push it to -1 but no lower, and any negative value means the
        /// level is lost.
        /// </summary>
        public int Life;
        public int Mistake;
        /// <summary>
        /// Set when every color is complete, or forced by the cheat methods. It does not by itself
        /// mean a win, since Life must also be non-negative.
        /// </summary>
        public bool Completed;
        /// <summary>
        /// Question offered once after a loss. It is set to null when shown, and while it is null a
        /// loss goes straight to Lose; each Clear draws a new one.
        /// </summary>
        private QuestionNumber QuestionNumber;
        public int StarCount;
        public StateType State;

        /// <summary>
        /// Rejects Unsellected, stores the requested mode as pending, builds the bonus states and
        /// per-color progress, then runs Clear so the pending mode takes effect. Without init,
        /// State stays Start and empty lines are not auto-completed until Init or Restart runs.
        /// </summary>
        public LevelProgress(
            LevelData levelData,
            LevelNumber levelNumber,
            Dictionary<BonusType, BonusLevelType> bonusLevelType,
            bool init,
            GameplayMode gameplayMode,
            IMosaicProfileManager profileManager,
            DataBase dataBase)
        {
            // With Unsellected requested, GameplayMode would equal the pending mode, so Clear
            // would never build a LevelDataFilter.
            if (gameplayMode == GameplayMode.Unsellected)
            {
                throw new Exception();
            }
            GameplayMode = GameplayMode.Unsellected;
            GameplayModeAfterRestart = gameplayMode;
            DataBase = dataBase;
            ProfileManager = profileManager;
            Random = new Random();
            LevelData = levelData;
            LevelNumber = levelNumber;
            // Writes default Level1 entries into the caller's dictionary for any missing store
            // bonus type; the lookups below rely on these entries.
            foreach (var type in SetInfoHelper.StoreBonusType)
            {
                bonusLevelType.TryAdd(type, BonusLevelType.Level1);
            }
            LifeBonusLevelType = bonusLevelType[BonusType.Life];
            int totalBonusFillTimeSecond = GameplayHelper.GetTotalBonusFillTimeSecond(gameplayMode);
            // Bonus states start at zero with a fill time taken from the gameplay mode. Clear
            // immediately reissues them, with Eye full and the others empty.
            BonusState.Add(BonusType.Eye, new BonusState(BonusType.Eye, bonusLevelType[BonusType.Eye], 0, totalBonusFillTimeSecond));
            BonusState.Add(BonusType.Area, new BonusState(BonusType.Area, bonusLevelType[BonusType.Area], 0, totalBonusFillTimeSecond));
            BonusState.Add(BonusType.Fill, new BonusState(BonusType.Fill, bonusLevelType[BonusType.Fill], 0, totalBonusFillTimeSecond));
            BonusState.Add(BonusType.Blast, new BonusState(BonusType.Blast, bonusLevelType[BonusType.Blast], 0, totalBonusFillTimeSecond));
            CoinMoney = DataBaseHelper.GetSublevelTable(DataBase, levelNumber.Sublevel).Coin;
            ExistMoneyReward = profileManager.ExistMoneyReward(LevelNumber);

            // Every color slot gets its own progress object built from the same grid and level
            // data.
            ColorProgressList = new Array1<LevelColorSlot, ColorProgress>(SetInfoHelper.LevelColorSlot);
            foreach (var colorIndex in ColorProgressList.TraverseIndex())
            {
                ColorProgressList.Set(colorIndex,
                    new ColorProgress(colorIndex, levelData.LevelGrid, levelData));
            }
            CellOpened = new Array2<LevelGrid, bool>(LevelData.LevelGrid);
            CellBonusType = new Array2<LevelGrid, BonusType>(LevelData.LevelGrid);
            // Clear must come first: it installs the filter, rebuilds the groups and places
            // bonuses, all of which Init reads.
            Clear();
            if (init)
            {
                Init();
            }
        }

        /// <summary>
        /// Resets every piece of round state for a fresh attempt, using the same grids, so Restart
        /// can reuse the object. The filter refresh comes first because GenerateBonus and group
        /// generation read the filter's logic colors.
        /// </summary>
        private void Clear()
        {
            RefreshLevelDataFilter();
            State = StateType.Start;
            Completed = false;
            Life = GameplayHelper.GetLifeCount(LifeBonusLevelType);
            Mistake = 0;
            Money = 0;
            SelectedColorIndex = SetInfoHelper.LevelColorSlot.MinIndex;
            // Mistake was just set to 0, so this always yields 3.
            StarCount = GetStarCount();
            QuestionNumber = ProfileManager.GetRandomQuestion(LevelNumber.Level);
            // Bonuses are re-rolled on each Clear, so a restart places them in new cells.
            GenerateBonus();
            foreach (var cellCoord in CellOpened.TraverseIndex())
            {
                CellOpened.Set(cellCoord, false);
            }
            // Only completion flags and marks are reset here. Group lists are rebuilt only when
            // RefreshLevelDataFilter detects a mode change.
            foreach (var colorProgress in ColorProgressList)
            {
                colorProgress.Completed = false;
                foreach (var cellMistakeCoord in colorProgress.CellMistake.TraverseIndex())
                {
                    colorProgress.CellMistake.Set(cellMistakeCoord, false);
                    colorProgress.CellDot.Set(cellMistakeCoord, false);
                }
                foreach (var rowProgress in colorProgress.RowProgressList)
                {
                    rowProgress.Completed = false;
                    foreach (var groupProgress in rowProgress.GroupProgressList)
                    {
                        groupProgress.Completed = false;
                    }
                }
                foreach (var columnProgress in colorProgress.ColumnProgressList)
                {
                    columnProgress.Completed = false;
                    foreach (var groupProgress in columnProgress.GroupProgressList)
                    {
                        groupProgress.Completed = false;
                    }
                }
                foreach (var figureProgress in colorProgress.FigureProgressList)
                {
                    figureProgress.Completed = false;
                }
            }
            // Eye begins charged, while Area, Fill and Blast begin empty and must be filled by
            // pickups or by time.
            BonusState[BonusType.Eye] = BonusState[BonusType.Eye].CloneFill();
            BonusState[BonusType.Area] = BonusState[BonusType.Area].CloneEmpty();
            BonusState[BonusType.Fill] = BonusState[BonusType.Fill].CloneEmpty();
            BonusState[BonusType.Blast] = BonusState[BonusType.Blast].CloneEmpty();
        }

        /// <summary>
        /// Wipes all cell bonuses, then places Money bonuses (only when a money reward exists), 3
        /// Life bonuses and 16 random bonuses drawn from OnlyBonusType, all on cells whose logic
        /// color is not empty. Each placement is skipped when the candidate list is empty, so a
        /// level with no colored cells gets no bonuses.
        /// </summary>
        private void GenerateBonus()
        {
            foreach (var cellCoord in CellBonusType.TraverseIndex())
            {
                CellBonusType.Set(cellCoord, BonusType.None);
            }
            var notEmptyCellCoordList = LevelData.LevelGrid
                .Where(cellCoord => GameplayHelper.NotEmptyColor(LevelDataFilter.GetColorLogic(cellCoord)))
                .ToList()
                ;
            // Integer division gives the number of Money cells; for example, level money 50 with
            // coin 10 gives 5 cells.
            int moneyRewardCount = DataBaseHelper.GetLevelMoney(DataBase, LevelNumber) / DataBaseHelper.GetSublevelTable(DataBase, LevelNumber.Sublevel).Coin;
            if (ExistMoneyReward)
            {
                foreach (var i in Helper.Traverse(moneyRewardCount))
                {
                    if (notEmptyCellCoordList.Any())
                    {
                        var cellCoord = Helper.PeekRandom(notEmptyCellCoordList, Random);
                        CellBonusType.Set(cellCoord, BonusType.Money);
                    }
                }
            }
            // A fixed three Life bonuses per round.
            foreach (var i in Helper.Traverse(3))
            {
                if (notEmptyCellCoordList.Any())
                {
                    var cellCoord = Helper.PeekRandom(notEmptyCellCoordList, Random);
                    CellBonusType.Set(cellCoord, BonusType.Life);
                }
            }
            var bonusTypeList = SetInfoHelper.OnlyBonusType;
            // Sixteen more placements, each of a randomly chosen bonus type.
            foreach (var i in Helper.Traverse(16))
            {
                if (notEmptyCellCoordList.Any())
                {
                    var cellCoord = Helper.PeekRandom(notEmptyCellCoordList, Random);
                    var bonusType = Helper.GetRandom(bonusTypeList, Random);
                    CellBonusType.Set(cellCoord, bonusType);
                }
            }
        }

        /// <summary>
        /// Restart into a new, empty MoveResult.
        /// </summary>
        public MoveResult Restart()
        {
            MoveResult moveResult = new MoveResult();
            return Restart(moveResult);
        }

        /// <summary>
        /// Appends to the given MoveResult so QuestionOkClick can combine a restart with hiding the
        /// question. Clear applies any pending mode, InitNewGame runs with no anchor and no
        /// effects, and the Gameplay state effect is chained after the restart effect.
        /// </summary>
        public MoveResult Restart(MoveResult moveResult)
        {
            Clear();
            InitNewGame(moveResult, null, false);
            var restartMosaicFxProcess = moveResult.Add(new RestartMosaicFxProcess());
            State = StateType.Gameplay;
            var mosaicSetStateFxProcess = moveResult.Add(new MosaicSetStateFxProcess(StateType.Gameplay));
            mosaicSetStateFxProcess.StartAfter(restartMosaicFxProcess);
            return moveResult;
        }

        /// <summary>
        /// Builds the intro sequence: the start effect and Start state, a 0.5 pause, then show
        /// cells followed by show grid. The empty-line auto-completion is chained after show grid,
        /// and the Gameplay state comes last.
        /// </summary>
        public MoveResult Init()
        {
            MoveResult moveResult = new MoveResult();
            var startMosaicFxProcess = moveResult.Add(new StartMosaicFxProcess());
            var mosaicSetStateFxProcess = moveResult.Add(new MosaicSetStateFxProcess(StateType.Start));
            // Tagged ShowGrid so a non-selected color's completion effect, which waits on
            // TraverseFxProcess(ShowGrid), plays after the intro.
            var timeoutFxProcess = moveResult.Add(new TimeoutFxProcess(0.5f, FxProcess.GroupType.ShowGrid));
            var showCellFxProcess = moveResult.Add(new ShowCellFxProcess());
            var showGridFxProcess = moveResult.Add(new ShowGridFxProcess());
            showCellFxProcess.StartAfter(timeoutFxProcess);
            showGridFxProcess.StartAfter(showCellFxProcess);
            InitNewGame(moveResult, showGridFxProcess, true);
            State = StateType.Gameplay;
            var mosaicSetStateFxProcess2 = moveResult.Add(new MosaicSetStateFxProcess(StateType.Gameplay));
            // Chained after every process added so far, so play only becomes live once all intro
            // and auto-dot effects finish.
            mosaicSetStateFxProcess2.StartAfter(moveResult.TraverseFxProcess());
            return moveResult;
        }

        /// <summary>
        /// Shows the current star count, then auto-completes empty lines for every color and queues
        /// the start message. The fxProcess anchor may be null, as it is for Restart.
        /// </summary>
        private void InitNewGame(MoveResult moveResult, FxProcess fxProcess, bool enableFx)
        {
            var mosaicSetStarCountFxProcess = moveResult.Add(new MosaicSetStarCountFxProcess(StarCount));
            if (fxProcess != null)
            {
                mosaicSetStarCountFxProcess.StartAfter(fxProcess);
            }
            // Effects are enabled only for the selected color, inside InitColorProgress.
            foreach (var colorIndex in SetInfoHelper.LevelColorSlot)
            {
                InitColorProgress(ColorProgressList.Get(colorIndex), moveResult, fxProcess, enableFx);
            }
            ShowStartMessage(moveResult, enableFx);
        }

        /// <summary>
        /// Queues a tutorial message box on the first sublevel of the first level and a short text
        /// message otherwise, each after everything queued so far. Nothing is shown when enableFx
        /// is false, so a restart shows no message.
        /// </summary>
        private void ShowStartMessage(MoveResult moveResult, bool enableFx)
        {
            if (enableFx)
            {
                if (LevelNumber.Level == SetInfoHelper.LevelSet.MinIndex && LevelNumber.Sublevel == SetInfoHelper.SublevelSet.MinIndex)
                {
                    var addMessageFxProcess = moveResult.Add(new ShowMessageFxProcess(ShowMessageFxProcess.MessageType.MessageBox, LocalizedTextType.LTT_StartTutorial));
                    addMessageFxProcess.StartAfter(moveResult.TraverseFxProcess());
                }
                else
                {
                    var addMessageFxProcess = moveResult.Add(new ShowMessageFxProcess(ShowMessageFxProcess.MessageType.Text, LocalizedTextType.LTT_StartInfo));
                    addMessageFxProcess.StartAfter(moveResult.TraverseFxProcess());
                }
            }
        }

        /// <summary>
        /// Rebuilds the clue groups of every row and column for one color from the current filter's
        /// logic colors.
        /// </summary>
        private void GenerateGroupColorProgress(ColorProgress colorProgress)
        {
            foreach (var rowIndex in LevelData.LevelGrid.LevelRow)
            {
                GenerateGroupLineProgress(colorProgress.ColorIndex, colorProgress.RowProgressList.Get(rowIndex), GetRowLine(rowIndex));
            }
            foreach (var columnIndex in LevelData.LevelGrid.LevelColumn)
            {
                GenerateGroupLineProgress(colorProgress.ColorIndex, colorProgress.ColumnProgressList.Get(columnIndex), GetColumnLine(columnIndex));
            }
        }

        /// <summary>
        /// Marks each row and column of this color that contains no group as complete, filling it
        /// with dots. It then sets the color's Completed flag without effects if every line is
        /// done, for example a color absent from the level.
        /// </summary>
        private void InitColorProgress(ColorProgress colorProgress, MoveResult moveResult, FxProcess fxProcess, bool enableFx)
        {
            foreach (var rowIndex in LevelData.LevelGrid.LevelRow)
            {
                CheckRowCompleteIfEmpty(colorProgress, rowIndex, moveResult, fxProcess, colorProgress.ColorIndex == SelectedColorIndex ? enableFx : false);
            }
            foreach (var columnIndex in LevelData.LevelGrid.LevelColumn)
            {
                CheckColumnCompleteIfEmpty(colorProgress, columnIndex, moveResult, fxProcess, colorProgress.ColorIndex == SelectedColorIndex ? enableFx : false);
            }
            CheckColorProgressCompleteIfEmpty(colorProgress);
        }

        /// <summary>
        /// Yields the row's logic colors left to right, then an EmptyColor sentinel. The sentinel
        /// lets GenerateGroupLineProgress close a group that runs to the row's end.
        /// </summary>
        private IEnumerable<Index1<LevelColorSlot>> GetRowLine(Index1<LevelRow> row)
        {
            foreach (var column in LevelData.LevelGrid.LevelColumn)
            {
                yield return LevelDataFilter.GetColorLogic(LevelData.LevelGrid.GetIndex(row, column));
            }
            yield return LevelColorSlot.EmptyColor();
        }

        /// <summary>
        /// Same as GetRowLine, going top to bottom down a column and ending with the EmptyColor
        /// sentinel.
        /// </summary>
        private IEnumerable<Index1<LevelColorSlot>> GetColumnLine(Index1<LevelColumn> column)
        {
            foreach (var row in LevelData.LevelGrid.LevelRow)
            {
                yield return LevelDataFilter.GetColorLogic(LevelData.LevelGrid.GetIndex(row, column));
            }
            yield return LevelColorSlot.EmptyColor();
        }

        /// <summary>
        /// Splits a line into runs of the given color. Each run becomes a GroupProgress holding its
        /// length, start, line type, line index and ordinal. For example, colors A A B A plus the
        /// sentinel, scanned for A: a run starts at 0 and B at 2 closes it (length 2, start 0); a
        /// run starts at 3 and the sentinel at 4 closes it (length 1, start 3). Both groups then
        /// get GroupCount 2.
        /// </summary>
        private void GenerateGroupLineProgress<T1>(
            Index1<LevelColorSlot> currentColorindex,
            LineProgress<T1> lineProgress,
            IEnumerable<Index1<LevelColorSlot>> line)
        {
            bool inside = false;
            int positionStart = -1;
            int groupIndex = 0;
            // Cleared first because this runs again whenever the mode and filter change.
            lineProgress.GroupProgressList.Clear();
            foreach (var colorIndexObjectIndexPair in line.TraverseWithIndex())
            {
                var colorIndex = colorIndexObjectIndexPair.Object;
                int index = colorIndexObjectIndexPair.Index;
                if (!inside)
                {
                    if (colorIndex.IsEqual(currentColorindex))
                    {
                        inside = true;
                        positionStart = index;
                    }
                }
                else if (colorIndex.NotEqual(currentColorindex))
                {
                    // Length is the closing index minus the start index, because the closing cell
                    // is the first cell not of this color.
                    lineProgress.GroupProgressList.Add(new GroupProgress(index - positionStart, positionStart, lineProgress.LineType, lineProgress.Index.Value, groupIndex));
                    ++groupIndex;
                    inside = false;
                }
            }
            // The total number of groups is only known after the scan, so GroupCount is filled in
            // afterwards.
            foreach (var groupProgress in lineProgress.GroupProgressList)
            {
                groupProgress.GroupCount = groupIndex;
            }
        }

        /// <summary>
        /// Plays one bot move. If the bot wants another color, only the switch is made and false is
        /// returned, so the caller must repeat the move. A move that costs a life throws after the
        /// state has already changed.
        /// </summary>
        public Cortege2<bool, MoveResult> MakeMove(BotMove botMove)
        {
            if (SelectedColorIndex != botMove.SelectedColorIndex)
            {
                return new Cortege2<bool, MoveResult>(false, SwitchColor(botMove.SelectedColorIndex));
            }
            MoveResult moveResult = null;
            moveResult = MakeMove(new[] { botMove.CellCoord }, botMove.ClickMode);
            if (moveResult.MistakeCount > 0)
            {
                throw new Exception("BOT MISTAKE !");
            }
            return new Cortege2<bool, MoveResult>(true, moveResult);
        }

        /// <summary>
        /// Debug win. The star value picks a mistake count for GetStarCount with Life 1: 3 stars
        /// gives 0 mistakes, 2 gives 1, and 1 gives 100, which yields one star. Other values leave
        /// Mistake unchanged. The win only registers if State is Gameplay.
        /// </summary>
        public MoveResult CheatCompleteWin(int star)
        {
            MoveResult moveResult = new MoveResult();
            Completed = true;
            switch(star)
            {
            case 1:
                Mistake = 100;
                break;
            case 2:
                Mistake = 1;
                break;
            case 3:
                Mistake = 0;
                break;
            }
            Life = 1;
            CheckGameComplete(moveResult);
            return moveResult;
        }
        
        /// <summary>
        /// Debug loss: Life -1 makes CompletedLose true, so CheckGameComplete goes to QuestionPre
        /// when a question remains, otherwise to Lose.
        /// </summary>
        public MoveResult CheatCompleteLose()
        {
            MoveResult moveResult = new MoveResult();
            Completed = true;
            Life = -1;
            CheckGameComplete(moveResult);
            return moveResult;
        }

        /// <summary>
        /// Changes the selection without validation and recomputes which color button should flash.
        /// </summary>
        public MoveResult SwitchColor(Index1<LevelColorSlot> colorIndex)
        {
            SelectedColorIndex = colorIndex;
            MoveResult moveResult = new MoveResult();
            moveResult.Add(new SwitchColorFxProcess(colorIndex, false, FxProcess.GroupType.SwitchColor));
            CheckColorButtonFlash(moveResult);
            return moveResult;
        }

        /// <summary>
        /// Dispatches on the bonus chosen earlier. No charge check is made here, and any other
        /// value, including None, throws with the type name.
        /// </summary>
        public MoveResult MakeMoveBonus(Index2<LevelGrid> centerCellCoord)
        {
            switch (SelectedBonusType)
            {
                case BonusType.Eye:
                    return MakeMoveEye();
                case BonusType.Area:
                    return MakeMoveArea(centerCellCoord);
                case BonusType.Fill:
                    return MakeMoveFill(centerCellCoord);
                case BonusType.Blast:
                    return MakeMoveBlast(centerCellCoord);
                default:
                    throw new Exception(SelectedBonusType.ToString());
            }
        }

        /// <summary>
        /// Reveals up to the level's eye cell count of random unopened cells of the selected color.
        /// With no such cell, the selection is dropped without spending the charge and the result
        /// is marked Unable. Otherwise each reveal gets its own effects, and the grid shake waits
        /// for all of them.
        /// </summary>
        private MoveResult MakeMoveEye()
        {
            var bonusState = BonusState[BonusType.Eye];
            int eyeCellCount = GameplayHelper.GetEyeCellCount(bonusState.BonusLevelType);
            MoveResult moveResult = new MoveResult();
            // This Any uses the bool overload of AvailableToOpen, which checks the cell's logic
            // color against the selected color.
            if (!LevelData.LevelGrid.Any(AvailableToOpen))
            {
                ResetBonusProgress(BonusType.Eye, moveResult, false);
                moveResult.Unable = true;
                return moveResult;
            }
            List<FxProcess> fxProcessAll = new List<FxProcess>();
            foreach (var _ in Helper.Traverse(eyeCellCount))
            {
                // Recomputed on each pass because the previous pass opened a cell; this stops
                // early once candidates run out.
                var unknownColorCellCoordList = LevelData.LevelGrid.Where(AvailableToOpen).ToList();
                if (unknownColorCellCoordList.Any())
                {
                    var cellCoord = unknownColorCellCoordList.GetRandom(Random);
                    LevelChangeset levelChangeset = LevelChangeset.SetColor(cellCoord);
                    // The changeset applies the reveal to this progress, and CheckCompleteCell
                    // below runs the line, color and game checks for it.
                    levelChangeset.Apply(this);
                    UseEyeBonusFxProcess useEyeBonusFxProcess = moveResult.Add(new UseEyeBonusFxProcess(cellCoord));
                    var refreshCellFxProcess = moveResult.Add(new RefreshCellFxProcess(cellCoord, true, true, FxProcess.GroupType.BonusCellOpen));
                    var addWaveFxProcess = moveResult.Add(new AddWaveFxProcess(cellCoord, 0.4f, PositionModificatorType.Impact));
                    var addExplosionFxProcess = moveResult.Add(new AddExplosionFxProcess(cellCoord, ExplosionType.PuzleWaveRed));
                    refreshCellFxProcess.StartAfter(useEyeBonusFxProcess);
                    addWaveFxProcess.StartAfter(useEyeBonusFxProcess);
                    addExplosionFxProcess.StartAfter(useEyeBonusFxProcess);
                    AddRefreshFxProcess(cellCoord, moveResult, useEyeBonusFxProcess);
                    CheckCompleteCell(levelChangeset, moveResult, useEyeBonusFxProcess);
                    fxProcessAll.Add(useEyeBonusFxProcess);
                }
            }
            {
                var addGridShakeFxProcess = moveResult.Add(new AddGridShakeFxProcess());
                addGridShakeFxProcess.StartAfter(fxProcessAll);
                ResetBonusProgress(BonusType.Eye, moveResult, true);
                CheckColorButtonFlash(moveResult);
                return moveResult;
            }
        }

        /// <summary>
        /// Applies an area pattern around the center to every in-range cell that is neither opened
        /// nor dotted for the selected color. Cells of the selected color are opened and others get
        /// a dot, so this never costs a life. If no pattern cell qualifies, the result is Unable
        /// and the selection and charge stay as they were.
        /// </summary>
        private MoveResult MakeMoveArea(Index2<LevelGrid> centerCellCoord)
        {
            var bonusState = BonusState[BonusType.Area];
            MoveResult moveResult = new MoveResult();
            // Zero-delay anchor shared by all cells of this area.
            var timeoutFxProcess = moveResult.Add(new TimeoutFxProcess(0, FxProcess.GroupType.CellOpenTimeout));
            // Checked before any change so an Unable result leaves the level untouched.
            if (!GameplayHelper
                .GetAreaCellList(bonusState.BonusLevelType)
                .Select(deltaCellCoord => centerCellCoord.Plus(deltaCellCoord))
                .Any(CanOpenAreaCell))
            {
                moveResult.Unable = true;
                return moveResult;
            }
            foreach (var deltaCellCoord in GameplayHelper.GetAreaCellList(bonusState.BonusLevelType))
            {
                var cellCoord = centerCellCoord.Plus(deltaCellCoord);
                if (CanOpenAreaCell(cellCoord))
                {
                    Index1<LevelColorSlot> oldColorIndex = LevelDataFilter.GetColorLogic(cellCoord);
                    var levelChangeset = oldColorIndex.NotEqual(SelectedColorIndex)
                        ? LevelChangeset.SetDot(cellCoord, SelectedColorIndex)
                        : LevelChangeset.SetColor(cellCoord);
                    levelChangeset.Apply(this);
                    var fillCellFxProcess = moveResult.Add(new RefreshCellFxProcess(cellCoord, true, true, FxProcess.GroupType.BonusCellOpen));
                    AddRefreshFxProcess(cellCoord, moveResult, timeoutFxProcess);
                    CheckCompleteCell(levelChangeset, moveResult, timeoutFxProcess);
                }
            }
            moveResult.Add(new AddExplosionFxProcess(centerCellCoord, ExplosionType.PuzleWaveRed));
            moveResult.Add(new AddWaveFxProcess(centerCellCoord, 0.4f, PositionModificatorType.Wave));
            moveResult.Add(new AddGridShakeFxProcess());
            ResetBonusProgress(BonusType.Area, moveResult, true);
            CheckColorButtonFlash(moveResult);
            return moveResult;
        }

        /// <summary>
        /// InRange is tested first so the grid lookups never see an out-of-range coordinate from
        /// the pattern.
        /// </summary>
        private bool CanOpenAreaCell(Index2<LevelGrid> cellCoord)
        {
            return LevelData.InRange(cellCoord) &&
                   !CellOpened.Get(cellCoord) &&
                   !ColorProgressList.Get(SelectedColorIndex).CellDot.Get(cellCoord);
        }

        /// <summary>
        /// Always clears the bonus selection. When the bonus was actually used, it also empties
        /// that charge and refreshes its panel.
        /// </summary>
        private void ResetBonusProgress(BonusType bonusType, MoveResult moveResult, bool used)
        {
            SelectedBonusType = BonusType.None;
            if (used)
            {
                var clone = BonusState[bonusType].CloneEmpty();
                BonusState[bonusType] = clone;
                moveResult.Add(new RefreshBonusFxProcess(bonusType, clone, false, FxProcess.GroupType.RefreshBonusPanel));
            }
            moveResult.Add(new RefreshBonusSelectionFxProcess(SelectedBonusType));
        }

        /// <summary>
        /// Needs the center to be an opened cell of the selected color. It then spreads ring by
        /// ring from the center. Every unknown cell reached is opened if it has the selected color
        /// and dotted if not, with each ring delayed FillMoveTimeout more than the last.
        /// </summary>
        private MoveResult MakeMoveFill(Index2<LevelGrid> centerCellCoord)
        {
            var bonusState = BonusState[BonusType.Fill];
            MoveResult moveResult = new MoveResult();
            if (!BonusAffectOnCell(centerCellCoord))
            {
                moveResult.Unable = true;
                return moveResult;
            }
            int fillIterationCount = GameplayHelper.GetFillIterationCount(bonusState.BonusLevelType);
            ColorProgress selectedColorProgress = ColorProgressList.Get(SelectedColorIndex);
            // The whole spread is computed up front from logic colors, so cells opened during this
            // loop do not change it.
            foreach (var cortege3 in GetFillCellCoordList(centerCellCoord, fillIterationCount, SelectedColorIndex))
            {
                var childLevel = cortege3.First;
                var parentlevel = cortege3.Second;
                var affectIndex = cortege3.Third;
                // For example, ring 2 waits 0.15 × 2 = 0.30.
                var timeoutFxProcess = moveResult.Add(new TimeoutFxProcess(FillMoveTimeout * affectIndex, FxProcess.GroupType.CellOpenTimeout));
                // Cells that are already opened or dotted are not changed, but still take part in
                // the electro effect below.
                if (!CellOpened.Get(childLevel) && !selectedColorProgress.CellDot.Get(childLevel))
                {
                    bool same = LevelDataFilter.GetColorLogic(childLevel).IsEqual(SelectedColorIndex);
                    var levelChangeset = !same
                        ? LevelChangeset.SetDot(childLevel, SelectedColorIndex)
                        : LevelChangeset.SetColor(childLevel);
                    levelChangeset.Apply(this);
                    var fillCellFxProcess = moveResult.Add(new RefreshCellFxProcess(childLevel, true, true, FxProcess.GroupType.BonusCellOpen));
                    fillCellFxProcess.StartAfter(timeoutFxProcess);
                    AddRefreshFxProcess(childLevel, moveResult, timeoutFxProcess);
                    CheckCompleteCell(levelChangeset, moveResult, timeoutFxProcess);
                }
                // A link effect from parent to child is drawn only beyond the center and only when
                // the child ends up opened, whether by this fill or earlier.
                if (affectIndex > 0)
                {
                    if (CellOpened.Get(childLevel))
                    {
                        var addElectroFxProcess = moveResult.Add(new AddElectroFxProcess(parentlevel, childLevel));
                        addElectroFxProcess.StartAfter(timeoutFxProcess);
                    }
                }
            }
            moveResult.Add(new AddWaveFxProcess(centerCellCoord, 0.4f, PositionModificatorType.Wave));
            ResetBonusProgress(BonusType.Fill, moveResult, true);
            CheckColorButtonFlash(moveResult);
            return moveResult;
        }

        /// <summary>
        /// Moves each affected cell in the blast pattern elsewhere. An opened cell jumps to a
        /// random unopened cell of the same visual color, and a dot jumps to a random cell where a
        /// dot is correct. With no target, the cell stays in place. Unable when no pattern cell is
        /// affected.
        /// </summary>
        private MoveResult MakeMoveBlast(Index2<LevelGrid> centerCellCoord)
        {
            var bonusState = BonusState[BonusType.Blast];
            MoveResult moveResult = new MoveResult();
            var deltaCellList = GameplayHelper.GetBlastCellList(bonusState.BonusLevelType);
            var deltaCellCoordList = deltaCellList.Select(centerCellCoord.Plus).ToList();
            var blastMoveList = GenerateBlastMoveList(deltaCellCoordList);
            if (!blastMoveList.Any())
            {
                moveResult.Unable = true;
                return moveResult;
            }
            // Every removal is applied before any placement, so RefreshCompletionAll sees the grid
            // with all sources cleared and can reset the groups that lost cells.
            foreach (BlastMove blastCellMove in blastMoveList)
            {
                LevelChangeset levelChangeset = blastCellMove.RemoveLevelChangeset;
                levelChangeset.Apply(this);
            }
            RefreshCompletionAll(moveResult, null);
            // Placements then run, each with a fly effect from source to target and a completion
            // check anchored to that effect.
            foreach (BlastMove blastCellMove in blastMoveList)
            {
                LevelChangeset levelChangeset = blastCellMove.SetLevelChangeset;
                levelChangeset.Apply(this);
                // Normalized direction between the blast center and the source cell, in local grid
                // space, passed to the fly effect.
                IndexDelta2<LevelGrid> delta1 = centerCellCoord.Minus(blastCellMove.RemoveLevelChangeset.CellCoord);
                UnityEngine.Vector3 delta3 =
                    GridHelper.CellCoordShiftToVector3Local(new UnityEngine.Vector2(delta1.Value1, delta1.Value2)).normalized;
                var blastMoveFxProcess = moveResult.Add(
                    new BlastMoveFxProcess(
                        blastCellMove.RemoveLevelChangeset.CellCoord,
                        blastCellMove.SetLevelChangeset.CellCoord,
                        blastCellMove.SetLevelChangeset.ClickMode == ClickMode.SetDot,
                        delta3,
                        FxProcess.GroupType.Blast));
                var addExplosionFxProcess =
                    moveResult.Add(
                        new AddExplosionFxProcess(blastCellMove.SetLevelChangeset.CellCoord,
                            ExplosionType.PuzleWaveRed));
                addExplosionFxProcess.StartAfter(blastMoveFxProcess);
                CheckCompleteCell(blastCellMove.SetLevelChangeset, moveResult, blastMoveFxProcess);
            }
            moveResult.Add(new AddWaveFxProcess(centerCellCoord, 1f, PositionModificatorType.Wave));
            moveResult.Add(new AddGridShakeFxProcess());
            moveResult.Add(new AddExplosionFxProcess(centerCellCoord, ExplosionType.Explosion1));
            var addGridShakeFxProcess = moveResult.Add(new AddGridShakeFxProcess());
            // The last shake waits for every Blast-group fly effect.
            addGridShakeFxProcess.StartAfter(moveResult.TraverseFxProcess(FxProcess.GroupType.Blast));
            ResetBonusProgress(BonusType.Blast, moveResult, true);
            CheckColorButtonFlash(moveResult);
            return moveResult;
        }

        /// <summary>
        /// Pairs each affected cell with a target. distributeMap lists unopened cells per visual
        /// color, and unknownCellList lists cells where a dot of the selected color would be
        /// correct and is not yet placed. A chosen target is removed from the other pool so the
        /// same cell is not picked as both an opening and a dot target.
        /// </summary>
        private List<BlastMove> GenerateBlastMoveList(IEnumerable<Index2<LevelGrid>> areaCellCoordList)
        {
            var blastMoveList = new List<BlastMove>();
            Array2<LevelGrid, bool> dot = ColorProgressList.Get(SelectedColorIndex).CellDot;
            // Built per color slot from visual colors, so an opened cell lands on a cell that
            // looks the same.
            var distributeMap = SetInfoHelper.LevelColorSlot
                .ToDictionary<Index1<LevelColorSlot>, Index1<LevelColorSlot>, List<Index2<LevelGrid>>>(
                    colorIndex => colorIndex,
                    colorIndex => LevelData.LevelGrid.Where(AvailableToOpen(colorIndex)).ToList());
            var unknownCellList = LevelData.LevelGrid.Where(AvailableToDot).ToList();
            foreach (var cellCoord in areaCellCoordList)
            {
                if (BonusAffectOnCell(cellCoord))
                {
                    if (CellOpened.Get(cellCoord))
                    {
                        var visualColorIndex = LevelDataFilter.GetColorVisual(cellCoord);
                        var cellList = distributeMap[visualColorIndex];
                        if (cellList.Any())
                        {
                            var blastCoord = cellList.PeekRandom(Random);
                            blastMoveList.Add(new BlastMove(cellCoord, blastCoord, visualColorIndex, false));
                            unknownCellList.Remove(blastCoord);
                        }
                        else
                        {
                            // With no unopened cell of that look left, the cell is paired with
                            // itself and ends up opened again after the removal.
                            blastMoveList.Add(new BlastMove(cellCoord, cellCoord, SelectedColorIndex, false));
                        }
                    }
                    else if (dot.Get(cellCoord))
                    {
                        if (unknownCellList.Any())
                        {
                            var blastCoord = unknownCellList.PeekRandom(Random);
                            blastMoveList.Add(new BlastMove(cellCoord, blastCoord, SelectedColorIndex, true));
                            foreach (var cellList in distributeMap.Values)
                            {
                                cellList.Remove(blastCoord);
                            }
                        }
                        else
                        {
                            // With no free dot target, the dot is removed and then put back in
                            // place.
                            blastMoveList.Add(new BlastMove(cellCoord, cellCoord, SelectedColorIndex, true));
                        }
                    }
                }
            }
            return blastMoveList;
        }

        /// <summary>
        /// Predicate overload built on visual color for a given slot, used to fill distributeMap.
        /// The bool overload below uses logic color and the selected color.
        /// </summary>
        private Func<Index2<LevelGrid>, bool> AvailableToOpen(Index1<LevelColorSlot> colorIndex)
        {
            return cellCoord =>
                LevelDataFilter.GetColorVisual(cellCoord).IsEqual(colorIndex) &&
                !CellOpened.Get(cellCoord);
        }

        /// <summary>
        /// True for an unopened cell whose logic color is the selected color, meaning opening it
        /// would be correct.
        /// </summary>
        private bool AvailableToOpen(Index2<LevelGrid> cellCoord)
        {
            return LevelDataFilter.GetColorLogic(cellCoord).IsEqual(SelectedColorIndex) &&
                   !CellOpened.Get(cellCoord);
        }

        /// <summary>
        /// True where a dot for the selected color would be correct and none is placed yet: an
        /// empty-color cell, or an unopened cell of another color.
        /// </summary>
        private bool AvailableToDot(Index2<LevelGrid> cellCoord)
        {
            Index1<LevelColorSlot> colorIndex = LevelDataFilter.GetColorLogic(cellCoord);
            return (GameplayHelper.IsEmptyColor(colorIndex) ||
                    (colorIndex.NotEqual(SelectedColorIndex) && !CellOpened.Get(cellCoord))) &&
                   !ColorProgressList.Get(SelectedColorIndex).CellDot.Get(cellCoord);
        }

        /// <summary>
        /// Reports whether the selected bonus acts on a single cell. Eye and Area never do. Fill
        /// needs an opened cell of the selected color. Blast needs an in-range cell of the selected
        /// color with no mistake mark that is either opened or dotted. None or an unknown type
        /// throws.
        /// </summary>
        public bool BonusAffectOnCell(Index2<LevelGrid> cellCoord)
        {
            switch (SelectedBonusType)
            {
                case BonusType.Eye:
                    return false;
                case BonusType.Area:
                    return false;
                case BonusType.Fill:
                    return LevelData.InRange(cellCoord) &&
                                CellOpened.Get(cellCoord) &&
                                LevelDataFilter.GetColorLogic(cellCoord).IsEqual(SelectedColorIndex);
                case BonusType.Blast:
                    {
                        if (!LevelData.InRange(cellCoord))
                        {
                            return false;
                        }
                        ColorProgress colorProgress = ColorProgressList.Get(SelectedColorIndex);
                        if (colorProgress.CellMistake.Get(cellCoord))
                        {
                            return false;
                        }
                        if (CellOpened.Get(cellCoord))
                        {
                            Index1<LevelColorSlot> colorIndex = LevelDataFilter.GetColorLogic(cellCoord);
                            return colorIndex.IsEqual(SelectedColorIndex);
                        }
                        return colorProgress.CellDot.Get(cellCoord);
                    }
                default:
                    throw new ImpossibleCaseException();
            }
        }

        /// <summary>
        /// Breadth-first spread from the center, returning (cell, parent, ring) triples with the
        /// center at ring 0. Only cells whose logic color matches expand, but their neighbors of
        /// any color join the next ring. For example, with iterationCount 2, ring 1 is the center's
        /// neighbors and ring 2 is the neighbors of matching ring-1 cells.
        /// </summary>
        private List<Cortege3<Index2<LevelGrid>, Index2<LevelGrid>, int>> GetFillCellCoordList(Index2<LevelGrid> centerCellCoord, int iterationCount, Index1<LevelColorSlot> colorIndex)
        {
            var result = new List<Cortege3<Index2<LevelGrid>, Index2<LevelGrid>, int>>
            {
                new Cortege3<Index2<LevelGrid>, Index2<LevelGrid>, int>(centerCellCoord, centerCellCoord, 0)
            };
            // prepareMap holds every cell already visited, and resolvedMap holds the current
            // frontier.
            var prepareMap = new Dictionary<Index2<LevelGrid>, Index2<LevelGrid>> { { centerCellCoord, centerCellCoord } };
            var resolvedMap = new Dictionary<Index2<LevelGrid>, Index2<LevelGrid>> { { centerCellCoord, centerCellCoord } };
            var newPrepareMap = new Dictionary<Index2<LevelGrid>, Index2<LevelGrid>>();
            foreach (var iteration in Helper.Traverse(iterationCount))
            {
                foreach (var pari in resolvedMap)
                {
                    var parentLevel = pari.Key;
                    if (LevelDataFilter.GetColorLogic(parentLevel).IsEqual(colorIndex))
                    {
                        foreach (var childLevel in ArrayHelper.TraverseNear(parentLevel))
                        {
                            // Checking both maps keeps a cell reachable from two parents in one
                            // ring only, with the first parent found.
                            if (LevelData.InRange(childLevel) && !prepareMap.ContainsKey(childLevel) && !newPrepareMap.ContainsKey(childLevel))
                            {
                                newPrepareMap.Add(childLevel, parentLevel);
                            }
                        }
                    }
                }
                // After the swap the frontier is the new ring and the old frontier is cleared for
                // reuse; an empty frontier makes later passes do nothing.
                Helper.Swap(ref resolvedMap, ref newPrepareMap);
                newPrepareMap.Clear();
                foreach (var pair in resolvedMap)
                {
                    var childLevel = pair.Key;
                    var parentLevel = pair.Value;
                    prepareMap.Add(childLevel, parentLevel);
                    result.Add(new Cortege3<Index2<LevelGrid>, Index2<LevelGrid>, int>(childLevel, parentLevel, iteration + 1));
                }
            }
            return result;
        }

        /// <summary>
        /// Dispatches a set of cells as color reveals or as dots; any other click mode throws.
        /// </summary>
        public MoveResult MakeMove(IEnumerable<Index2<LevelGrid>> cellCoordList, ClickMode clickMode)
        {
            switch (clickMode)
            {
                case ClickMode.SetColor:
                    return MakeMoveColor(cellCoordList);
                case ClickMode.SetDot:
                    return MakeMoveDot(cellCoordList);
                default:
                    throw new ImpossibleCaseException();
            }
        }

        /// <summary>
        /// Applies color reveals in order. Each applied cell pushes the next effect MoveTimeout
        /// later, while skipped cells add no delay. The loop stops once the level is lost, and
        /// pickups and completion checks run afterwards for the applied cells.
        /// </summary>
        private MoveResult MakeMoveColor(IEnumerable<Index2<LevelGrid>> cellCoordList)
        {
            MoveResult moveResult = new MoveResult();
            float timeout = 0;
            var result = new List<CellMoveInfo>();
            foreach (var cellCoord in cellCoordList)
            {
                CellMoveInfo cellMoveInfo = MakeMoveColor(SelectedColorIndex, cellCoord, moveResult, timeout);
                if (cellMoveInfo != null)
                {
                    timeout += MoveTimeout;
                    result.Add(cellMoveInfo);
                }
                // Cells after the losing one are left untouched.
                if (Life < 0)
                {
                    break;
                }
            }
            return CheckCellMoveInfoList(moveResult, result);
        }

        /// <summary>
        /// Same flow as MakeMoveColor, but placing dots.
        /// </summary>
        private MoveResult MakeMoveDot(IEnumerable<Index2<LevelGrid>> cellCoordList)
        {
            MoveResult moveResult = new MoveResult();
            float timeout = 0;
            var result = new List<CellMoveInfo>();
            foreach (var cellCoord in cellCoordList)
            {
                CellMoveInfo cellMoveInfo = MakeMoveDot(SelectedColorIndex, cellCoord, moveResult, timeout);
                if (cellMoveInfo != null)
                {
                    timeout += MoveTimeout;
                    result.Add(cellMoveInfo);
                }
                if (Life < 0)
                {
                    break;
                }
            }

            return CheckCellMoveInfoList(moveResult, result);
        }

        /// <summary>
        /// Runs pickups and completion checks for each applied cell. The alive test uses Life after
        /// the whole move, so a move that lost the game picks no bonus, not even a Life bonus.
        /// </summary>
        private MoveResult CheckCellMoveInfoList(MoveResult moveResult, IEnumerable<CellMoveInfo> cellMoveInfoList)
        {
            bool wasAlive = Life >= 0;
            foreach (var cellMoveInfo in cellMoveInfoList)
            {
                if (cellMoveInfo.CheckBonus)
                {
                    if (wasAlive)
                    {
                        CheckPickBonus(cellMoveInfo.LevelChangeset.CellCoord, moveResult, cellMoveInfo.FxProcess);
                    }
                }
                CheckCompleteCell(cellMoveInfo.LevelChangeset, moveResult, cellMoveInfo.FxProcess);
            }
            CheckColorButtonFlash(moveResult);
            return moveResult;
        }

        /// <summary>
        /// Chooses which color button flashes, using BotController's count of deducible color and
        /// dot moves per color. Expert never flashes. No flash while the selected color still has
        /// color moves. Otherwise it flashes the color with the most color moves. If no color has
        /// any, there is no flash while the selected color has dot moves, and otherwise it flashes
        /// the color with the most dot moves.
        /// </summary>
        private void CheckColorButtonFlash(MoveResult moveResult)
        {
            var botController = new BotController(this);
            var botMoveTotalCountMap = new Dictionary<Index1<LevelColorSlot>, Cortege2<int, int>>();
            foreach (var colorProgress in ColorProgressList)
            {
                List<BotMove> botMoveList = new List<BotMove>();
                botController.CalcIterationColor(botMoveList, colorProgress);
                botMoveTotalCountMap[colorProgress.ColorIndex] = new Cortege2<int, int>(
                    botMoveList.Count(move => move.ClickMode == ClickMode.SetColor),
                    botMoveList.Count(move => move.ClickMode == ClickMode.SetDot));
            }

            if (GameplayMode == GameplayMode.Expert)
            {
                moveResult.Add(new SetColorButtonFlashFxProcess(Maybe<Index1<LevelColorSlot>>.Nothing()));
                return;
            }

            if (botMoveTotalCountMap[SelectedColorIndex].First > 0)
            {
                moveResult.Add(new SetColorButtonFlashFxProcess(Maybe<Index1<LevelColorSlot>>.Nothing()));
                return;
            }

            if (botMoveTotalCountMap.Any(pair => pair.Value.First > 0))
            {
                var result = Helper.MaximizeCustom(
                    botMoveTotalCountMap.Select(
                        pair => new Cortege2<Index1<LevelColorSlot>, int>(pair.Key, pair.Value.First)),
                    pair => pair.Second,
                    CompareHelper.CompareInt);
                moveResult.Add(new SetColorButtonFlashFxProcess(new Maybe<Index1<LevelColorSlot>>(result.First)));
                return;
            }

            if (botMoveTotalCountMap[SelectedColorIndex].Second > 0)
            {
                moveResult.Add(new SetColorButtonFlashFxProcess(Maybe<Index1<LevelColorSlot>>.Nothing()));
                return;
            }

            var result2 = Helper.MaximizeCustom(
                botMoveTotalCountMap.Select(pair => new Cortege2<Index1<LevelColorSlot>, int>(pair.Key, pair.Value.Second)),
                pair => pair.Second,
                CompareHelper.CompareInt);
            moveResult.Add(new SetColorButtonFlashFxProcess(new Maybe<Index1<LevelColorSlot>>(result2.First)));
        }

        /// <summary>
        /// Reveal attempt for one cell. Already opened or already dotted for this color returns
        /// null and costs nothing. A correct guess opens the cell and dots it for every other
        /// color. A wrong guess costs a life and marks a mistake plus a dot for this color, and
        /// reports a dot changeset so later checks treat it as a dot.
        /// </summary>
        private CellMoveInfo MakeMoveColor(Index1<LevelColorSlot> colorIndex, Index2<LevelGrid> cellCoord, MoveResult moveResult, float timeout)
        {
            if (CellOpened.Get(cellCoord))
            {
                return null;
            }
            Array2<LevelGrid, bool> cellDot = ColorProgressList.Get(colorIndex).CellDot;
            if (cellDot.Get(cellCoord))
            {
                return null;
            }
            TimeoutFxProcess timeoutFxProcess = moveResult.Add(new TimeoutFxProcess(timeout, FxProcess.GroupType.CellOpenTimeout));
            var truColorIndex = LevelDataFilter.GetColorLogic(cellCoord);
            if (truColorIndex.IsEqual(colorIndex))
            {
                foreach (var colorIndex1 in SetInfoHelper.LevelColorSlot)
                {
                    if (colorIndex.NotEqual(colorIndex1))
                    {
                        ColorProgressList[colorIndex1].CellDot.Set(cellCoord, true);
                    }
                }
                CellOpened.Set(cellCoord, true);
                AddRefreshFxProcess(cellCoord, moveResult, timeoutFxProcess);
                // Only a correct reveal sets CheckBonus, so only it can pick up the cell's bonus.
                return new CellMoveInfo(LevelChangeset.SetColor(cellCoord), timeoutFxProcess, true);
            }
            MakeMistake(cellCoord, moveResult, timeoutFxProcess);
            ColorProgressList[colorIndex].CellMistake.Set(cellCoord, true);
            ColorProgressList[colorIndex].CellDot.Set(cellCoord, true);
            AddRefreshFxProcess(cellCoord, moveResult, timeoutFxProcess);
            return new CellMoveInfo(LevelChangeset.SetDot(cellCoord, colorIndex), timeoutFxProcess, false);
        }

        /// <summary>
        /// Dot attempt for one cell. It is skipped the same way as a reveal. A correct dot marks
        /// the cell for this color only. A wrong dot costs a life and opens the cell, since it is
        /// this color, with no bonus pickup.
        /// </summary>
        private CellMoveInfo MakeMoveDot(Index1<LevelColorSlot> colorIndex, Index2<LevelGrid> cellCoord, MoveResult moveResult, float timeout)
        {
            if (CellOpened.Get(cellCoord))
            {
                return null;
            }
            Array2<LevelGrid, bool> cellDot = ColorProgressList.Get(colorIndex).CellDot;
            if (cellDot.Get(cellCoord))
            {
                return null;
            }
            TimeoutFxProcess timeoutFxProcess = moveResult.Add(new TimeoutFxProcess(timeout, FxProcess.GroupType.CellOpenTimeout));
            var trueColorIndex = LevelDataFilter.GetColorLogic(cellCoord);
            if (trueColorIndex.NotEqual(colorIndex))
            {
                ColorProgressList[colorIndex].CellDot.Set(cellCoord, true);
                AddRefreshFxProcess(cellCoord, moveResult, timeoutFxProcess);
                return new CellMoveInfo(LevelChangeset.SetDot(cellCoord, colorIndex), timeoutFxProcess, false);
            }
            MakeMistake(cellCoord, moveResult, timeoutFxProcess);
            CellOpened.Set(cellCoord, true);
            AddRefreshFxProcess(cellCoord, moveResult, timeoutFxProcess);
            return new CellMoveInfo(LevelChangeset.SetColor(cellCoord), timeoutFxProcess, false);
        }

        /// <summary>
        /// Costs one life and counts a mistake. Life is clamped so it never drops below -1; for
        /// example, 0 becomes -1 and stays -1 on further mistakes. MistakeCount tells
        /// MakeMove(BotMove) that this move had a mistake.
        /// </summary>
        private void MakeMistake(Index2<LevelGrid> cellCoord, MoveResult result, FxProcess fxProcess)
        {
            --Life;
            ++Mistake;
            Helper.LimitDown(ref Life, -1);
            ++result.MistakeCount;
            var refreshPanelFxProcess = result.Add(new RefreshPanelFxProcess(BonusType.Life, Life, false, FxProcess.GroupType.Mistake));
            var addExplosionFxProcess = result.Add(new AddExplosionFxProcess(cellCoord, ExplosionType.Sparcle));
            refreshPanelFxProcess.StartAfter(fxProcess);
            addExplosionFxProcess.StartAfter(fxProcess);
        }

        /// <summary>
        /// Moves from the pre-dialog to the question itself, records the question as shown in the
        /// profile, and clears QuestionNumber so a later loss in this round goes straight to Lose.
        /// </summary>
        public MoveResult MoveQuestionPreDialogOk()
        {
            MoveResult moveResult = new MoveResult();
            State = StateType.QuestionShow;
            moveResult.Add(new MosaicSetStateFxProcess(StateType.QuestionShow));
            moveResult.Add(new ShowQuestionFxProcess(QuestionNumber));
            ProfileManager.SetQuestionShowed(QuestionNumber);
            QuestionNumber = null;
            return moveResult;
        }

        /// <summary>
        /// Collects the bonus under a correctly revealed cell. Life adds one life, Money adds
        /// CoinMoney, and any other type adds 0.34 charge, so three pickups add 1.02. The cell's
        /// bonus is then cleared so it cannot be picked twice.
        /// </summary>
        private void CheckPickBonus(Index2<LevelGrid> cellCoord, MoveResult moveResult, FxProcess fxProcess)
        {
            var cellBonusType = CellBonusType.Get(cellCoord);
            if (cellBonusType != BonusType.None)
            {
                FxProcess pickBonusFxProcess = null;
                FxProcess refreshBonusPanelFxProcess = null;

                if (cellBonusType == BonusType.Life)
                {
                    ++Life;
                    pickBonusFxProcess = new PickBonusFxProcess(cellCoord, cellBonusType, 0);
                    refreshBonusPanelFxProcess = new RefreshPanelFxProcess(cellBonusType, Life, true, FxProcess.GroupType.AfterBonusFly);
                }
                else if (cellBonusType == BonusType.Money)
                {
                    Money += CoinMoney;
                    pickBonusFxProcess = new PickBonusFxProcess(cellCoord, cellBonusType, CoinMoney);
                    refreshBonusPanelFxProcess = new RefreshPanelFxProcess(cellBonusType, Money, true, FxProcess.GroupType.AfterBonusFly);
                }
                else
                {
                    var bonusStateClone = BonusState[cellBonusType].CloneAdd(0.34f);
                    BonusState[cellBonusType] = bonusStateClone;
                    pickBonusFxProcess = new PickBonusFxProcess(cellCoord, cellBonusType, 0);
                    refreshBonusPanelFxProcess = new RefreshBonusFxProcess(cellBonusType, bonusStateClone, true, FxProcess.GroupType.AfterBonusFly);
                }

                pickBonusFxProcess.StartAfter(fxProcess);
                refreshBonusPanelFxProcess.StartAfter(pickBonusFxProcess);
                moveResult.Add(pickBonusFxProcess);
                moveResult.Add(refreshBonusPanelFxProcess);
                CellBonusType.Set(cellCoord, BonusType.None);
            }
        }

        /// <summary>
        /// Queues a cell redraw after the given anchor.
        /// </summary>
        private void AddRefreshFxProcess(Index2<LevelGrid> cellCoord, MoveResult moveResult, FxProcess fxProcess)
        {
            var refreshCell = moveResult.Add(new RefreshCellFxProcess(cellCoord, true, true, FxProcess.GroupType.CellOpen));
            refreshCell.StartAfter(fxProcess);
        }

        /// <summary>
        /// Re-checks the changed cell's row and column. For a dot every color is checked; for a
        /// reveal only the cell's logic color is checked. Each checked color then gets the color
        /// and figure checks, and finally the game-level check runs.
        /// </summary>
        private void CheckCompleteCell(LevelChangeset levelChangeset, MoveResult moveResult, FxProcess fxProcess)
        {
            foreach (var colorIndex in SetInfoHelper.LevelColorSlot)
            {
                if (levelChangeset.ClickMode == ClickMode.SetDot ||
                    colorIndex == LevelDataFilter.GetColorLogic(levelChangeset.CellCoord))
                {
                    var colorProgress = ColorProgressList.Get(colorIndex);
                    CheckRowComplete(colorProgress, levelChangeset.CellCoord, moveResult, fxProcess, colorIndex.IsEqual(SelectedColorIndex), false);
                    CheckColumnComplete(colorProgress, levelChangeset.CellCoord, moveResult, fxProcess, colorIndex.IsEqual(SelectedColorIndex), false);
                    CheckComplete2(colorIndex, moveResult, fxProcess);
                }
            }
            CheckGameComplete(moveResult);
        }

        /// <summary>
        /// Color completion is checked in every mode, but figure completion only in Normal and
        /// Easy.
        /// </summary>
        private void CheckComplete2(Index1<LevelColorSlot> colorIndex, MoveResult moveResult, FxProcess fxProcess)
        {
            var colorProgress = ColorProgressList.Get(colorIndex);
            CheckColorProgressComplete(colorProgress, moveResult, false);
            if (GameplayMode == GameplayMode.Normal || GameplayMode == GameplayMode.Easy)
            {
                CheckFigureProgressComplete(colorProgress, moveResult, fxProcess);
            }
        }

        /// <summary>
        /// Updates stars (showing them only when they change), then decides the outcome, but only
        /// while State is Gameplay. Loss is checked before win, so a move that completes the
        /// picture while Life hits -1 counts as a loss. A loss goes to QuestionPre if a question
        /// remains, otherwise to Lose.
        /// </summary>
        private void CheckGameComplete(MoveResult moveResult)
        {
            var oldStarCount = StarCount;
            StarCount = GetStarCount();
            if (StarCount != oldStarCount)
            {
                var addMosaicSetStarCountFxProcess = moveResult.Add(new MosaicSetStarCountFxProcess(StarCount));
                addMosaicSetStarCountFxProcess.StartAfter(moveResult.TraverseFxProcess());
            }
            if (State == StateType.Gameplay)
            {
                if (!Completed)
                {
                    if (ColorProgressList.All(progress => progress.Completed))
                    {
                        Completed = true;
                    }
                }
                // With a correct answer later, QuestionOkClick calls this again. By then Completed
                // may already be true, turning the loss into a win.
                if (CompletedLose() && QuestionNumber != null)
                {
                    State = StateType.QuestionPre;
                    var mosaicSetStateFxProcess = moveResult.Add(new MosaicSetStateFxProcess(StateType.QuestionPre));
                    mosaicSetStateFxProcess.StartAfter(moveResult.TraverseFxProcess());
                    var showQuestionFxProcess = moveResult.Add(new ShowQuestionPreDialogFxProcess());
                    showQuestionFxProcess.StartAfter(mosaicSetStateFxProcess);
                }
                else if (CompletedLose())
                {
                    State = StateType.Lose;
                    var mosaicSetStateFxProcess = moveResult.Add(new MosaicSetStateFxProcess(StateType.Lose));
                    mosaicSetStateFxProcess.StartAfter(moveResult.TraverseFxProcess());
                    var gameLoseFxProcess = moveResult.Add(new GameLoseFxProcess());
                    gameLoseFxProcess.StartAfter(mosaicSetStateFxProcess);
                }
                else if (CompletedWin())
                {
                    // Profile money is read around CompleteSublevel so the win screen can show the
                    // reward gained.
                    int moneyBefore = ProfileManager.GetCurrentProfileMoney();
                    ProfileManager.CompleteSublevel(LevelNumber, StarCount);
                    int moneyAfter = ProfileManager.GetCurrentProfileMoney();
                    State = StateType.Win;
                    var mosaicSetStateFxProcess = moveResult.Add(new MosaicSetStateFxProcess(StateType.Win));
                    mosaicSetStateFxProcess.StartAfter(moveResult.TraverseFxProcess());
                    var playMusicFxProcess = moveResult.Add(new PlayMusicFxProcess(MusicType.Menu));
                    playMusicFxProcess.StartAfter(mosaicSetStateFxProcess);
                    var gridShow1 = moveResult.Add(new ShowGridResultFxProcess(1));
                    gridShow1.StartAfter(mosaicSetStateFxProcess);
                    // The win sequence: the Win state, then music and the first result view, then
                    // a 2 pause, then the second result view and the win dialog, with fireworks
                    // starting after the pause.
                    var timeout = moveResult.Add(new TimeoutFxProcess(2f, FxProcess.GroupType.FinishGame));
                    timeout.StartAfter(gridShow1);
                    var gridShow2 = moveResult.Add(new ShowGridResultFxProcess(2));
                    gridShow2.StartAfter(timeout);
                    var gameWinFxProcess = moveResult.Add(new GameWinFxProcess(StarCount, moneyBefore, moneyAfter, ExistMoneyReward));
                    gameWinFxProcess.StartAfter(gridShow2);
                    var fireworksFxProcess = moveResult.Add(new FireworksFxProcess());
                    fireworksFxProcess.StartAfter(timeout);
                }
            }
        }

        /// <summary>
        /// Completes each figure whose cells are all opened. It then dots this color on the empty
        /// cells along the figure's edges, skipping cells that are out of range, already dotted or
        /// opened.
        /// </summary>
        private void CheckFigureProgressComplete(ColorProgress colorProgress, MoveResult moveResult,
            FxProcess fxProcess)
        {
            foreach (var figureProgress in colorProgress.FigureProgressList)
            {
                if (!figureProgress.Completed)
                {
                    bool completed = figureProgress.CellCoordList.All(cellCoord => CellOpened[cellCoord]);
                    if (completed)
                    {
                        figureProgress.Completed = true;
                        var figureCompleteFxProcess = moveResult.Add(new FigureCompleteFxProcess(figureProgress, true));
                        figureCompleteFxProcess.StartAfter(fxProcess);
                        // A set, so an empty cell shared by several edges is processed once.
                        HashSet<Index2<LevelGrid>> emptyCellSet = new HashSet<Index2<LevelGrid>>();
                        foreach (var circuit in figureProgress.FigureCircuitList)
                        {
                            foreach (var curve in circuit.FigureEdgeList)
                            {
                                emptyCellSet.Add(curve.EmptyCellCoord);
                            }
                        }
                        foreach (var emptyCellCoord in emptyCellSet)
                        {
                            if (LevelData.LevelGrid.InRange(emptyCellCoord))
                            {
                                if (!colorProgress.CellDot[emptyCellCoord])
                                {
                                    if (CellOpened.Get(emptyCellCoord))
                                    {
                                        continue;
                                    }
                                    colorProgress.CellDot.Set(emptyCellCoord, true);
                                    var refreshCellMove = moveResult.Add(new RefreshCellFxProcess(emptyCellCoord, true, true, FxProcess.GroupType.CompleteGroup));
                                    refreshCellMove.StartAfter(fxProcess);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Marks a color complete when all its rows and columns are. For a non-selected color only
        /// the completion effect plays. For the selected color, every remaining unknown cell of
        /// another color is dotted in a wave spaced MoveTimeout apart. After a 0.5 pause the
        /// selection moves to the first incomplete color. The init flag only sets a flag on the
        /// cell redraws.
        /// </summary>
        private void CheckColorProgressComplete(ColorProgress colorProgress, MoveResult moveResult, bool init)
        {
            if (!colorProgress.Completed)
            {
                if (colorProgress.RowProgressList.All(lineProgress => lineProgress.Completed))
                {
                    if (colorProgress.ColumnProgressList.All(lineProgress => lineProgress.Completed))
                    {
                        colorProgress.Completed = true;
                        if (colorProgress.ColorIndex != SelectedColorIndex)
                        {
                            var colorCompleteCellFxProcess = moveResult.Add(new ColorCompleteFxProcess(colorProgress.ColorIndex, FxProcess.GroupType.CompleteColor));
                            colorCompleteCellFxProcess.StartAfter(moveResult.TraverseFxProcess(FxProcess.GroupType.ShowGrid));
                            colorCompleteCellFxProcess.StartAfter(moveResult.TraverseFxProcess(FxProcess.GroupType.CellOpen));
                        }
                        else
                        {
                            var colorCompleteFxProcess = moveResult.Add(new ColorCompleteFxProcess(colorProgress.ColorIndex, FxProcess.GroupType.CompleteColor));
                            colorCompleteFxProcess.StartAfter(moveResult.TraverseFxProcess(FxProcess.GroupType.CellOpen));
                            int iteration = 0;
                            List<FxProcess> fxProcessList = new List<FxProcess>();
                            foreach (var cellCoord in LevelData.LevelGrid)
                            {
                                var trueColorIndex = LevelDataFilter.GetColorLogic(cellCoord);
                                if (trueColorIndex.NotEqual(colorProgress.ColorIndex))
                                {
                                    if (colorProgress.CellDot.Get(cellCoord))
                                    {
                                        continue;
                                    }
                                    if (CellOpened.Get(cellCoord))
                                    {
                                        continue;
                                    }
                                    colorProgress.CellDot.Set(cellCoord, true);
                                    var timeoutFxProcessCellOpen = moveResult.Add(
                                        new TimeoutFxProcess(iteration * MoveTimeout, FxProcess.GroupType.CellOpenTimeout));
                                    var refreshCell = moveResult.Add(new RefreshCellFxProcess(cellCoord, true, !init, FxProcess.GroupType.CompleteColor));
                                    timeoutFxProcessCellOpen.StartAfter(colorCompleteFxProcess);
                                    refreshCell.StartAfter(timeoutFxProcessCellOpen);
                                    fxProcessList.Add(refreshCell);
                                    ++iteration;
                                }
                            }
                            // First incomplete color in slot order. If all are complete nothing
                            // switches, and the game result is decided in CheckGameComplete.
                            var nextColorProgress = ColorProgressList.FirstOrDefault(cp => !cp.Completed);
                            if (nextColorProgress != null)
                            {
                                var timeout = moveResult.Add(new TimeoutFxProcess(0.5f, FxProcess.GroupType.SwitchColor));
                                var nextColorIndex = nextColorProgress.ColorIndex;
                                var switchColorMove = moveResult.Add(new SwitchColorFxProcess(nextColorIndex, false, FxProcess.GroupType.SwitchColor));
                                timeout.StartAfter(fxProcessList);
                                timeout.StartAfter(colorCompleteFxProcess);
                                switchColorMove.StartAfter(timeout);
                                // The selection changes now, although the visual switch is
                                // delayed, so further checks in this move already use the new
                                // color.
                                SelectedColorIndex = nextColorIndex;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Effect-free version used at init. It sets the flag with no dot wave and no color switch.
        /// </summary>
        private void CheckColorProgressCompleteIfEmpty(ColorProgress colorProgress)
        {
            if (!colorProgress.Completed)
            {
                if (colorProgress.RowProgressList.All(lineProgress => lineProgress.Completed))
                {
                    if (colorProgress.ColumnProgressList.All(lineProgress => lineProgress.Completed))
                    {
                        colorProgress.Completed = true;
                    }
                }
            }
        }

        /// <summary>
        /// Row from the cell. The cell's column is its position along the row and becomes the
        /// center of the dot wave.
        /// </summary>
        private void CheckRowComplete(ColorProgress colorProgress, Index2<LevelGrid> cellCoord, MoveResult moveResult, FxProcess fxProcess, bool enableFxProcess, bool init)
        {
            var rowIndex = LevelData.LevelGrid.Projector1.GetProj(cellCoord);
            var rowProgress = colorProgress.RowProgressList.Get(rowIndex);
            CheckLineComplete(cellCoord.Column, rowProgress, new RowCellInfo(rowIndex, colorProgress.ColorIndex, this), moveResult, fxProcess, enableFxProcess, init);
        }

        private void CheckColumnComplete(ColorProgress colorProgress, Index2<LevelGrid> cellCoord, MoveResult moveResult, FxProcess fxProcess, bool enableFxProcess, bool init)
        {
            var columnIndex = LevelData.LevelGrid.Projector2.GetProj(cellCoord);
            var columnProgress = colorProgress.ColumnProgressList.Get(columnIndex);
            CheckLineComplete(cellCoord.Row, columnProgress, new ColumnCellInfo(columnIndex, colorProgress.ColorIndex, this), moveResult, fxProcess, enableFxProcess, init);
        }

        /// <summary>
        /// Updates group completion, then completes the line when all its groups are done. Every
        /// unknown cell in the line gets this color's dot, spreading outward from the changed cell
        /// at MoveTimeout per step of distance. In Expert each new dot triggers a full
        /// CheckCompleteCell, which can cascade to other lines, but only unknown cells change so
        /// the recursion ends.
        /// </summary>
        private void CheckLineComplete<T>(int centerPosition, LineProgress<T> lineProgress, LineCellInfo lineCellInfo, MoveResult moveResult, FxProcess fxProcess, bool enableFxProcess, bool init)
        {
            if(GameplayMode == GameplayMode.Expert)
            {
                CheckAllGroupProgressCompleteExpert(lineProgress, moveResult, lineCellInfo, fxProcess);
            }
            else
            {
                CheckAllGroupProgressCompleteNotExpert(lineProgress, moveResult, lineCellInfo, fxProcess);
            }
            if (!lineProgress.Completed && lineProgress.GroupProgressList.All(groupProgress => groupProgress.Completed))
            {
                lineProgress.Completed = true;
                int linesLength = lineProgress.Length;
                foreach (var fromCenter in TraverseFromCenter(centerPosition, linesLength))
                {
                    int distance = fromCenter.Index;
                    int position = fromCenter.Object;
                    if (!lineCellInfo.CellOpened(position) && !lineCellInfo.CellDot(position))
                    {
                        var levelChangeset = lineCellInfo.GetSetDotChangeset(position);
                        levelChangeset.Apply(this);
                        if (enableFxProcess)
                        {
                            var timeoutFxProcess = moveResult.Add(new TimeoutFxProcess(MoveTimeout * distance, FxProcess.GroupType.CellOpenTimeout));
                            var refreshCellFxProcess = moveResult.Add(new RefreshCellFxProcess(levelChangeset.CellCoord, true, !init, FxProcess.GroupType.CellOpen));
                            timeoutFxProcess.StartAfter(fxProcess);
                            refreshCellFxProcess.StartAfter(timeoutFxProcess);
                        }
                        if (GameplayMode == GameplayMode.Expert && !init)
                        {
                            CheckCompleteCell(levelChangeset, moveResult, fxProcess);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Row entry point for the empty-line check at init.
        /// </summary>
        private void CheckRowCompleteIfEmpty(ColorProgress colorProgress, Index1<LevelRow> rowIndex, MoveResult moveResult, FxProcess fxProcess, bool enableFxProcess)
        {
            var rowProgress = colorProgress.RowProgressList[rowIndex];
            CheckLineCompleteIfEmpty(rowProgress, new RowCellInfo(rowIndex, colorProgress.ColorIndex, this), moveResult, fxProcess, enableFxProcess);
        }

        private void CheckColumnCompleteIfEmpty(ColorProgress colorProgress, Index1<LevelColumn> columnIndex, MoveResult moveResult, FxProcess fxProcess, bool enableFxProcess)
        {
            var columnProgress = colorProgress.ColumnProgressList[columnIndex];
            CheckLineCompleteIfEmpty(columnProgress, new ColumnCellInfo(columnIndex, colorProgress.ColorIndex, this), moveResult, fxProcess, enableFxProcess);
        }

        /// <summary>
        /// A line with no group of this color is complete from the start, and all its unknown cells
        /// get dots. The wave starts at position 0, so each cell's delay step equals its position.
        /// </summary>
        private void CheckLineCompleteIfEmpty<T>(LineProgress<T> lineProgress, LineCellInfo lineCellInfo, MoveResult moveResult, FxProcess fxProcess, bool enableFxProcess)
        {
            if (!lineProgress.Completed && !lineProgress.GroupProgressList.Any())
            {
                lineProgress.Completed = true;
                int linesLength = lineProgress.Length;
                foreach (var fromCenter in TraverseFromCenter(0, linesLength))
                {
                    int distance = fromCenter.Index;
                    int position = fromCenter.Object;
                    if (!lineCellInfo.CellOpened(position) && !lineCellInfo.CellDot(position))
                    {
                        var levelChangeset = lineCellInfo.GetSetDotChangeset(position);
                        levelChangeset.Apply(this);
                        if (enableFxProcess)
                        {
                            var timeoutFxProcess = moveResult.Add(new TimeoutFxProcess(MoveTimeout * distance, FxProcess.GroupType.CellOpenTimeout));
                            var refreshCellFxProcess = moveResult.Add(new RefreshCellFxProcess(levelChangeset.CellCoord, true, false, FxProcess.GroupType.CellOpen));
                            timeoutFxProcess.StartAfter(fxProcess);
                            refreshCellFxProcess.StartAfter(timeoutFxProcess);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// In Expert, groups in a line complete only together, once every group's cells are all
        /// opened; until then none is marked.
        /// </summary>
        private void CheckAllGroupProgressCompleteExpert<T>(LineProgress<T> lineProgress, MoveResult moveResult, LineCellInfo lineCellInfo, FxProcess fxProcess)
        {
            bool allGroupNeedComplete = lineProgress.GroupProgressList.All(group => GroupNeedCompleteNotExpert(group, lineCellInfo));
            if(allGroupNeedComplete)
            {
                CheckAllGroupProgressCompleteNotExpert(lineProgress, moveResult, lineCellInfo, fxProcess);
            }
        }

        private void CheckAllGroupProgressCompleteNotExpert<T>(LineProgress<T> lineProgress, MoveResult moveResult, LineCellInfo lineCellInfo, FxProcess fxProcess)
        {
            foreach (var groupProgress in lineProgress.GroupProgressList)
            {
                CheckGroupProgressComplete(groupProgress, moveResult, lineCellInfo, fxProcess);
            }
        }

        /// <summary>
        /// Marks a group complete once all its cells are opened. The Completed guard makes the
        /// effect play once.
        /// </summary>
        private void CheckGroupProgressComplete(GroupProgress groupProgress, MoveResult moveResult, LineCellInfo lineCellInfo, FxProcess fxProcess)
        {
            if (!groupProgress.Completed && GroupNeedCompleteNotExpert(groupProgress, lineCellInfo))
            {
                groupProgress.Completed = true;
                var groupCompleteFxProcess = moveResult.Add(new GroupCompleteFxProcess(groupProgress, true));
                groupCompleteFxProcess.StartAfter(fxProcess);
            }
        }

        /// <summary>
        /// A group needs completion when cells TruePosition to TruePosition + Count - 1 are all
        /// opened. Expert uses it too.
        /// </summary>
        private bool GroupNeedCompleteNotExpert(GroupProgress groupProgress, LineCellInfo lineCellInfo)
        {
            return Helper.Traverse(groupProgress.Count)
                .All(i => lineCellInfo.CellOpened(groupProgress.TruePosition + i));
        }

        /// <summary>
        /// Used after blast removals. Groups that lost an opened cell are marked incomplete with an
        /// effect, and each line's flag is recomputed. No group is re-completed here, and color
        /// flags are not touched.
        /// </summary>
        private void RefreshCompletionAll(MoveResult moveResult, FxProcess fxProcess)
        {
            foreach (var colorIndex in ColorProgressList.TraverseIndex())
            {
                var colorProgress = ColorProgressList.Get(colorIndex);
                foreach (var rowIndex in LevelData.LevelGrid.LevelRow)
                {
                    RefreshCompletionRow(colorProgress, rowIndex, moveResult, fxProcess);
                }
                foreach (var columnIndex in LevelData.LevelGrid.LevelColumn)
                {
                    RefreshCompletionColumn(colorProgress, columnIndex, moveResult, fxProcess);
                }
            }
        }

        private void RefreshCompletionRow(ColorProgress colorProgress, Index1<LevelRow> row, MoveResult moveResult, FxProcess fxProcess)
        {
            var rowProgress = colorProgress.RowProgressList.Get(row);
            RefreshCompletion(rowProgress, new RowCellInfo(row, colorProgress.ColorIndex, this), moveResult, fxProcess);
        }

        private void RefreshCompletionColumn(ColorProgress colorProgress, Index1<LevelColumn> column, MoveResult moveResult, FxProcess fxProcess)
        {
            var columnProgress = colorProgress.ColumnProgressList.Get(column);
            RefreshCompletion(columnProgress, new ColumnCellInfo(column, colorProgress.ColorIndex, this), moveResult, fxProcess);
        }

        private void RefreshCompletion<T>(LineProgress<T> lineProgress, LineCellInfo lineCellInfo, MoveResult moveResult, FxProcess fxProcess)
        {
            foreach (var groupProgress in lineProgress.GroupProgressList)
            {
                bool completed = Helper.Traverse(groupProgress.Count)
                    .All(i => lineCellInfo.CellOpened(groupProgress.TruePosition + i));
                if (!completed)
                {
                    if (groupProgress.Completed)
                    {
                        groupProgress.Completed = false;
                        var groupCompleteFxProcess = moveResult.Add(new GroupCompleteFxProcess(groupProgress, false));
                    }
                }
            }
            // A line with no groups stays complete, because All over an empty list is true.
            lineProgress.Completed = lineProgress.GroupProgressList.All(groupProgress => groupProgress.Completed);
        }

        /// <summary>
        /// Yields (position, distance) pairs from center to the end, then from center - 1 down to
        /// 0. For example, center 2 and length 5 give (2,0), (3,1), (4,2), (1,1), (0,2).
        /// </summary>
        private static IEnumerable<ObjectIndexPair<int>> TraverseFromCenter(int center, int length)
        {
            foreach (var i in Enumerable.Range(0, length - center))
            {
                yield return new ObjectIndexPair<int>(center + i, i);
            }
            foreach (var i in Enumerable.Range(1, center))
            {
                yield return new ObjectIndexPair<int>(center - i, i);
            }
        }

        private bool CompletedWin()
        {
            return Life >= 0 && Completed;
        }

        private bool CompletedLose()
        {
            return Life < 0;
        }

        /// <summary>
        /// 0 mistakes gives 3 stars, exactly 1 gives 2, more gives 1 while alive, and 0 once lost.
        /// For example, 3 mistakes with Life 0 gives 1.
        /// </summary>
        private int GetStarCount()
        {
            if (Mistake == 0)
            {
                return 3;
            }
            else if (Mistake <= 1)
            {
                return 2;
            }
            else if (Life >= 0)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }

        public void CheatFillBonus()
        {
            // Filled clones are collected first so the dictionary is not written while its Keys
            // are being enumerated.
            Dictionary<BonusType, BonusState> oldState = new Dictionary<BonusType, BonusState>();
            foreach(var key in BonusState.Keys)
            {
                var old = BonusState[key].CloneFill();
                oldState[key] = old;
            }
            foreach(var key in oldState)
            {
                BonusState[key.Key] = key.Value;
            }
        }

        /// <summary>
        /// The first answer slot is the correct one. A correct answer clears mistakes and their
        /// marks, restores full lives and recomputes stars (3), with a chain of button, life, star
        /// and message effects. A wrong answer changes only State and effects; Life stays negative,
        /// so QuestionOkClick then restarts.
        /// </summary>
        public MoveResult GiveAnswer(Index1<AnswerSet> index)
        {
            var moveResult = new MoveResult();

            if (index == SetInfoHelper.AnswerSet.MinIndex)
            {
                Mistake = 0;
                Life = GameplayHelper.GetLifeCount(LifeBonusLevelType);
                State = StateType.QuestionAnswered;
                StarCount = GetStarCount();

                var buttonSelectedFx = moveResult.Add(new QuestionSetButtonSelectedFxProcess(index));
                var timeoutFx = moveResult.Add(new TimeoutFxProcess(1f, FxProcess.GroupType.Question));
                var buttonSetStateFx = moveResult.Add(new QuestionSetButtonStateFxProcess(index, AnswerGui.StateType.Correct));
                var refreshLifeFx = moveResult.Add(new RefreshPanelFxProcess(BonusType.Life, Life, false, FxProcess.GroupType.Question));
                var starCountFx = moveResult.Add(new MosaicSetStarCountFxProcess(StarCount));
                var stateFx = moveResult.Add(new MosaicSetStateFxProcess(State));
                var resultFx = moveResult.Add(new QuestionResultFxProcess(true));
                var timeout2Fx = moveResult.Add(new TimeoutFxProcess(1f, FxProcess.GroupType.Question));
                var resultMessageFx = moveResult.Add(new QuestionResultMessageFxProcess(true));
                // Mistake flags are cleared after the second pause, but the dots placed by wrong
                // reveals stay, so those cells remain known as not this color.
                RemoveMistake(moveResult, timeout2Fx);

                buttonSetStateFx.StartAfter(timeoutFx);
                refreshLifeFx.StartAfter(timeoutFx);
                starCountFx.StartAfter(timeoutFx);
                resultFx.StartAfter(timeoutFx);
                timeout2Fx.StartAfter(resultFx);
                resultMessageFx.StartAfter(timeout2Fx);
            }
            else
            {
                State = StateType.QuestionAnswered;

                var buttonSelectedFx = moveResult.Add(new QuestionSetButtonSelectedFxProcess(index));
                var timeoutFx = moveResult.Add(new TimeoutFxProcess(1f, FxProcess.GroupType.Question));
                var buttonSetStateFx = moveResult.Add(new QuestionSetButtonStateFxProcess(index, AnswerGui.StateType.Incorrect));
                var buttonSetState2Fx = moveResult.Add(new QuestionSetButtonStateFxProcess(SetInfoHelper.AnswerSet.MinIndex, AnswerGui.StateType.Correct));
                var stateFx = moveResult.Add(new MosaicSetStateFxProcess(State));
                var resultFx = moveResult.Add(new QuestionResultFxProcess(false));
                var timeout2Fx = moveResult.Add(new TimeoutFxProcess(1f, FxProcess.GroupType.Question));
                var resultMessageFx = moveResult.Add(new QuestionResultMessageFxProcess(false));

                buttonSetStateFx.StartAfter(timeoutFx);
                buttonSetState2Fx.StartAfter(timeoutFx);
                resultFx.StartAfter(timeoutFx);
                timeout2Fx.StartAfter(resultFx);
                resultMessageFx.StartAfter(timeout2Fx);
            }
            return moveResult;
        }

        /// <summary>
        /// Clears mistake marks for all colors, and redraws the cells of the selected color only.
        /// </summary>
        private void RemoveMistake(MoveResult moveResult, FxProcess fxProcess)
        {
            foreach (ColorProgress colorProgress in ColorProgressList)
            {
                foreach (var cellCoord in LevelData.LevelGrid)
                {
                    if (colorProgress.CellMistake[cellCoord])
                    {
                        colorProgress.CellMistake.Set(cellCoord, false);
                        if (SelectedColorIndex == colorProgress.ColorIndex)
                        {
                            var refreshCell = moveResult.Add(new RefreshCellFxProcess(cellCoord, true, false, FxProcess.GroupType.CellOpen));
                            refreshCell.StartAfter(fxProcess);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Closes the question. If still lost, the level restarts into the same result. Otherwise
        /// play resumes and CheckGameComplete runs, which can turn an already completed picture
        /// into a win.
        /// </summary>
        public MoveResult QuestionOkClick()
        {
            var moveResult = new MoveResult();
            if (CompletedLose())
            {
                Restart(moveResult);
                moveResult.Add(new HideQuestionFxProcess());
            }
            else
            {
                State = StateType.Gameplay;
                var setStateFxProcess = moveResult.Add(new MosaicSetStateFxProcess(State));
                moveResult.Add(new HideQuestionFxProcess());
                CheckGameComplete(moveResult);
            }
            return moveResult;
        }

        /// <summary>
        /// Advances each bonus state's time-based fill.
        /// </summary>
        public void OnUpdate(float elapse)
        {
            foreach (var state in BonusState.Values)
            {
                state.OnUpdate(elapse);
            }
        }

        /// <summary>
        /// A cell is unknown for a color when it is neither opened nor dotted for that color.
        /// </summary>
        public bool IsUnknown(Index2<LevelGrid> cellCoord, Index1<LevelColorSlot> colorIndex)
        {
            return !CellOpened[cellCoord] && !ColorProgressList[colorIndex].CellDot[cellCoord];
        }

        /// <summary>
        /// Takes effect only on the next Restart, through Clear and RefreshLevelDataFilter.
        /// </summary>
        public void SetGameplayMode(GameplayMode gameplayMode)
        {
            GameplayModeAfterRestart = gameplayMode;
        }

        /// <summary>
        /// Sends only the visual state. State is unchanged, so the game checks still see Gameplay.
        /// </summary>
        public MoveResult OpenSettingsPanel()
        {
            var moveResult = new MoveResult();
            var setSateFxProcess = moveResult.Add(new MosaicSetStateFxProcess(StateType.SettingsPanel));
            return moveResult;
        }
        public MoveResult CloseSettingsPanel()
        {
            var moveResult = new MoveResult();
            var setSateFxProcess = moveResult.Add(new MosaicSetStateFxProcess(StateType.Gameplay));
            return moveResult;
        }

        /// <summary>
        /// Applies a pending mode change. Easy uses a monochrome filter, while Normal and Expert
        /// use the multicolor one. Because logic colors change with the filter, every color's
        /// groups and figures are rebuilt. With no change, the existing groups are kept and Clear
        /// only resets their flags.
        /// </summary>
        private void RefreshLevelDataFilter()
        {
            if (GameplayMode != GameplayModeAfterRestart)
            {
                GameplayMode = GameplayModeAfterRestart;
                switch (GameplayMode)
                {
                    case GameplayMode.Easy:
                        LevelDataFilter = new MonochromeLevelDataFilter(LevelData);
                        break;
                    case GameplayMode.Normal:
                        LevelDataFilter = new MulticolorLevelDataFilter(LevelData);
                        break;
                    case GameplayMode.Expert:
                        LevelDataFilter = new MulticolorLevelDataFilter(LevelData);
                        break;
                }
                foreach (var colorProgress in ColorProgressList)
                {
                    GenerateGroupColorProgress(colorProgress);
                    colorProgress.RefreshFigureProgressList(LevelDataFilter);
                }
            }
        }

        public bool IsMonochrome()
        {
            return GameplayMode == GameplayMode.Easy;
        }

        /// <summary>
        /// Records the sublevel as completed with 1 star in the profile, without changing any state
        /// here.
        /// </summary>
        public void Skip()
        {
            ProfileManager.CompleteSublevel(LevelNumber, 1);
        }
    }
}
