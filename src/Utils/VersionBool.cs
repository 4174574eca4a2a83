/*
 * Tracks a bool between Set calls for edge detection: Changed describes only the latest Set, and
 * BecomeTrue and BecomeFalse pair it with the new value.
 */
namespace Utils
{
    // remembers a value and whether the last Set changed it
    public struct VersionBool
    {
        /// <summary>
        /// False in a default struct, so its first Set, even Set(false), reports a change.
        /// </summary>
        private bool HasValue;

        public VersionBool(bool value)
        {
            CurrnetValue = value;
            HasValue = true;
            Changed = false;
        }

        public bool CurrnetValue { get; private set; }
        public bool Changed { get; private set; }

        public void Set(bool value)
        {
            Changed = !HasValue || value != CurrnetValue;
            CurrnetValue = value;
            HasValue = true;
        }

        public bool BecomeTrue()
        {
            return Changed && CurrnetValue;
        }

        public bool BecomeFalse()
        {
            return Changed && !CurrnetValue;
        }
    }
}
