using System;
using System.Collections.Generic;
using System.Linq;
using GameLogic;

namespace Utils
{
    // a one-to-one map between two sets of the same size; starts as the identity by position
    public class Bijection1<TSetInfo1, TSetInfo2> : IBijection1<TSetInfo1, TSetInfo2>, IBijection<Index1<TSetInfo1>, Index1<TSetInfo2>>, IShuffleable
        where TSetInfo1 : SetInfo1<TSetInfo1>
        where TSetInfo2 : SetInfo1<TSetInfo2>
    {
        public Bijection1(TSetInfo1 setInfo1, TSetInfo2 setInfo2)
        {
            SetInfo1 = setInfo1;
            SetInfo2 = setInfo2;
            FrontMap = new Array1<TSetInfo1, Index1<TSetInfo2>>(setInfo1);
            BackMap = new Array1<TSetInfo2, Index1<TSetInfo1>>(setInfo2);
            SetOrder(setInfo1.ToList());
        }

        public TSetInfo1 SetInfo1 { get; }
        public TSetInfo2 SetInfo2 { get; }
        public Array1<TSetInfo1, Index1<TSetInfo2>> FrontMap { get; }
        public Array1<TSetInfo2, Index1<TSetInfo1>> BackMap { get; }

        public Index1<TSetInfo2> MapFront(Index1<TSetInfo1> i)
        {
            return FrontMap[i];
        }

        public Index1<TSetInfo1> MapBack(Index1<TSetInfo2> i)
        {
            return BackMap[i];
        }

        // the index with the smallest key goes to the first place of the second set
        public void Sort(Func<Index1<TSetInfo1>, int> key)
        {
            SetOrder(SetInfo1.OrderBy(key).ToList());
        }

        public void Shuffle(Random random)
        {
            var order = SetInfo1.ToList();
            for (int i = order.Count - 1; i > 0; i--)
            {
                int j = random.Next(i + 1);
                var temp = order[i];
                order[i] = order[j];
                order[j] = temp;
            }
            SetOrder(order);
        }

        // moves each value to the place its index maps to
        public void Apply1<TValue>(Array1<TSetInfo1, TValue> array)
        {
            var old = SetInfo1.Select(array.Get).ToList();
            int position = 0;
            foreach (var index in SetInfo1)
            {
                array.Set(FrontMap[index].ToOtherIndex<TSetInfo1>(), old[position++]);
            }
        }

        // renames the indexes kept in the array; those outside the set (an empty colour) stay
        public void Apply1<TSetInfo>(Array2<TSetInfo, Index1<TSetInfo1>> array) where TSetInfo : SetInfo2<TSetInfo>
        {
            foreach (var index in array.TraverseIndex())
            {
                if (SetInfo1.InRange(array.Get(index)))
                {
                    array.Set(index, FrontMap[array.Get(index)].ToOtherIndex<TSetInfo1>());
                }
            }
        }

        private void SetOrder(List<Index1<TSetInfo1>> order)
        {
            for (int i = 0; i < order.Count; i++)
            {
                var index2 = SetInfo2.FromInternalIndex(i);
                FrontMap.Set(order[i], index2);
                BackMap.Set(index2, order[i]);
            }
        }
    }
}
