/*
 * Plays its AudioSource while a chosen cut scene type is showing or, when enabled, while race day
 * is active, and pauses it otherwise. The check runs in Start and then every frame.
 */
using UnityEngine;

using Overlay;

[RequireComponent(typeof(AudioSource))]
public class DORNEMEXCutSceneSpecificAudio : MonoBehaviour
{
    [SerializeField]
    private CutSceneOverlay.CutSceneType m_cutSceneType;
    [SerializeField]
    private bool m_activeAtRaceday;

    private AudioSource m_as;

    public DORNEMEXCutSceneSpecificAudio()
    {
    }

    private static bool is_in_spec_cutscene(CutSceneOverlay.CutSceneType type)
    {
        CutSceneOverlay cso = CutSceneOverlay.TryGlobal();
        if (cso != null)
        {
            return cso.GetCutSceneType() == type;
        }
        return false;
    }

    private void update_enabled()
    {
        if (m_as != null)
        {
            bool enable_for_cut_scene = is_in_spec_cutscene(m_cutSceneType);
            // Either condition is enough to keep the audio playing.
            bool enable_for_race_day = m_activeAtRaceday && RaceDayOverlay.RacedayIsActive();
            bool should_play = enable_for_cut_scene || enable_for_race_day;

            if (should_play)
            {
                // Play is called only when the source is not playing, and Pause only when it is,
                // so a paused clip picks up where it stopped.
                if (!m_as.isPlaying)
                {
                    m_as.Play();
                }
            }
            else
            {
                if (m_as.isPlaying)
                {
                    m_as.Pause();
                }
            }
        }
    }

    private void Start()
    {
        m_as = GetComponent<AudioSource>();
        update_enabled();
    }

    private void Update()
    {
        update_enabled();
    }
}
