/*
 * Restricts display auto-rotation to the two landscape orientations through a native User32 call.
 * The call is made only when the reported operating system string contains Windows 8. The file
 * also supplies the case-insensitive substring test used for that check.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

namespace GameLogic
{
    public static class OrientationHelper
    {
        /// <summary>
        /// These are bit flags; they are combined with OR into the integer passed to the native
        /// call.
        /// </summary>
        enum OrientationPreference
        {
            OrientationPreferenceNone = 0,
            OrientationPreferenceLandscape = 0x01,
            OrientationPreferencePortrait = 0x02,
            OrientationPreferenceLandscapeFlipped = 0x04,
            OrientationPreferencePortraitFlipped = 0x08
        };
        
        [DllImport("User32.dll", EntryPoint = "SetDisplayAutoRotationPreferences")]
        public static extern bool SetDisplayAutoRotationPreferences(int value);

        public static void SetScreenOrientationToLandscape()
        {
            if (IsWin8OrHigher())
            {
                SetDisplayAutoRotationPreferences((int) (OrientationPreference.OrientationPreferenceLandscape | OrientationPreference.OrientationPreferenceLandscapeFlipped));
            }
        }

        static bool IsWin8OrHigher()
        {
            // Matches the text Windows 8 anywhere in the system string, ignoring case; any other
            // string skips the native call.
            return SystemInfo.operatingSystem.ContainsSubstring("Windows 8");
        }

        public static bool ContainsSubstring(this string string1, string substring)
        {
            // Uses an ordinal comparison that ignores case. An empty substring is found at index
            // 0, so it returns true.
            var index = string1.IndexOf(substring, StringComparison.OrdinalIgnoreCase);
            return index >= 0;
        }
    }
}
