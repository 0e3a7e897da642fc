/*
 * Shows either the laps remaining or the last and best lap for the car followed by one viewport.
 * Awake caches the text and row objects, and OnEnable picks the active rows from whether the
 * contest is time limited. Update then rewrites all three texts every frame from that viewport's
 * focus car stats.
 */
using Overlay;
using UnityEngine;
using TMPro;

// Displays the last laptime and best laptime in DORNEMEXGameMaster's global focus car stats
public class VSQualifyLapPanel : MonoBehaviour, IVisualRequiringViewport
{
    private TextMeshProUGUI m_laps_to_go;
    private TextMeshProUGUI m_last_lap;
    private TextMeshProUGUI m_best_lap;
    private GameObject       m_laps_to_go_row;
    private GameObject       m_last_lap_row;
    private GameObject       m_best_lap_row;

    /// <summary>
    /// Set through IVisualRequiringViewport; until that call it stays 0, so the first viewport's
    /// focus car is shown.
    /// </summary>
    private int      m_viewport_idx;

    void IVisualRequiringViewport.SetViewportIndex( int viewport_idx )
    {
        m_viewport_idx = viewport_idx;
    }
    
    // Find the textboxes
    void Awake()
    {
        m_laps_to_go       = VSUtil.FindChildComponent<TextMeshProUGUI>(gameObject, "LapsToGo");
        m_laps_to_go_row   = VSUtil.FindChildComponent<Transform>(gameObject, "LapsToGo").gameObject;
        m_last_lap         = VSUtil.FindChildComponent<TextMeshProUGUI>(gameObject, "LastLap");
        m_last_lap_row     = VSUtil.FindChildComponent<Transform>(gameObject, "LastLapRow").gameObject;
        m_best_lap         = VSUtil.FindChildComponent<TextMeshProUGUI>(gameObject, "BestLap");
        m_best_lap_row     = VSUtil.FindChildComponent<Transform>(gameObject, "BestLapRow").gameObject;
    }

    void OnEnable()
    {
        DORNEMEXGameMaster game_mast = DORNEMEXGameMaster.GetGlobal();
        // The row choice is made only when the panel is enabled, so a change in the time limit
        // while the panel stays active does not swap the rows.
        bool timeLimited = game_mast.IsContestTimeLimited();
        m_laps_to_go_row.SetActive( !timeLimited );
        m_last_lap_row.SetActive( timeLimited );
        m_best_lap_row.SetActive( timeLimited );
    }

    // Display laptime formatted to thousandths
    void Update()
    {
        DORNEMEXGameMaster game_mast = DORNEMEXGameMaster.GetGlobal();
        PhysType.LCarStats cnst = game_mast.GetFocusCarStats( m_viewport_idx );

        // Texts of hidden rows are still written each frame, so their values are current whenever
        // OnEnable makes those rows visible.
        m_last_lap.text = VSUtil.FormatLapTime( cnst.last_laptime );
        m_best_lap.text = VSUtil.FormatLapTime( cnst.fastest_lap );
        
        int lapsToGo = VSLapPanelHelper.GetLapsToGo( game_mast, cnst );
        m_laps_to_go.text = VSLapPanelHelper.GetLapsToGoText( lapsToGo );
    }
}
