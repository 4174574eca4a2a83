/*
 * Animates a float from its current value to a target over a fixed time, shaping the path with an
 * easing function. MoveToWithConstTime records the start, target and duration, and OnUpdate
 * advances the clock and recomputes Current until the duration is reached. MinValue and MaxValue
 * never clamp Current; only MoveByInertia reads them.
 */
using System;

namespace Utils
{
    public class MoveableFloat
    {
        /// <summary>
        /// Inertia glides last 1 / 2 = 0.5 seconds.
        /// </summary>
        private const float InertiaSpeed = 2;

        private float StartValue;
        private float TargetValue;
        private float Time;
        private float Duration;
        private Func<float, float> Function;

        public MoveableFloat() : this(0)
        {
        }

        public MoveableFloat(float value)
        {
            MinValue = float.NegativeInfinity;
            MaxValue = float.PositiveInfinity;
            Set(value);
        }

        public float Current { get; private set; }
        public bool IsMoving { get; private set; }
        public float MinValue { get; set; }
        public float MaxValue { get; set; }

        // progress of the current move, 0..1
        public float Alpha => IsMoving ? Time / Duration : 1;

        /// <summary>
        /// Also cancels any move in progress.
        /// </summary>
        public void Set(float value)
        {
            Current = value;
            TargetValue = value;
            IsMoving = false;
        }

        // the move lasts 1 / speed seconds; wrapping: jump to the value at once (callers pass their skipProcess)
        public void MoveToWithConstTime(float value, float speed, Func<float, float> f, bool wrapping = false)
        {
            // A speed of zero or less also jumps, since 1 / speed would give no usable duration.
            if (wrapping || speed <= 0)
            {
                Set(value);
                return;
            }
            StartValue = Current;
            TargetValue = value;
            Time = 0;
            Duration = 1 / speed;
            // A null function means linear movement.
            Function = f ?? Helper.Trivial;
            IsMoving = true;
        }

        // after a drag: glide back into [MinValue, MaxValue]
        public void MoveByInertia()
        {
            if (Current > MaxValue) MoveToWithConstTime(MaxValue, InertiaSpeed, Helper.Slow);
            else if (Current < MinValue) MoveToWithConstTime(MinValue, InertiaSpeed, Helper.Slow);
        }

        public void OnUpdate(float elapse)
        {
            if (!IsMoving) return;
            Time += elapse;
            if (Time >= Duration)
            {
                // Ending through Set lands exactly on the target and clears IsMoving, so float
                // error cannot leave Current short of it.
                Set(TargetValue);
                return;
            }
            // With speed 2 the duration is 0.5, so after 0.25 seconds with Trivial, Current is
            // halfway from start to target.
            Current = Function(Time / Duration).Interpolate(StartValue, TargetValue);
        }
    }
}
