// Stand-in for Steamworks.NET (no Steam client here).
namespace Steamworks
{
    public static class SteamUserStats
    {
        public static void RequestCurrentStats()
        {
        }

        /// <summary>
        /// Always false here; Steamworks returns true on success.
        /// </summary>
        public static bool StoreStats()
        {
            return false;
        }

        public static void ResetAllStats(bool bAchievementsToo)
        {
        }

        public static bool SetAchievement(string pchName)
        {
            return false;
        }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = false;
            return false;
        }
    }
}
