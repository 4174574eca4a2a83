/*
 * Turns an index of the category object into an offset within the morphism's object: index 12 with
 * StartIndex 10 gives 2.
 */
namespace GameLogic
{
    public static class CategoryTheoryHelper
    {
        public static int GetInternalIndex<TCategoryObject, TSubobject>(IArrayMorphism<TCategoryObject, TSubobject> morphism, CIndex<TCategoryObject> index)
        {
            return index.Value - morphism.IndexCategoryObject.StartIndex;
        }
    }
}
