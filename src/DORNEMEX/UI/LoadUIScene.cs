/*
 * Loads the configured scene once the intro movie has finished and the UI init component reports
 * ready. Both are polled each frame. At Start it waits for the app manager and, if the command
 * line asks for a graphics reset, switches to the last listed screen resolution in fullscreen.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using DORNEMEX.Types;
using DORNEMEX.Globals;

namespace DORNEMEX.UI
{
	public class LoadUIScene : MonoBehaviour
	{
		[SerializeField]
		private string m_sceneName;

		[SerializeField]
		private PlayIntroMovie m_movie_play;

		[SerializeField]
		private UIInit m_uiinit;

		private IEnumerator Start()
		{
			while (!AppManager.IsInited())
			{
				yield return null;
			}
			if (PlatformProxy.platformFeatures.GetCommandLineParams().ShouldResetGraphics())
			{
				Resolution[] resolutions = Screen.resolutions;
				int last_idx = resolutions.Length - 1;
				Screen.SetResolution(resolutions[last_idx].width, resolutions[last_idx].height, true);
			}
		}

		/// <summary>
		/// The condition stays true once it is met, so LoadScene is called on every frame until the
		/// scene changes.
		/// </summary>
		private void Update()
		{
			if (m_movie_play.IsMovieDone() && m_uiinit.IsInited())
			{
				SceneManager.LoadScene(m_sceneName);
			}
		}
	}
}
