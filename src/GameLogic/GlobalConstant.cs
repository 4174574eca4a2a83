/*
 * Holds the version numbers and feature switches as const values, which C# copies into each use at
 * compile time, so changing one needs a rebuild of its callers.
 */
namespace GameLogic
{
	public static class GlobalConstant
	{
		public const string VersionGooglePlay = "1.0.0";
		public const int VersionSuperMajor = 1;
		public const int VersionMajor = 0;
		public const int VersionMinor = 0;
		public const bool ShowFps = false;
		public const bool EnableMusic = false;
		public const bool UseNetLogger = false;
		public const bool CheckSymbol = false;
	}
}
