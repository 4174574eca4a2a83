/*
 * Answers platform queries from three public static flags; FakeMobile makes every mobile check
 * report true at once.
 */
using UnityEngine;

namespace GameLogic
{
	public static class PlatformHelper
    {
        /// <summary>
        /// When set, IsMobile, IsAndroid and IsIos all return true together and IsStandalone
        /// returns false.
        /// </summary>
        public static bool FakeMobile;
        public static bool Ios;
        public static bool Android;

        public const bool EditorMode = false;

        public static string GetDeviceId()
        {
            return SystemInfo.deviceUniqueIdentifier;
        }

        public static bool IsStandalone()
        {
            return !IsMobile();
        }

        public static bool IsMobile()
        {
            return FakeMobile || Ios || Android;
        }

        public static bool IsAndroid()
        {
            return FakeMobile || Android;
        }

        public static bool IsIos()
        {
            return FakeMobile || Ios;
        }
    }
}
