/*
 * A typed grid position (Row, Column) that can be changed through its setters. Offsets are
 * IndexDelta2 values, and equality needs both coordinates to match.
 */
using Utils;

namespace GameLogic
{
    public struct Index2<T> : ICompare<Index2<T>>
    {
        public int Row { get; set; }
        public int Column { get; set; }

        public Index2(int row, int column)
        {
            Row = row;
            Column = column;
        }

        /// <summary>
        /// Value1 and Value2 name the coordinates generically, so Projector1 and Projector2 can
        /// each pick one.
        /// </summary>
        public int Value1 => Row;
        public int Value2 => Column;

        public Index2<T> Plus(IndexDelta2<T> delta)
        {
            return new Index2<T>(Row + delta.Row, Column + delta.Column);
        }

        public IndexDelta2<T> Minus(Index2<T> other)
        {
            // The delta runs from other to this, so other.Plus(this.Minus(other)) equals this.
            return new IndexDelta2<T>(Row - other.Row, Column - other.Column);
        }

        public Index2<T2> ToOtherIndex<T2>()
        {
            return new Index2<T2>(Row, Column);
        }

        public CompareResult Compare(Index2<T> other)
        {
            // Positions have no order: any two that differ are NotComparable.
            return IsEqual(other) ? CompareResult.Equal : CompareResult.NotComparable;
        }

        public bool IsEqual(Index2<T> other)
        {
            return Row == other.Row && Column == other.Column;
        }

        public bool NotEqual(Index2<T> other)
        {
            return !IsEqual(other);
        }

        public static bool operator ==(Index2<T> a, Index2<T> b) { return a.IsEqual(b); }
        public static bool operator !=(Index2<T> a, Index2<T> b) { return !a.IsEqual(b); }

        public override bool Equals(object obj)
        {
            return obj is Index2<T> other && IsEqual(other);
        }

        public override int GetHashCode()
        {
            // The row is scaled by a prime so (1,0) and (0,1) hash apart, and equal indexes always
            // hash equal.
            return Row * 7919 + Column;
        }

        public override string ToString()
        {
            return string.Format("({0}, {1})", Row, Column);
        }
    }
}
