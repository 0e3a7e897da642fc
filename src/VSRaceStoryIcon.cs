/*
 * Shows at most one of four icons, matching the focused race story's effect: rival, friend, fast
 * car or slow car. Each refresh hides all four first, so a missing story or a car-hat setting
 * other than FULL leaves none visible.
 */
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX;

public class VSRaceStoryIcon : VSSelectDriver
{
    [SerializeField]
    private Image m_rivalIcon;
    [SerializeField]
    private Image m_friendIcon;
    [SerializeField]
    private Image m_hotIcon;
    [SerializeField]
    private Image m_coldIcon;

    /// <summary>
    /// Icon fields left unassigned are skipped, so any of the four may stay empty in the inspector.
    /// </summary>
    private static void safe_set_active(Component c, bool b)
    {
        if (c != null)
        {
            c.gameObject.SetActive(b);
        }
    }

    protected override void refresh()
    {
        safe_set_active(m_rivalIcon, false);
        safe_set_active(m_friendIcon, false);
        safe_set_active(m_hotIcon, false);
        safe_set_active(m_coldIcon, false);

        DORNEMEX.GameState.Settings.Data settings_data = DORNEMEX.GameState.GSProxy.playerState.GetSettingsData();
        // Icons appear only when the car-hat setting is FULL; an effect outside the four cases
        // shows nothing.
        if (settings_data.carHats == DORNEMEX.GameState.Settings.CarHatSetting.FULL)
        {
            IRaceStory story = get_focused_race_story();
            if (story != null)
            {
                switch (story.GetEffect())
                {
                case RaceStoryEffect.RIVAL:
                    safe_set_active(m_rivalIcon, true);
                    break;
                case RaceStoryEffect.FRIEND:
                    safe_set_active(m_friendIcon, true);
                    break;
                case RaceStoryEffect.FAST_CAR:
                    safe_set_active(m_hotIcon, true);
                    break;
                case RaceStoryEffect.SLOW_CAR:
                    safe_set_active(m_coldIcon, true);
                    break;
                }
            }
        }
    }
}
