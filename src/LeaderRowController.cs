/*
 * Fills one row of a leaderboard. SetInformation writes the place, driver name, laps-down text and
 * pit status, and styles all four labels in bold white for the focused car or in regular light
 * grey otherwise. ClearInformation shows placeholder dashes instead. The read-only properties
 * return the text the labels are showing.
 */
using UnityEngine;
using DORNEMEX.Types;
using TMPro;
using PhysType;

public class LeaderRowController: MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI m_place;
    [SerializeField] private TextMeshProUGUI m_name;
    [SerializeField] private TextMeshProUGUI m_lap;
    [SerializeField] private TextMeshProUGUI m_pitting;

    /// <summary>
    /// These four properties return the label text as it stands, which is whatever SetInformation
    /// or ClearInformation last wrote, or the prefab's own text before either has run.
    /// </summary>
    public string place
    {
        get { return m_place.text; }
    }

    public string driverName
    {
        get { return m_name.text; }
    }

    public string lap
    {
        get { return m_lap.text; }
    }

    public string pitting
    {
        get { return m_pitting.text; }
    }

    /// <summary>
    /// A pit action under yellow takes priority over the intent flag. PIT with intends_to_pit set
    /// gives "Pitted", intends_to_pit alone gives "Pitting", and anything else gives "---".
    /// </summary>
    private static string make_pitting_status_text(bool intends_to_pit, YellowFlagCarActionSummary yf_action)
    {
        if (yf_action == YellowFlagCarActionSummary.PIT)
        {
            return "Pitted";
        }
        else if (intends_to_pit)
        {
            return "Pitting";
        }
        else
        {
            return "---";
        }
    }

    /// <summary>
    /// is_focus sets the colour and font of all four labels together; the text is written after the
    /// styling.
    /// </summary>
    public void SetInformation(int place, string driverName, int laps_down, bool intends_to_pit, YellowFlagCarActionSummary yf_action, bool is_focus, bool is_verified)
    {
        if (! is_focus)
        {
            m_place.color = DORNEMEXFontProvider.Instance.lightGreyColor;
            m_name.color = DORNEMEXFontProvider.Instance.lightGreyColor;
            m_lap.color = DORNEMEXFontProvider.Instance.lightGreyColor;
            m_pitting.color = DORNEMEXFontProvider.Instance.lightGreyColor;

            m_place.font = DORNEMEXFontProvider.Instance.tmpro_regularFont;
            m_name.font = DORNEMEXFontProvider.Instance.tmpro_regularFont;
            m_lap.font = DORNEMEXFontProvider.Instance.tmpro_regularFont;
            m_pitting.font = DORNEMEXFontProvider.Instance.tmpro_regularFont;
        }
        else
        {
            m_place.color = DORNEMEXFontProvider.Instance.regularWhiteColor;
            m_name.color = DORNEMEXFontProvider.Instance.regularWhiteColor;
            m_lap.color = DORNEMEXFontProvider.Instance.regularWhiteColor;
            m_pitting.color = DORNEMEXFontProvider.Instance.regularWhiteColor;

            m_place.font = DORNEMEXFontProvider.Instance.tmpro_boldFont;
            m_name.font = DORNEMEXFontProvider.Instance.tmpro_boldFont;
            m_lap.font = DORNEMEXFontProvider.Instance.tmpro_boldFont;
            m_pitting.font = DORNEMEXFontProvider.Instance.tmpro_boldFont;
        }

        m_place.text = place.ToString();
        m_name.text = driverName;
        // The laps-down number is formatted by SummaryRowController.MakeLapsDownString, so this
        // row uses the same wording as that class.
        m_lap.text = SummaryRowController.MakeLapsDownString(laps_down);

        m_pitting.text = make_pitting_status_text(intends_to_pit, yf_action);
    }

    /// <summary>
    /// Resets the colours to light grey but does not touch the fonts, so a row that was last the
    /// focused row keeps its bold font after being cleared.
    /// </summary>
    public void ClearInformation()
    {
        m_place.color = DORNEMEXFontProvider.Instance.lightGreyColor;
        m_name.color = DORNEMEXFontProvider.Instance.lightGreyColor;
        m_lap.color = DORNEMEXFontProvider.Instance.lightGreyColor;
        m_pitting.color = DORNEMEXFontProvider.Instance.lightGreyColor;

        m_place.text = "--";
        m_name.SetText("----------");
        m_lap.text = "--";
        m_pitting.text = "---";
    }
}
