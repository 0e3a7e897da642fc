/*
 * Works like the plain loading indicator but also shows track details and fades out.
 * SetInformation fills the large screenshot and whichever logo images are assigned, then plays
 * HideDarkener. EndLoad first turns the camera off, then plays Fade and waits each frame until it
 * finishes. Only after that does it hide the canvas, restore input and deactivate the object.
 * StartLoad clears the load text, shows the object, camera and canvas, makes the image opaque and
 * blocks input.
 */
using DORNEMEX.GameState;
using DORNEMEX.Globals;
using DORNEMEX.UI.ElementControllers;
using System.Collections;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class LevelLoadingIndicator_Track : MonoBehaviour, ILoadingIndicator {

	Canvas m_canvas;

	public Camera m_camera;

	[SerializeField]
	TextMeshProUGUI m_debug_text;

    [SerializeField]
    Image m_track_logo_image;
    [SerializeField]
    Image m_event_logo_image;
    [SerializeField]
    Image m_series_logo_image;
    [SerializeField]
	Image m_large_image;
	[SerializeField]
	TextMeshProUGUI m_event_date;
	[SerializeField]
	Animator m_screen_anim;

	Image m_image;

	StringBuilder m_load_text;

	IEnumerator fade_out() {
		m_camera.enabled = false;
        m_camera.gameObject.SetActive(false);

		m_screen_anim.Play("Fade");
		// Updating with zero time applies the Play now, so the state info read below refers to
		// Fade rather than the previous state.
		m_screen_anim.Update(0);
		// normalizedTime reaches 1.0 when one pass of the Fade state completes.
		while (m_screen_anim.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f) {
			yield return null;
		}
		m_canvas.enabled = false;

        DORNEMEX.Input.DORNEMEX_ControllerInput.SetInputActive(true);
        // Deactivation is the final step, because disabling the object stops this coroutine.
        gameObject.SetActive(false);
    }

	// Use this for initialization
	protected void Awake() {
		m_load_text = new StringBuilder(4096);

		m_image = GetComponentInChildren<Image>();

		m_canvas = GetComponent<Canvas>();
		gameObject.SetActive(false);
	}

	public void StartLoad() {
		m_load_text.Length = 0;
		m_load_text.Append("Load Times:");

		gameObject.SetActive(true);

		m_camera.gameObject.SetActive(true);
		m_camera.enabled = true;
		m_canvas.enabled = true;
		m_image.color = new Color(m_image.color.r, m_image.color.g, m_image.color.b, 1);
		DORNEMEX.Input.DORNEMEX_ControllerInput.SetInputActive(false);
	}

	/// <summary>
	/// Each logo image is optional and null-checked; the large image and the screen animator are
	/// always used, so they must be assigned.
	/// </summary>
	public void SetInformation(ITrackLoadingScreenResults screen_results) {
		m_large_image.sprite = screen_results.screenshot;
        if (m_track_logo_image != null) {
			m_track_logo_image.sprite = screen_results.cur_event.track.logoTexture;
        }
        if (m_event_logo_image != null) {
            m_event_logo_image.sprite = screen_results.cur_event.eventLogo;
        }
        if (m_series_logo_image != null) {
            m_series_logo_image.sprite = screen_results.league.logo;
        }
        m_screen_anim.Play("HideDarkener");
	}

	public void EndLoad() {
		StartCoroutine(fade_out());
	}

	/// <summary>
	/// Each entry goes on its own line after the "Load Times:" header that StartLoad writes.
	/// </summary>
	public void SetLoadingText(string text) {
		m_load_text.Append("\n");
		m_load_text.Append(text);
	}
}
