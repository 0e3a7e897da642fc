/*
 * Fills the full season points standings when enabled. It uses the sibling DORNEMEXStandingsHelper
 * to lay out rows under m_attach_point, passing 10 and the non-chase flag. The player-sorted flag
 * is true after OnEnable and false after Activate. A QuicklyFinishAnimation holder carries a skip
 * flag that OnEnable sets, and PleaseSkipAnimation sets it too if it is still clear.
 */
using UnityEngine;


public class QuicklyFinishAnimation
{
    public bool shouldQuicklyFinishAnimation { get; set; } = false;
};

public class DORNEMEXSeasonStandingsPresenter : MonoBehaviour, 
    ISeasonStandingsVisualElement
{
    [SerializeField]
    GameObject m_attach_point;

    DORNEMEXStandingsHelper m_standings_helper = null;

    QuicklyFinishAnimation m_quick_finish = new QuicklyFinishAnimation();

    const int DEFAULT_ROWS_ABOVE = 4;
    const int DEFAULT_ROWS_BELOW = 5;
    const bool IS_CHASE = false;
    float m_d_total;
    float m_d;
    float m_pos_slide_time;
    float m_pos_slide_total_time;
    float m_pos_slide_start_time;
    int m_last_update_position;
	SeasonStandingsHelper.DriverStandingsInfo[] m_standings = null;
    private bool m_is_player_sorted_into_standings = false;

    // MonoBehaviors
    void OnEnable()
    {
        m_quick_finish.shouldQuicklyFinishAnimation = true;

        m_standings_helper = GetComponent<DORNEMEXStandingsHelper>();
        m_standings = SeasonStandingsHelper.MakeSeasonStandings();

        m_is_player_sorted_into_standings = true;

        m_standings_helper.GetStandingsRows(m_standings, m_attach_point, 
            10, IS_CHASE);
    }
	
	/// <summary>
	/// Returns 1 when the player index is in the top DEFAULT_ROWS_ABOVE rows, -1 when it is in the
	/// last DEFAULT_ROWS_BELOW rows, and 0 otherwise. With 40 entries, index 2 gives 1, index 36
	/// gives -1 (36 &gt;= 35) and index 20 gives 0. With fewer than 9 entries an index can match
	/// both checks, and the top check wins.
	/// </summary>
	int get_season_standings_region(int player_idx)
	{
		int result = 0;
		if( player_idx < DEFAULT_ROWS_ABOVE )
		{
			result = 1;		
		}
		else if (player_idx >= (m_standings.Length - DEFAULT_ROWS_BELOW))
		{
			result = -1;		
		}
		
		return result;
	}

    void ISeasonStandingsVisualElement.PleaseSkipAnimation()
    {
        if( !m_quick_finish.shouldQuicklyFinishAnimation )
        {
            m_quick_finish.shouldQuicklyFinishAnimation = true;
        }
    }

    bool ISeasonStandingsVisualElement.IsPlayerSortedIntoStandings()
    {
        return m_is_player_sorted_into_standings;
    }
    public void Activate()
    {
        m_is_player_sorted_into_standings = false;
    }
}
