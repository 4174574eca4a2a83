// Stand-in for Steamworks.NET (no Steam client here).
namespace Steamworks
{
    public static class SteamUser
    {
        public static CSteamID GetSteamID()
        {
            // Always a default id.
            return new CSteamID();
        }
    }
}
