/*
 * Each frame, rebuilds a five-row window of the live qualify order around the focus car of this
 * viewport. A separate outside row shows that car when it sits at or beyond the advancing cutoff.
 * Update reads the place list from the physics layer, attaches each car's best lap from the record
 * provider, and clamps the window start. It then fills and styles the rows.
 */
using UnityEngine;
using TMPro;
using Overlay;
using UnityEngine.UI;
using DORNEMEX.Types;
using DORNEMEX.Utility;
using PhysType;

// Displays the qualify standings around the focus car
// The focus car is shown in a separate row when it is outside the advancing places
public class VSQualifySessionStandingsPanel : MonoBehaviour, IVisualRequiringViewport
{
    private class Row
    {
        public TextMeshProUGUI pos;     // Place text
        public TextMeshProUGUI driver;  // Driver name text
        public TextMeshProUGUI adv;     // Advance status text
        public TextMeshProUGUI time;    // Best lap time
    }

    private class qual_result
    {
        public int   car;
        public float time;
        public int   place;
    }

    private Row[]   m_rows;   // The visible standings rows
    private GameObject m_outside_field;
    private Row     m_outside_row;
    
    private const string ROW_NAME   = "Row"; // Concatenate with 1,2,3...
    private const string DEFAULT_STR = "---";
    
    private int m_viewport_idx;
    
    void IVisualRequiringViewport.SetViewportIndex( int viewport_idx )
    {
        m_viewport_idx = viewport_idx;
    }

    private Row[] make_rows()
    {
        Row[] rows = new Row[5];
        for( int i = 0; i < rows.Length; i++ )
        {
            rows[i] = make_row( ROW_NAME+(i+1) );
        }

        return rows;
    }

    private Row make_row( string row_name )
    {
        Row r = new Row();
        Transform t = VSUtil.FindChildComponent<Transform>(gameObject, row_name);

        r.pos    = VSUtil.FindChildComponent<TextMeshProUGUI>(t.gameObject, "PlaceText");
        r.driver = VSUtil.FindChildComponent<TextMeshProUGUI>(t.gameObject, "NameText");
        r.adv    = VSUtil.FindChildComponent<TextMeshProUGUI>(t.gameObject, "AdvText");
        r.time   = VSUtil.FindChildComponent<TextMeshProUGUI>(t.gameObject, "ValText");

        return r;
    }

    /// <summary>
    /// Highlighted rows get the bold font in regular white and all others the regular font in light
    /// grey. Every field is restyled on each call, so a row that is no longer highlighted loses the
    /// style.
    /// </summary>
    private void update_font_and_color( Row row, bool is_highlighted )
    {
        DORNEMEXFontProvider font_prov = BaseMonoSingleton<DORNEMEXFontProvider,DORNEMEXFontProvider>.Instance;

        TMP_FontAsset tmpro_font = is_highlighted ? font_prov.tmpro_boldFont : font_prov.tmpro_regularFont;
        Color color = is_highlighted ? font_prov.regularWhiteColor : font_prov.lightGreyColor;

        row.pos.font = tmpro_font;
        row.driver.font = tmpro_font;
        row.adv.font = tmpro_font;
        row.time.font = tmpro_font;

        row.pos.color = color;
        row.driver.color = color;
        row.adv.color = color;
        row.time.color = color; 
    }

    // Find GameObject components
    void Awake()
    {
        m_rows = make_rows();
        m_outside_row = make_row( ROW_NAME );
        m_outside_field = VSUtil.FindChildComponent<Transform>(gameObject, "OutsideField").gameObject;
    }

    private void OnEnable()
    {
        // Hidden on enable; Update shows it again only when the focus car meets the outside-row
        // test.
        m_outside_field.SetActive( false );
    }

    // Set the textboxes in the display, highlighting the local player's car
    void Update()
    {
        PhysType.LPlaceList place_list;
        PhysDLL.LMPhysicsGetPlaceList(out place_list);

        qual_result[] results = new qual_result[place_list.cnt];

        for ( int i = 0; i < results.Length; ++i )
        {
            results[i] = new qual_result();

            results[i].car = place_list.car_by_place[i];

            results[i].place = i + 1;
            results[i].time = DORNEMEXProviderManager.GetGlobal().GetRecordProvider().GetBestLapTimeByCar(place_list.car_by_place[i]);
            // Best laps above 999.99 become -1, which puts them under the 1.0 threshold below, so
            // those rows are treated as having no time.
            if (results[i].time > 999.99f)
                results[i].time = -1f;
        }

        PhysType.QualifyStatus status;
        PhysDLL.QMGetQualifyStatus(out status);
        int focus_car = DORNEMEXGameMaster.GetGlobal().GetFocusCar(m_viewport_idx);
        // FindIndex returns -1 if the focus car is missing from the list; the window start then
        // clamps to 0, and the outside-row test fails because -1 is below any positive cutoff.
        int car_list_idx = System.Array.FindIndex( place_list.car_by_place, (c) => c == focus_car );

        // Example with 5 rows, the focus car at index 8 and a cutoff of 6: the start is 8-2=6 and
        // the max is 6-5=1, so the rows show places 2-6 and the focus car goes to the outside row.
        // A negative max is raised to 0 by iMax.
        int top_idx = car_list_idx - m_rows.Length/2;
        int max_idx = ( status.place_required_to_advance > 0 ) ? status.place_required_to_advance - m_rows.Length
                                                               : place_list.cnt - m_rows.Length;
        top_idx = DORNEMEXMath.iMin( top_idx, max_idx );
        top_idx = DORNEMEXMath.iMax( top_idx, 0 );

        CarList cars = CarList.GetGlobal();
        for( int i = 0; i < m_rows.Length; i++ )
        {
            qual_result qr = ( top_idx + i < results.Length ) ? results[ top_idx + i ] : null;
            Row r = m_rows[i];
            if( qr == null )
            {
                // Rows past the end of the results are skipped, not cleared, so they keep the text
                // they held before.
                continue;
            }

            bool is_player = DORNEMEXGameMaster.GetGlobal().IsPlayerCar(qr.car);

            r.pos.text    = string.Format("{0}",qr.place);
            r.driver.text = ( qr.time >= 1.0f ) ? cars[ qr.car ].driver_name : DEFAULT_STR;
            r.time.text   = VSUtil.FormatLapTime( qr.time );
            // ADV. appears only for a car with a time, when rounds remain after this one, and when
            // its place is within a positive cutoff.
            r.adv.text    = ( qr.time >= 1.0f && status.current_round < status.round_cnt - 1
                              && status.place_required_to_advance > 0 && qr.place <= status.place_required_to_advance ) ? "ADV." : DEFAULT_STR;

            bool is_highlighted= ( is_player && qr.time >= 1.0f );
            update_font_and_color( r, is_highlighted );
        }

        // The time > 0 check leaves out cars with no lap, including those set to -1 above.
        if( status.place_required_to_advance > 0 && car_list_idx >= status.place_required_to_advance && results[ car_list_idx ].time > 0.0f )
        {
            qual_result qr = results[ car_list_idx ];
            m_outside_row.pos.text    = string.Format("{0}",qr.place);
            m_outside_row.driver.text = cars[ qr.car ].driver_name;
            // Shows the gap to time_required_to_advance; for example, 62.5 against 61.8 passes 0.7
            // to FormatBehindTime. DEFAULT_STR is shown unless both times are at least 1.0.
            m_outside_row.time.text   = ( qr.time >= 1.0f && status.time_required_to_advance >= 1.0f ) ? VSUtil.FormatBehindTime(qr.time - status.time_required_to_advance, DEFAULT_STR) : DEFAULT_STR;
            update_font_and_color( m_outside_row, true );
            m_outside_field.SetActive( true );
        }
        else
        {
            m_outside_field.SetActive( false );
        }
    }
}
