/*
 * Shows a now-playing popup with the song title and artist when the music player starts a song,
 * unless notifications are suppressed. Start subscribes to SongStartedEvent and also calls the
 * handler once for the current song. The handler stops any running popup coroutine and starts a
 * new one. That coroutine waits for jingles to finish plus m_wait_time, plays TransitionOn, holds
 * for m_display_time and then plays TransitionOff. On PC, while music plays, Update keeps the
 * first child's size in step with the screen size.
 */
using System.Collections;
using DORNEMEX.AudioSystem;
using DORNEMEX.GameState;
using DORNEMEX.Types;
using TMPro;
using UnityEngine;

public class MusicPlayerNotification : MonoPersistentSingleton<MusicPlayerNotification>
{
	[SerializeField] private GameObject m_frontend_ui;
	[SerializeField] private GameObject m_widget;
	[SerializeField] private float m_display_time = 3.0f;
	[SerializeField] private float m_wait_time = 3.5f;
	[SerializeField] private TextMeshProUGUI m_track_name;
	[SerializeField] private TextMeshProUGUI m_artist_name;

	private Animator m_anim;
	private float m_prev_screen_x;
	private float m_prev_screen_y;

	/// <summary>
	/// Any TryGlobal result other than null counts as being at a track.
	/// </summary>
	private static bool are_we_at_track()
	{
		if(DORNEMEXGameMaster.TryGlobal() != null)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Suppressed for LAN kiosk clients or lobby observers, when spectator UI is hidden, when music
	/// volume is 0 or less, or at a track.
	/// </summary>
	private static bool allow_music_notifications()
	{
		bool is_lan_host    = DORNEMEX.PlatformProxy.platformFeatures.GetCommandLineParams().IsLANKioskClient() ||
			                  DORNEMEX.PlatformProxy.platformFeatures.GetCommandLineParams().IsLANKioskLobbyObserver();
		bool is_volume_active = GSProxy.playerState.GetSettingsData().musicVolume > 0;
		bool is_track_active  = are_we_at_track();

		return !is_lan_host && 
               !DORNEMEX.PlatformProxy.platformFeatures.GetCommandLineParams().ShouldHideSpectatorUI() &&
			   is_volume_active && 
			   !is_track_active;
	}

	private void Start()
	{
		m_anim = m_widget.GetComponentInChildren<Animator>();

		DORNEMEXAudio.musicPlayer.SongStartedEvent += cb_song_started_event;
		cb_song_started_event();
	}

	private void Update()
	{
		if(DORNEMEX.PlatformProxy.platformFeatures.GetPlatformType().isPC && DORNEMEXAudio.musicPlayer.IsPlaying())
		{
			set_rect_size();
		}
	}

	private void cb_song_started_event()
	{
		if(!allow_music_notifications()) { return; }
		if(!gameObject.activeInHierarchy) { return; }

		// Stopping first means a song change during a popup restarts the timing with the new
		// names.
		StopAllCoroutines();

		DORNEMEXMusicPlayer.MusicInfo info = DORNEMEXAudio.musicPlayer.GetCurrentMusicInfo();

		m_track_name.text = info.song_title;
		m_artist_name.text = info.artist;

		StartCoroutine(do_animation());
	}

	private IEnumerator do_animation()
	{
		while(DORNEMEXAudio.jinglePlayer.IsPlaying()) { yield return null; }

		yield return new WaitForSeconds(m_wait_time);

		// If the music stopped during the wait, no popup is shown.
		if(!DORNEMEXAudio.musicPlayer.IsPlaying()) { yield break; }

		m_anim.Play("TransitionOn", 0);
		yield return new WaitForSeconds(m_display_time);
		m_anim.Play("TransitionOff", 0);
	}

	private void set_rect_size()
	{
		RectTransform this_rect = GetComponent<RectTransform>();
		RectTransform child_rect = transform.GetChild(0).GetComponent<RectTransform>();

		// Uses 1920 by 1080 while the frontend UI is active, and this object's own size otherwise.
		// The child is resized only when either dimension changes; both stored values start at 0,
		// so the first call always resizes it.
		float biggie_x = 1920;
		float biggie_y = 1080;

		if(!m_frontend_ui.activeInHierarchy)
		{
			biggie_x = this_rect.sizeDelta.x;
			biggie_y = this_rect.sizeDelta.y;
		}

		if(!Mathf.Approximately(biggie_x, m_prev_screen_x) ||
		   !Mathf.Approximately(biggie_y, m_prev_screen_y))
		{
			m_prev_screen_x = biggie_x;
			m_prev_screen_y = biggie_y;
			child_rect.sizeDelta = new Vector2(m_prev_screen_x, m_prev_screen_y);
		}
	}
}
