/*
 * A signed step along a one-dimensional index. Index1.Plus adds it, and Invert negates it.
 */
namespace GameLogic
{
    public struct IndexDelta1<T>
    {
        public readonly int Value;

        public IndexDelta1(int value)
        {
            Value = value;
        }

        public IndexDelta1<T> Invert()
        {
            return new IndexDelta1<T>(-Value);
        }
    }
}
