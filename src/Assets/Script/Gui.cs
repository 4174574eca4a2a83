/*
 * Drives gameplay overlays and effects for a grid puzzle: bonus and color buttons, per-color row
 * and column progress, a drag counter, and a particle effect that runs along figure outlines.
 * BonusGui reads a BonusState whose Progress grows each update toward 1, and shows it as a fill
 * amount and an availability flag. CounterManager follows a drag that starts on one cell and locks
 * to a single row or column direction. It keeps a stack of numbered CounterRender objects from the
 * start cell to the current end of the line. FigureHelper groups same-color cells into connected
 * figures and links their boundary sides into closed FigureCircuit loops. FigureFxObject then
 * moves one particle along each of those loops.
 */
using System;
using UnityEngine;
using Utils;

#pragma warning disable CS0649

using System.Collections.Generic;
using System.Linq;
using DataBaseLib;

namespace GameLogic
{
    /// <summary>
    /// Bonus button that shows a BonusState as a partial fill and becomes available only when the
    /// bonus is full and the controller allows buttons. SetLevelType shows the frame that matches
    /// the bonus level.
    /// </summary>
    public class BonusGui : TooltipAnim2ButtonGui
    {
        private readonly MosaicEyeController MosaicEyeController;

        private readonly ImageGui Fill;

        private readonly GameObjectGui Frame1;
        private readonly GameObjectGui Frame2;
        private readonly GameObjectGui Frame3;

        public BonusGui(
            LocalizedTextType tooltipText,
            IStateMachineShowTooltipPanel stateMachine,
            MosaicEyeController mosaicEyeController,
            GameObject gameObject)
            : base(tooltipText, stateMachine, gameObject)
        {
            MosaicEyeController = mosaicEyeController;
            Fill = new ImageGui(GetChild("Fill"));

            Frame1 = new GameObjectGui(GetChild("Frame1"));
            Frame2 = new GameObjectGui(GetChild("Frame2"));
            Frame3 = new GameObjectGui(GetChild("Frame3"));
        }

        /// <summary>
        /// Stays null until Set is called. OnUpdate reads it without a null check, so Set must run
        /// before the first update.
        /// </summary>
        private BonusState BonusState = null;

        public void Set(BonusState bonusState)
        {
            BonusState = bonusState;
            // Passing zero elapsed time refreshes the fill and availability at once, without
            // waiting for the next frame.
            OnUpdate(0);
        }

        public override void OnUpdate(float elpase)
        {
            base.OnUpdate(elpase);
            bool bonusAvailable = BonusState.IsAvailable();
            // A full bonus forces the fill to 1. Otherwise Progress goes through
            // Helper.Interpolate with the bounds 0.23 and 0.77.
            float fillAmount = bonusAvailable ? 1 : Helper.Interpolate(BonusState.Progress, 0.23f, 0.77f);
            Fill.SetFillAmount(fillAmount);
            // Both conditions must hold: a ready bonus stays disabled while
            // MosaicEyeController.ButtonsAvailable is false.
            SetAvailable(bonusAvailable && MosaicEyeController.ButtonsAvailable);
        }

        public void SetLevelType(BonusLevelType bonusLevelType)
        {
            // At most one frame is active for Level1, Level2 or Level3. Any other level value
            // hides all three.
            Frame1.SetActive(bonusLevelType == BonusLevelType.Level1);
            Frame2.SetActive(bonusLevelType == BonusLevelType.Level2);
            Frame3.SetActive(bonusLevelType == BonusLevelType.Level3);
        }
    }

    /// <summary>
    /// Fill state of one bonus: Progress rises from its start value by elapsed time divided by
    /// TotalFillTimeSecond and is capped at 1 by OnUpdate. The Clone methods return new states with
    /// the same type, level and fill time.
    /// </summary>
    public class BonusState
    {
        /// <summary>
        /// Divisor for OnUpdate. With 60, an elapse of 1.5 adds 0.025 to Progress, so an empty
        /// bonus fills in 60 time units.
        /// </summary>
        public readonly int TotalFillTimeSecond;
        public readonly BonusType BonusType;
        /// <summary>
        /// Not readonly, unlike BonusType, so the level can change on an existing state.
        /// </summary>
        public BonusLevelType BonusLevelType;

        public BonusState(BonusType bonusType, BonusLevelType bonusLevelType, float progress, int totalFillTimeSecond)
        {
            // The constructor stores progress as given, without clamping. Only OnUpdate caps it at
            // 1.
            Progress = progress;
            BonusType = bonusType;
            BonusLevelType = bonusLevelType;
            TotalFillTimeSecond = totalFillTimeSecond;
        }

        public float Progress { get; private set; }

        public bool IsAvailable()
        {
            // Anything at or above 1 counts as available, including unclamped values from the
            // constructor or CloneAdd.
            return Progress >= 1;
        }

        public void OnUpdate(float elapse)
        {
            // With TotalFillTimeSecond 10, Progress 0.95 and elapse 1, the sum is 1.05, and the
            // check below caps it to 1.
            Progress += (elapse / TotalFillTimeSecond);
            if (Progress > 1)
            {
                Progress = 1;
            }
        }

        public BonusState CloneFill()
        {
            // Same type, level and fill time with Progress set to 1, so IsAvailable is true at
            // once.
            return new BonusState(BonusType, BonusLevelType, 1, TotalFillTimeSecond);
        }

        public BonusState CloneEmpty()
        {
            // Same type, level and fill time with Progress reset to 0.
            return new BonusState(BonusType, BonusLevelType, 0, TotalFillTimeSecond);
        }

        public BonusState CloneAdd(float delta)
        {
            // The result is not clamped. Progress 0.8 plus 0.5 gives 1.3, which is already
            // available; the next OnUpdate caps it at 1.
            return new BonusState(BonusType, BonusLevelType, Progress + delta, TotalFillTimeSecond);
        }
    }

    /// <summary>
    /// Holds a scene GameObject and looks up its named children through RenderHelper, for the GUI
    /// classes built on it.
    /// </summary>
    public class Canvas
    {
        public readonly UnityEngine.GameObject GameObject;

        protected Canvas(UnityEngine.GameObject gameObject)
        {
            GameObject = gameObject;
        }

        protected UnityEngine.GameObject GetChild(string name)
        {
            return RenderHelper.GetChild(GameObject, name);
        }
    }

    /// <summary>
    /// Carries a level changeset, the fx process tied to it, and a flag telling whether bonuses
    /// should be checked for that move.
    /// </summary>
    public class CellMoveInfo
    {
        public LevelChangeset LevelChangeset;
        public FxProcess FxProcess;
        public bool CheckBonus;

        public CellMoveInfo(LevelChangeset levelChangeset, FxProcess fxProcess, bool checkBonus)
        {
            LevelChangeset = levelChangeset;
            FxProcess = fxProcess;
            CheckBonus = checkBonus;
        }
    }

    /// <summary>
    /// Color picker button: completion shows an icon and blocks interaction, selection shows
    /// another icon, and an optional flash pulses after a delay.
    /// </summary>
    public class ColorButtonGui : TooltipAnim2ButtonGui
    {
        /// <summary>
        /// SetFlashEnable sets Time to minus this value. The flash therefore stays fully
        /// transparent until 5 units of elapsed time have built up.
        /// </summary>
        private const int TimeToFlash = 5;

        private readonly GameObjectGui CompletionIcon;
        private readonly GameObjectGui SelectionIcon;
        private readonly ImageGui Flash;

        public ColorButtonGui(LocalizedTextType tooltipText, IStateMachineShowTooltipPanel stateMachine, UnityEngine.GameObject gameObject)
            : base(tooltipText, stateMachine, gameObject)
        {
            CompletionIcon = new GameObjectGui(GetChild("CompletionIcon"));
            SelectionIcon = new GameObjectGui(GetChild("SelectionIcon"));
            Flash = new ImageGui(GetChild("Flash"));
        }

        public bool Completed { get; private set; }

        /// <summary>
        /// Gates the pulse in OnUpdate. When false, the flash color is left as SetFlashEnable set
        /// it.
        /// </summary>
        private bool LightEnalbe;

        /// <summary>
        /// Grows every update whether or not the flash is on. Values below zero count down the
        /// delay before the pulse starts.
        /// </summary>
        private float Time;

        public override void OnUpdate(float elapse)
        {
            base.OnUpdate(elapse);
            Time += elapse;
            if (LightEnalbe)
            {
                // Up to and including zero the alpha is 0. After that it follows Helper.Cos(Time)
                // passed through Helper.Interpolate with the bounds 0 and 0.5.
                float off = Time <= 0 ? 0 : Helper.Interpolate(Helper.Cos(Time), 0, 0.5f);
                Flash.SetColor(RenderHelper.WhiteColor(off));
            }
        }

        public void SetCompletion(bool completion)
        {
            Completed = completion;
            CompletionIcon.SetActive(completion);
            // A completed color can no longer be clicked; clearing completion makes it
            // interactable again.
            SetInteractable(!completion);
        }

        public void SetSelection(bool selection)
        {
            SelectionIcon.SetActive(selection);
            SetSelected(selection);
        }

        public void SetFlashEnable(bool enbale)
        {
            LightEnalbe = enbale;
            // Every call restarts the delay and clears the flash, so enabling twice restarts the
            // wait from zero.
            Time = -TimeToFlash;
            Flash.SetColor(RenderHelper.WhiteColor(0));
        }
    }

    /// <summary>
    /// Holds the per-color puzzle state: one LineProgress per row and per column, a dot flag and a
    /// mistake flag per cell, and the connected figures of this color.
    /// </summary>
    public class ColorProgress
    {
        public readonly Index1<LevelColorSlot> ColorIndex;
        public readonly List<FigureProgress> FigureProgressList;
        public readonly Array1<LevelRow, LineProgress<LevelRow>> RowProgressList;
        public readonly Array1<LevelColumn, LineProgress<LevelColumn>> ColumnProgressList;
        public readonly Array2<LevelGrid, bool> CellDot;
        public readonly Array2<LevelGrid, bool> CellMistake;

        public bool Completed;

        public ColorProgress(Index1<LevelColorSlot> colorIndex, LevelGrid levelGrid, LevelData levelData)
        {
            ColorIndex = colorIndex;
            CellDot = new Array2<LevelGrid, bool>(levelGrid);
            CellMistake = new Array2<LevelGrid, bool>(levelGrid);
            FigureProgressList = new List<FigureProgress>();

            RowProgressList = new Array1<LevelRow, LineProgress<LevelRow>>(levelGrid.LevelRow);
            foreach (Index1<LevelRow> rowIndex in RowProgressList.TraverseIndex())
            {
                // A row runs across all columns, so its length is the column count. Columns below
                // use the row count for the same reason.
                RowProgressList.Set(rowIndex, new LineProgress<LevelRow>(LineType.Row, rowIndex, levelGrid.LevelColumn.Count));
            }

            ColumnProgressList = new Array1<LevelColumn, LineProgress<LevelColumn>>(levelGrid.LevelColumn);
            foreach (Index1<LevelColumn> columnIndex in ColumnProgressList.TraverseIndex())
            {
                ColumnProgressList.Set(columnIndex, new LineProgress<LevelColumn>(LineType.Column, columnIndex, levelGrid.LevelRow.Count));
            }
        }

        public void RefreshFigureProgressList(ILevelDataFilter levelDataFilter)
        {
            // GenerateFigure only appends, so the list is cleared first to keep earlier figures
            // from piling up.
            FigureProgressList.Clear();
            FigureHelper.GenerateFigure(FigureProgressList, levelDataFilter, ColorIndex);
        }
    }

    /// <summary>
    /// Visual side of a ColorProgress. It builds one LineProgressRender for each row and column
    /// progress and forwards generation, updates, visibility and lookups to all of them.
    /// </summary>
    public class ColorProgressRender : IRender
    {
        public readonly MosaicEyeController MosaicEyeController;
        public readonly ColorProgress ColorProgress;
        private readonly UnityEngine.GameObject GridGameObject;
        private readonly UnityEngine.Color Color;

        public ColorProgressRender(MosaicEyeController mosaicEyeController, ColorProgress colorProgress, UnityEngine.GameObject gridGameObject, UnityEngine.Color color)
        {
            MosaicEyeController = mosaicEyeController;
            ColorProgress = colorProgress;
            GridGameObject = gridGameObject;
            Color = color;

            // The render array uses the same SetInfo as the data array, so each row index
            // addresses the matching LineProgress.
            RowProgressRender = new Array1<LevelRow, LineProgressRender<LevelRow>>(ColorProgress.RowProgressList.SetInfo);
            foreach (Index1<LevelRow> rowIndex in RowProgressRender.TraverseIndex())
            {
                RowProgressRender[rowIndex] = new LineProgressRender<LevelRow>(MosaicEyeController, ColorProgress.RowProgressList.Get(rowIndex), GridGameObject, Color);
            }

            ColumnProgressRender = new Array1<LevelColumn, LineProgressRender<LevelColumn>>(ColorProgress.ColumnProgressList.SetInfo);
            foreach (Index1<LevelColumn> columnIndex in ColumnProgressRender.TraverseIndex())
            {
                ColumnProgressRender[columnIndex] = new LineProgressRender<LevelColumn>(MosaicEyeController, ColorProgress.ColumnProgressList.Get(columnIndex), GridGameObject, Color);
            }
        }

        public bool Destroyed { get; private set; }
        public Array1<LevelRow, LineProgressRender<LevelRow>> RowProgressRender;
        public Array1<LevelColumn, LineProgressRender<LevelColumn>> ColumnProgressRender;

        public void GenerateGroupRender()
        {
            foreach (LineProgressRender<LevelRow> lineProgressRender in RowProgressRender)
            {
                lineProgressRender.GenerateGroupRender();
            }

            foreach (LineProgressRender<LevelColumn> lineProgressRender in ColumnProgressRender)
            {
                lineProgressRender.GenerateGroupRender();
            }
        }

        public void OnUpdate(float elapse)
        {
            // Columns are updated before rows here, while the other methods visit rows first.
            foreach (LineProgressRender<LevelColumn> lineProgressRender in ColumnProgressRender)
            {
                lineProgressRender.OnUpdate(elapse);
            }

            foreach (LineProgressRender<LevelRow> lineProgressRender in RowProgressRender)
            {
                lineProgressRender.OnUpdate(elapse);
            }
        }

        public void SetVisible(bool visible)
        {
            foreach (LineProgressRender<LevelRow> lineProgressRender in RowProgressRender)
            {
                lineProgressRender.SetVisible(visible);
            }

            foreach (LineProgressRender<LevelColumn> lineProgressRender in ColumnProgressRender)
            {
                lineProgressRender.SetVisible(visible);
            }
        }

        public void Destroy()
        {
            if (!Destroyed)
            {
                Destroyed = true;
            }

        }

        /// <summary>
        /// Returns the first render that claims the group, searching every row before any column.
        /// It returns null when no line matches.
        /// </summary>
        public GroupProgressRender Find(GroupProgress groupProgress)
        {
            foreach (LineProgressRender<LevelRow> lineProgressRender in RowProgressRender)
            {
                GroupProgressRender result = lineProgressRender.Find(groupProgress);
                if(result != null)
                {
                    return result;
                }
            }

            foreach (LineProgressRender<LevelColumn> lineProgressRender in ColumnProgressRender)
            {
                GroupProgressRender result = lineProgressRender.Find(groupProgress);
                if (result != null)
                {
                    return result;
                }
            }

            return null;
        }
    }

    /// <summary>
    /// Base for fx process renders that need the mosaic fx controller as well as the process they
    /// display.
    /// </summary>
    public abstract class ControllerFxProcessRender : FxProcessRender
    {
        protected readonly IMosaicFxController MosaicFxController;

        protected ControllerFxProcessRender(IMosaicFxController mosaicFxController, FxProcess stateFxProcess)
            : base(stateFxProcess)
        {
            MosaicFxController = mosaicFxController;
        }
    }

    /// <summary>
    /// Tracks a press-and-drag selection. Start records the first cell; Refresh locks the drag to
    /// the first straight row or column direction it moves in; the stack then holds one counter per
    /// cell from the start to the current end. Stop destroys the counters and ends the drag.
    /// </summary>
    public class CounterManager
    {
        private readonly UnityEngine.GameObject GridGameObject;
        private readonly CounterRender SelectedCounter;
        private readonly CounterRender LineCounter;
        /// <summary>
        /// The bottom of the stack is the start cell, numbered 1. Each push extends one cell
        /// further along Direction, so the top is always the far end.
        /// </summary>
        private readonly Stack<CounterRender> Stack = new Stack<CounterRender>();
        private readonly MosaicEyeController MosaicEyeController;
        /// <summary>
        /// Zero until the drag first leaves the start cell along a row or column. After that it
        /// stays fixed until the next Start.
        /// </summary>
        private IndexDelta2<LevelGrid> Direction;
        private Index2<LevelGrid> StartCellCoord;
        private Maybe<Index2<LevelGrid>> CurrentCellCoord;
        private bool Visible;
        /// <summary>
        /// Remembers the last length so the drag sound plays only when the length actually changes.
        /// </summary>
        private VersionValue<int> LengthVersion = new VersionValue<int>(0);

        public CounterManager(MosaicEyeController mosaicEyeController, UnityEngine.GameObject gridGameObject)
        {
            MosaicEyeController = mosaicEyeController;
            GridGameObject = gridGameObject;
            // Numbers of -1 are at most zero, so SetNumber hides the digit on these two counters
            // when it applies the number.
            SelectedCounter = new CounterRender(new Index2<LevelGrid>(0, 0), -1, GridGameObject, false);
            LineCounter = new CounterRender(new Index2<LevelGrid>(0, 0), -1, GridGameObject, true);
        }

        public bool Started { get; private set; }

        /// <summary>
        /// True only while a drag is running and its counters are shown. A drag that wanders off
        /// its line stays started but is not selected.
        /// </summary>
        public bool Selected { get { return Started && Visible; } }

        public ClickMode ClickMode { get; private set; }

        public void Start(Index2<LevelGrid> cellCoord, ClickMode clickMode)
        {
            // A second Start during a drag is ignored. Only Stop allows a new start cell.
            if (!Started)
            {
                ClickMode = clickMode;
                Visible = true;
                LengthVersion.Set(0);
                Started = true;
                Direction = new IndexDelta2<LevelGrid>(0, 0);
                StartCellCoord = cellCoord;
                Stack.Clear();
                CounterRender topCounter = new CounterRender(cellCoord, 1, GridGameObject, false);
                // The start counter is hidden until a direction is chosen. SelectDirection then
                // shows it together with the others.
                topCounter.SetVisible(false);
                Stack.Push(topCounter);

                if (PlatformHelper.IsMobile())
                {
                    LineCounter.SetColor(MosaicEyeController.LineColorVersion.CurrentValue);                   
                }
            }
        }

        public void Refresh(Maybe<Index2<LevelGrid>> maybeCellCoord)
        {
            CurrentCellCoord = maybeCellCoord;

            if (Started)
            {
                if (CurrentCellCoord.IsJust)
                {
                    Index2<LevelGrid> cellCoord = maybeCellCoord.Value;
                    // Choosing a direction, with start (3,3): current (5,3) picks (1,0), current
                    // (3,1) picks (0,-1), the start cell itself picks nothing, and a diagonal cell
                    // such as (4,4) stops the drag.
                    if (Direction.Zero())
                    {
                        if (cellCoord.Row == StartCellCoord.Row && cellCoord.Column == StartCellCoord.Column)
                        {

                        }
                        else if (cellCoord.Row > StartCellCoord.Row && cellCoord.Column == StartCellCoord.Column)
                        {
                            SelectDirection(new IndexDelta2<LevelGrid>(1, 0));
                        }
                        else if (cellCoord.Row < StartCellCoord.Row && cellCoord.Column == StartCellCoord.Column)
                        {
                            SelectDirection(new IndexDelta2<LevelGrid>(-1, 0));
                        }
                        else if (cellCoord.Column > StartCellCoord.Column && cellCoord.Row == StartCellCoord.Row)
                        {
                            SelectDirection(new IndexDelta2<LevelGrid>(0, 1));
                        }
                        else if (cellCoord.Column < StartCellCoord.Column && cellCoord.Row == StartCellCoord.Row)
                        {
                            SelectDirection(new IndexDelta2<LevelGrid>(0, -1));
                        }
                        else
                        {
                            // After Stop, Direction is still zero, so the block below is skipped
                            // and the selection counter falls back to following the cursor.
                            Stop();
                        }
                    }

                    if (!Direction.Zero())
                    {
                        Index2<LevelGrid> delta = new Index2<LevelGrid>(cellCoord.Row - StartCellCoord.Row, cellCoord.Column - StartCellCoord.Column);
                        // Projects the offset onto the direction. With start (3,3), direction
                        // (0,1) and current (3,7), the offset is (0,4) and the length is 4.
                        int length = delta.Row * Direction.Row + delta.Column * Direction.Column;
                        // An offset across the locked axis, such as (4,7) for that drag, hides the
                        // counters but keeps the drag running. Coming back onto the line shows
                        // them again.
                        if (delta.Row != 0 && Direction.Row == 0 || delta.Column != 0 && Direction.Column == 0)
                        {
                            SetVisible(false);
                        }
                        else if (length < 0)
                        {
                            // Negative length means the cursor went behind the start, for example
                            // (3,1) with direction (0,1), so nothing is shown.
                            SetVisible(false);
                        }
                        else
                        {
                            SetVisible(true);
                            SetLength(length, CurrentCellCoord.Value);
                        }
                    }
                }
                else
                {
                    SetVisible(false);
                }
            }

            if (CurrentCellCoord.IsJust)
            {
                SelectedCounter.SetPosition(CurrentCellCoord.Value);
            }
            // The single-cell counter follows the cursor when no line is chosen yet or the line is
            // hidden. Once a visible line exists, the stack of counters replaces it.
            SelectedCounter.SetVisible((Direction.Zero() || !Selected) && CurrentCellCoord.IsJust);
            // The floating line counter is used only on mobile, and only while a visible
            // directional drag exists.
            LineCounter.SetVisible(PlatformHelper.IsMobile() && !Direction.Zero() && Selected);
        }

        private void SetLength(int length, Index2<LevelGrid> currentCellCoord)
        {
            // Move counter to the other side of finger not counter blocked by finger.
            if (PlatformHelper.IsMobile())
            {
                LineCounter.SetPosition(currentCellCoord.Plus(new IndexDelta2<LevelGrid>(-3, 0)));
                // The shown number counts cells including the start, so a length of 4 displays 5.
                LineCounter.SetNumber(length + 1);
            }

            LengthVersion.Set(length);
            if (LengthVersion.Changed)
            {
                SoundManager.Instance.Play(SoundType.Drag);
            }

            // Each new counter sits Stack.Count steps from the start and is numbered one more.
            // Growing to length 4 adds counters 2 to 5 at offsets 1 to 4.
            while (Stack.Count < length + 1)
            {
                Index2<LevelGrid> cellCoord = StartCellCoord;
                cellCoord.Row += Direction.Row * Stack.Count;
                cellCoord.Column += Direction.Column * Stack.Count;
                CounterRender counter = new CounterRender(cellCoord, Stack.Count + 1, GridGameObject, false);
                Stack.Push(counter);
            }

            // Shrinking pops from the far end and destroys those counters, so the start counter
            // always remains.
            while (Stack.Count > length + 1)
            {
                CounterRender counter = Stack.Pop();
                counter.Destroy();
            }
        }

        public Index2<LevelGrid> GetCellCoord()
        {
            // Stack enumeration begins at the top, so this is the far end of the line. It needs a
            // non-empty stack, meaning after Start and before Stop.
            return Stack.First().CellCoord;
        }

        private IEnumerable<Index2<LevelGrid>> TraverseCellCoord()
        {
            return Stack.Select((counterRender) =>
               {
                   return counterRender.CellCoord;
               });
        }

        public List<Index2<LevelGrid>> GetMoveList()
        {
            List<Index2<LevelGrid>> result = TraverseCellCoord().ToList();
            // Enumeration runs from the top down, so reversing gives the cells in order from the
            // start to the far end.
            result.Reverse();
            return result;
        }

        private void SelectDirection(IndexDelta2<LevelGrid> direction)
        {
            Direction = direction;

            SelectedCounter.SetVisible(false);

            // Includes the start counter that Start hid, so the whole line appears once a
            // direction is fixed.
            foreach (CounterRender counter in Stack)
            {
                counter.SetVisible(true);
            }
        }

        private void SetVisible(bool visible)
        {
            Visible = visible;

            foreach (CounterRender counter in Stack)
            {
                counter.SetVisible(visible);
            }
        }

        /// <summary>
        /// Leaves Direction and Visible as they are; Start resets them for the next drag.
        /// </summary>
        public void Stop()
        {
            LengthVersion.Set(0);
            Started = false;

            foreach (CounterRender counter in Stack)
            {
                counter.Destroy();
            }
            Stack.Clear();
        }

        public bool OneCell()
        {
            // A drag that never left its start cell, or was pulled back onto it, has exactly one
            // counter.
            return Stack.Count == 1;
        }

        public bool MoreCell()
        {
            return Stack.Count > 1;
        }
    }

    /// <summary>
    /// One numbered marker on the grid. Line counters and cell counters use different prefabs and
    /// depth layers, and the digit sprite is swapped only when the number changes.
    /// </summary>
    public class CounterRender : IRender
    {
        private readonly UnityEngine.GameObject CellCounterGameObject;
        private readonly SpriteReferenceMono SpriteReferenceMono;
        private readonly bool IsLineCounter;
        private readonly ImageGui CounterImage;
        private readonly UnityEngine.SpriteRenderer CellCounterSpriteRenderer;
        public Index2<LevelGrid> CellCoord;
        /// <summary>
        /// Lets SetNumber skip the image work when it is asked for the same number again.
        /// </summary>
        private VersionValue<int> NumberVersion = new VersionValue<int>();

        public CounterRender(Index2<LevelGrid> cellCoord, int number, UnityEngine.GameObject gridGameObject, bool isLineCounter)
        {
            IsLineCounter = isLineCounter;
            if(isLineCounter)
            {
                CellCounterGameObject = RenderHelper.CreateGameObject("Gameplay/LineCounter");
            }
            else
            {
                CellCounterGameObject = RenderHelper.CreateGameObject("Gameplay/CellCounter");
            }
            
            CellCounterGameObject.transform.SetParent(gridGameObject.transform);
            CellCounterGameObject.transform.localScale = RenderHelper.FloatToScale(1);
            CounterImage = new ImageGui(RenderHelper.GetChild(RenderHelper.GetChild(CellCounterGameObject, "CounterCanvas"), "CounterImage"));
            CellCounterSpriteRenderer = CellCounterGameObject.GetComponent<UnityEngine.SpriteRenderer>();
            SpriteReferenceMono = RenderHelper.GetComponentRelyable<SpriteReferenceMono>(CellCounterGameObject);
            SetNumber(number);
            SetPosition(cellCoord);
        }

        public bool Destroyed { get; private set; }

        public void SetVisible(bool visible)
        {
            CellCounterGameObject.SetActive(visible);
        }

        public void SetNumber(int number)
        {
            NumberVersion.Set(number);

            if (NumberVersion.Changed)
            {
                // Zero and negative numbers hide the digit image instead of asking for a sprite.
                if (number <= 0)
                {
                    CounterImage.SetActive(false);
                }
                else
                {
                    CounterImage.SetActive(true);
                    CounterImage.SetSprite(SpriteReferenceMono.GetDigitSpriteName(number));
                }
            }
        }

        public void SetPosition(Index2<LevelGrid> cellCoord)
        {
            CellCoord = cellCoord;
            if(IsLineCounter)
            {
                // Line counters use the fixed layer 5; cell counters use
                // GridHelper.LayerCellCounter.
                CellCounterGameObject.transform.localPosition = GridHelper.ToVector3Local(cellCoord, 5);
            }
            else
            {
                CellCounterGameObject.transform.localPosition = GridHelper.ToVector3Local(cellCoord, GridHelper.LayerCellCounter);
            }
        }

        public void Destroy()
        {
            // Safe to call more than once: the GameObject is destroyed only on the first call.
            if (!Destroyed)
            {
                RenderHelper.DestroyGameObject(CellCounterGameObject);
                Destroyed = true;
            }
        }

        public void SetColor(UnityEngine.Color color)
        {
            CellCounterSpriteRenderer.color = color;
        }
    }
    /// <summary>
    /// One closed loop of boundary sides of a figure, in the order their Next links visit them.
    /// </summary>
    public class FigureCircuit
    {
        public readonly List<FigureEdge> FigureEdgeList = new List<FigureEdge>();
    }

    /// <summary>
    /// A side of a figure cell whose neighbor in Direction lies outside the figure. ColorCellCoord
    /// is inside the figure and EmptyCellCoord is that outside neighbor. Next is the following side
    /// along the same loop, set by GetFigureCircuitList.
    /// </summary>
    public class FigureEdge
    {
        public readonly Index2<LevelGrid> ColorCellCoord;
        public readonly Index2<LevelGrid> EmptyCellCoord;
        public readonly Index1<DirectionSet> Direction;
        public FigureEdge Next = null;

        public FigureEdge(Index2<LevelGrid> colorCellCoord, Index2<LevelGrid> emptyCellCoord, Index1<DirectionSet> direction)
        {
            ColorCellCoord = colorCellCoord;
            EmptyCellCoord = emptyCellCoord;
            Direction = direction;
        }
    }

    /// <summary>
    /// Puts one particle on each boundary side of a figure. Every 0.3 time units each particle
    /// moves to the Next side and the animator restarts, so the particles keep circling their
    /// loops.
    /// </summary>
    public class FigureFxObject : IFxObject
    {
        class Obj
        {
            public readonly UnityEngine.GameObject GameObject;
            readonly UnityEngine.Renderer TrailRenderer;
            readonly UnityEngine.Renderer MainRenderer;
            FigureEdge FigureEdge;

            public Obj(
                UnityEngine.GameObject gameObject,
                FigureEdge figureEdge)
            {
                GameObject = gameObject;
                FigureEdge = figureEdge;
                TrailRenderer = RenderHelper.GetChild(GameObject, "Trail").GetComponent<UnityEngine.Renderer>();
                MainRenderer = RenderHelper.GetChild(GameObject, "Main").GetComponent<UnityEngine.Renderer>();
            }

            public void OnUpdate(float progress)
            {
                // The midpoint between the inside and outside cells is the centre of the shared
                // side. The size is half a cell along the direction one step further round, which
                // runs along that side.
                UnityEngine.Vector3 currentPosition = (GridHelper.ToVector3Local(FigureEdge.EmptyCellCoord, GridHelper.LayerFigureFx) + GridHelper.ToVector3Local(FigureEdge.ColorCellCoord, GridHelper.LayerFigureFx)) / 2;
                UnityEngine.Vector3 currentSize = GridHelper.ToVector3Local(FigureEdge.Direction.Plus(1).ToDelta<LevelGrid>()) / 2;

                // Reads FigureEdge.Next, which GetFigureCircuitList sets on every edge it returns.
                UnityEngine.Vector3 nextPosition = (GridHelper.ToVector3Local(FigureEdge.Next.EmptyCellCoord, GridHelper.LayerFigureFx) + GridHelper.ToVector3Local(FigureEdge.Next.ColorCellCoord, GridHelper.LayerFigureFx)) / 2;
                UnityEngine.Vector3 nextSize = GridHelper.ToVector3Local(FigureEdge.Next.Direction.Plus(1).ToDelta<LevelGrid>()) / 2;

                UnityEngine.Vector3 departPosition = currentPosition + currentSize * progress;
                UnityEngine.Vector3 arrivePosition = nextPosition - nextSize * (1.0f - progress);
                // At progress 0 the depart point is the current side's midpoint, and at progress 1
                // the arrive point is the next side's midpoint. Helper.Trivial(progress) sets the
                // blend between the two.
                GameObject.transform.localPosition = RenderHelper.Interpolate(Helper.Trivial(progress), departPosition, arrivePosition);
            }

            public void SwitchToNext()
            {
                // Called when a hop finishes, so the next hop starts from the side this one
                // reached.
                FigureEdge = FigureEdge.Next;
            }

            public void SetAlpha(float alpha)
            {
                TrailRenderer.material.SetColor("_TintColor", RenderHelper.Color(255, 130, 0, (int)(255 * alpha)));
                // The main part gets half the trail's alpha. At alpha 1 the trail gets 255 and the
                // main part int(127.5), which is 127.
                MainRenderer.material.SetColor("_TintColor", RenderHelper.Color(255, 130, 0, (int)(255 * alpha / 2)));
            }
        }

        private readonly FigureProgress FigureProgress;
        private readonly List<Obj> ObjList = new List<Obj>();
        /// <summary>
        /// Length of one hop from a side to its Next side.
        /// </summary>
        private readonly SimpleAnimator MoveAnimator = new SimpleAnimator(0.3f);

        public FigureFxObject(FigureProgress figureProgress, UnityEngine.GameObject gridGameObject)
        {
            FigureProgress = figureProgress;
            foreach (FigureCircuit figureCircuit in FigureProgress.FigureCircuitList)
            {
                foreach (FigureEdge figureEdge in figureCircuit.FigureEdgeList)
                {
                    UnityEngine.GameObject gameObject = RenderHelper.CreateGameObject("Gameplay/FigureParticlePref");
                    gameObject.transform.SetParent(gridGameObject.transform);                   
                    // Starts each particle at the midpoint of its side, matching where
                    // Obj.OnUpdate places it at progress 0.
                    gameObject.transform.localPosition = (GridHelper.ToVector3Local(figureEdge.EmptyCellCoord, GridHelper.LayerFigureFx) + GridHelper.ToVector3Local(figureEdge.ColorCellCoord, GridHelper.LayerFigureFx)) / 2;
                    gameObject.transform.localScale = RenderHelper.FloatToScale(0.2f);
                    ObjList.Add(new Obj(gameObject, figureEdge));
                }
            }

            MoveAnimator.Start();
        }

        public void OnUpdate(float elapse, float alpha)
        {
            MoveAnimator.OnUpdate(elapse);
            foreach (Obj obj in ObjList)
            {
                obj.OnUpdate(MoveAnimator.Progress);
                obj.SetAlpha(alpha);
            }

            // The positions for progress 1 are drawn before the switch, so each particle reaches
            // the next side before it moves on.
            if (MoveAnimator.Finished)
            {
                foreach (Obj obj in ObjList)
                {
                    obj.SwitchToNext();
                }

                MoveAnimator.Start();
            }
        }

        public void Destroy()
        {
            foreach (Obj obj in ObjList)
            {
                RenderHelper.DestroyGameObject(obj.GameObject);
            }
        }
    }

    /// <summary>
    /// Builds figures for one color. GenerateFigure groups 4- or more-connected cells of that color
    /// as TraverseNear defines them, and GetFigureCircuitList turns each group's outline into
    /// linked circular edge lists.
    /// </summary>
    public static class FigureHelper
    {
        /// <summary>
        /// TempFigure has no equality override, so the HashSet below tracks figures by reference.
        /// </summary>
        class TempFigure
        {
            public readonly HashSet<Index2<LevelGrid>> CellCoordList = new HashSet<Index2<LevelGrid>>();
        }

        /// <summary>
        /// Scans every cell once and merges groups as it goes. A cell touching no group starts one,
        /// a cell touching one group joins it, and a cell touching several groups merges them all.
        /// Every finished group is appended to result as a FigureProgress with its circuits.
        /// </summary>
        public static void GenerateFigure(this List<FigureProgress> result, ILevelDataFilter levelDataFilter, Index1<LevelColorSlot> colorIndex)
        {
            List<TempFigure> tempFigureList = new List<TempFigure>();
            foreach (Index2<LevelGrid> cellCoord in levelDataFilter.TraverseIndex())
            {
                Index1<LevelColorSlot> colorLogic = levelDataFilter.GetColorLogic(cellCoord);
                if (colorIndex == colorLogic)
                {
                    // Neighbors come from TraverseNear and are kept only when InRange, so cells
                    // outside the grid are never looked up.
                    List<Index2<LevelGrid>> nearCellCoordList = cellCoord.TraverseNear().Where(levelDataFilter.InRange).ToList();
                    HashSet<TempFigure> nearTempFigureList = new HashSet<TempFigure>();
                    foreach (TempFigure tempFigure in tempFigureList)
                    {
                        if (nearCellCoordList.Any(coord => tempFigure.CellCoordList.Contains(coord)))
                        {
                            nearTempFigureList.Add(tempFigure);
                        }
                    }

                    if (nearTempFigureList.Count == 0)
                    {
                        TempFigure tempFigure = new TempFigure();
                        tempFigure.CellCoordList.Add(cellCoord);
                        tempFigureList.Add(tempFigure);
                    }
                    else if (nearTempFigureList.Count == 1)
                    {
                        nearTempFigureList.First().CellCoordList.Add(cellCoord);
                    }
                    else if (nearTempFigureList.Count > 1)
                    {
                        // Two arms of a U shape scanned separately meet here at the joining cell.
                        // The first touching group takes every cell of the others, which are
                        // removed from the working list before the new cell is added.
                        LispList<TempFigure> tempFigureLispList = new LispList<TempFigure>(nearTempFigureList);
                        TempFigure toTempFigure = tempFigureLispList.GetHead(0);
                        foreach (TempFigure tempFigure in tempFigureLispList.GetTail(0))
                        {
                            foreach (Index2<LevelGrid> fromCellCoord in tempFigure.CellCoordList)
                            {
                                toTempFigure.CellCoordList.Add(fromCellCoord);
                            }
                            tempFigureList.Remove(tempFigure);
                        }
                        toTempFigure.CellCoordList.Add(cellCoord);
                    }
                }
            }
            foreach (TempFigure tempFigure in tempFigureList)
            {
                HashSet<Index2<LevelGrid>> cellCoordList = tempFigure.CellCoordList;
                result.Add(new FigureProgress(colorIndex, cellCoordList, GetFigureCircuitList(cellCoordList)));
            }
        }

        /// <summary>
        /// Gathers every cell side that borders a cell outside the set, links each side to the next
        /// side along the outline, and then splits the linked sides into closed loops.
        /// </summary>
        public static List<FigureCircuit> GetFigureCircuitList(HashSet<Index2<LevelGrid>> cellCoordList)
        {
            List<FigureEdge> figureEdgeList = new List<FigureEdge>();
            foreach (Index2<LevelGrid> cellCoord in cellCoordList)
            {
                foreach (Index1<DirectionSet> direction in SetInfoHelper.DirectionSet)
                {
                    Index2<LevelGrid> otherCellCoord = cellCoord.Plus(direction.ToDelta<LevelGrid>());
                    if (!cellCoordList.Contains(otherCellCoord))
                    {
                        // A single isolated cell gives one edge per direction in DirectionSet,
                        // since none of its neighbors are in the set.
                        figureEdgeList.Add(new FigureEdge(cellCoord, otherCellCoord, direction));
                    }
                }
            }
            foreach (FigureEdge fromFigureEdge in figureEdgeList)
            {
                IndexDelta2<LevelGrid> direction = fromFigureEdge.Direction.ToDelta<LevelGrid>();
                IndexDelta2<LevelGrid> clockwise = fromFigureEdge.Direction.Plus(1).ToDelta<LevelGrid>();
                // front is the diagonal cell beyond the side, one step out and one step round;
                // corner is the cell beside this one in the round direction.
                Index2<LevelGrid> front = fromFigureEdge.ColorCellCoord.Plus(direction).Plus(clockwise);
                Index2<LevelGrid> corner = fromFigureEdge.ColorCellCoord.Plus(clockwise);
                Index2<LevelGrid> nextCellCoord;
                Index1<DirectionSet> nextDirection;
                if (cellCoordList.Contains(front))
                {
                    nextCellCoord = front;
                    // front inside the figure means the outline turns inward at a concave corner.
                    // The next side belongs to front and faces one direction back.
                    nextDirection = SetInfoHelper.DirectionSet.PlusCyclic(fromFigureEdge.Direction, -1);
                }
                else if (cellCoordList.Contains(corner))
                {
                    nextCellCoord = corner;
                    // corner inside but front outside means the outline runs straight on along the
                    // neighbor cell with the same facing.
                    nextDirection = fromFigureEdge.Direction;
                }
                else
                {
                    nextCellCoord = fromFigureEdge.ColorCellCoord;
                    // Neither inside means a convex corner, so the outline wraps round this same
                    // cell to its next direction.
                    nextDirection = SetInfoHelper.DirectionSet.PlusCyclic(fromFigureEdge.Direction, +1);
                }

                // The lookup expects the matching side to exist among the collected edges; First
                // throws if it does not.
                FigureEdge toFigureEdge = figureEdgeList.First(f => f.ColorCellCoord == nextCellCoord && f.Direction == nextDirection);
                fromFigureEdge.Next = toFigureEdge;
            }

            // Trace all figureCircuit
            List<FigureCircuit> result = new List<FigureCircuit>();
            // Each pass takes an unvisited edge and follows Next until it returns to that edge,
            // removing everything it visits. Separate loops of one figure, such as the rim around
            // an enclosed gap, therefore become separate circuits.
            while (figureEdgeList.Any())
            {
                FigureCircuit figureCircuit = new FigureCircuit();
                FigureEdge currentFigureEdge = figureEdgeList.First();
                figureCircuit.FigureEdgeList.Add(currentFigureEdge);
                figureEdgeList.Remove(currentFigureEdge);
                for (FigureEdge figureEdge = currentFigureEdge.Next; figureEdge != currentFigureEdge; figureEdge = figureEdge.Next)
                {
                    figureCircuit.FigureEdgeList.Add(figureEdge);
                    figureEdgeList.Remove(figureEdge);
                }
                result.Add(figureCircuit);
            }

            return result;
        }
    }


}
