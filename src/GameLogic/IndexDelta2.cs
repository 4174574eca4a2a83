/*
 * A row and column step between two Index2 positions. Index2.Minus produces it and Index2.Plus
 * applies it, and Zero is true only for (0,0).
 */
namespace GameLogic
{
    public struct IndexDelta2<T>
    {
        public int Row { get; }
        public int Column { get; }

        public IndexDelta2(int row, int column)
        {
            Row = row;
            Column = column;
        }

        public int Value1 => Row;
        public int Value2 => Column;

        public bool Zero()
        {
            return Row == 0 && Column == 0;
        }
    }
}
