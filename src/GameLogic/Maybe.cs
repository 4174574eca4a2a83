/*
 * An optional value as a mutable struct. The default value is Nothing, and setting Value makes it
 * Just.
 */
using System;

namespace GameLogic
{
    public struct Maybe<T>
    {
        private T ValueProp;

        public Maybe(T value)
        {
            ValueProp = value;
            IsJust = true;
        }

        public bool IsJust { get; private set; }
        public bool IsNothing => !IsJust;

        public T Value
        {
            get
            {
                // Reading the value of Nothing throws, so check IsJust first.
                if (!IsJust) throw new Exception("Try to get value of Nothing");
                return ValueProp;
            }
            set
            {
                ValueProp = value;
                IsJust = true;
            }
        }

        public void SetToNull()
        {
            // Resets the stored value to its default as well as clearing IsJust.
            ValueProp = default(T);
            IsJust = false;
        }

        public static Maybe<T> Nothing()
        {
            // The default struct has IsJust false.
            return new Maybe<T>();
        }
    }
}
