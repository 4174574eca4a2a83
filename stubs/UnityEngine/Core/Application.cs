// Stand-in for Unity's UnityEngine.Application: data folders, Quit ending the frame loop, OpenURL printing.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static string dataPath { get; internal set; } = Path.Combine(AppContext.BaseDirectory, "Assets");
        public static string persistentDataPath { get; internal set; } = Path.Combine(Path.GetTempPath(), "TravelMosaics");

        public static string streamingAssetsPath
        {
            get { return dataPath + "/StreamingAssets"; }
        }

        /// <summary>
        /// Always true here; Unity reports whether the player window has focus.
        /// </summary>
        public static bool isFocused
        {
            get { return true; }
        }

        public static void Quit()
        {
            Host.quitRequested = true;
        }

        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL " + url);
        }
    }
}
