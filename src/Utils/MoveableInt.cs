/*
 * Keeps an integer whose new value is known at once, while a MoveableFloat animates the displayed
 * value towards it.
 */
using System;

namespace Utils
{
    public class MoveableInt
    {
        private readonly MoveableFloat Value = new MoveableFloat(0);

        public int CurrentInt { get; private set; }
        public float CurrentFloat => Value.Current;

        public void Set(int value)
        {
            CurrentInt = value;
            Value.Set(value);
        }

        // constTime: the move lasts 1 / speed whatever the distance, else speed is units per second
        public void MoveTo(int value, float speed, Func<float, float> f, bool constTime)
        {
            // Without constTime the duration is distance / speed, so moving from 0 to 4 at speed 2
            // takes 2 seconds. A distance under 1 keeps speed unchanged, which also avoids
            // dividing by zero.
            float distance = Math.Abs(value - Value.Current);
            CurrentInt = value;
            Value.MoveToWithConstTime(value, constTime || distance < 1 ? speed : speed / distance, f);
        }

        public void Shift(int delta, float speed, Func<float, float> f, bool constTime)
        {
            // Shifts from the target rather than the displayed value, so quick repeated shifts add
            // up.
            MoveTo(CurrentInt + delta, speed, f, constTime);
        }

        public void OnUpdate(float elapse)
        {
            Value.OnUpdate(elapse);
        }
    }
}
