/*
 * Sets the app run mode to GAME_PROJECT in Awake, so it is set before any Update check, then loads
 * the start UI scene once the app manager reports that it is initialised.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DORNEMEX.Globals;

public class LoadAfterAppManagerInits : MonoBehaviour
{
	[SerializeField]
	private string m_startUiScene;

	private void Awake()
	{
		AppManager.SetAppRunMode(AppManager.AppRunModeType.GAME_PROJECT);
	}

	private void Update()
	{
		if (AppManager.IsInited())
		{
			SceneManager.LoadScene(m_startUiScene);
		}
	}
}
