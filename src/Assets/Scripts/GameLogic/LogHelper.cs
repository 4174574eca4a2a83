/*
 * Extension methods that write vectors and level numbers as bracketed, comma-separated text; for
 * example, a Vector2 of 1.5 and 2 gives [1.5, 2], and a LevelNumber gives [Level, Sublevel].
 * string.Format follows the current culture, so 1.5 may print as 1,5.
 */
using UnityEngine;

namespace GameLogic
{
    public static class LogHelper
    {
        public static string Log(this Vector2 vector)
        {
            return string.Format("[{0}, {1}]", vector.x, vector.y);
        }

        public static string Log(this Vector3 vector)
        {
            return string.Format("[{0}, {1}, {2}]", vector.x, vector.y, vector.z);
        }

        public static string Log(this Vector4 vector)
        {
            return string.Format("[{0}, {1}, {2}, {3}]", vector.x, vector.y, vector.z, vector.w);
        }

        public static string Log(this LevelNumber levelNumber)
        {
            return string.Format("[{0}, {1}]", levelNumber.Level, levelNumber.Sublevel);
        }
    }
}
