/*
 * Implements the platform controller on Steamworks.NET. The constructor registers stats callbacks
 * and quits if Steam must relaunch the app. Otherwise it creates a persistent WinSteamMono object
 * that initialises the API and pumps callbacks. Stats requests form a small state machine: Execute
 * starts one only from Idle and moves to a waiting state, the matching Steam callback returns to
 * Idle, and CheckState throws on any out-of-order step. Achievements map to Steam IDs built from
 * their internal index.
 */
using System;
using DataBaseLib;
using Steamworks;
using UnityEngine;
using Utils;
using Debug = UnityEngine.Debug;

namespace GameLogic
{
	public enum SteamStateType
	{
		WaitPlatformInit,
		Idle,
		WaitRequestCurrentStats,
		WaitStoreStats
	}

	public class SteamPlatformController : PlatformController
	{
		readonly ApplicationConfig ApplicationConfig;
		readonly WinSteamMono WinSteamMono;
		readonly CSteamID PlayerId;

		/// <summary>
		/// Kept in fields so that the registered callback objects stay referenced while the
		/// controller lives.
		/// </summary>
		Callback<UserStatsReceived_t> UserStatsReceivedCallback;
		Callback<UserStatsStored_t> UserStatsStoredCallback;
		
		public SteamPlatformController(ApplicationConfig applicationConfig)
		{
			ApplicationConfig = applicationConfig;
			UserStatsReceivedCallback = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
			UserStatsStoredCallback = Callback<UserStatsStored_t>.Create(OnUserStatsStored);
			State = SteamStateType.Idle;
			
			// http://steamcommunity.com/dev/testingsteamworks
			try
			{
				// RestartAppIfNecessary returns true when the game was not launched through Steam
				// and Steam will relaunch it, so this instance quits.
				if (SteamAPI.RestartAppIfNecessary(new AppId_t(ApplicationConfig.SteamAppId)))
				{
					UnityEngine.Application.Quit();
					return;
				}
			}
			catch (System.DllNotFoundException e)
			{
				UnityEngine.Debug.LogError("[Steamworks.NET] Could not load [lib]steam_api.dll/so/dylib. It's likely not in the correct location. Refer to the README for more details.\n" + e + this);
				UnityEngine.Application.Quit();
				return;
			}

			// DontDestroyOnLoad keeps the component alive across scene loads, so its Update keeps
			// running Steam callbacks.
			var initSteamMonoObject = new UnityEngine.GameObject("WinSteamMono");
			initSteamMonoObject.AddComponent<WinSteamMono>();
			UnityEngine.GameObject.DontDestroyOnLoad(initSteamMonoObject);
			WinSteamMono = initSteamMonoObject.GetComponent<WinSteamMono>();
			WinSteamMono.Init();

			// Initializes the Steamworks API.
			// If this returns false then this indicates one of the following conditions:
			// [*] The Steam client isn't running. A running Steam client is required to provide implementations of the various Steamworks interfaces.
			// [*] The Steamworks API library was built against a different Steamworks API version than the version you are calling it from.
			// [*] You are running on a Mac and your executable wasn't built as a .app bundle. The Steamworks API requires a .app bundle in
			// order to function properly. Don't run it from Unity3D you monkeys! It's lame!
			// Refer to Valve's documentation for more information.
			if (!WinSteamMono.Initialized)
			{
				UnityEngine.Debug.LogError("[Steamworks.NET] SteamAPI_Init() failed. Refer to Valve's documentation or the comment above this line for more information." + this);
				return;
			}
			// Reached only after successful init; on any early return PlayerId keeps its default
			// value.
			PlayerId = SteamUser.GetSteamID();
		}

		public SteamStateType State { get; private set; }

		void CheckState(SteamStateType stateType)
		{
			if (State != stateType)
			{
				throw new Exception("state != " + stateType);
			}
		}

		#region RequestCurrentStats
		void ExecuteRequestCurrentStats()
		{
			CheckState(SteamStateType.Idle);
			SteamUserStats.RequestCurrentStats();
			// The wait state can be set after the call because the result arrives later, through
			// RunCallbacks in WinSteamMono's Update.
			State = SteamStateType.WaitRequestCurrentStats;
		}

		void OnUserStatsReceived(UserStatsReceived_t result)
		{
			CheckState(SteamStateType.WaitRequestCurrentStats);
			State = SteamStateType.Idle;
		}
		#endregion RequestCurrentStats

		#region StoreStats
		void ExecuteStoreStats()
		{
			CheckState(SteamStateType.Idle);
			var result = SteamUserStats.StoreStats();
			if (result == false)
			{
				throw new Exception("result == false");
			}
			State = SteamStateType.WaitStoreStats;
		}

		void OnUserStatsStored(UserStatsStored_t result)
		{
			CheckState(SteamStateType.WaitStoreStats);
			State = SteamStateType.Idle;
		}
		#endregion StoreStats

		#region ResetAllStats
		void ExecuteResetAllStats()
		{
			CheckState(SteamStateType.Idle);
			SteamUserStats.ResetAllStats(true);
			// Passing true also clears achievements. The reset waits for the same stored callback
			// as StoreStats and returns to Idle through OnUserStatsStored.
			State = SteamStateType.WaitStoreStats;
		}
		#endregion ResetAllStats

		public override void SetAchievementState(Index1<AchievementSet> achievementIndex)
		{
			// Changes only the local achievement state; under Steamworks it reaches the servers
			// after a stats store.
			var result = SteamUserStats.SetAchievement(GetAchievementId(achievementIndex));
			if (result == false)
			{
				throw new Exception("result == false");
			}
		}

		public override bool GetAchievementState(Index1<AchievementSet> achievementIndex)
		{
			var id = GetAchievementId(achievementIndex);
			var value = false;
			// The call's success flag is ignored, so an unknown ID reads as not achieved.
			var result = SteamUserStats.GetAchievement(id, out value);
			return value;
		}

		public override string GetDefaultLanguageId()
		{
			// Maps Steam's language API names to the game's language IDs, so for example german
			// gives de; any other language returns null.
			var result = SteamApps.GetCurrentGameLanguage();
			switch (result)
			{
				case "english":
					return "en";
				case "russian":
					return "ru";
				case "german":
					return "de";
				case "spanish":
					return "es";
				case "french":
					return "fr";
				case "italian":
					return "it";
				case "dutch":
					return "nl";
				case "brazilian":
					return "ptBr";
				case "japanese":
					return "jp";
			}
			return null;
		}

		public override void OnGui()
		{
			UnityEngine.GUILayout.Label(State.ToString());
			foreach (var achievementIndex in SetInfoHelper.AchievementSet)
			{
				var id = GetAchievementId(achievementIndex);
				var getResult = false;
				var result = SteamUserStats.GetAchievement(id, out getResult);
				UnityEngine.GUILayout.Label(id + " " + result + " " + getResult);
				if (UnityEngine.GUILayout.Button("Set"))
				{
					SetAchievementState(achievementIndex);
				}
			}

			if (UnityEngine.GUILayout.Button("Store"))
			{
				StoreStats();
			}

			if (UnityEngine.GUILayout.Button("Reset"))
			{
				ResetAllStats();
			}
		}

		public override bool IsIdle()
		{
			return State == SteamStateType.Idle;
		}

		#region Execute
		/// <summary>
		/// Each branch throws unless State is Idle, and any request type other than these three
		/// also throws.
		/// </summary>
		protected override void Execute(Request request)
		{
			if (request is StoreStatsRequest)
			{
				ExecuteStoreStats();
			}
			else if (request is RequestCurrentStatsRequest)
			{
				ExecuteRequestCurrentStats();
			}
			else if (request is ResetAllStatsRequest)
			{
				ExecuteResetAllStats();
			}
			else
			{
				throw new Exception(request.GetType().ToString());
			}
		}

		static string GetAchievementId(Index1<AchievementSet> achievementIndex)
		{
			// For example, the achievement with internal index 3 maps to NEW_ACHIEVEMENT_1_3.
			return "NEW_ACHIEVEMENT_1_" + SetInfoHelper.AchievementSet.GetInternalIndex(achievementIndex);
		}
		#endregion Execute
	}
}
