/*
 * Renders one row of the driver standings and styles it by selection and chase mode. UpdateRow
 * fills the texts and sets the promote or elimination flags. set_selected then chooses which of
 * the wins and plus/minus columns is shown, colours the highlight bar from those flags and the
 * selection, and applies bold black or regular grey text. The two handler fields let outside code
 * run callbacks when the row's notify methods are called.
 */
using DORNEMEX.GameState;
using DORNEMEX.Types;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DriverStandingsRow : MonoBehaviour
{
    public delegate void f_StartCountSeasonStandingPointsHandler();

    public delegate void f_StartSlideSelectedIntoStandingsHandler();

    public TextMeshProUGUI m_position;

    public TextMeshProUGUI m_number;

    public Image m_num_texture;

    public GameObject m_driver_rect;

    public TextMeshProUGUI m_driver_text;

    public TextMeshProUGUI m_wins;

    public TextMeshProUGUI m_plus_minus_points;

    public TextMeshProUGUI m_championship_points;

    public TextMeshProUGUI m_playoff_points;

    public Image m_highlight_bar;

    /// <summary>
    /// The five colours pair selected and unselected shades for promotion (green) and elimination
    /// (red), plus one plain selected shade.
    /// </summary>
    public Color m_nh19_list_selected_red_bg_color;

    public Color m_nh19_list_unselected_red_bg_color;

    public Color m_nh19_list_selected_green_bg_color;

    public Color m_nh19_list_unselected_green_bg_color;

    public Color m_nh19_list_selected_bg_color;

    public f_StartCountSeasonStandingPointsHandler m_StartCountSeasonStandingsPointsHandler;

    public f_StartSlideSelectedIntoStandingsHandler m_StartSlideSelectedIntoStandingsHandler;

    private bool m_selected;

    private bool m_is_chase_mode;

    private bool m_is_promote_bar;

    private bool m_is_elimination_bar;

    /// <summary>
    /// Zero values for position, wins, championship points and playoff points are shown as blank
    /// text rather than "0".
    /// </summary>
    public void UpdateRow(SeasonStandingsHelper.DriverStandingsInfo driver_standings_info, bool promote_highlight, bool elim_highlight)
    {
        // Only non-negative deltas get an explicit "+", because negatives already format with "-":
        // 5 gives "+5", 0 gives "+0" and -3 gives "-3".
        string sign = ((driver_standings_info.plusMinusPoints >= 0) ? "+" : string.Empty);
        m_position.text = ((driver_standings_info.position != 0) ? driver_standings_info.position.ToString() : string.Empty);
        // A missing number sprite is hidden by making the image fully transparent instead of
        // disabling it.
        if (driver_standings_info.numTexture == null)
        {
            m_num_texture.color = new Color(255f, 255f, 255f, 0f);
        }
        else
        {
            m_num_texture.color = new Color(255f, 255f, 255f, 1f);
        }
        ISeasonProgress seasonProgress = GSProxy.gameState.GetSeasonProgress();
        m_num_texture.sprite = driver_standings_info.numTexture;
        m_driver_text.text = driver_standings_info.driver;
        m_wins.text = ((driver_standings_info.wins != 0) ? driver_standings_info.wins.ToString() : string.Empty);
        string advancing_text = (seasonProgress.IsSeasonFinished() ? "Champion" : "Adv.");
        // Advancing drivers show "Champion" once the season is finished and "Adv." before that, in
        // place of the points delta.
        string points_delta_text = (driver_standings_info.advancing ? advancing_text : (sign + driver_standings_info.plusMinusPoints));
        // A row without a driver leaves the delta blank.
        m_plus_minus_points.text = ((driver_standings_info.driver != null) ? points_delta_text : string.Empty);
        m_championship_points.text = ((driver_standings_info.championshipPoints != 0) ? driver_standings_info.championshipPoints.ToString() : string.Empty);
        m_playoff_points.text = ((driver_standings_info.playoffPoints != 0) ? driver_standings_info.playoffPoints.ToString() : string.Empty);
        // The bar flags are recomputed on every update so that a previous promotion or elimination
        // does not carry over.
        m_is_promote_bar = false;
        m_is_elimination_bar = false;
        if (m_is_chase_mode)
        {
            if (promote_highlight)
            {
                m_is_promote_bar = true;
                m_highlight_bar.gameObject.SetActive(promote_highlight);
                m_highlight_bar.color = m_nh19_list_unselected_green_bg_color;
            }
            // When both highlights are set, the elimination branch runs second, so its red shade
            // wins and both flags stay true.
            if (elim_highlight)
            {
                m_is_elimination_bar = true;
                m_highlight_bar.gameObject.SetActive(elim_highlight);
                m_highlight_bar.color = m_nh19_list_unselected_red_bg_color;
            }
        }
        else
        {
            m_highlight_bar.gameObject.SetActive(false);
        }
    }

    public void SetSelected(bool selected)
    {
        set_selected(selected);
    }

    /// <summary>
    /// Re-applies every selection-dependent visual from the stored flags, so it can be called again
    /// whenever the mode or flags change.
    /// </summary>
    private void set_selected(bool selected)
    {
        m_selected = selected;
        // In chase mode the plus/minus column replaces the wins column; otherwise wins is shown
        // and plus/minus hidden.
        if (m_is_chase_mode)
        {
            m_wins.gameObject.SetActive(false);
            m_plus_minus_points.gameObject.SetActive(true);
        }
        else
        {
            m_wins.gameObject.SetActive(true);
            m_plus_minus_points.gameObject.SetActive(false);
        }
        if (m_is_chase_mode)
        {
            // Promotion is checked before elimination, so a row with both flags gets the green
            // shades here.
            if (m_is_promote_bar)
            {
                m_highlight_bar.gameObject.SetActive(true);
                m_highlight_bar.color = (m_selected ? m_nh19_list_selected_green_bg_color : m_nh19_list_unselected_green_bg_color);
            }
            else if (m_is_elimination_bar)
            {
                m_highlight_bar.gameObject.SetActive(true);
                m_highlight_bar.color = (m_selected ? m_nh19_list_selected_red_bg_color : m_nh19_list_unselected_red_bg_color);
            }
            else
            {
                // A row with no chase highlight shows the bar only while selected.
                m_highlight_bar.gameObject.SetActive(m_selected);
                m_highlight_bar.color = m_nh19_list_selected_bg_color;
            }
        }
        else
        {
            m_highlight_bar.gameObject.SetActive(m_selected);
            m_highlight_bar.color = m_nh19_list_selected_bg_color;
        }
        // Fonts and colours come from the shared font provider singleton each time, not from
        // fields on the row.
        TMP_FontAsset tmpro_boldFont = BaseMonoSingleton<DORNEMEXFontProvider, DORNEMEXFontProvider>.Instance.tmpro_boldFont;
        Color regularBlackColor = BaseMonoSingleton<DORNEMEXFontProvider, DORNEMEXFontProvider>.Instance.regularBlackColor;
        TMP_FontAsset tmpro_regularFont = BaseMonoSingleton<DORNEMEXFontProvider, DORNEMEXFontProvider>.Instance.tmpro_regularFont;
        Color lightGreyColor = BaseMonoSingleton<DORNEMEXFontProvider, DORNEMEXFontProvider>.Instance.lightGreyColor;
        if (m_selected)
        {
            update_appearance(tmpro_boldFont, regularBlackColor);
        }
        else
        {
            update_appearance(tmpro_regularFont, lightGreyColor);
        }
    }

    /// <summary>
    /// Applies one font and one colour to all seven text fields. m_number is styled here even
    /// though UpdateRow never writes its text.
    /// </summary>
    private void update_appearance(TMP_FontAsset default_font, Color text_color)
    {
        m_position.font = default_font;
        m_number.font = default_font;
        m_driver_text.font = default_font;
        m_wins.font = default_font;
        m_plus_minus_points.font = default_font;
        m_championship_points.font = default_font;
        m_playoff_points.font = default_font;
        m_position.color = text_color;
        m_number.color = text_color;
        m_driver_text.color = text_color;
        m_wins.color = text_color;
        m_plus_minus_points.color = text_color;
        m_championship_points.color = text_color;
        m_playoff_points.color = text_color;
    }

    public bool GetSelected()
    {
        return m_selected;
    }

    /// <summary>
    /// Calling set_selected again makes the column visibility and bar colour follow the new mode at
    /// once.
    /// </summary>
    public void SetIsChaseMode(bool is_chase_mode)
    {
        m_is_chase_mode = is_chase_mode;
        set_selected(m_selected);
    }

    public void NotifyStartCountPoints()
    {
        // Each handler is optional and runs only if something has assigned it.
        if (m_StartCountSeasonStandingsPointsHandler != null)
        {
            m_StartCountSeasonStandingsPointsHandler();
        }
    }

    public void NotifyStartSlideIntoStandings()
    {
        if (m_StartSlideSelectedIntoStandingsHandler != null)
        {
            m_StartSlideSelectedIntoStandingsHandler();
        }
    }
}
