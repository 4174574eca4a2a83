/*
 * Describes a run of Count indices starting at StartIndex and enumerates them as typed CIndex
 * values.
 */
using System.Collections.Generic;

namespace GameLogic
{
    public class IndexCategoryObject<TThis> : ITraversableCategoryObject<TThis, CIndex<TThis>>
    {
        public int StartIndex;
        public int Count;

        public IndexCategoryObject(int startIndex, int count)
        {
            StartIndex = startIndex;
            Count = count;
        }

        /// <summary>
        /// Lazy: each CIndex is StartIndex plus a value from Utils.Helper.Traverse(Count), built
        /// only as enumeration proceeds.
        /// </summary>
        public IEnumerable<CIndex<TThis>> Traverse()
        {
            foreach (int i in Utils.Helper.Traverse(Count))
            {
                yield return new CIndex<TThis>(StartIndex + i);
            }
        }
    }
}
