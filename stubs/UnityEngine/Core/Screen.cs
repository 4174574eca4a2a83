// Stand-in for Unity's UnityEngine.Screen: 1280 x 720 unless the host or the game sets it.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static bool fullScreen { get; set; }

        public static Resolution[] resolutions
        {
            get
            {
                // A fixed pair, where Unity lists the display's supported resolutions.
                return new[]
                {
                    new Resolution { width = 1280, height = 720 },
                    new Resolution { width = 1920, height = 1080 }
                };
            }
        }

        public static void SetResolution(int w, int h, bool full)
        {
            width = w;
            height = h;
            fullScreen = full;
        }

        internal static void Reset()
        {
            width = 1280;
            height = 720;
            fullScreen = false;
        }
    }
}
