/*
 * Tracks a float between Set calls, reporting a change only when the value's rounded step differs
 * from the stored one.
 */
namespace Utils
{
    // a 0..1 value whose changes count in steps of 1/255
    public struct VersionFloat01
    {
        private bool HasValue;
        private int Step;

        public VersionFloat01(float value)
        {
            CurrnetValue = value;
            Step = ToStep(value);
            HasValue = true;
            Changed = false;
        }

        public float CurrnetValue { get; private set; }
        public bool Changed { get; private set; }

        public void Set(float value)
        {
            int step = ToStep(value);
            Changed = !HasValue || step != Step;
            Step = step;
            CurrnetValue = value;
            HasValue = true;
        }

        private static int ToStep(float value)
        {
            // 0.5 gives 127.5, which Math.Round takes to the even 128; 0.501 gives 127.755, also
            // 128, so that Set reports no change.
            return (int) System.Math.Round(value * 255);
        }
    }
}
