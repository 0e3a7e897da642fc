using System.Collections.Generic;
using UnityEngine;
using DORNEMEX.AudioSystem;
using static DORNEMEX.Util;


/// <summary>
/// Follow on the backend model standings as it animates in.
/// Provides input responses into scrolling.
/// </summary>
public class DORNEMEXStandingsHelper : MonoBehaviour
{
    /// <summary>
    /// Declared with a matching field, but nothing shown invokes it.
    /// </summary>
    public delegate void f_UpdateStandingsPosition(RectTransform xform);

    /// <summary>
    /// A node wrapping UI elements that need to move as the standings update
    /// </summary>
    public struct StandingsAnimationNode
    {
        public RectTransform Xform;
        public Vector2 StartVector;
        public Vector2 EndVector;
    }

    [SerializeField]
    private GameObject m_driver_row_prefab = null;

    /// <summary>
    /// Gameobject to show if scrolling the list is an option.
    /// </summary>
    [SerializeField]
    private GameObject m_scroll_list_button = null;

    /// <summary>
    /// Overwritten by GetStandingsRows; 14 applies only until that first call.
    /// </summary>
    private int m_visible_rows = 14;

    /// <summary>
    /// Collection of all the drivers included in the current standings.
    /// </summary>
    private List<DriverStandingsRow> m_standings_rows;

    /// <summary>
    /// Standings will need to be scrolled to see more options.
    /// </summary>
    private bool m_needs_to_scroll;

    /// <summary>
    /// The first driver that should currently be displayed, so that the
    /// player's driver displays near the center of the screen.
    /// </summary>
    private int m_top_selected_idx;

    /// <summary>
    /// Never assigned or invoked in the shown code.
    /// </summary>
    private f_UpdateStandingsPosition m_update_standings_position;

    /// <summary>
    /// Whether or not we need to scroll the standings to show the driver's current position.
    /// </summary>
    /// <returns>Player standing needs scrolling</returns>
    public bool GetNeedsToScroll()
    {
        return m_needs_to_scroll;
    }

    /// <summary>
    /// Remove all the current standings rows from display.
    /// </summary>
    public void ClearStandings()
    {
        // Assumes rows were built; calling this before GetStandingsRows would hit a null list.
        for (int index = 0; index < m_standings_rows.Count; index++)
            Destroy(m_standings_rows[index].gameObject);

        m_standings_rows = new List<DriverStandingsRow>();
    }

    /// <summary>
    /// Command this method to actually update the cache of standings with tne latest driver data.
    /// </summary>
    /// <param name="standings">collection of driver standings</param>
    public void GetStandingsRows(SeasonStandingsHelper.DriverStandingsInfo[] standings, 
                            GameObject standings_data_rect, 
                            int visible_rows, 
                            bool is_chase)
    {
        // Stored before rows are built, because the hide loop below compares against it.
        m_visible_rows = visible_rows;

        if(m_standings_rows != null)
            ClearStandings();

        m_standings_rows = new List<DriverStandingsRow>();
        var player_pos = SeasonStandingsHelper.GetPlayerPos();
        m_needs_to_scroll = false;

        for (int index = 0; index < standings.Length; ++index)
        {
            // Copies field by field into a fresh info, so the caller's array entries are not
            // passed on directly.
            var info = new SeasonStandingsHelper.DriverStandingsInfo();
            info.number = standings[index].number;
            info.driver = standings[index].driver;
            info.numTexture = standings[index].numTexture;
            info.plusMinusPoints = standings[index].plusMinusPoints;
            info.championshipPoints = standings[index].championshipPoints;
            info.playoffPoints = standings[index].playoffPoints;
            info.position = standings[index].position;
            info.wins = standings[index].wins;
            info.advancing = standings[index].advancing;

            // Compares the array index to the player position, so the standings array must be
            // sorted with the player's row at that index.
            var is_selected = (index == player_pos);

            var row = create_driver_row(info, "DriverRow "+info.position, standings_data_rect, is_chase, is_selected);
            m_standings_rows.Add(row.GetComponent<DriverStandingsRow>());

            // Rows past the first page start hidden, and their presence turns scrolling on.
            if (index >= m_visible_rows)
            {
                m_standings_rows[index].gameObject.SetActive(false);
                m_needs_to_scroll = true;
            }
        }

        // Set the standing to show as means to initialize the scrolling param
        if (is_chase)
        {
            // In chase mode the player's row is placed at the bottom of the window, e.g. player 20
            // with 14 visible rows gives top index 6.
            m_top_selected_idx = DORNEMEXMath.iMax(0, player_pos - (visible_rows-1));
        }
        else
        {
            // Otherwise the player is shown two rows below the top, e.g. player 5 gives top 3; the
            // window can extend past the list end.
            m_top_selected_idx = DORNEMEXMath.iMax(player_pos - 2, 0);
        }

        // Replaces the hiding done in the loop with the window starting at m_top_selected_idx.
        update_list_enables();

        m_scroll_list_button.SetActive(m_needs_to_scroll);
    }

    /// <summary>
    /// Is this player row absolutely guaranteed to head to promotion
    /// </summary>
    /// <param name="idx">index to precheck</param>
    /// <returns>true for surefire</returns>
    private bool in_promotion_zone(int idx)
    {
        // Idx is zero-based; at or above the cutoff index counts as promotion.
        return idx <= SeasonStandingsHelper.GetChaseCutoffIdx();
    }

    /// <summary>
    /// Is this player row is danger of elimination.
    /// 
    /// Default design state is assuming all players just below cut line 
    /// are in imminent peril of elimination (row has orange highlight.)
    /// </summary>
    /// <param name="idx">index to precheck</param>
    private bool in_elimination_danger(int idx)
    {
        // Every row below the cutoff is flagged, not just the ones nearest it.
        return idx > SeasonStandingsHelper.GetChaseCutoffIdx();
    }

    /// <summary>
    /// Create a standings row within the parent view.
    /// </summary>
    /// <param name="driver_standings_info">standings info to pass in</param>
    /// <param name="name">name of row</param>
    /// <param name="parent">target parent</param>
    /// <param name="is_selected">opt: driver clr</param>
    /// <returns>Unity GameObject</returns>
    public GameObject CreateDriverRow(SeasonStandingsHelper.DriverStandingsInfo driver_standings_info, 
        string name, GameObject parent, bool is_chase, bool is_selected = false)
    {
        return create_driver_row(driver_standings_info, name, parent, is_chase, is_selected);
    }

    /// <summary>
    /// script method to instantiate a prefab wrapping a driver standings row
    /// </summary>
    /// <param name="driver_standings_info"></param>
    /// <param name="name"></param>
    /// <param name="parent"></param>
    /// <param name="is_selected"></param>
    /// <returns>a new driver standings row</returns>    
    private GameObject create_driver_row(SeasonStandingsHelper.DriverStandingsInfo driver_standings_info, 
        string name, GameObject parent, bool is_chase, bool is_selected = false)
    {
        // Activated explicitly in case the prefab asset is saved inactive.
        var row = Instantiate(m_driver_row_prefab, new Vector3(0, 0, 0), Quaternion.identity);
        row.SetActive(true);
        row.name = name;

        // Passing false keeps the prefab's local layout values instead of preserving its world
        // position.
        row.transform.SetParent(parent.transform, false);
        var stats = row.GetComponent<DriverStandingsRow>();
        stats.SetIsChaseMode(is_chase);
        // Position is one-based, so subtract one to compare against the zero-based cutoff index.
        stats.UpdateRow(driver_standings_info, in_promotion_zone(driver_standings_info.position - 1), 
            in_elimination_danger(driver_standings_info.position - 1));
        stats.SetSelected(is_selected);

        return row;
    }

    /// <summary>
    ///  enable the standings row only if we shoudl actively display
    /// </summary>
    private void update_list_enables()
    {
        for (var i = 0; i < m_standings_rows.Count; ++i)
        {
            // Shows exactly the rows in [top, top + visible), e.g. top 6 and 14 visible shows 6
            // through 19.
            m_standings_rows[i].gameObject.SetActive(i >= m_top_selected_idx && i < (m_top_selected_idx + m_visible_rows));
        }
    }

    /// <summary>
    /// Raise the bottom row of the list view and lower the top row dispalyed.
    /// </summary>
    private void scroll_up()
    {
        if (m_top_selected_idx > 0)
        {
            m_top_selected_idx--;
            update_list_enables();
        }
    }

    /// <summary>
    /// Raise the top row of the list view and lower the bottom row dispalyed.
    /// </summary>
    private void scroll_down()
    {
        // Stops when the last row reaches the bottom of the window; if the initial top was already
        // past that, scrolling down does nothing.
        if (m_top_selected_idx < m_standings_rows.Count - m_visible_rows)
        {
            m_top_selected_idx++;
            update_list_enables();
        }
    }

    /// <summary>
    /// Hide the scroll button gameobject.
    /// </summary>
    public void TurnOffScrollButton()
    {
        m_scroll_list_button.SetActive(false);
    }

    /// <summary>
    /// Responds to dpad analog input in the standings view.
    /// </summary>
    /// <param name="b">input parameter</param>
    public void ButtonPress(Overlay.OverlayMessage b)
    {
        // Input is ignored entirely when all rows fit.
        if (m_needs_to_scroll)
        {
            switch (b.msg)
            {
                case Overlay.Message.Up:
                case Overlay.Message.AnalogUp:
                    scroll_up();
                    break;
                case Overlay.Message.Down:
                case Overlay.Message.AnalogDown:
                    scroll_down();
                    break;
                default:
                    break;
            }
        }
    }
}
