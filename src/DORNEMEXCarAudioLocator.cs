/*
 * Finds a car's audio locator objects for the current league. The car holds one child per league,
 * named AudioLocator_ plus the league name. Setup activates only the current league's child. It
 * then collects from inside that child one object per ComponentType, named AudioLocator_ plus the
 * component name, and stores them by enum value. Setup runs in Start, or earlier on the first
 * GetLocator call.
 */
using UnityEngine;

using DORNEMEX;
using DORNEMEX.Types;

public class DORNEMEXCarAudioLocator : MonoBehaviour
{
    #region DORNEMEXEnums

    // NOTE: these need to match the strings you name objects where you add this to
    // NOTE: You need one of these children for each LeagueType in the right order
    public enum ComponentType
    {
        ENGINE,
        TRANSMISSION,
        EXHAUST,
        CHASE_TONE,
        WIND_FRONT,
        WIND_REAR,

        /// <summary>
        /// Count of component types, used as the array size; it is not a locator itself.
        /// </summary>
        MAX
    }

    #endregion

    const string AUDIO_LOCATOR = "AudioLocator_";

    GameObject[] m_audio_locators;
    
    void Start()
    {
        set_up_for_current_league();
    }

    /// <summary>
    /// Sets up on first use when called before Start has run.
    /// </summary>
    public GameObject GetLocator(ComponentType c)
    {
        if (m_audio_locators == null)
            set_up_for_current_league();
        return m_audio_locators[(int)c];
    }

    void set_up_for_current_league()
    {
        var league_type = LeagueManager.Instance.GetCurrentLeagueInfo().leagueType;
        var league_audio_locator = get_league_audio_locator_and_disable_others(league_type, gameObject);
        m_audio_locators = get_component_audio_locators(league_audio_locator);
    }

    static GameObject get_league_audio_locator_and_disable_others(LeagueType l, GameObject parent)
    {
        GameObject league_audio_locator = null;
        // Loops over league values 0 to 3, so each of the enum's first four values needs a child;
        // if one is missing, Find returns null and the .gameObject access throws.
        for (int i = 0; i < 4; ++i)
        {
            LeagueType ltype = (LeagueType)i;
            var go = parent.transform.Find(get_locator_name(ltype)).gameObject;
            var enabled = ltype == l;
            go.SetActive(enabled);
            if (enabled)
                league_audio_locator = go;
        }
        return league_audio_locator;
    }

    static GameObject[] get_component_audio_locators(GameObject parent)
    {
        int num_ctypes = (int)ComponentType.MAX;
        GameObject[] component_locators = new GameObject[num_ctypes];
        for (int i = 0; i < num_ctypes; ++i)
        {
            var name = get_locator_name((ComponentType)i);
            var go = parent.transform.Find(name).gameObject;
            component_locators[i] = go;
        }
        return component_locators;
    }

    static string get_locator_name(LeagueType l)
    {
        return AUDIO_LOCATOR + l.ToString();
    }

    static string get_locator_name(ComponentType c)
    {
        return AUDIO_LOCATOR + c.ToString();
    }
}
