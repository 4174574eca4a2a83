/*
 * Implemented by the bijections that ArrayHelper.Shuffle reorders with the given Random.
 */
using System;

namespace GameLogic
{
    public interface IShuffleable
    {
        void Shuffle(Random random);
    }
}
