/*
 * Stores one subobject for each index of an index category object, in a flat array sized by that
 * object's Count. MapFront, GetSubobject and SetSubobject all turn a CIndex into an array slot
 * through CategoryTheoryHelper.GetInternalIndex, so reads and writes share one index mapping.
 * GetSubobject simply forwards to MapFront.
 */
namespace GameLogic
{
    public struct CArray1<TCategoryObject1, TCategoryObject2, TSubobject2> : ICategoryMorph<TCategoryObject1, TCategoryObject2, CIndex<TCategoryObject1>, TSubobject2>,
    IArrayMorphism<TCategoryObject1, TSubobject2> where TSubobject2 : ICategorySubobject<TCategoryObject2>
    {
        public CArray1(IndexCategoryObject<TCategoryObject1> indexCategoryObject)
        {
            IndexCategoryObjectProp = indexCategoryObject;
            // One slot per counted index; slots not yet set hold the default value of TSubobject2.
            Array = new TSubobject2[IndexCategoryObjectProp.Count];
        }

        private readonly IndexCategoryObject<TCategoryObject1> IndexCategoryObjectProp;
        public IndexCategoryObject<TCategoryObject1> IndexCategoryObject
        {
            get { return IndexCategoryObjectProp; }
        }

        public TSubobject2 MapFront(CIndex<TCategoryObject1> obj)
        {
            return Array[CategoryTheoryHelper.GetInternalIndex(this, obj)];
        }

        /// <summary>
        /// Array is a reference held in a struct, so copies of this struct share the same storage,
        /// and a write through one copy is seen by the others.
        /// </summary>
        public TSubobject2[] Array;

        public TSubobject2 GetSubobject(CIndex<TCategoryObject1> obj)
        {
            return MapFront(obj);
        }

        public void SetSubobject(CIndex<TCategoryObject1> obj, TSubobject2 value)
        {
            Array[CategoryTheoryHelper.GetInternalIndex(this, obj)] = value;
        }

        public int GetArrayLength()
        {
            return Array.Length;
        }
    }
}
