/*
 * Solves a level automatically by repeated line deduction and reports whether the level was
 * finished. For each color slot and each unfinished row or column, CalcLine runs the backtracking
 * CalcMinPosition over LispList views twice. The first run places every clue group as far toward
 * the start of the line as the known cells allow, and the second places it as far toward the end.
 * From those two placements CalcLine emits SetColor moves for cells that every placement covers
 * and SetDot moves for cells that no placement can reach. MakeIteration applies one round of these
 * moves to the shared LevelProgress, and AutoComplete repeats rounds until a round yields no move
 * and then audits every line.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DataBaseLib;
using Utils;

namespace GameLogic
{
    public class BotController
    {
        /// <summary>
        /// Shared with every LineCellInfo this class creates; MakeIteration changes its cells, and
        /// CalcMinPosition writes the groups' MinPosition and MaxPosition into it.
        /// </summary>
        private readonly LevelProgress LevelProgress;

        public BotController(LevelProgress levelProgress)
        {
            LevelProgress = levelProgress;
        }

        /// <summary>
        /// Builds a fresh LevelProgress with each of the five bonus types at Level1 and a
        /// FakeMosaicProfileManager. It returns that LevelProgress through the out parameter, so
        /// the caller can inspect the state the bot left behind, and returns the audit result from
        /// AutoComplete.
        /// </summary>
        public static LevelCheck CheckLevel(LevelData levelData, LevelNumber levelNumber, GameplayMode gameplayMode,
            out LevelProgress levelProgress, DataBase dataBase)
        {
            var bonusLevels = new Dictionary<BonusType, BonusLevelType>();
            bonusLevels.Add(BonusType.Hint1, BonusLevelType.Level1);
            bonusLevels.Add(BonusType.LifeSaver1, BonusLevelType.Level1);
            bonusLevels.Add(BonusType.ManualCheck1, BonusLevelType.Level1);
            bonusLevels.Add(BonusType.DotVisibility1, BonusLevelType.Level1);
            bonusLevels.Add(BonusType.Soloution1, BonusLevelType.Level1);

            levelProgress = new LevelProgress(levelData, levelNumber, bonusLevels, true, gameplayMode,
                new FakeMosaicProfileManager(), dataBase);
            var botController = new BotController(levelProgress);
            var levelCheck = botController.AutoComplete();
            return levelCheck;
        }

        /// <summary>
        /// iterCount also counts the last, empty round, so a level that needs two productive rounds
        /// reports 3. After the loop, every row and column of every color is audited into the log
        /// text.
        /// </summary>
        public LevelCheck AutoComplete()
        {
            int iterCount = 0;
            bool bHasChanges = false;
            do
            {
                iterCount++;
                bHasChanges = MakeIteration();
            } while (bHasChanges);

            var log = string.Empty;

            bool groupCheckResult = true;
            int unknownCellCount = 0;
            foreach (var colorProgressPair in LevelProgress.ColorProgressList.TraverseWithIndex())
            {
                var color = colorProgressPair.Index;
                foreach (var lineProgress in colorProgressPair.Object.RowProgressList)
                {
                    // A line with more than six groups clears groupCheckResult; that flag is
                    // independent of whether the level was completed.
                    if (lineProgress.GroupProgressList.Count > 6)
                    {
                        groupCheckResult = false;
                        log += string.Format("ERROR: Row = {0}, SetColor = {1}, Group count = {2} \n",
                            lineProgress.Index.Value + 1, color.Value + 1, lineProgress.GroupProgressList.Count);
                    }

                    // An unfinished line only adds log text and leaves groupCheckResult unchanged.
                    if (!lineProgress.Completed)
                        log +=
                            string.Format("ERROR: Row not completed. Row = {0}, SetColor = {1}\n",
                                lineProgress.Index.Value + 1, color.Value + 1);
                }

                foreach (var lineProgress in colorProgressPair.Object.ColumnProgressList)
                {
                    if (lineProgress.GroupProgressList.Count > 6)
                    {
                        groupCheckResult = false;
                        log += string.Format("ERROR: Column = {0}, SetColor = {1}, Group count = {2} \n",
                            lineProgress.Index.Value + 1, color.Value + 1, lineProgress.GroupProgressList.Count);
                    }

                    if (!lineProgress.Completed)
                        log += string.Format("ERROR: Column not completed. Column = {0}, SetColor = {1}\n",
                            lineProgress.Index.Value + 1, color.Value + 1);
                }

                // The count is summed over colors, so a cell that is still undecided for two
                // colors counts twice.
                foreach (var index2 in LevelProgress.LevelData.LevelGrid)
                {
                    if (LevelProgress.IsUnknown(index2, color))
                        unknownCellCount++;
                }
            }

            // Throws when every cell is decided for every color but LevelProgress still reports
            // that the level is not completed.
            if (unknownCellCount == 0 && !LevelProgress.Completed)
                throw new Exception("Level completed but line not completed");

            // This line is appended on every run, including when the count is 0.
            log += string.Format("ERROR: Unknown cell count. Count = {0}\n", unknownCellCount);

            return new LevelCheck(iterCount, LevelProgress.Completed, log, groupCheckResult);
        }

        /// <summary>
        /// All moves are computed against the state at the start of the round and are applied only
        /// later by MakeIteration. Because of that, a row and a column of the same color can both
        /// produce a move for the cell where they cross.
        /// </summary>
        public List<BotMove> CalcIteration()
        {
            var result = new List<BotMove>();

            foreach (var colorProgress in LevelProgress.ColorProgressList)
            {
                foreach (var lineProgress in colorProgress.RowProgressList)
                {
                    if (!lineProgress.Completed)
                    {
                        var botMoves = CalcRow(colorProgress.ColorIndex, lineProgress.Index);
                        result.AddRange(botMoves);
                    }
                }

                foreach (var lineProgress in colorProgress.ColumnProgressList)
                {
                    if (!lineProgress.Completed)
                    {
                        var botMoves = CalcColumn(colorProgress.ColorIndex, lineProgress.Index);
                        result.AddRange(botMoves);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Does the same work as the list-returning overload, but appends into the caller's list
        /// one color at a time.
        /// </summary>
        public void CalcIteration(List<BotMove> list)
        {
            foreach (var colorProgress in LevelProgress.ColorProgressList)
            {
                CalcIterationColor(list, colorProgress);
            }
        }

        public void CalcIterationColor(List<BotMove> list, ColorProgress colorProgress)
        {
            foreach (var lineProgress in colorProgress.RowProgressList)
            {
                if (!lineProgress.Completed)
                {
                    var botMoves = CalcRow(colorProgress.ColorIndex, lineProgress.Index);
                    list.AddRange(botMoves);
                }
            }

            foreach (var lineProgress in colorProgress.ColumnProgressList)
            {
                if (!lineProgress.Completed)
                {
                    var botMoves = CalcColumn(colorProgress.ColorIndex, lineProgress.Index);
                    list.AddRange(botMoves);
                }
            }
        }

        /// <summary>
        /// Each move is resubmitted until MakeMove reports success in First. The method returns
        /// true whenever the round produced at least one move, so AutoComplete stops only after a
        /// round that yields no moves.
        /// </summary>
        public bool MakeIteration()
        {
            bool bHasChanges = false;
            var list = CalcIteration();
            foreach (var botMove in list)
            {
                bool bResultMove = false;
                do
                {
                    var moveResult = LevelProgress.MakeMove(botMove);
                    bResultMove = moveResult.First;
                } while (!bResultMove);

                bHasChanges = true;
            }

            return bHasChanges;
        }

        /// <summary>
        /// RowCellInfo maps line positions to the columns of this row.
        /// </summary>
        public List<BotMove> CalcRow(Index1<LevelColorSlot> colorIndex, Index1<LevelRow> row)
        {
            return CalcLine(colorIndex, LevelProgress.ColorProgressList.Get(colorIndex).RowProgressList.Get(row),
                new RowCellInfo(row, colorIndex, LevelProgress));
        }

        /// <summary>
        /// ColumnCellInfo maps line positions to the rows of this column.
        /// </summary>
        public List<BotMove> CalcColumn(Index1<LevelColorSlot> colorIndex, Index1<LevelColumn> column)
        {
            return CalcLine(colorIndex, LevelProgress.ColorProgressList.Get(colorIndex).ColumnProgressList.Get(column),
                new ColumnCellInfo(column, colorIndex, LevelProgress));
        }

        /// <summary>
        /// Classic line deduction for one color. Each group's leftmost start goes into MinPosition
        /// and its rightmost start into MaxPosition; the overlap of the two placements must be
        /// colored, and cells that neither placement reaches must be dots. The boolean results of
        /// CalcMinPosition are not used.
        /// </summary>
        public List<BotMove> CalcLine<T1>(Index1<LevelColorSlot> colorIndex, LineProgress<T1> lineProgress,
            LineCellInfo lineCellInfo)
        {
            var result = new List<BotMove>();
            // Forward pass: positions 0..Length-1 and groups in clue order, so the controller
            // writes MinPosition.
            CalcMinPosition(
                colorIndex,
                lineCellInfo,
                new LispList<int>(Enumerable.Range(0, lineProgress.Length)),
                new LispList<GroupProgress>(lineProgress.GroupProgressList),
                new GroupPositionController(true));
            // Backward pass: positions and groups are both reversed, and the controller turns each
            // found end cell back into a start index in MaxPosition.
            CalcMinPosition(
                colorIndex,
                lineCellInfo,
                new LispList<int>(Enumerable.Range(0, lineProgress.Length).Reverse()),
                new LispList<GroupProgress>(lineProgress.GroupProgressList.AsEnumerable().Reverse()),
                new GroupPositionController(false));

            // Cells from the rightmost start to the leftmost end are covered either way. For
            // example, with Count 7 on a line of 10, Min 0 and Max 3 give cells 3..6.
            foreach (var groupProgress in lineProgress.GroupProgressList)
            {
                GenerateBotMove(lineCellInfo, result, groupProgress.MaxPosition,
                    groupProgress.MinPosition + groupProgress.Count - 1, colorIndex, ClickMode.SetColor);
            }

            if (lineProgress.GroupProgressList.Count >= 2)
            {
                foreach (var groupProgressPair in lineProgress.GroupProgressList.TraversePair())
                {
                    var groupProgress1 = groupProgressPair.First;
                    var groupProgress2 = groupProgressPair.Second;
                    // The gap runs from just past group1's rightmost end to just before group2's
                    // leftmost start. No placement of either group can reach these cells.
                    GenerateBotMove(lineCellInfo, result, groupProgress1.MaxPosition + groupProgress1.Count,
                        groupProgress2.MinPosition - 1, colorIndex, ClickMode.SetDot);
                }
            }

            if (lineProgress.GroupProgressList.Any())
            {
                var groupFirst = lineProgress.GroupProgressList.First();
                // Cells before the first group's leftmost start and after the last group's
                // rightmost end belong to no group.
                GenerateBotMove(lineCellInfo, result, 0, groupFirst.MinPosition - 1, colorIndex, ClickMode.SetDot);
                var groupLast = lineProgress.GroupProgressList.Last();
                GenerateBotMove(lineCellInfo, result, groupLast.MaxPosition + groupLast.Count,
                    lineProgress.Length - 1, colorIndex, ClickMode.SetDot);
            }

            return result;
        }

        /// <summary>
        /// Covers the inclusive range position1..position2 and does nothing when the range is
        /// empty. Only cells that are still unknown get a move, so cells that are already decided
        /// are not re-issued.
        /// </summary>
        void GenerateBotMove(LineCellInfo lineCellInfo, List<BotMove> botMoveList, int position1, int position2,
            Index1<LevelColorSlot> colorIndex, ClickMode clickMode)
        {
            var count = position2 - position1 + 1;
            if (count > 0)
            {
                foreach (var position in Enumerable.Range(position1, count))
                {
                    if (lineCellInfo.CellUnknown(position))
                        botMoveList.Add(new BotMove(lineCellInfo.GetCellCoord(position), colorIndex, clickMode));
                }
            }
        }

        /// <summary>
        /// Depth-first search for the first placement of the remaining groups in traversal order. A
        /// group may sit only on cells that are unknown or this color, and it must be followed by a
        /// cell that is not this color. The search may not skip a known cell of this color. Each
        /// attempt writes the group's position through the controller, and a later attempt
        /// overwrites it.
        /// </summary>
        bool CalcMinPosition(
            Index1<LevelColorSlot> colorIndex,
            LineCellInfo lineCellInfo,
            LispList<int> positionList,
            LispList<GroupProgress> groupProgressList,
            GroupPositionController groupPositionController)
        {
            // With no groups left, any known cell of this color in the rest of the line would be
            // left uncovered, so this branch fails.
            if (groupProgressList.IsNil())
            {
                foreach (var positionSublist in positionList.TraverseSublist())
                {
                    var position = positionSublist.GetHead();
                    if (!lineCellInfo.CellUnknown(position) &&
                        lineCellInfo.CellColor(position).IsEqual(colorIndex))
                        return false;
                }

                return true;
            }

            var groupProgress = groupProgressList.GetHead();
            var length = groupProgress.Count;
            // A completed group is pinned at its TruePosition, and the search resumes after it.
            if (groupProgress.Completed)
            {
                groupPositionController.SetTruePosition(groupProgress);
                // FindSublist locates the group's first cell in traversal direction, and skipping
                // length+1 passes the group and its one-cell separator. For example, going
                // left-to-right with TruePosition 4 and Count 3, the search resumes at 8.
                var calcMinPosition = CalcMinPosition(
                    colorIndex,
                    lineCellInfo,
                    positionList.FindSublist(groupPositionController.GetTruePosition(groupProgress))
                        .GetSublist(length + 1),
                    groupProgressList.GetTail(),
                    groupPositionController);
                return calcMinPosition;
            }

            foreach (var positionSublist in positionList.TraverseSublist())
            {
                // CellUnknown must be tested first because CellColor throws for an unknown cell.
                var groupFits = Helper.Traverse(length)
                    .All(i => lineCellInfo.CellUnknown(positionSublist.GetHead(i)) ||
                              lineCellInfo.CellColor(positionSublist.GetHead(i)).IsEqual(colorIndex));
                // The cell right after the group must not extend it. Running to the end of the
                // line also counts as free.
                var groupEndFree = positionSublist.GetLength() <=
                                 length ||
                                 lineCellInfo.CellUnknown(positionSublist.GetHead(length)) ||
                                 lineCellInfo.CellColor(positionSublist.GetHead(length)).NotEqual(colorIndex);
                if (groupFits && groupEndFree)
                {
                    groupPositionController.SetPosition(groupProgress, positionSublist.GetHead());
                    // The next group starts at least one cell after the end of this one.
                    var restPlaced = CalcMinPosition(colorIndex, lineCellInfo, positionSublist.GetSublist(length + 1),
                        groupProgressList.GetTail(), groupPositionController);
                    if (restPlaced)
                        return true;
                }

                // Sliding past a known cell of this color would leave that cell uncovered, so no
                // later start can work.
                var firstCell = positionSublist.GetHead();
                if (!lineCellInfo.CellUnknown(firstCell) &&
                    lineCellInfo.CellColor(firstCell).IsEqual(colorIndex))
                    return false;
            }

            return false;
        }

        
    }

    /// <summary>
    /// One click: the target cell, the color slot, and whether it sets the color or a dot.
    /// </summary>
    public struct BotMove
    {
        public Index2<LevelGrid> CellCoord;
        public Index1<LevelColorSlot> SelectedColorIndex;
        public ClickMode ClickMode;

        public BotMove(Index2<LevelGrid> cellCoord, Index1<LevelColorSlot> selectedColorIndex, ClickMode clickMode)
        {
            this.CellCoord = cellCoord;
            this.SelectedColorIndex = selectedColorIndex;
            ClickMode = clickMode;
        }
    }

    /// <summary>
    /// Result of AutoComplete: the number of rounds, whether LevelProgress was completed, the
    /// accumulated error text, and whether every line stayed within six groups.
    /// </summary>
    public class LevelCheck
    {
        public int IterationCount;
        public bool Completeness;
        public string Log;
        public bool GroupCheckResult;

        public LevelCheck(int iterationCount, bool completeness, string log, bool groupCheckResult)
        {
            this.IterationCount = iterationCount;
            this.Completeness = completeness;
            this.Log = log;
            this.GroupCheckResult = groupCheckResult;
        }

        
    }

    /// <summary>
    /// Lets one CalcMinPosition routine serve both passes. When leftAligned is true it writes
    /// MinPosition; otherwise it writes MaxPosition. Positions passed in are always the group's
    /// first cell in traversal direction.
    /// </summary>
    public class GroupPositionController
    {
        readonly bool LeftAligned;

        public GroupPositionController(bool leftAligned)
        {
            LeftAligned = leftAligned;
        }


        public void SetTruePosition(GroupProgress groupProgress)
        {
            if (LeftAligned)
                groupProgress.MinPosition = groupProgress.TruePosition;
            else
                groupProgress.MaxPosition = groupProgress.TruePosition;
        }

        public void SetPosition(GroupProgress groupProgress, int position)
        {
            // Going right-to-left the head is the group's last cell, so with Count 3 and head 9
            // the stored start is 7.
            if (LeftAligned)
                groupProgress.MinPosition = position;
            else
                groupProgress.MaxPosition = position - groupProgress.Count + 1;
        }

        /// <summary>
        /// Returns the cell that FindSublist should seek: the start when going forward, or the end
        /// (TruePosition+Count-1) when going backward.
        /// </summary>
        public int GetTruePosition(GroupProgress groupProgress)
        {
            if (LeftAligned)
                return groupProgress.TruePosition;
            else
                return groupProgress.TruePosition + groupProgress.Count - 1;
        }
    }

    /// <summary>
    /// Views one row or column for one color slot as positions 0..length-1. Opened cells are shared
    /// by all colors, while dots are kept separately per color.
    /// </summary>
    public abstract class LineCellInfo
    {
        protected readonly LevelProgress LevelProgress;
        public readonly Index1<LevelColorSlot> ColorIndex;

        protected LineCellInfo(Index1<LevelColorSlot> colorIndex, LevelProgress levelProgress)
        {
            ColorIndex = colorIndex;
            LevelProgress = levelProgress;
        }

        public abstract Index2<LevelGrid> GetCellCoord(int position);

        public abstract int GetLength();

        /// <summary>
        /// A cell is unknown for this color only while it is neither opened nor dotted in this
        /// color's layer.
        /// </summary>
        public bool CellUnknown(int position)
        {
            var cellCoord = GetCellCoord(position);
            var cellOpened = LevelProgress.CellOpened;
            return !cellOpened[cellCoord] && !LevelProgress.ColorProgressList[ColorIndex].CellDot[cellCoord];
        }

        /// <summary>
        /// An opened cell yields its real color, and a dotted one yields the empty color. An
        /// unknown cell throws, so callers check CellUnknown first.
        /// </summary>
        public Index1<LevelColorSlot> CellColor(int position)
        {
            var cellCoord = GetCellCoord(position);
            var cellOpened = LevelProgress.CellOpened;
            if (cellOpened[cellCoord])
                return LevelProgress.LevelData.CellColor[cellCoord];
            if (LevelProgress.ColorProgressList[ColorIndex].CellDot[cellCoord])
                return LevelColorSlot.EmptyColor();
            throw new Exception();
        }

        public bool CellDotOrOpened(int position)
        {
            return CellDot(position) || CellOpened(position);
        }

        public bool CellDot(int position)
        {
            var cellCoord = GetCellCoord(position);
            return LevelProgress.ColorProgressList[ColorIndex].CellDot[cellCoord];
        }

        public bool CellOpened(int position)
        {
            var cellCoord = GetCellCoord(position);
            return LevelProgress.CellOpened[cellCoord];
        }

        public LevelChangeset GetSetDotChangeset(int position)
        {
            var cellCoord = GetCellCoord(position);
            return LevelChangeset.SetDot(cellCoord, ColorIndex);
        }
    }

    public class RowCellInfo : LineCellInfo
    {
        private readonly Index1<LevelRow> Row;

        public RowCellInfo(Index1<LevelRow> row, Index1<LevelColorSlot> colorIndex, LevelProgress levelProgress) :
            base(colorIndex, levelProgress)
        {
            Row = row;
        }

        /// <summary>
        /// The position is the column index within the fixed row.
        /// </summary>
        public override Index2<LevelGrid> GetCellCoord(int position)
        {
            return new Index2<LevelGrid>(Row.Value, position);
        }

        public override int GetLength()
        {
            return LevelProgress.LevelData.LevelGrid.ColumnCount;
        }
    }

    public class ColumnCellInfo : LineCellInfo
    {
        private readonly Index1<LevelColumn> Column;

        public ColumnCellInfo(Index1<LevelColumn> column, Index1<LevelColorSlot> colorIndex,
            LevelProgress levelProgress) : base(colorIndex, levelProgress)
        {
            Column = column;
        }

        /// <summary>
        /// The position is the row index within the fixed column.
        /// </summary>
        public override Index2<LevelGrid> GetCellCoord(int position)
        {
            return new Index2<LevelGrid>(position, Column.Value);
        }

        public override int GetLength()
        {
            return LevelProgress.LevelData.LevelGrid.RowCount;
        }
    }

    /// <summary>
    /// Read-only suffix view of a shared List: every sublist, tail or traversal step reuses the
    /// same List with a larger start Index, so no elements are copied.
    /// </summary>
    public struct LispList<T> : IEnumerable<T>
    {
        private readonly List<T> List;
        private readonly int Index;

        /// <summary>
        /// ToList materializes the sequence once, and all later views share that list.
        /// </summary>
        public LispList(IEnumerable<T> list) : this(list.ToList(), 0)
        {
        }

        public LispList(List<T> list, int index)
        {
            List = list;
            Index = index;
        }

        public LispList<T> GetSublist(int offset = 0)
        {
            return new LispList<T>(List, Index + offset);
        }

        /// <summary>
        /// Searches from the current start to the end for the first element equal to t, and throws
        /// if there is none.
        /// </summary>
        public LispList<T> FindSublist(T t)
        {
            foreach (var position in Enumerable.Range(Index, List.Count - Index))
            {
                if (List[position].Equals(t))
                    return new LispList<T>(List, position);
            }

            throw new Exception();
        }

        /// <summary>
        /// GetTail(k) starts one element later than GetSublist(k).
        /// </summary>
        public LispList<T> GetTail(int offset = 0)
        {
            return new LispList<T>(List, Index + offset + 1);
        }

        public T GetHead(int offset = 0)
        {
            return List[Index + offset];
        }

        /// <summary>
        /// A start past the end also counts as empty, which happens when GetSublist skips beyond
        /// the last element.
        /// </summary>
        public bool IsNil()
        {
            return Index >= List.Count;
        }

        /// <summary>
        /// Yields every suffix, starting at Index and advancing one element each time.
        /// </summary>
        public IEnumerable<LispList<T>> TraverseSublist()
        {
            if (List.Count - Index > 0)
            {
                foreach (var index in Enumerable.Range(Index, List.Count - Index))
                {
                    yield return new LispList<T>(List, index);
                }
            }
        }

        public int GetLength()
        {
            return List.Count - Index;
        }

        public IEnumerator<T> GetEnumerator()
        {
            foreach (var position in Enumerable.Range(Index, List.Count - Index))
            {
                yield return List[position];
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// Fixed-size array addressed by typed Index1 keys; SetInfo maps each key to a slot, and
    /// enumeration follows SetInfo's order.
    /// </summary>
    public struct Array1<TSetInfo, TValue> : IArray<Index1<TSetInfo>, TValue>, IEnumerable<TValue> where TSetInfo : SetInfo1<TSetInfo>
    {
        public readonly TSetInfo SetInfo;
        private readonly TValue[] Array;

        public Array1(TSetInfo setInfo)
        {
            SetInfo = setInfo;
            Array = new TValue[SetInfo.Count];
        }


        /// <summary>
        /// Uses the given array as storage, so writes through Set are visible to the caller's
        /// array.
        /// </summary>
        public Array1(TSetInfo setInfo, TValue[] array)
        {
            SetInfo = setInfo;
            Array = array;
        }

        public TValue this[Index1<TSetInfo> key]
        {
            get { return Get(key); }
            set { Set(key, value); }
        }


        [JetBrains.Annotations.Pure]
        public TValue Get(Index1<TSetInfo> index1)
        {
            return Array[SetInfo.GetInternalIndex(index1)];
        }

        public void Set(Index1<TSetInfo> index1, TValue value)
        {
            Array[SetInfo.GetInternalIndex(index1)] = value;
        }

        
        public IEnumerable<Index1<TSetInfo>> TraverseIndex()
        {
            return SetInfo;
        }

        public IEnumerator<TValue> GetEnumerator()
        {
            foreach (var index in SetInfo)
            {
                yield return Get(index);
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// Two-dimensional counterpart of Array1; each key component is mapped separately through Info1
    /// and Info2.
    /// </summary>
    public struct Array2<TSetInfo, TValue> : IArray<Index2<TSetInfo>, TValue>, IEnumerable<TValue> where TSetInfo : SetInfo2<TSetInfo>
    {
        public readonly TSetInfo SetInfo;
        private readonly TValue[,] Array;

        public Array2(TSetInfo setInfo)
        {
            SetInfo = setInfo;
            Array = new TValue[SetInfo.Count1, SetInfo.Count2];
        }


        public TValue this[Index2<TSetInfo> key]
        {
            get { return Get(key); }
            set { Set(key, value); }
        }


        [JetBrains.Annotations.Pure]
        public TValue Get(Index2<TSetInfo> index1)
        {
            // Value1 selects the first dimension and Value2 the second.
            return Array[SetInfo.Info1.GetInternalIndex(index1.Value1), SetInfo.Info2.GetInternalIndex(index1.Value2)];
        }

        public void Set(Index2<TSetInfo> index1, TValue value)
        {
            Array[SetInfo.Info1.GetInternalIndex(index1.Value1), SetInfo.Info2.GetInternalIndex(index1.Value2)] = value;
        }

        [JetBrains.Annotations.Pure]
        public IEnumerable<Index2<TSetInfo>> TraverseIndex()
        {
            return SetInfo;
        }

        public bool InRange(Index2<TSetInfo> index)
        {
            return SetInfo.InRange(index);
        }

        public IEnumerator<TValue> GetEnumerator()
        {
            foreach (var index in TraverseIndex())
            {
                yield return Get(index);
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
