// Stand-in for Steamworks.NET (no Steam client here).
namespace Steamworks
{
    public static class SteamApps
    {
        public static string GetCurrentGameLanguage()
        {
            return "english";
        }
    }
}
