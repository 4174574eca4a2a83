// Stand-in for Steamworks.NET (no Steam client here).
namespace Steamworks
{
    /// <summary>
    /// No fields here, unlike Steamworks.NET.
    /// </summary>
    public struct UserStatsReceived_t
    {
    }
}
