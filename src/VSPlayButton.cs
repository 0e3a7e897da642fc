/*
 * Shows its root only while the game is paused, the inverse of the pause button, checked every
 * frame.
 */
using UnityEngine;

using TMPro;

public class VSPlayButton : MonoBehaviour
{
	GameObject m_root;

	void Awake()
	{
		m_root = VSUtil.FindChildComponent<Transform> (gameObject, "Root").gameObject;
	}

	void Update()
	{
		m_root.SetActive (DORNEMEXPauseController.GetGlobal ().IsPaused ());
	}
}
