/*
 * Fills the chase standings list when enabled. It gets the sibling DORNEMEXStandingsHelper, builds
 * chase standings from SeasonStandingsHelper, and asks the helper to lay out rows under
 * m_attach_point, passing 14 and the chase flag. The player-sorted flag is set once rows are
 * requested and cleared by Activate, so it reads false between Activate and the next OnEnable.
 */
using UnityEngine;

public class DORNEMEXChaseStandingsPresenter : MonoBehaviour, 
    ISeasonStandingsVisualElement
{
    private DORNEMEXStandingsHelper m_standings_helper = null;
    [SerializeField]
    GameObject m_attach_point;
    private const bool IS_CHASE = true;
    SeasonStandingsHelper.DriverStandingsInfo[] m_standings = null;
    private bool m_is_player_sorted_into_standings = false;

    void OnEnable()
    {
        m_standings_helper = GetComponent<DORNEMEXStandingsHelper>();
        m_standings = SeasonStandingsHelper.MakeChaseStandings();
        m_standings_helper.GetStandingsRows(m_standings, m_attach_point, 
             14, IS_CHASE);

        m_is_player_sorted_into_standings = true;
    }

    private bool in_promotion_zone(int idx)
    {
        return idx < 4;
    }
    /// <summary>
    /// GetChaseCutoffIdx returns -1 when the player is not in the chase, so then every index counts
    /// as past the cutoff.
    /// </summary>
    private bool in_elimination_danger(int idx)
    {
        // If this index is past the chase cutoff index, we are in
        // danger of elimination.
        return idx > SeasonStandingsHelper.GetChaseCutoffIdx();
    }

    void ISeasonStandingsVisualElement.PleaseSkipAnimation()
    {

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
