/*
 * A typed integer index. The type parameter only tags which set the index belongs to, so indexes
 * of different sets mix only through an explicit ToOtherIndex. It compares, hashes and prints as
 * its int value, and it serializes to a MiniJSON dictionary under the key "value".
 */
using System;
using System.Collections.Generic;
using MiniJSON;
using Utils;

namespace GameLogic
{
    public struct Index1<T> : ICompare<Index1<T>>, ISerializable, IDeserializable
    {
        private const string ValueParam = "value";

        public static readonly Func<Index1<T>, int> Serialize = index => index.Value;

        public readonly int Value;

        public Index1(int value)
        {
            Value = value;
        }

        public static Index1<T> Convert(object obj)
        {
            // Convert.ToInt32 accepts boxed numbers and numeric strings, so JSON longs and doubles
            // convert as well. Doubles round to the nearest even integer.
            return new Index1<T>(System.Convert.ToInt32(obj));
        }

        public Index1<T> Plus(int delta)
        {
            return new Index1<T>(Value + delta);
        }

        public Index1<T> Plus(IndexDelta1<T> delta)
        {
            return new Index1<T>(Value + delta.Value);
        }

        public Index1<T2> ToOtherIndex<T2>()
        {
            return new Index1<T2>(Value);
        }

        public CompareResult Compare(Index1<T> other)
        {
            // A total order by Value, unlike Index2, which is only Equal or NotComparable.
            return CompareHelper.CompareInt(Value, other.Value);
        }

        public bool IsEqual(Index1<T> other)
        {
            return Value == other.Value;
        }

        public bool NotEqual(Index1<T> other)
        {
            return Value != other.Value;
        }

        void ISerializable.Serialize(Dictionary<string, object> dict)
        {
            dict.Add(ValueParam, Value);
        }

        void IDeserializable.Deserialize(Dictionary<string, object> dict)
        {
            // Value is readonly, so the whole struct is replaced. A missing "value" key throws
            // KeyNotFoundException.
            this = new Index1<T>(MiniJsonHelper.ConvertInt(dict[ValueParam]));
        }

        /// <summary>
        /// The operators compare Value only, and T plays no part at runtime.
        /// </summary>
        public static bool operator ==(Index1<T> a, Index1<T> b) { return a.Value == b.Value; }
        public static bool operator !=(Index1<T> a, Index1<T> b) { return a.Value != b.Value; }
        public static bool operator <(Index1<T> a, Index1<T> b) { return a.Value < b.Value; }
        public static bool operator >(Index1<T> a, Index1<T> b) { return a.Value > b.Value; }
        public static bool operator <=(Index1<T> a, Index1<T> b) { return a.Value <= b.Value; }
        public static bool operator >=(Index1<T> a, Index1<T> b) { return a.Value >= b.Value; }

        public override bool Equals(object obj)
        {
            return obj is Index1<T> other && other.Value == Value;
        }

        public override int GetHashCode()
        {
            // The hash is Value itself, which stays consistent with Equals.
            return Value;
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }
}
