// Stand-in for Steamworks.NET (no Steam client here).
namespace Steamworks
{
    public struct AppId_t
    {
        /// <summary>
        /// The value is dropped here, unlike Steamworks.NET.
        /// </summary>
        public AppId_t(uint value)
        {
        }
    }
}
