/*
 * Stores one Element of a value set for each index of an index category object, in a flat array
 * sized by that object's Count. Reads and writes both map a CIndex to an array slot through
 * CategoryTheoryHelper.GetInternalIndex, and GetSubobject forwards to MapFront.
 */
namespace GameLogic
{
    public struct SArray1<TCategoryObject1, TValue2> : ICategoryMorph<TCategoryObject1, Set<TValue2>, CIndex<TCategoryObject1>, Element<TValue2>>,
    IArrayMorphism<TCategoryObject1, Element<TValue2>>
    {
        public SArray1(IndexCategoryObject<TCategoryObject1> indexCategoryObject)
        {
            IndexCategoryObjectProp = indexCategoryObject;
            // One slot per counted index; unset slots hold a default Element whose Value is the
            // default of TValue2.
            Array = new Element<TValue2>[IndexCategoryObjectProp.Count];
        }

        private readonly IndexCategoryObject<TCategoryObject1> IndexCategoryObjectProp;
        public IndexCategoryObject<TCategoryObject1> IndexCategoryObject
        {
            get { return IndexCategoryObjectProp; }
        }

        public Element<TValue2> MapFront(CIndex<TCategoryObject1> obj)
        {
            return Array[CategoryTheoryHelper.GetInternalIndex(this, obj)];
        }

        /// <summary>
        /// Array is a reference held in a struct, so copies of this struct share and change the
        /// same elements.
        /// </summary>
        public Element<TValue2>[] Array;

        public Element<TValue2> GetSubobject(CIndex<TCategoryObject1> obj)
        {
            return MapFront(obj);
        }

        public void SetSubobject(CIndex<TCategoryObject1> obj, Element<TValue2> value)
        {
            Array[CategoryTheoryHelper.GetInternalIndex(this, obj)] = value;
        }

        public int GetArrayLength()
        {
            return Array.Length;
        }
    }
}
