// Stand-in for Unity's UnityEngine.Mathf.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Only these few of Unity's functions, each passing straight to MathF.
    /// </summary>
    public static class Mathf
    {
        public const float PI = MathF.PI;
        public const float Deg2Rad = MathF.PI / 180f;

        public static float Abs(float f)
        {
            return MathF.Abs(f);
        }

        public static float Sin(float f)
        {
            return MathF.Sin(f);
        }

        public static float Cos(float f)
        {
            return MathF.Cos(f);
        }

        public static float Tan(float f)
        {
            return MathF.Tan(f);
        }

        public static float Exp(float power)
        {
            return MathF.Exp(power);
        }
    }
}
