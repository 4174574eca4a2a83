/*
 * Immutable pairing of a value with the typed index it belongs to.
 */
namespace GameLogic
{
    public struct CategorySubobjectIndexPair<TCategoryObject1, TValue>
    {
        public readonly TValue Object;
        public readonly CIndex<TCategoryObject1> Index;

        public CategorySubobjectIndexPair(TValue obj, CIndex<TCategoryObject1> index)
        {
            Object = obj;
            Index = index;
        }
    }
}
