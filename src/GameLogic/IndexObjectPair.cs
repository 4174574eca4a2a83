/*
 * Pairs an index with the value stored there, as yielded by ArrayHelper.TraverseWithIndex.
 */
namespace GameLogic
{
    public struct IndexObjectPair<TIndex, TObject>
    {
        public readonly TIndex Index;
        public readonly TObject Object;

        public IndexObjectPair(TIndex index, TObject obj)
        {
            Index = index;
            Object = obj;
        }
    }
}
