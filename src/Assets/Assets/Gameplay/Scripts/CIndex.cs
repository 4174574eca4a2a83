/*
 * An integer index tagged with a category type, plus a null flag. A default-constructed value has
 * the flag false, so it reads as a non-null index 0. SetToNull raises the flag, and assigning
 * Value clears it again.
 */
namespace GameLogic
{
    public struct CIndex<TCategoryObject> : ICategorySubobject<TCategoryObject>
    {
        private int ValueProp;

        public CIndex(int value)
        {
            ValueProp = value;
            IsNullProp = false;
        }

        public int Value
        {
            get
            {
                // Reading a null index throws instead of returning the stored number.
                if (IsNullProp)
                {
                    throw new System.Exception("Try to get null index");
                }
                return ValueProp;
            }

            set
            {
                IsNullProp = false;
                ValueProp = value;
            }
        }

        private bool IsNullProp;

        public bool NotNull
        {
            get
            {
                return !IsNullProp;
            }
        }

        public bool IsNull
        {
            get
            {
                return IsNullProp;
            }
        }

        /// <summary>
        /// Goes through Value, so calling ToString on a null index throws as well.
        /// </summary>
        public override string ToString()
        {
            return Value.ToString();
        }

        public void SetToNull()
        {
            IsNullProp = true;
        }
    }
}
