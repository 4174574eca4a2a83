/*
 * Holds the shared services for the game's state machine. The constructor reads config.txt from
 * StreamingAssets and uses it to pick the resource loader. It then creates the platform controller
 * and the settings, cursor, cheat, focus and purchase managers, and creates the promo service.
 * Game data is built separately by InitData, so properties that read through Data need InitData
 * first; the two sound helpers skip their work while Data is null.
 */
using System;
using DataBaseLib;
using Utils;

namespace GameLogic
{
	public class StateMachineData : ILocalizer
	{
		public readonly Random Random;
		public readonly IResourceLoader StreamingAssetsLoader;
		public readonly PlatformController PlatformController;
		public readonly LogMessager LogMessager;
		public readonly ResourceReferenceManager ResourceReferenceManager;
		public readonly ApplicationConfig ApplicationConfig;
		public readonly SettingsManager SettingsManager;
		public readonly AssetBundleManager AssetBundleManager;
		public readonly CheatManager CheatManager;
		public readonly FocusManager FocusManager;
		public readonly CursorManager CursorManager;
		public readonly IResourceLoader ResourceLoader;
		public readonly PurchaseManager PurchaseManager;

		public Data Data;

		public StateMachineData()
		{
			LogMessager = new LogMessager();
			StreamingAssetsLoader = new SystemResourceLoader(UnityEngine.Application.streamingAssetsPath + "/");
			Random = new Random();
			ResourceReferenceManager = new ResourceReferenceManager();
			// The config is read first because the loader choice, asset bundles, platform
			// controller and settings below all take ApplicationConfig.
			ApplicationConfig = new ApplicationConfig(StreamingAssetsLoader.ReadAllText("config.txt"));
			// With UseUnityResource, game resources come from a UnityResourceLoader; otherwise the
			// StreamingAssets loader is reused for them.
			if (ApplicationConfig.UseUnityResource)
			{
				ResourceLoader = new UnityResourceLoader("", LogMessager);
			}
			else
			{
				ResourceLoader = StreamingAssetsLoader;
			}

			AssetBundleManager = new AssetBundleManager(ApplicationConfig);
			PlatformController = CreatePlatformController(ApplicationConfig);
			// Settings receive two language defaults, one from the config and one from the
			// platform, so the platform controller must already exist here.
			SettingsManager = new SettingsManager(ApplicationConfig.GetDefaultLanguageId(), PlatformController.GetDefaultLanguageId(), ApplicationConfig);
			CursorManager = new CursorManager(SettingsManager);
			CheatManager = new CheatManager();
			FocusManager = new FocusManager();
			PurchaseManager = new PurchaseManager();
			
			PromoService.Create(ApplicationConfig);
		}

		public SoundManager SoundManager { get { return Data.SoundManager; } }
		public DataBase DataBase { get { return Data.DataBase; } }
		public LevelDataBase LevelDataBase { get { return Data.LevelDataBase; } }
		public PaletteData PaletteData { get { return Data.PaletteData; } }
		public ProfileManager ProfileManager { get { return Data.ProfileManager; } }

		public void OnFrameStart()
		{
			FocusManager.OnFrameStart();
		}

		public void OnUpdate(float elapse)
		{
			AssetBundleManager.OnUpdate();
			LogMessager.OnUpdate();
			CheatManager.OnUpdate(elapse);
			CursorManager.OnUpdate(elapse);
			// Goes through the null-checked helper, so OnUpdate can run before InitData.
			SoundManagerOnUpdate(elapse);
			PlatformController.OnUpdate();
			PromoService.Instance.OnUpdate();
		}

		public void OnFrameEnd()
		{
			FocusManager.OnFrameEnd();
		}

		PlatformController CreatePlatformController(ApplicationConfig applicationConfig)
		{
			switch (applicationConfig.Platform)
			{
				case ApplicationConfig.PlatformType.WindowsSteam:
					return new SteamPlatformController(ApplicationConfig);
			}
			// Every platform other than WindowsSteam falls back to the empty controller.
			return new EmptyPlatformController();
		}

		public void InitData()
		{
			Data = new Data(ApplicationConfig, ResourceLoader, AssetBundleManager, LogMessager, SettingsManager, Random);
		}

		public string GetLocalizedText(LocalizedTextType type)
		{
			return Data.DataBase.GetLocalizedText(type);
		}
		public string GetLocalizedNumber(int number)
		{
			return Data.DataBase.GetLocalizedNumber(number);
		}

		public void SoundManagerPlayMusic(MusicType type)
		{
			if (Data != null)
			{
				SoundManager.PlayMusic(type);
			}
		}

		public void SoundManagerOnUpdate(float elapse)
		{
			if (Data != null)
			{
				SoundManager.OnUpdate(elapse);
			}
		}

		/// <summary>
		/// For each achievement the current profile holds, the platform is told to set it only if
		/// it does not already report it as set. With no current profile, nothing happens.
		/// </summary>
		public void SyncAchievement()
		{
			if (ProfileManager.CurrentProfile != null)
			{
				foreach (var achievementIndex in ProfileManager.CurrentProfile.AchievementListLogic)
				{
					if (!PlatformController.GetAchievementState(achievementIndex))
					{
						PlatformController.SetAchievementState(achievementIndex);
					}
				}
			}
		}
	}
}
