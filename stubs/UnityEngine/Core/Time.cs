// Stand-in for Unity's UnityEngine.Time: the loop's fixed step.
namespace UnityEngine
{
    /// <summary>
    /// Time moves only by the step given to Advance, not by real frame time as in Unity.
    /// </summary>
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }

        internal static void Reset()
        {
            deltaTime = 0;
            time = 0;
        }

        internal static void Advance(float step)
        {
            deltaTime = step;
            time += step;
        }
    }
}
