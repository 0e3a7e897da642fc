/*
 * Base for UI pieces that show something about a selected driver or race story. The serialized
 * focus picks either the first player's car or one of three active race story slots. Subclasses
 * implement refresh, which runs on every enable and whenever SetFocus changes the focus, and they
 * read data through the protected helpers.
 */
using UnityEngine;
using DORNEMEX;
using DORNEMEX.Types;

public abstract class VSSelectDriver : MonoBehaviour, IVSSelectableDriver
{
    public enum FocusType
    {
        PLAYER_0 = 0,
        RACE_STORY_1,
        RACE_STORY_2,
        RACE_STORY_3
    }

    private const FocusType RACE_STORY_FIRST = FocusType.RACE_STORY_1;
    private const FocusType RACE_STORY_LAST = FocusType.RACE_STORY_3;

    [SerializeField]
    private FocusType m_focus = FocusType.PLAYER_0;


    /// <summary>
    /// When set, SetFocus is ignored and the focus stays at its inspector value; refresh still runs
    /// on enable.
    /// </summary>
    [SerializeField]
    private bool m_locked = false;

    protected abstract void refresh();


    // HELPERS
    private static bool is_race_story_type(FocusType f)
    {
        return (f >= RACE_STORY_FIRST && f <= RACE_STORY_LAST);
    }

    private static int get_focus_race_story_idx(FocusType f)
    {
        // The enum difference gives the slot: RACE_STORY_1 is slot 0 and RACE_STORY_3 is slot 2.
        return f - RACE_STORY_FIRST;
    }

    private static IPersona get_persona_for_car(int car)
    {
        return CarList.GetGlobal()[car].persona;
    }


    private static IRaceStory get_race_story(int story_idx)
    {
        // A slot beyond the number of active stories gives null rather than an error.
        if (story_idx < BaseSingleton<RaceStoryManager>.Instance.GetNumActiveStories())
        {
            return BaseSingleton<RaceStoryManager>.Instance.GetActiveStory(story_idx);
        }
        return null;
    }

    private static int get_race_story_car(int story_idx)
    {
        IRaceStory rs = VSSelectDriver.get_race_story(story_idx);
        if (rs != null)
            return rs.GetTargetCar();
        return 0;
    }

    /// <summary>
    /// Maps the focus to a car index. An unmatched focus or an empty story slot falls back to car
    /// 0.
    /// </summary>
    private int get_car_idx()
    {
        switch (m_focus)
        {
            case FocusType.PLAYER_0:
                return DORNEMEXGameMaster.GetGlobal().GetPlayerCar(0);
            default:
                {
                    // Race story
                    if (is_race_story_type(m_focus))
                    {
                        return VSSelectDriver.get_race_story_car(VSSelectDriver.get_focus_race_story_idx(m_focus));
                    }
                    break;
                }
        }
        return 0;
    }

    //expose way to get the focus external
    protected FocusType get_focus_enum()
    {
        return m_focus;
    }

    protected IPersona get_persona_info()
    {
        int carIdx = this.get_car_idx();
        IPersona persona = get_persona_for_car(carIdx);
        return persona;
    }

    /// <summary>
    /// Returns null for the PLAYER_0 focus or an inactive story slot, which is why callers check
    /// the result.
    /// </summary>
    protected IRaceStory get_focused_race_story()
    {
        if (is_race_story_type(m_focus))
        {
            int story_idx = get_focus_race_story_idx(m_focus);
            return get_race_story(story_idx);
        }
        return null;
    }


    private void OnEnable()
    {
        refresh();
    }

    void IVSSelectableDriver.SetFocus(FocusType s)
    {
        if (!this.m_locked)
        {
            m_focus = s;
            refresh();
        }
    }

}
