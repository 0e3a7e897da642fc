/*
 * Loads the configured scene on the first Update in which the app manager reports that it is
 * initialised.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DORNEMEX.Globals;

namespace DORNEMEX.UI.Screens.Start
{
	public class StartSceneLoader : MonoBehaviour
	{
		[SerializeField]
		private string m_sceneName;

		private void Update()
		{
			if (AppManager.IsInited())
			{
				SceneManager.LoadScene(m_sceneName);
			}
		}
	}
}
