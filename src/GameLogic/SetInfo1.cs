/*
 * Describes a run of Count integer indexes beginning at StartIndex, and translates between those
 * outside values, wrapped in Index1<T>, and zero-based internal positions. Range checks, cyclic
 * wrapping, random picks and enumeration all rest on the same offset, through GetInternalIndex and
 * FromInternalIndex, so internal position 0 always stands for StartIndex.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Utils;

namespace GameLogic
{
    public class SetInfo1<T> : InfoObject, IEnumerable<Index1<T>>
    {
        public readonly int Count;
        public readonly int StartIndex;

        public SetInfo1(int count, int startIndex)
        {
            Count = count;
            StartIndex = startIndex;
        }

        public Index1<T> MinIndex => new Index1<T>(StartIndex);
        /// <summary>
        /// With Count 0 the maximum is one below StartIndex, so MinIndex ends up greater than
        /// MaxIndex.
        /// </summary>
        public Index1<T> MaxIndex => new Index1<T>(StartIndex + Count - 1);

        public int GetInternalIndex(int value)
        {
            return value - StartIndex;
        }

        public int GetInternalIndex(Index1<T> index)
        {
            return GetInternalIndex(index.Value);
        }

        public Index1<T> FromInternalIndex(int internalIndex)
        {
            return new Index1<T>(StartIndex + internalIndex);
        }

        public bool InRange(Index1<T> index)
        {
            return index.Value >= StartIndex && index.Value < StartIndex + Count;
        }

        /// <summary>
        /// Wraps any index into the range: with StartIndex 1 and Count 4, index 6 is internal 5, 5
        /// mod 4 is 1, and the result is 2. A Count of 0 makes the modulo divide by zero.
        /// </summary>
        public Index1<T> Mod(Index1<T> index)
        {
            return FromInternalIndex(Helper.Mod(GetInternalIndex(index), Count));
        }

        public Index1<T> PlusCyclic(Index1<T> index, int delta)
        {
            return Mod(index.Plus(delta));
        }

        public IndexDelta1<T> GetPeriod()
        {
            return new IndexDelta1<T>(Count);
        }

        public Index1<T> GetRandom(Random random)
        {
            return FromInternalIndex(random.Next(Count));
        }

        public IEnumerator<Index1<T>> GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
            {
                yield return FromInternalIndex(i);
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
