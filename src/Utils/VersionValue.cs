/*
 * Tracks any value between Set calls: Changed reports whether the latest Set differed under
 * EqualityComparer<T>.Default, and a default struct or Reset makes the next Set count as a change.
 */
using System.Collections.Generic;

namespace Utils
{
    public struct VersionValue<T>
    {
        private bool HasValue;

        public VersionValue(T value)
        {
            CurrnetValue = value;
            HasValue = true;
            Changed = false;
        }

        public T CurrnetValue { get; private set; }
        public bool Changed { get; private set; }

        public void Set(T value)
        {
            Changed = !HasValue || !EqualityComparer<T>.Default.Equals(value, CurrnetValue);
            CurrnetValue = value;
            HasValue = true;
        }

        // the next Set counts as a change
        public void Reset()
        {
            HasValue = false;
        }
    }
}
