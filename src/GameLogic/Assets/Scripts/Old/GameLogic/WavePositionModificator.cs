/*
 * Pushes a position outward along its offset from a cell by a damped sine wave whose front
 * advances with Time and is scaled by Amplitude.
 */
using UnityEngine;

namespace GameLogic
{
    public class WavePositionModificator : PositionModificator
    {
        public WavePositionModificator(float amplitude, Index2<LevelGrid> cellCoord) : base(amplitude, cellCoord)
        {
        }

        protected override Vector2 GetShift(Vector2 delta)
        {
            var length = delta.magnitude;
            var direction = delta.normalized;
            // The argument grows by 30 per time unit and falls with distance. For example, length
            // 32 gives 2 + 30·1 − 32 = 0 at Time 1, so farther points start moving later.
            var shiftLength = Form(2f + 30f * Time - length) * Amplitude;

            return direction * shiftLength;
        }

        static float Form(float x)
        {
            // The value is zero until the wave arrives. After that it is a sine decaying by
            // e^(−x/2); for example, x = π/2 gives about 0.456.
            if (x < 0f)
            {
                return 0f;
            }

            return Mathf.Exp(-x/2) * Mathf.Sin(x);
        }
    }
}
