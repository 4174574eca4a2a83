/*
 * Turns the CompareResult of ICompare<T>.Compare into boolean tests and chains several comparers
 * into one ordering. NotComparable matches none of LessThan, Equal or GreedThan, so for such a
 * pair NotEqual is true and every other test is false.
 */
using System;

namespace Utils
{
    public static class CompareHelper
    {
        public static bool IsEqual<T>(this T a, T b) where T : ICompare<T>
        {
            return a.Compare(b) == CompareResult.Equal;
        }

        public static bool NotEqual<T>(this T a, T b) where T : ICompare<T>
        {
            return a.Compare(b) != CompareResult.Equal;
        }

        public static bool Less<T>(this T a, T b) where T : ICompare<T>
        {
            return a.Compare(b) == CompareResult.LessThan;
        }

        public static bool Greater<T>(this T a, T b) where T : ICompare<T>
        {
            return a.Compare(b) == CompareResult.GreedThan;
        }

        public static bool LessOrEqual<T>(this T a, T b) where T : ICompare<T>
        {
            var result = a.Compare(b);
            return result == CompareResult.LessThan || result == CompareResult.Equal;
        }

        public static bool GreaterOrEqual<T>(this T a, T b) where T : ICompare<T>
        {
            var result = a.Compare(b);
            return result == CompareResult.GreedThan || result == CompareResult.Equal;
        }

        public static CompareResult CompareInt(int a, int b)
        {
            // CompareInt(2, 5) gives LessThan, and CompareInt(5, 5) gives Equal.
            return a < b ? CompareResult.LessThan : a > b ? CompareResult.GreedThan : CompareResult.Equal;
        }

        // the first comparer that tells the two apart decides
        public static CompareResult CompareList<T>(T a, T b, params Func<T, T, CompareResult>[] comparers)
        {
            // When sorting by score and then by name, equal scores make the first comparer return
            // Equal, so the name comparer decides; with no comparers at all the result is Equal.
            foreach (var comparer in comparers)
            {
                var result = comparer(a, b);
                if (result != CompareResult.Equal) return result;
            }
            return CompareResult.Equal;
        }
    }
}
