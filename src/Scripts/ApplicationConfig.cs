/*
 * Holds the application's startup settings read from a key/value text file parsed by the Config
 * base, whose Dictionary maps each key to a list of values. The file constructor copies the first
 * value of each known key into readonly fields. It reads the language list first because the
 * per-language bundle tables are keyed by it, then parses the platform and Steam id and validates
 * them. Inited reports whether the required fields are filled, and the static helpers translate
 * platform names and build per-language keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Utils;

namespace GameLogic {
	public class ApplicationConfig: Config
	{
		/// <summary>
		/// None is only the default for configs built without a file; StringToPlatformType never
		/// returns it and PlatformToString rejects it.
		/// </summary>
		public enum PlatformType {
			None,
			Windows,
			Osx,
			WindowsSteam,
			OsxSteam,
		}
		
		/// <summary>
		/// Key names looked up in the parsed file; the localization keys are suffixed per language
		/// by ConfigParam.
		/// </summary>
		private const string DataBasePathParam = "database_path";
		private const string UseUnityResourceParam = "use_unity_resource";
		public const string BackgroundsScenesBundleParam = "backgrounds_scenes_bundle";
		public const string DatabaseBundleParam = "database_bundle";
		public const string LocalizationBaseBundleParam = "localization_base_bundle";
		public const string LocalizationMobileBundleParam = "localization_mobile_bundle";
		public const string LocalizationPuzzleBundleParam = "localization_puzzle_bundle";
		public const string LocalizationEasymodeBundleParam = "localization_easymode_bundle";
		public const string LocalizationSequelBundleParam = "localization_sequel_bundle";
	    public const string LocalizationFlagBundleParam = "localization_flag_bundle";
		public const string LogoBundleParam = "logo_bundle";
		public const string StoreItemBundleParam = "store_item_bundle";
		public const string PuzzleTexturesBundleParam = "puzzle_textures_bundle";
		public const string PuzzleBackgroundsSmallBundleParam = "puzzle_backgrounds_small_bundle";
		public const string PuzzleBackgroundsOrigBundleParam = "puzzle_backgrounds_orig_bundle";
		public const string LevelDataBaseBundleParam = "level_data_base_bundle";
		public const string BackgroundsAssetsBundleParam = "backgrounds_assets_bundle";
		public const string AchievementBundleParam = "achievement_bundle";
		public const string MusicBundleParam = "music_bundle";
		
		public const string UsedLanguageParam = "used_language";
		public const string PromoPortalParam = "promo_portal";
		public const string PromoLangParam = "promo_lang";
		public const string PromoGameNameParam = "promo_game_name";
		public const string OldVersionProfilePathParam = "old_version_profile_path";
		public const string PlatformParam = "platform";
		public const string SteamAppIdParam = "steamAppId";
		
		/// <summary>
		/// Exact, case-sensitive spellings accepted for the platform key, e.g. "OSX" but not "Osx".
		/// </summary>
		public const string WindowsPlatformValue = "Windows";
		public const string OsxPlatformValue = "OSX";
		public const string WindowsSteamPlatformValue = "WindowsSteam";
		public const string OsxSteamPlatformValue = "OSXSteam";

		public readonly string DataBasePath;
		public readonly bool UseUnityResource;
		public readonly string BackgroundsScenesBundle;
		public readonly string DatabaseBundle;
		public readonly Dictionary<string, string> LocalizationBaseBundle;
		public readonly Dictionary<string, string> LocalizationMobileBundle;
		public readonly Dictionary<string, string> LocalizationPuzzleBundle;
		public readonly Dictionary<string, string> LocalizationEasymodeBundle;
		public readonly Dictionary<string, string> LocalizationSequelBundle;
	    public readonly Dictionary<string, string> LocalizationFlagBundle;
		public readonly string LogoBundle;
		public readonly string StoreItemBundle;
		public readonly string PuzzleTexturesBundle;
		public readonly string PuzzleBackgroundsSmallBundle;
		public readonly string PuzzleBackgroundsOrigBundle;
		public readonly string LevelDataBaseBundle;
		public readonly string BackgroundsAssetsBundle;
		public readonly string AchievementBundle;
		public readonly string MusicBundle;
		public readonly string PromoPortal;
		public readonly string PromoLang;
		public readonly string PromoGameName;
		public readonly string OldVersionProfilePath;
		public readonly PlatformType Platform;
		public readonly uint SteamAppId;
		/// <summary>
		/// Starts empty so ExistLanguage and the per-language lookups work even when the file has
		/// no used_language key.
		/// </summary>
		public readonly List<string> UsedLanguageList = new List<string>();

		public ApplicationConfig() {}

		/// <summary>
		/// Sets only the database path and resource flag, so Inited returns false for a config
		/// built this way because the bundle fields stay null.
		/// </summary>
		public ApplicationConfig(string dataBasePath, bool useUnityResource) {
			DataBasePath = dataBasePath;
			UseUnityResource = useUnityResource;
		}


		
		public ApplicationConfig(string fileText):
			base(fileText)
		{ 
			// Absent keys leave fields at their defaults, and FirstOrDefault yields null for a key
			// with no values.
			if (Dictionary.ContainsKey(DataBasePathParam))
				DataBasePath = Dictionary[DataBasePathParam].FirstOrDefault();

			if (Dictionary.ContainsKey(UseUnityResourceParam))
			{
				string param = Dictionary[UseUnityResourceParam].FirstOrDefault();
				// Only the exact lowercase string "true" enables it; "True" or "1" leave it false.
				if (param == "true") UseUnityResource = true;
			}

			// Must run before the localization GetParam calls below, which iterate
			// UsedLanguageList; the field becomes the parsed value list itself.
			if (Dictionary.ContainsKey(UsedLanguageParam))
			{
				UsedLanguageList = Dictionary[UsedLanguageParam];
			}
			
			GetParam(ref BackgroundsScenesBundle, BackgroundsScenesBundleParam);
			GetParam(ref DatabaseBundle, DatabaseBundleParam);
			GetParam(ref LocalizationBaseBundle, LocalizationBaseBundleParam);
			GetParam(ref LocalizationMobileBundle, LocalizationMobileBundleParam);
			GetParam(ref LocalizationPuzzleBundle, LocalizationPuzzleBundleParam);
			GetParam(ref LocalizationEasymodeBundle, LocalizationEasymodeBundleParam);
			GetParam(ref LocalizationSequelBundle, LocalizationSequelBundleParam);
		    GetParam(ref LocalizationFlagBundle, LocalizationFlagBundleParam);
			GetParam(ref LogoBundle, LogoBundleParam);
			GetParam(ref StoreItemBundle, StoreItemBundleParam);
			GetParam(ref PuzzleTexturesBundle, PuzzleTexturesBundleParam);
			GetParam(ref PuzzleBackgroundsSmallBundle, PuzzleBackgroundsSmallBundleParam);
			GetParam(ref PuzzleBackgroundsOrigBundle, PuzzleBackgroundsOrigBundleParam);
			GetParam(ref LevelDataBaseBundle, LevelDataBaseBundleParam);
			GetParam(ref BackgroundsAssetsBundle, BackgroundsAssetsBundleParam);
			GetParam(ref AchievementBundle, AchievementBundleParam);
			GetParam(ref MusicBundle, MusicBundleParam);
			GetParam(ref PromoPortal, PromoPortalParam);
			GetParam(ref PromoLang, PromoLangParam);
			GetParam(ref PromoGameName, PromoGameNameParam);
			GetParam(ref OldVersionProfilePath, OldVersionProfilePathParam);

			// A missing or unrecognised platform reaches StringToPlatformType's default branch and
			// throws, so the key is effectively required.
			string platform = null;
			GetParam(ref platform, PlatformParam);
			Platform = StringToPlatformType(platform);
			
			string steamAppIdParam = null;
			GetParam(ref steamAppIdParam, SteamAppIdParam);
			// uint.Parse throws on a non-numeric, negative or out-of-range value; an absent key
			// leaves SteamAppId at 0.
			if (steamAppIdParam != null) {
				SteamAppId = uint.Parse(steamAppIdParam);
			}
			// Only WindowsSteam requires a non-zero id here.
			if (Platform == PlatformType.WindowsSteam && SteamAppId == 0) {
				throw new Exception("Platform == PlatformType.WindowsSteam && SteamAppId == 0");
			}
		}



		/// <summary>
		/// Leaves the variable untouched when the key is absent, so the caller's initial null
		/// survives.
		/// </summary>
		private void GetParam(ref string variable, string param)
		{
			if (Dictionary.ContainsKey(param))
			{
				variable = Dictionary[param].FirstOrDefault();
			}	 
		}

		/// <summary>
		/// Builds one entry per used language. With languages en and de, it reads
		/// localization_base_bundle[en] and localization_base_bundle[de]. Any missing language key
		/// throws, and with no languages the result is an empty, non-null table.
		/// </summary>
		private void GetParam(ref Dictionary<string, string> variable, string param)
		{
			variable = new Dictionary<string, string>();
			foreach (string languageId in UsedLanguageList)
			{
				string languageParam = ConfigParam(param, languageId);
				if (Dictionary.ContainsKey(languageParam))
				{
					variable[languageId] = Dictionary[languageParam].FirstOrDefault();
				}
				else
				{
					throw new Exception(String.Format("There is no param {0}", languageParam.Envelope()));
				}
			}
		}

		/// <summary>
		/// True only when every listed field is non-null; LocalizationFlagBundle, the promo fields,
		/// OldVersionProfilePath and the platform values are not checked. With the file constructor
		/// the localization tables are never null, so their checks matter only for the other
		/// constructors.
		/// </summary>
		public bool Inited() {
			return DataBasePath != null
			       && BackgroundsScenesBundle != null
			       && DatabaseBundle != null
			       && LocalizationBaseBundle != null
			       && LocalizationMobileBundle != null
			       && LocalizationPuzzleBundle != null
			       && LocalizationEasymodeBundle != null
			       && LocalizationSequelBundle != null
			       && LogoBundle != null
			       && StoreItemBundle != null
			       && PuzzleTexturesBundle != null
			       && PuzzleBackgroundsSmallBundle != null
			       && PuzzleBackgroundsOrigBundle != null
			       && LevelDataBaseBundle != null
			       && BackgroundsAssetsBundle != null
			       && AchievementBundle != null
			       && MusicBundle != null
			       && UsedLanguageList != null;
		}

		/// <summary>
		/// The first listed language is the default; First throws when the list is empty.
		/// </summary>
		public string GetDefaultLanguageId()
		{
			return UsedLanguageList.First();
		}
		
		/// <summary>
		/// Example: ("music_bundle", "en") gives "music_bundle[en]".
		/// </summary>
		public static string ConfigParam(string param, string languageId) {
			return string.Format("{0}[{1}]", param, languageId);
		}

		public static string PlatformToString(PlatformType platformType)
		{
			switch (platformType) {
			case PlatformType.Osx:
				return OsxPlatformValue;
			case PlatformType.OsxSteam:
				return OsxSteamPlatformValue;
			case PlatformType.Windows:
				return WindowsPlatformValue;
			case PlatformType.WindowsSteam:
				return WindowsSteamPlatformValue;
			default:
				throw new Exception(); 
			}
		}

		/// <summary>
		/// Inverse of PlatformToString; null or any other string throws.
		/// </summary>
		public static PlatformType StringToPlatformType(string platform)
		{
			switch (platform) {
			case OsxPlatformValue:
				return PlatformType.Osx;
			case OsxSteamPlatformValue:
				return PlatformType.OsxSteam;
			case WindowsPlatformValue:
				return PlatformType.Windows;
			case WindowsSteamPlatformValue:
				return PlatformType.WindowsSteam;
			default:
				throw new Exception();
			}
		}	

		/// <summary>
		/// Exact, case-sensitive match against the configured language ids.
		/// </summary>
		public bool ExistLanguage(string languageId)
		{
			return UsedLanguageList.Contains(languageId);					   
		}
	}
}
