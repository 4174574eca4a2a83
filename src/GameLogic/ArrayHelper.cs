/*
 * Extension helpers over the index-typed arrays: traversal that pairs each index with its value,
 * first-match search, swaps, Fisher–Yates shuffles, grid adjacency tests, and the conversion of
 * directions into row and column steps. Order comes from the array's TraverseIndex, so FindIndex
 * returns the first match in that order and Shuffle permutes positions in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameLogic
{
    public static class ArrayHelper
    {
        public static IEnumerable<IndexObjectPair<Index1<TSetInfo>, TValue>> TraverseWithIndex<TSetInfo, TValue>(this Array1<TSetInfo, TValue> array)
            where TSetInfo : SetInfo1<TSetInfo>
        {
            // Evaluated lazily: each value is read with Get only when the sequence is enumerated,
            // so changes made before then are seen.
            return array.TraverseIndex().Select(index => new IndexObjectPair<Index1<TSetInfo>, TValue>(index, array.Get(index)));
        }

        public static IEnumerable<IndexObjectPair<Index2<TSetInfo>, TValue>> TraverseWithIndex<TSetInfo, TValue>(this Array2<TSetInfo, TValue> array)
            where TSetInfo : SetInfo2<TSetInfo>
        {
            return array.TraverseIndex().Select(index => new IndexObjectPair<Index2<TSetInfo>, TValue>(index, array.Get(index)));
        }

        public static Maybe<Index1<TSetInfo>> FindIndex<TSetInfo, TValue>(this Array1<TSetInfo, TValue> array, Func<TValue, bool> predicate)
            where TSetInfo : SetInfo1<TSetInfo>
        {
            foreach (var index in array.TraverseIndex())
            {
                // Stops at the first index whose value satisfies the predicate, and returns
                // Nothing when none does or the array is empty.
                if (predicate(array.Get(index))) return new Maybe<Index1<TSetInfo>>(index);
            }
            return Maybe<Index1<TSetInfo>>.Nothing();
        }

        public static Maybe<Index2<TSetInfo>> FindIndex<TSetInfo, TValue>(this Array2<TSetInfo, TValue> array, Func<TValue, bool> predicate)
            where TSetInfo : SetInfo2<TSetInfo>
        {
            foreach (var index in array.TraverseIndex())
            {
                if (predicate(array.Get(index))) return new Maybe<Index2<TSetInfo>>(index);
            }
            return Maybe<Index2<TSetInfo>>.Nothing();
        }

        public static void Swap<TSetInfo, TValue>(this Array1<TSetInfo, TValue> array, Index1<TSetInfo> index1, Index1<TSetInfo> index2)
            where TSetInfo : SetInfo1<TSetInfo>
        {
            // Swapping an index with itself leaves its value unchanged.
            var value = array.Get(index1);
            array.Set(index1, array.Get(index2));
            array.Set(index2, value);
        }

        public static void Swap<TSetInfo, TValue>(this Array2<TSetInfo, TValue> array, Index2<TSetInfo> index1, Index2<TSetInfo> index2)
            where TSetInfo : SetInfo2<TSetInfo>
        {
            var value = array.Get(index1);
            array.Set(index1, array.Get(index2));
            array.Set(index2, value);
        }

        public static void Shuffle<TSetInfo, TValue>(this Array1<TSetInfo, TValue> array, Random random)
            where TSetInfo : SetInfo1<TSetInfo>
        {
            var indexList = array.TraverseIndex().ToList();
            // Fisher–Yates: position i swaps with a random position from 0 to i inclusive, because
            // the upper bound of Next is exclusive. With n positions and a uniform Next, each of
            // the n! orders is equally likely. Fewer than two positions do nothing.
            for (int i = indexList.Count - 1; i > 0; i--)
            {
                array.Swap(indexList[i], indexList[random.Next(i + 1)]);
            }
        }

        public static void Shuffle<TSetInfo, TValue>(this Array2<TSetInfo, TValue> array, Random random, IEnumerable<Index2<TSetInfo>> indexes)
            where TSetInfo : SetInfo2<TSetInfo>
        {
            // Only the listed cells are permuted among themselves, and every other cell keeps its
            // value.
            var indexList = indexes.ToList();
            for (int i = indexList.Count - 1; i > 0; i--)
            {
                array.Swap(indexList[i], indexList[random.Next(i + 1)]);
            }
        }

        /// <summary>
        /// The bijection must implement IShuffleable, or the cast throws InvalidCastException.
        /// </summary>
        public static void Shuffle<TIndex1, TIndex2>(IBijection<TIndex1, TIndex2> bijection, Random random)
        {
            ((IShuffleable) bijection).Shuffle(random);
        }

        public static bool IsNear<T>(Index2<T> index1, Index2<T> index2)
        {
            // Manhattan distance of exactly 1 counts only orthogonal neighbours: (2,3) and (2,4)
            // are near, (2,3) and (3,4) are not, and an index is not near itself.
            return Math.Abs(index1.Row - index2.Row) + Math.Abs(index1.Column - index2.Column) == 1;
        }

        public static bool IsNearDiagonal<T>(Index2<T> index1, Index2<T> index2)
        {
            // Both coordinates must differ by exactly one, as with (2,3) and (3,4). Orthogonal
            // neighbours don't count.
            return Math.Abs(index1.Row - index2.Row) == 1 && Math.Abs(index1.Column - index2.Column) == 1;
        }

        public static Maybe<T> Just<T>(this T value)
        {
            return new Maybe<T>(value);
        }

        public static IEnumerable<Index2<T>> TraverseNear<T>(this Index2<T> index)
        {
            // Yields one neighbour for each direction in DirectionSet with no bounds check, so an
            // index on the edge yields positions outside the grid.
            foreach (var direction in SetInfoHelper.DirectionSet)
            {
                yield return index.Plus(direction.ToDelta<T>());
            }
        }

        // directions clockwise from up; rows grow downwards
        public static IndexDelta2<T> ToDelta<T>(this Index1<DirectionSet> direction)
        {
            // The value left after DirectionSet.Mod picks the step: 0 gives (-1,0), 1 gives (0,1),
            // 2 gives (1,0), and any other value gives (0,-1).
            switch (SetInfoHelper.DirectionSet.Mod(direction).Value)
            {
                case 0: return new IndexDelta2<T>(-1, 0);
                case 1: return new IndexDelta2<T>(0, 1);
                case 2: return new IndexDelta2<T>(1, 0);
                default: return new IndexDelta2<T>(0, -1);
            }
        }
    }
}
