/*
 * Shows its root only while the game is not paused, checked every frame.
 */
using UnityEngine;

using TMPro;

public class VSPauseButton : MonoBehaviour
{
	GameObject m_root;

	void Awake()
	{
		m_root = VSUtil.FindChildComponent<Transform> (gameObject, "Root").gameObject;
	}

	void Update()
	{
		m_root.SetActive (!DORNEMEXPauseController.GetGlobal ().IsPaused ());
	}
}
