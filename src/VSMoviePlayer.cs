/*
 * Plays the intro movie for the current event full screen and reports through IsTimeToStartEvent
 * when the event may begin. StartPlaying clears the flag and starts the coroutine, which sets the
 * flag once PlayFullscreenInGameMovie has finished; Reset only clears the flag. The BlackScreen
 * child is shown on enable and when the movie unloads.
 */
using System.Collections;
using UnityEngine;
using DORNEMEX.Types;
using DORNEMEX.Utility.Coroutines;

public class VSMoviePlayer : MonoBehaviour
{
    private bool m_is_time_to_start_event;

    // We need to use a black screen in case the video player texture does not pick up the alpha channel.
    private GameObject m_black_screen;

    private IEnumerator play_movie()
    {
        string event_id = DORNEMEXOptionsHub.GetGlobal().GetEventInfo().id.ToString();
        // The movie path is "Intros/" followed by the event id, so the clip is chosen per event.
        string movie_name = string.Format("Intros/{0}", event_id);
        yield return BaseSingleton<DORNEMEX.MoviePlayer>.Instance.PlayFullscreenInGameMovie(movie_name, DORNEMEX.MoviePlayer.PlaybackFlags.ALLOW_SKIP, OnUnloadMovie);
        m_is_time_to_start_event = true;
    }

    private void init()
    {
        m_is_time_to_start_event = false;
        // The coroutine runs through DORNEMEXCoroutine rather than on this component.
        DORNEMEXCoroutine.StartCoroutine(play_movie());
    }

    private void reset()
    {
        m_is_time_to_start_event = false;
    }

    private void find_black_screen()
    {
        m_black_screen = VSUtil.FindChildComponent<Transform>(gameObject, "BlackScreen").gameObject;
    }

    public void OnUnloadMovie()
    {
        m_black_screen.SetActive(true);
    }

    public bool IsTimeToStartEvent()
    {
        return m_is_time_to_start_event;
    }

    public void Reset()
    {
        reset();
    }

    private void Awake()
    {
        if (m_black_screen == null)
        {
            find_black_screen();
        }
    }

    /// <summary>
    /// Relies on Awake having found the black screen first, which Unity runs before OnEnable on an
    /// active object.
    /// </summary>
    private void OnEnable()
    {
        m_black_screen.SetActive(true);
    }

    public bool IsMoviePlayingOK()
    {
        return BaseSingleton<DORNEMEX.MoviePlayer>.Instance.IsInGameMovieLoaded();
    }

    public void StartPlaying()
    {
        if (m_black_screen == null)
        {
            find_black_screen();
        }
        init();
    }
}
