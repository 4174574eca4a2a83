/*
 * Animates a boolean as a float: Set chooses the target end, and OnUpdate, called with the elapsed
 * time, moves ValueFloat towards it at SpeedUp or SpeedDown units per second. After each step the
 * two VersionBool fields are given the current IsZero and IsOne states. An instant Set replaces
 * them outright instead.
 */
namespace Utils
{
    // a 0..1 value that runs towards 1 (true) or 0 (false); the versions report a run reaching 0 or 1
    public class MoveableBool
    {
        /// <summary>
        /// Units per second; the default of 1 makes a full run take one second.
        /// </summary>
        private float SpeedUp = 1;
        private float SpeedDown = 1;
        private VersionBool IsZeroVersionValue;
        private VersionBool IsOneVersionValue;

        public MoveableBool() : this(false)
        {
        }

        public MoveableBool(bool value)
        {
            // Starts at rest at the end that matches value, with no run pending.
            ValueBool = value;
            ValueFloat = value ? 1 : 0;
        }

        public bool ValueBool { get; private set; }
        public float ValueFloat { get; private set; }

        public VersionBool IsZeroVersion => IsZeroVersionValue;
        public VersionBool IsOneVersion => IsOneVersionValue;

        public void SetSpeed(float speed)
        {
            // One speed is used for both directions.
            SetSpeed(speed, speed);
        }

        public void SetSpeed(float speedUp, float speedDown)
        {
            SpeedUp = speedUp;
            SpeedDown = speedDown;
        }

        public void Set(bool visible, bool noAnimate = false, bool skip = false)
        {
            ValueBool = visible;
            // Without noAnimate or skip, only the target changes and OnUpdate carries out the run;
            // the jump is also skipped when ValueFloat already sits at the target end.
            if ((noAnimate || skip) && ValueFloat != (visible ? 1 : 0))
            {
                // a jump is no run: the versions take the new value without reporting a change
                ValueFloat = visible ? 1 : 0;
                IsZeroVersionValue = new VersionBool(IsZero());
                IsOneVersionValue = new VersionBool(IsOne());
            }
        }

        public bool NoZero()
        {
            // True from the first step of a run upward until a run downward reaches 0.
            return ValueFloat > 0;
        }

        public bool IsZero()
        {
            return ValueFloat <= 0;
        }

        public bool IsOne()
        {
            return ValueFloat >= 1;
        }

        public void OnUpdate(float elapse)
        {
            if (ValueBool)
            {
                // With SpeedUp 2 and elapse 0.25, a run from 0 reaches 0.5; the clamp stops it at
                // 1.
                ValueFloat += elapse * SpeedUp;
                if (ValueFloat > 1) ValueFloat = 1;
            }
            else
            {
                ValueFloat -= elapse * SpeedDown;
                if (ValueFloat < 0) ValueFloat = 0;
            }
            IsZeroVersionValue.Set(IsZero());
            IsOneVersionValue.Set(IsOne());
        }
    }
}
