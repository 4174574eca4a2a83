// Stand-in for Steamworks.NET (no Steam client here).
namespace Steamworks
{
    public static class SteamAPI
    {
        // The licence check: the game was not started by Steam, so it must be restarted through Steam.
        public static bool RestartAppIfNecessary(AppId_t unOwnAppID)
        {
            return true;
        }

        // No Steam client is running.
        public static bool Init()
        {
            return false;
        }

        /// <summary>
        /// Dispatches no callbacks here.
        /// </summary>
        public static void RunCallbacks()
        {
        }

        public static void Shutdown()
        {
        }
    }
}
