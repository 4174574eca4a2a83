/*
 * Unity component that initialises the Steamworks API, then pumps its callbacks every frame and
 * shuts it down on destroy, both only if Init succeeded.
 */
using UnityEngine;

namespace GameLogic
{
	public class WinSteamMono : MonoBehaviour
	{
		public bool Initialized;

		public bool Init()
		{
			Initialized = Steamworks.SteamAPI.Init();
			return Initialized;
		}

		public void Update()
		{
			if (!Initialized)
			{
				return;
			}

			Steamworks.SteamAPI.RunCallbacks();
		}

		void OnDestroy()
		{
			if (!Initialized)
			{
				return;
			}

			Steamworks.SteamAPI.Shutdown();
		}
	}
}
