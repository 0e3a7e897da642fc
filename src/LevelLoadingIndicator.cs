/*
 * Provides a full-screen loading indicator that blocks controller input while shown. Awake caches
 * the canvas and the first child Image, then deactivates the object. StartLoad turns the object,
 * camera and canvas back on, makes the image opaque and disables input; EndLoad reverses this.
 * Load text lines collect in a builder that each StartLoad clears.
 */
using DORNEMEX.GameState;
using DORNEMEX.Globals;
using DORNEMEX.UI.ElementControllers;
using System.Collections;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class LevelLoadingIndicator : MonoBehaviour, ILoadingIndicator {

	Canvas m_canvas;

	public Camera m_camera;

	[SerializeField]
	TextMeshProUGUI m_text;

	Image m_image;

	private StringBuilder m_load_text;

	/// <summary>
	/// Everything is turned off in one step, and the coroutine ends without waiting a frame.
	/// </summary>
	IEnumerator fade_out() {
		m_camera.enabled = false;
		m_camera.gameObject.SetActive(false);
		m_canvas.enabled = false;
		DORNEMEX.Input.DORNEMEX_ControllerInput.SetInputActive(true);
		// Deactivating the object comes last, since it stops any coroutine running on it.
		gameObject.SetActive(false);
		yield break;
	}

	// Use this for initialization
	void Awake() {
		m_load_text = new StringBuilder(4096);

		m_image = GetComponentInChildren<Image>();

		m_canvas = GetComponent<Canvas>();
		gameObject.SetActive(false);
	}

	public void StartLoad() {
        // Clearing the builder keeps entries from a previous load from carrying over.
        m_load_text.Length = 0;
		m_load_text.Append("Load Times:");

		gameObject.SetActive(true);

		m_camera.gameObject.SetActive(true);
		m_camera.enabled = true;
		m_canvas.enabled = true;
		// Restores full alpha while keeping the image's colour.
		m_image.color = new Color(m_image.color.r, m_image.color.g, m_image.color.b, 1);
		DORNEMEX.Input.DORNEMEX_ControllerInput.SetInputActive(false);
	}

	public void EndLoad() {
		StartCoroutine(fade_out());
	}

	public void SetLoadingText(string text) {
		m_load_text.Append("\n");
		m_load_text.Append(text);
	}
}
