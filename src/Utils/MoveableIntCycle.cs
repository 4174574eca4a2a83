/*
 * Keeps a position on a cycle both as an int wrapped into [0, Count) and as a float that moves
 * smoothly toward that position's share of Period.
 */
using System;

namespace Utils
{
    // an int in [0, count) whose float view runs over [0, period), e.g. a direction and its angle
    public class MoveableIntCycle
    {
        private readonly int Count;
        private readonly float Period;
        private readonly MoveableFloat Value = new MoveableFloat(0);

        public MoveableIntCycle(int count, float period)
        {
            Count = count;
            Period = period;
        }

        public int CurrentInt { get; private set; }
        public float CurrentFloat => Value.Current;

        public void Set(int value)
        {
            // Mod wraps negative and large values, so Set(-1) with Count 4 gives 3.
            CurrentInt = value.Mod(Count);
            Value.Set(CurrentInt * Period / Count);
        }

        public void Shift(int delta, float speed, Func<float, float> f)
        {
            float start = Value.Current.Mod(Period);
            CurrentInt = (CurrentInt + delta).Mod(Count);
            Value.Set(start);
            float end = CurrentInt * Period / Count;
            // The target is moved by whole periods to the one nearest start plus the step, so the
            // float never runs the long way round. For example, with Count 4 and Period 360,
            // shifting 3 by +1 gives end 0 plus 1*360, which is 360, and the float moves 270 to
            // 360 rather than back to 0.
            end += (float)Math.Round((start + delta * Period / Count - end) / Period) * Period;
            Value.MoveToWithConstTime(end, speed, f);
        }

        public void OnUpdate(float elapse)
        {
            Value.OnUpdate(elapse);
        }
    }
}
