/*
 * A struct pairing a value with an int index, both readonly and set by the constructor.
 */
namespace Utils
{
    public struct ObjectIndexPair<T>
    {
        public readonly T Object;
        public readonly int Index;

        public ObjectIndexPair(T obj, int index)
        {
            Object = obj;
            Index = index;
        }
    }
}
