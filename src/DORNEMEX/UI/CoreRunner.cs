/*
 * Persistent singleton that polls each frame until the car manager is ready, then starts one
 * top-level coroutine. That coroutine mounts all DLC, resets the spotter audio, runs MainRunner to
 * completion, signals a clean exit and quits the application.
 */
using System.Collections;
using UnityEngine;
using DORNEMEX.Globals;
using DORNEMEX.CarManager;
using DORNEMEX.AudioSystem;
using DORNEMEX.Types;

namespace DORNEMEX.UI
{
	public class CoreRunner : MonoPersistentLazySingleton<CoreRunner>
	{
		private bool m_allow_disable;

		public IEnumerator Run()
		{
			// Each PushLoad/PopLoad pair brackets one startup step under a matching label for the
			// loading indicator.
			LoadingIndicator.PushLoad("DLC Mounting");
			yield return PlatformProxy.platformFeatures.GetDLCLoader().MountAllDLC();
			LoadingIndicator.PopLoad("DLC Mounting");
			LoadingIndicator.PushLoad("SpotterManager Loading");
			DORNEMEXAudio.spotterPlayer.SetToDefault();
			LoadingIndicator.PopLoad("SpotterManager Loading");
			MainRunner runner = new MainRunner();
			yield return runner.Run();
			MessageRelay.OnCleanExit();
			m_allow_disable = true;
			Application.Quit();
			yield return null;
		}

		/// <summary>
		/// Starts true and is cleared right after Run is started, so Run launches only once.
		/// </summary>
		private bool run_once = true;

		private void Update()
		{
			if (run_once)
			{
				if (DORNEMEX.CarManager.CarManager.IsReady())
				{
					StartCoroutine(Run());
					run_once = false;
				}
			}
		}

		private void OnApplicationQuit()
		{
			m_allow_disable = true;
		}

		private void OnDisable()
		{
		}
	}
}
