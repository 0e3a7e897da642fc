/*
 * Plays named sound events on this object by finding each bare name under a fixed list of event
 * folders, and keeps one event instance per resolved path so repeated plays reuse it. Pause
 * notifications go to every cached instance. Awake registers with the global pause controller if
 * one exists, and OnDestroy unregisters. OnDisable destroys the cached instances, so they are
 * rebuilt on the next Play.
 */
using DORNEMEX.AudioSystem;
using UnityEngine;

public class AnimationSoundPlayer : MonoBehaviour, IPauseListener
{
    void IPauseListener.NotifyPauseStatus(bool is_paused)
    {
        foreach (string key in m_audio_events.Keys)
            m_audio_events[key].Pause(is_paused);
    }

    /// <summary>
    /// Tries each search prefix in order and returns the first combined path the audio system
    /// reports as existing, or null if none matches; for example "Cheer" is checked as the
    /// PitScenes path before the Common one.
    /// </summary>
    private static string get_event_path(string event_name)
    {
        var ev_path = null as string;
        foreach (var path in m_search_paths)
        {
            var full_path = path + event_name;
            if (DORNEMEXAudio.EventExists(full_path))
            {
                ev_path = full_path;
                break;
            }
        }

        return ev_path;
    }


    public void Play(string event_name)
    {
        // Requests on an inactive object are ignored, so no instance is created for it.
        if (!gameObject.activeSelf)
            return;

        var ev_path = get_event_path(event_name);
        // Names not found in any folder are dropped without a sound.
        if (ev_path == null)
            return;

        DORNEMEXAudioEvent audio_event;
        // The cache key is the full resolved path, so one instance is reused for the same event.
        if (m_audio_events.ContainsKey(ev_path))
        {
            audio_event = m_audio_events[ev_path];
        }
        else
        {
            audio_event = new DORNEMEXAudioEvent();
            audio_event.CreateInstance(ev_path, DORNEMEXAudioEvent.CallbackMode.DISABLED);
            audio_event.AttachToGameObject(gameObject);
            m_audio_events.Add(ev_path, audio_event);
        }
        audio_event.Play();
    }

    private void Awake()
    {
        DORNEMEXPauseController register = DORNEMEXPauseController.TryGlobal();
        if (register != null)
        {
            register.Register(this);
        }
    }


    /// <summary>
    /// Releasing instances here means a Play after re-enabling creates and attaches fresh ones.
    /// </summary>
    private void OnDisable()
    {
        foreach (string key in m_audio_events.Keys)
        {
            m_audio_events[key].DestroyInstance();
            m_audio_events.Remove(key);
        }
    }


    private void OnDestroy()
    {
        DORNEMEXPauseController register = DORNEMEXPauseController.TryGlobal();
        if (register != null)
        {
            register.Unregister(this);
        }
    }




    private const string FMOD_PATH = "event:/Raceday/";


    /// <summary>
    /// Earlier folders win when the same event name exists in more than one.
    /// </summary>
    static private string[] m_search_paths = new[]
    {
        FMOD_PATH + "PitScenes/",
        FMOD_PATH + "Common/",
        FMOD_PATH + "Ambient/",
        FMOD_PATH + "environment/crowd/"
    };

    // A dictionary of FMOD events of the same name
    private DORNEMEX.LiteDictionary<string, DORNEMEXAudioEvent> m_audio_events = new DORNEMEX.LiteDictionary<string, DORNEMEXAudioEvent>();
}
