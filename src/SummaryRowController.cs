/*
 * Fills one row of a yellow-flag summary table with place, driver name, laps down, pit action and
 * positions changed. SetInformation styles the whole row white and bold for the focus car, or
 * light grey and regular otherwise, then converts each value to display text. ClearInformation
 * shows placeholders instead. The read-only properties return the texts currently shown.
 */
using DORNEMEX.Types;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SummaryRowController : MonoBehaviour {
    [SerializeField] private TextMeshProUGUI m_place;
    [SerializeField] private TextMeshProUGUI m_name;
    [SerializeField] private TextMeshProUGUI m_lap;
    [SerializeField] private TextMeshProUGUI m_pitting;
    [SerializeField] private TextMeshProUGUI m_position_change;

    /// <summary>
    /// These return the displayed strings, so after ClearInformation they yield the placeholders.
    /// </summary>
    public string place { get { return m_place.text; } }
    public string driverName { get { return m_name.text; } }
    public string lap { get { return m_lap.text; } }
    public string pitting { get { return m_pitting.text; } }

    /// <summary>
    /// Example: 0 gives Lead and 2 gives -2.
    /// </summary>
    public static string MakeLapsDownString(int laps_down) {
        if( laps_down == 0 ) {
            return "Lead";
        }
        return (-laps_down).ToString();
    }

    /// <summary>
    /// Any action not listed maps to an empty string.
    /// </summary>
    private static string make_action_text(PhysType.YellowFlagCarActionSummary a) {
        switch( a ) {
            case PhysType.YellowFlagCarActionSummary.Pitted: return "Pitted";
            case PhysType.YellowFlagCarActionSummary.DidNotPit: return "---";
            case PhysType.YellowFlagCarActionSummary.FreePass: return "Free Pass";
            case PhysType.YellowFlagCarActionSummary.WaveAround: return "Wave Around";
        }
        return string.Empty;
    }

    /// <summary>
    /// The first section adds a plus sign to positive values and the second keeps the minus sign;
    /// zero is caught earlier because this format would print it as a lone plus.
    /// </summary>
    const string FORMAT_WITH_SIGN = "+#;-#";
    private static string make_poschange_text(int pos_change) {
        if( pos_change == 0 ) {
            return "--";
        }
        // this api expects 'negative' to mean 'gained' and vice versa, so reverse it
        pos_change = -pos_change;
        // Example: an input of 3 becomes -3 and shows -3, and an input of -2 becomes 2 and shows
        // +2.
        return pos_change.ToString(FORMAT_WITH_SIGN);
    }

    public void SetInformation(
        int place,
        string driverName,
        int laps_down,
        PhysType.YellowFlagCarActionSummary yf_action,
        int positionChange,
        bool is_focus,
        bool is_verified
    ) {
        // Every field gets the same colour and font, so the focus row stands out as a whole.
        if( !is_focus ) {
            m_place.color = BaseMonoSingleton<DORNEMEXFontProvider, DORNEMEXFontProvider>.Instance.lightGreyColor;
            m_name.color = BaseMonoSingleton<DORNEMEXFontProvider, DORNEMEXFontProvider>.Instance.lightGreyColor;
            m_lap.color = BaseMonoSingleton<DORNEMEXFontProvider, DORNEMEXFontProvider>.Instance.lightGreyColor;
            m_pitting.color = BaseMonoSingleton<DORNEMEXFontProvider, DORNEMEXFontProvider>.Instance.lightGreyColor;
            m_position_change.color = BaseMonoSingleton<DORNEMEXFontProvider, DORNEMEXFontProvider>.Instance.lightGreyColor;

            m_place.font = BaseMonoSingleton<DORNEMEXFontProvider,DORNEMEXFontProvider>.Instance.tmpro_regularFont;
            m_name.font = BaseMonoSingleton<DORNEMEXFontProvider,DORNEMEXFontProvider>.Instance.tmpro_regularFont;
            m_lap.font = BaseMonoSingleton<DORNEMEXFontProvider,DORNEMEXFontProvider>.Instance.tmpro_regularFont;
            m_pitting.font = BaseMonoSingleton<DORNEMEXFontProvider,DORNEMEXFontProvider>.Instance.tmpro_regularFont;
            m_position_change.font = BaseMonoSingleton<DORNEMEXFontProvider,DORNEMEXFontProvider>.Instance.tmpro_regularFont;
        }
        else {
            m_place.color = BaseMonoSingleton<DORNEMEXFontProvider,DORNEMEXFontProvider>.Instance.regularWhiteColor;
            m_name.color = BaseMonoSingleton<DORNEMEXFontProvider,DORNEMEXFontProvider>.Instance.regularWhiteColor;
            m_lap.color = BaseMonoSingleton<DORNEMEXFontProvider,DORNEMEXFontProvider>.Instance.regularWhiteColor;
            m_pitting.color = BaseMonoSingleton<DORNEMEXFontProvider,DORNEMEXFontProvider>.Instance.regularWhiteColor;
            m_position_change.color = BaseMonoSingleton<DORNEMEXFontProvider,DORNEMEXFontProvider>.Instance.regularWhiteColor;

            m_place.font = BaseMonoSingleton<DORNEMEXFontProvider,DORNEMEXFontProvider>.Instance.tmpro_boldFont;
            m_name.font = BaseMonoSingleton<DORNEMEXFontProvider,DORNEMEXFontProvider>.Instance.tmpro_boldFont;
            m_lap.font = BaseMonoSingleton<DORNEMEXFontProvider,DORNEMEXFontProvider>.Instance.tmpro_boldFont;
            m_pitting.font = BaseMonoSingleton<DORNEMEXFontProvider,DORNEMEXFontProvider>.Instance.tmpro_boldFont;
            m_position_change.font = BaseMonoSingleton<DORNEMEXFontProvider,DORNEMEXFontProvider>.Instance.tmpro_boldFont;
        }

        // Example: place 3 is shown as 3 followed by a period.
        m_place.text = place.ToString() + ".";
        m_name.SetText(driverName, is_verified);
        m_lap.text = MakeLapsDownString(laps_down);
        m_pitting.text = make_action_text(yf_action);
        // positionChange goes through the sign reversal in make_poschange_text.
        m_position_change.text = make_poschange_text(positionChange);
    }

    public void ClearInformation() {
        // Only the fonts return to regular here, and the colours stay as the last SetInformation
        // left them.
        m_place.font = BaseMonoSingleton<DORNEMEXFontProvider,DORNEMEXFontProvider>.Instance.tmpro_regularFont;
        m_name.font = BaseMonoSingleton<DORNEMEXFontProvider,DORNEMEXFontProvider>.Instance.tmpro_regularFont;
        m_lap.font = BaseMonoSingleton<DORNEMEXFontProvider,DORNEMEXFontProvider>.Instance.tmpro_regularFont;
        m_pitting.font = BaseMonoSingleton<DORNEMEXFontProvider,DORNEMEXFontProvider>.Instance.tmpro_regularFont;
        m_position_change.font = BaseMonoSingleton<DORNEMEXFontProvider,DORNEMEXFontProvider>.Instance.tmpro_regularFont;

        m_place.text = "--";
        m_name.SetText("----------", false);
        m_lap.text = "--";
        m_pitting.text = "---";
        m_position_change.text = "---";
    }
}
