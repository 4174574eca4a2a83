// Stand-in for Unity's UnityEngine.Display: one 1920 x 1080 monitor.
namespace UnityEngine
{
    public class Display
    {
        public static Display main { get; } = new Display();

        public int systemWidth
        {
            // These sizes are fixed, while Unity reports the real monitor.
            get { return 1920; }
        }

        public int systemHeight
        {
            get { return 1080; }
        }
    }
}
