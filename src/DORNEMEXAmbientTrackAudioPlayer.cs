/*
 * Decides every frame whether one ambient event on this object should play. Start creates and
 * attaches the instance. Update keeps trying to register with the pause controller until one
 * exists, then plays or stops the event. Ordinary audio follows only the pause state; cutscene
 * audio also needs the current cutscene type to match, or raceday to be active when allowed.
 * OnDestroy releases the instance and unregisters only if registration succeeded.
 */
using DORNEMEX.AudioSystem;
using UnityEngine;
using FMODUnity;
using Overlay;

public class DORNEMEXAmbientTrackAudioPlayer : MonoBehaviour, IPauseListener
{
    [EventRef]
    public string audioEvent;
    public bool isCutsceneAudio;
    [HideInInspector]
    public CutSceneOverlay.CutSceneType cutsceneType;
    [HideInInspector]
    public bool activeAtRaceday;

    DORNEMEXAudioEvent m_evt;
    bool m_game_is_paused;
    bool m_has_registered_for_pause;

    bool can_play_in_current_cutscene() {
        var cut_scene = CutSceneOverlay.TryGlobal();
        // With no cutscene overlay present, cutscene audio cannot play here.
        return cut_scene == null ? false : (cut_scene.GetCutSceneType() == cutsceneType);
    }

    bool should_play_at_this_time() {
        if (isCutsceneAudio) {
            // For example, a paused game always stops it, even during a matching cutscene.
            return !m_game_is_paused && (can_play_in_current_cutscene() || (activeAtRaceday && RaceDayOverlay.RacedayIsActive()));
        } else {
            return !m_game_is_paused;
        }
    }

    void Start() {
        m_evt = new DORNEMEXAudioEvent();
        m_evt.CreateInstance(audioEvent, DORNEMEXAudioEvent.CallbackMode.DISABLED);
        m_evt.AttachToGameObject(gameObject);
    }

    void OnDestroy() {
        m_evt.DestroyInstance();
        m_evt = null;
        if (m_has_registered_for_pause) {
            var register = DORNEMEXPauseController.TryGlobal();
            if (register != null)
                register.Unregister(this);
        }
    }

    void Update() {
        // Registration is retried each frame because the controller may not exist yet when this
        // object starts.
        if (!m_has_registered_for_pause) {
            var register = DORNEMEXPauseController.TryGlobal();
            if (register != null) {
                register.Register(this);
                m_has_registered_for_pause = true;
            }
        }
		
		if (should_play_at_this_time()) {
            m_evt.Play();
		} else {
            m_evt.Stop(false);
		}
    }

    void IPauseListener.NotifyPauseStatus(bool is_paused) {
        m_game_is_paused = is_paused;
    }
}
