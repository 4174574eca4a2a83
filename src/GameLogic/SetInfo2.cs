/*
 * Describes a two-dimensional index range as a pair of SetInfo1 ranges, the first for rows and the
 * second for columns. Range checks and random picks test or draw each coordinate separately
 * through its own SetInfo1. Enumeration walks each row in ascending order, together with all of
 * its columns, before moving to the next row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Utils;

namespace GameLogic
{
    public class SetInfo2<T> : InfoObject, IEnumerable<Index2<T>>
    {
        public readonly SetInfo1<T> Info1;
        public readonly SetInfo1<T> Info2;

        public SetInfo2(int count1, int count2, int startIndex1, int startIndex2)
        {
            Info1 = new SetInfo1<T>(count1, startIndex1);
            Info2 = new SetInfo1<T>(count2, startIndex2);
        }

        public int Count1 => Info1.Count;
        public int Count2 => Info2.Count;
        public int StartIndex1 => Info1.StartIndex;
        public int StartIndex2 => Info2.StartIndex;
        public int RowCount => Count1;
        public int ColumnCount => Count2;

        public bool InRange(Index2<T> index)
        {
            return Info1.InRange(new Index1<T>(index.Value1)) && Info2.InRange(new Index1<T>(index.Value2));
        }

        public Index2<T> GetRandom(Random random)
        {
            // Draws the row before the column from the same Random, so a seeded generator repeats
            // the same pairs.
            return new Index2<T>(Info1.GetRandom(random).Value, Info2.GetRandom(random).Value);
        }

        public IEnumerator<Index2<T>> GetEnumerator()
        {
            foreach (var row in Info1)
            {
                foreach (var column in Info2)
                {
                    yield return new Index2<T>(row.Value, column.Value);
                }
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
