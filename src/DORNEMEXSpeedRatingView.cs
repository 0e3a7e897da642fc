using UnityEngine;
using UnityEngine.UI;
using TMPro;
using static DORNEMEX.Util;
using DORNEMEX.GameState;

/// <summary>
/// Contains visual components of the run-off status panel
/// Exposes public methods for utilizing controls w/o need to
/// interface with MonoBehaviours directly.
/// </summary>
public class DORNEMEXSpeedRatingView : MonoBehaviour
{
    /// <summary>
    /// root object for deactivating view
    /// </summary>
    [SerializeField]
    private GameObject m_root = null;

    /// <summary>
    /// Special flag denoting player beat game's record.
    /// </summary>
    [SerializeField]
    private GameObject m_asterisk = null;

    /// <summary>
    /// new record indicator text component
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI m_new_record_text = null;

    /// <summary>
    /// Rating text component
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI m_speed_rating_text = null;

    /// <summary>
    /// Title text explaining the speed rating above.
    /// Is dynamic based on what the panel is displaying
    /// (burnout race, challenge results, phase complete, etc)
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI m_speed_rating_title_text = null;

    /// <summary>
    /// optionally enabled UX element denoting player rating was
    /// set for an official ELBETIA MP race (not commercial race
    /// that uses same track.)
    /// </summary>
    [SerializeField]
    private GameObject m_ELBETIA_bars = null;

    /// <summary>
    /// Its width is switched between two- and three-digit sizes by SetSpeedRatingWidth.
    /// </summary>
    [SerializeField]
    private RectTransform m_speed_rating_group = null;

    /// <summary>
    /// unity animator trigger to pulse the speed rating
    /// </summary>
    public const string ANIM_TRIG_PULSE_RATING = "PulseRating";

    /// <summary>
    /// unity animator crossfade to this state closes the results
    /// </summary>
    public const string ANIM_TRIG_EXIT_RACE_RESULTS = "ExitRaceResults";

    /// <summary>
    /// unity animator parameter allowing crossfades dependent
    /// on ready to exit
    /// </summary>
    public const string ANIM_BOOL_IS_READY_FOR_EXIT = "IsReadyForExit";

    /// <summary>
    /// Any string of three or more characters gets the wider size; shorter strings, including
    /// empty, get the narrow one.
    /// </summary>
    private const float TWO_DIGIT_WIDTH = 350f;
    private const float THREE_DIGIT_WIDTH = 400f;

    /// <summary>
    /// set width of speed rating content based on char length
    /// </summary>
    /// <param name="speed_rating"></param>
    public void SetSpeedRatingWidth(string speed_rating)
    {
        // Only the width changes; the current height is kept.
        int len = speed_rating.Length;
        if (len >= 3)
        {
            m_speed_rating_group.sizeDelta = new Vector2(THREE_DIGIT_WIDTH, m_speed_rating_group.sizeDelta.y);
        }
        else
        {
            m_speed_rating_group.sizeDelta = new Vector2(TWO_DIGIT_WIDTH, m_speed_rating_group.sizeDelta.y);
        }
    }

    /// <summary>
    /// Enable or disable the new record text
    /// </summary>
    /// <param name="is_enabled">bool value of flag</param>
    public void SetNewRecordEnabled(bool is_enabled)
    {
        m_new_record_text.enabled = is_enabled;
    }

    /// <summary>
    /// Enable or disable glowy bars around speed rating for official stamp
    /// </summary>
    /// <param name="is_official"></param>
    public void SetOfficialELBETIARace(bool is_official)
    {
        m_ELBETIA_bars.SetActive(is_official);
    }

    /// <summary>
    /// Update the rating text with string
    /// </summary>
    /// <param name="speed_rating">rating text to display</param>
    public void SetSpeedRatingText(string speed_rating)
    {
        m_speed_rating_text.text = speed_rating;
    }

    /// <summary>
    /// Enable or disable the rating text
    /// </summary>
    /// <param name="is_enabled">is enabled value</param>
    public void SetSpeedRatingTextEnabled(bool is_enabled)
    {
        m_speed_rating_text.enabled = is_enabled;
    }

    /// <summary>
    /// Assign color to title of text
    /// </summary>
    /// <param name="title_text_color">Unity Color type</param>
    public void SetTitleTextColor(Color title_text_color)
    {
        m_speed_rating_title_text.color = title_text_color;
    }

    /// <summary>
    /// Adjust title text contents accordingly.
    /// </summary>
    /// <param name="title">string to display next to visual/mathmatical speed rating</param>
    public void SetSpeedRatingTitleText(string title)
    {
        m_speed_rating_title_text.text = title;
    }

    /// <summary>
    /// Shown in place of the new-record text when the rating was clamped.
    /// </summary>
    public void SetAsteriskActive(bool is_active)
    {
        m_asterisk.SetActive(is_active);
    }

    public GameObject GetRoot()
    {
        return m_root;
    }
}
