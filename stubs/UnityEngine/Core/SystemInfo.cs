// Stand-in for Unity's UnityEngine.SystemInfo.
using System;

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                // Here an FNV-1a hash of the machine name only.
                uint hash = 2166136261;
                foreach (var ch in Environment.MachineName)
                {
                    hash = (hash ^ ch) * 16777619;
                }
                return hash.ToString("x8");
            }
        }

        public static string operatingSystem
        {
            get { return Environment.OSVersion.ToString(); }
        }
    }
}
