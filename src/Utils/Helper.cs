/*
 * General static helpers for integer sequences, interpolation, easing curves that map 0..1 onto
 * 0..1, modulo and flooring that behave well for negative values, clamping, string formatting,
 * random picks and search for a maximum by key. Trivial and Slow are passed as Func<float, float>
 * to MoveableFloat, which feeds their result into Interpolate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = System.Random;

namespace Utils
{
    public static class Helper
    {
        public static IEnumerable<int> Traverse(int count)
        {
            // A negative count gives an empty range instead of an exception from Enumerable.Range.
            return Enumerable.Range(0, Math.Max(count, 0));
        }

        // endless sequence start, start + 1, ...
        public static IEnumerable<int> TraverseInteger(int start)
        {
            // Never ends, so callers must bound it, for example with Take or by zipping it with a
            // finite sequence.
            for (int i = start; ; i++)
            {
                yield return i;
            }
        }

        public static IEnumerable<ObjectIndexPair<T>> TraverseWithIndex<T>(this IEnumerable<T> list)
        {
            int index = 0;
            foreach (var obj in list)
            {
                yield return new ObjectIndexPair<T>(obj, index++);
            }
        }

        public static IEnumerable<Cortege2<T, T>> TraversePair<T>(this IList<T> list)
        {
            // Yields neighbouring pairs: n items give n - 1 pairs, and fewer than two items give
            // none.
            for (int i = 0; i + 1 < list.Count; i++)
            {
                yield return new Cortege2<T, T>(list[i], list[i + 1]);
            }
        }

        public static IEnumerable<Cortege2<T1, T2>> Zip<T1, T2>(IEnumerable<T1> list1, IEnumerable<T2> list2)
        {
            return list1.Zip(list2, (a, b) => new Cortege2<T1, T2>(a, b));
        }

        public static float Interpolate(this float t, float a, float b)
        {
            return a + (b - a) * t;
        }

        public static float Interpolate(double t, float a, float b)
        {
            return Interpolate((float) t, a, b);
        }

        public static Vector3 Interpolate(this float t, Vector3 a, Vector3 b)
        {
            return a + (b - a) * t;
        }

        // i-th of n points spread evenly from a to b
        public static float Interpolate(int i, int n, float a, float b)
        {
            // With i = 1, n = 3, a = 0 and b = 10 the result is 5; an n of 0 or 1 returns a, which
            // avoids dividing by zero.
            return n <= 1 ? a : Interpolate((float) i / (n - 1), a, b);
        }

        public static float BackInterpolate(float value, float a, float b)
        {
            // Inverse of Interpolate: a value of 5 between 0 and 10 gives 0.5.
            return (value - a) / (b - a);
        }

        public static float Trivial(this float t)
        {
            return t;
        }

        public static float Slow(this float t)
        {
            // Starts fast and slows towards the end; t = 0.5 gives 0.75.
            return 1 - (1 - t) * (1 - t);
        }

        public static float Square(this float t)
        {
            return t * t;
        }

        public static float Cos(this float t)
        {
            // Starts and ends slowly; t = 0.5 gives 0.5.
            return (1 - (float) Math.Cos(Math.PI * t)) / 2;
        }

        // 0 -> 1 -> 0 over [0, 1]
        public static float Impulse(this float t)
        {
            return (float) Math.Sin(Math.PI * t);
        }

        public static int Mod(this int value, int period)
        {
            // The % operator keeps the sign of value, so the period is added back: -1 mod 5
            // becomes -1 + 5 = 4. A period of 0 throws DivideByZeroException.
            int result = value % period;
            return result < 0 ? result + period : result;
        }

        public static float Mod(this float value, float period)
        {
            float result = value % period;
            return result < 0 ? result + period : result;
        }

        public static int Div(float value, float divider)
        {
            // Floors rather than truncates: Div(-0.5f, 1) is -1, where an int cast would give 0.
            return (int) Math.Floor(value / divider);
        }

        public static int SmartFloor(float value)
        {
            // The small bias absorbs rounding error just below an integer: 2.99995 gives 3, while
            // 2.9 still gives 2.
            return (int) Math.Floor(value + 1e-4f);
        }

        public static void LimitDown(ref float value, float min)
        {
            if (value < min) value = min;
        }

        public static void LimitDown(ref int value, int min)
        {
            if (value < min) value = min;
        }

        public static void LimitUp(ref float value, float max)
        {
            if (value > max) value = max;
        }

        public static float LimitDownUp(float value, float min, float max)
        {
            // When min exceeds max, the result is max.
            return Math.Min(Math.Max(value, min), max);
        }

        public static string Digit2(this int value)
        {
            // Pads to at least two digits: 5 gives "05", and 123 stays "123".
            return value.ToString("00");
        }

        public static string Envelope(this string text)
        {
            return "\"" + text + "\"";
        }

        public static string Fmt(this string format, params object[] args)
        {
            return string.Format(format, args);
        }

        public static T GetRandom<T>(this IList<T> list, Random random)
        {
            // An empty list throws, because Next(0) returns 0 and index 0 is out of range.
            return list[random.Next(list.Count)];
        }

        // takes a random item out of the list
        public static T PeekRandom<T>(this IList<T> list, Random random)
        {
            // Removes the picked item, so repeated calls draw without repeats.
            int index = random.Next(list.Count);
            var item = list[index];
            list.RemoveAt(index);
            return item;
        }

        public static T Maximize2<T, TK>(IEnumerable<T> list, Func<T, TK> key) where TK : ICompare<TK>
        {
            return MaximizeCustom(list, key, (a, b) => a.Compare(b));
        }

        public static T Minimize2<T, TK>(IEnumerable<T> list, Func<T, TK> key) where TK : ICompare<TK>
        {
            // Swapping the arguments reverses the order, so the maximum search finds the smallest
            // key.
            return MaximizeCustom(list, key, (a, b) => b.Compare(a));
        }

        public static T MaximizeCustom<T, TK>(this IEnumerable<T> list, Func<T, TK> key, Func<TK, TK, CompareResult> compare)
        {
            T best = default(T);
            TK bestKey = default(TK);
            bool first = true;
            foreach (var item in list)
            {
                var itemKey = key(item);
                // Only a strictly greater key replaces the current best, so on ties the earliest
                // item wins; an empty list returns default(T).
                if (first || compare(itemKey, bestKey) == CompareResult.GreedThan)
                {
                    best = item;
                    bestKey = itemKey;
                    first = false;
                }
            }
            return best;
        }

        public static void Swap<T>(ref T a, ref T b)
        {
            T temp = a;
            a = b;
            b = temp;
        }

        public static void IncrementValue<TKey>(this Dictionary<TKey, int> dict, TKey key, int delta)
        {
            // A missing key counts as 0, so the first call stores delta.
            dict[key] = dict.GetValue(key, 0) + delta;
        }

        public static TValue GetValue<TKey, TValue>(this Dictionary<TKey, TValue> dict, TKey key, TValue def)
        {
            TValue value;
            return dict.TryGetValue(key, out value) ? value : def;
        }
    }
}
