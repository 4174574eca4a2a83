/*
 * Holds the state of a puzzle whose picture is scrambled by reordering whole rows and whole
 * columns. RowArray and ColumnArray map each right row and column, where tiles belong, to the real
 * row or column they are drawn in. The constructor sizes both maps from the start settings, and
 * Generate fills them with the identity and shuffles them. GetRowList and GetColumnList find the
 * unbroken group a drag acts on. CanShiftRow and CanShiftColunm test a move before ShiftRow and
 * ShiftColumn rewrite the maps and return an animation. DetachRow and DetachColumn animate a group
 * onto its current slots and then call CheckComplete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Utils;

namespace GameLogic
{
	public class Puzzle6Progress : PuzzleProgress<Puzzle6StartSettings>
	{
		/// <summary>
		/// The right and real coordinate sets are built from the same row and column counts, so
		/// both spaces have identical dimensions.
		/// </summary>
		public RightCoord SetInfoRight;
		public RealCoord SetInfoReal;
		/// <summary>
		/// Indexed by right row, holding the real row it occupies now; ColumnArray does the same
		/// for columns, and IsComplete needs every entry to equal its own index.
		/// </summary>
		public Array1<RightRow, Index1<RealRow>> RowArray;
		public Array1<RightColumn, Index1<RealColumn>> ColumnArray;
		public Maybe<Index2<RightCoord>> SelectedTileCoord;

		public Puzzle6Progress(Random random, Puzzle6StartSettings startSettings)
			: base(startSettings)
		{
			SetInfoRight = new RightCoord(StartSettings.Row, StartSettings.Column, 0, 0);
			SetInfoReal = new RealCoord(StartSettings.Row, StartSettings.Column, 0, 0);
			RowArray = new Array1<RightRow, Index1<RealRow>>(SetInfoRight.Projector1.SetInfo);
			ColumnArray = new Array1<RightColumn, Index1<RealColumn>>(SetInfoRight.Projector2.SetInfo);

			SelectedTileCoord.SetToNull();
			Generate(random);
		}

		/// <summary>
		/// Each map is first filled with the identity, then shuffled, so each stays a permutation
		/// with every real index used once.
		/// </summary>
		void Generate(Random random)
		{
			foreach (var rightRow in RowArray.TraverseIndex())
			{
				RowArray.Set(rightRow, rightRow.ToOtherIndex<RealRow>());
			}
			foreach (var rightcolumn in ColumnArray.TraverseIndex())
			{
				ColumnArray.Set(rightcolumn, rightcolumn.ToOtherIndex<RealColumn>());
			}

			RowArray.Shuffle(random);
			ColumnArray.Shuffle(random);
		}

		public enum DragDirectionType
		{
			None,
			Horisontal,
			Vertical,
		}

		/// <summary>
		/// Horizontal yields every cell sharing realCoord's column (all rows, column fixed),
		/// Vertical every cell sharing its row; None or any other value throws.
		/// </summary>
		public IEnumerable<Index2<RealCoord>> GetList(Index2<RealCoord> realCoord, DragDirectionType direction)
		{
			if (direction == DragDirectionType.Horisontal)
			{
				foreach (var row in SetInfoReal.Projector1.SetInfo)
				{
					var realCoord2 = SetInfoReal.GetIndex(row, SetInfoReal.Projector2.GetProj(realCoord));
					yield return realCoord2;
				}
			}
			else if (direction == DragDirectionType.Vertical)
			{
				foreach (var column in SetInfoReal.Projector2.SetInfo)
				{
					var realCoord2 = SetInfoReal.GetIndex(SetInfoReal.Projector1.GetProj(realCoord), column);
					yield return realCoord2;
				}
			}
			else
			{
				throw new Exception();
			}
		}

		public IEnumerable<Index1<RightRow>> GetRowList(Index2<RightCoord> rightCoord)
		{
			return GetListGeneric<RightRow, RealRow>(rightCoord, SetInfoRight.Projector1, SetInfoReal.Projector1, RowArray);
		}

		public IEnumerable<Index1<RightColumn>> GetColumnList(Index2<RightCoord> rightCoord)
		{
			return GetListGeneric<RightColumn, RealColumn>(rightCoord, SetInfoRight.Projector2, SetInfoReal.Projector2, ColumnArray);
		}

		/// <summary>
		/// Returns the centre index first, then the left neighbours, then the right ones. For
		/// example, with ColumnArray [2,0,1,3] and centre right column 1 (real 0), the left step
		/// hits real -1 and stops. The right step finds right 2 at real 1 and adds it, then stops
		/// because right 3 sits at real 3, not 2. The result is [1,2].
		/// </summary>
		public IEnumerable<Index1<TRightIndex>> GetListGeneric<TRightIndex, TRealIndex>(Index2<RightCoord> rightCoord,
			IProjector<RightCoord, TRightIndex> projectorRight,
			IProjector<RealCoord, TRealIndex> projectorReal,
			Array1<TRightIndex, Index1<TRealIndex>> array)
				where TRightIndex : SetInfo1<TRightIndex>
				where TRealIndex : SetInfo1<TRealIndex>
		{
			var list = new List<Index1<TRightIndex>>();

			var centerRightColumn = projectorRight.GetProj(rightCoord);
			list.Add(centerRightColumn);
			var centerRealColumn = array[centerRightColumn];
			Attach(centerRightColumn, centerRealColumn, list, Helper.TraverseInteger(0).Select(i => -1 - i), projectorRight, projectorReal, array); //left
			Attach(centerRightColumn, centerRealColumn, list, Helper.TraverseInteger(0).Select(i => 1 + i), projectorRight, projectorReal, array); //right

			return list;
		}

		/// <summary>
		/// Moves outward from the centre one step at a time, in the direction given by shiftList. A
		/// neighbour is kept only if its real index moved by the same step as its right index. The
		/// walk ends at the first index out of range or the first mismatch, so only an unbroken run
		/// of correctly ordered neighbours is collected.
		/// </summary>
		void Attach<TRightIndex, TRealIndex>(Index1<TRightIndex> centerRightColumn,
			Index1<TRealIndex> centerRealColumn,
			List<Index1<TRightIndex>> list,
			IEnumerable<int> shiftList,
			IProjector<RightCoord, TRightIndex> projectorRight,
			IProjector<RealCoord, TRealIndex> projectorReal,
			Array1<TRightIndex, Index1<TRealIndex>> array)
			where TRightIndex : SetInfo1<TRightIndex>
			where TRealIndex : SetInfo1<TRealIndex>
		{
			foreach (var i in shiftList)
			{
				var realColumn = centerRealColumn.Plus(i);
				var rightColumn = centerRightColumn.Plus(i);
				if (!projectorReal.SetInfo.InRange(realColumn) || !projectorRight.SetInfo.InRange(rightColumn))
				{
					break;
				}
				if (array[rightColumn] == realColumn)
				{
					list.Add(rightColumn);
				}
				else
				{
					break;
				}
			}
		}

		public bool CanShiftColunm(List<Index1<RightColumn>> rightColumnList, int shift)
		{
			return CanShiftGeneric(rightColumnList, shift, ColumnArray, SetInfoReal.Projector2.SetInfo);
		}

		public bool CanShiftRow(List<Index1<RightRow>> rightRowList, int shift)
		{
			return CanShiftGeneric(rightRowList, shift, RowArray, SetInfoReal.Projector1.SetInfo);
		}

		/// <summary>
		/// True only if every member's real index plus shift stays inside the real range; an empty
		/// list gives true.
		/// </summary>
		static bool CanShiftGeneric<T, T2>(IEnumerable<Index1<T>> rightIndexList, int shift, Array1<T, Index1<T2>> array, SetInfo1<T2> setInfo)
			where T : SetInfo1<T>
		{
			return rightIndexList.All(rightIndex =>
			{
				var realIndex = array[rightIndex];
				var realIndex2 = realIndex.Plus(shift);
				return setInfo.InRange(realIndex2);
			});
		}

		public MoveResult ShiftColumn(List<Index1<RightColumn>> rightColumnList, int shift)
		{
			return ShiftGeneric(rightColumnList, shift, ColumnArray, Puzzle6MoveColumnFxProcess.Constructor);
		}

		public MoveResult ShiftRow(List<Index1<RightRow>> rightRowList, int shift)
		{
			return ShiftGeneric(rightRowList, shift, RowArray, Puzzle6MoveRowFxProcess.Constructor);
		}

		/// <summary>
		/// The leading edge is the group's largest real index when shift is positive, otherwise its
		/// smallest. The tile at that edge plus shift is displaced into the slot left at the
		/// trailing edge, and each group member moves by shift. For example, with group right [1,2]
		/// at real [0,1] in ColumnArray [2,0,1,3] and shift +1, next is real 2 (right 0) and back
		/// is real 0. The new map is {0→0, 1→1, 2→2}, giving [0,1,2,3]. FindIndex must find
		/// nextRealColumn, which CanShiftGeneric ensures for the same list and shift.
		/// </summary>
		public static MoveResult ShiftGeneric<TRightIndex, TRealIndex>(List<Index1<TRightIndex>> rightColumnList, int shift, Array1<TRightIndex, Index1<TRealIndex>> array, Func<Dictionary<Index1<TRightIndex>, Index1<TRealIndex>>, FxProcess> fxProcessConstructor)
				where TRightIndex : SetInfo1<TRightIndex>
		{
			var secondList = rightColumnList.Select(coord => array[coord]).ToList();
			var max = Helper.Maximize2(secondList, i => i);
			var min = Helper.Minimize2(secondList, i => i);
			var firstRealColumn = shift > 0 ? max : min;
			var backRealColumn = shift > 0 ? min : max;
			var nextRealColumn = firstRealColumn.Plus(shift);

			var nextRightColumn = array.FindIndex(i => i == nextRealColumn).Value;
			var backRightColumn = array.FindIndex(i => i == backRealColumn).Value;
			// The whole mapping is collected before anything is written, so every read above uses
			// the old positions.
			var dict = new Dictionary<Index1<TRightIndex>, Index1<TRealIndex>>();
			dict.Add(nextRightColumn, backRealColumn);
			foreach (var rightColumn in rightColumnList)
			{
				dict.Add(rightColumn, array[rightColumn].Plus(shift));
			}
			foreach (var pair in dict)
			{
				array[pair.Key] = pair.Value;
			}
			var moveResult = new MoveResult();
			var fxProcess = moveResult.Add(fxProcessConstructor(dict));

			return moveResult;
		}

		public MoveResult DetachRow(List<Index1<RightRow>> draggedRightRowList)
		{
			return DetachGeneric(draggedRightRowList, RowArray, Puzzle6MoveRowFxProcess.Constructor);
		}

		public MoveResult DetachColumn(List<Index1<RightColumn>> draggedRightColumnList)
		{
			return DetachGeneric(draggedRightColumnList, ColumnArray, Puzzle6MoveColumnFxProcess.Constructor);
		}

		/// <summary>
		/// Each entry maps a dragged index to its current real index without changing the array, so
		/// the animation settles the tiles on slots they already own. A 0.5 timeout in the
		/// PuzzleSimple group starts after that animation ends.
		/// </summary>
		public MoveResult DetachGeneric<TRightIndex, TRealIndex>(List<Index1<TRightIndex>> draggedRightColumnList, Array1<TRightIndex, Index1<TRealIndex>> array, Func<Dictionary<Index1<TRightIndex>, Index1<TRealIndex>>, FxProcess> fxProcessConstructor)
			where TRightIndex : SetInfo1<TRightIndex>
		{
			var moveResult = new MoveResult();
			FxProcess fxProcess = null;
			var dict = draggedRightColumnList.ToDictionary(rightColumn => rightColumn, rightColumn => array[rightColumn]);
			fxProcess = moveResult.Add(fxProcessConstructor(dict));
			var timeOutFxProcess = moveResult.Add(new TimeoutFxProcess(0.5f, FxProcess.GroupType.PuzzleSimple));
			timeOutFxProcess.StartAfter(fxProcess);

			CheckComplete();
			return moveResult;
		}

		/// <summary>
		/// True once both maps are the identity again, meaning every row and column is back at its
		/// right index.
		/// </summary>
		public override bool IsComplete()
		{
			return RowArray.TraverseWithIndex().All(pair => pair.Object.ToOtherIndex<RightRow>() == pair.Index)
				&& ColumnArray.TraverseWithIndex().All(pair => pair.Object.ToOtherIndex<RightColumn>() == pair.Index);
		}
	}
}
