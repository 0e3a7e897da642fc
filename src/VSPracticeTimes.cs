using Overlay;
using UnityEngine;
using TMPro;
using DORNEMEX.AudioSystem;
using PhysType;
using DORNEMEX.Utility;

// Displays the player's practice lap times, sorted by lap, along with the goal time and career bonus
public class VSPracticeTimes : MonoBehaviour
{
    // Handles an entry within the practice times list
    private class Row
    {
        public TextMeshProUGUI label;
        public TextMeshProUGUI time_val;
        public TextMeshProUGUI rank_val;
        public GameObject      checkmark;
    }

    // The best laps in each category: for the player, and for each opponent, if applicable
    private struct best_times
    {
        /// <summary>
        /// Index 0 holds the player's laps and the rest hold each opponent's, in the order the game
        /// master numbers its cars.
        /// </summary>
        public CRecordProvider.LapTimeInfo[] t;
    }

    [SerializeField]
    private GameObject m_scroll_list_button;

    // Array of the rows
    private Row[] m_rows;

    // Collection of timed laps, sorted by lap
    private best_times[] m_best_times;

    private float        m_goal_time;
    private TextMeshProUGUI m_goal_time_text;
    private GameObject   m_goal_checkmark;
    private GameObject   m_goal_dash;

    private GameObject   m_career_bonus_panel;
    private GameObject   m_career_bonus_checkmark;
    private GameObject   m_career_bonus_dash;
    private TextMeshProUGUI m_career_bonus_best_time;
    private TextMeshProUGUI m_career_bonus_text;
    
    private bool m_has_beaten_challenge;   

    // scroll window stuff
    private bool         m_needs_to_scroll;
    private int          m_top_idx;

    // Sine a laptime is never more than 24 hrs, treat any value greater than that as invalid
    private static bool is_plausible_laptime(float f)
    {
        return f < 86400.0f;
    }

    // Create the rows and hook up the GameObject references to the UI Text components
    private Row[] make_rows()
    {
        // Ten rows is the visible window; scrolling moves m_top_idx rather than adding rows.
        Row[] rows = new Row[ 10 ];
        for( int i = 0; i < rows.Length; i++ )
        {
            rows[i]           = new Row();
            // Rows are found by name "PracticeTime1".."PracticeTime10", so the prefab must carry
            // children with those names, each holding TimeText, Rank and Checkbox.
            rows[i].label     = VSUtil.FindChildComponent<TextMeshProUGUI>(gameObject, "PracticeTime"+(i+1));
            rows[i].time_val  = VSUtil.FindChildComponent<TextMeshProUGUI>(rows[i].label.gameObject, "TimeText");
            rows[i].rank_val  = VSUtil.FindChildComponent<TextMeshProUGUI>(rows[i].label.gameObject, "Rank");
            rows[i].checkmark = VSUtil.FindChildComponent<Transform>(rows[i].label.gameObject, "Checkbox").gameObject;

            rows[i].label.text = (i+1).ToString();
        }

        return rows;
    }

    // Copy the best lap times from the player and all opponents
    public void StorePracticeTimes()
    {           
        DORNEMEXGameMaster game_mast = DORNEMEXGameMaster.GetGlobal();

        int total_cars = game_mast.GetPlayerCount();
        // One slot per car reported by the game master, so index j here matches GetPlayerCar(j).
        m_best_times = new best_times[total_cars];

        for( int j = 0; j < total_cars; j++ )
        {
            m_best_times[j].t = DORNEMEXProviderManager.GetGlobal().GetRecordProvider().GetBestLapTimesSortedByLapByCar(game_mast.GetPlayerCar(j));
        }

        // The goal is read again in OverlayInit, but the challenge flag below is computed against
        // this value.
        m_goal_time = PhysDLL.QMGetGoalTime();
        
        m_has_beaten_challenge = false;
        for( int i = 0; i < m_best_times[0].t.Length; i++ )
        {
            // A time of zero or less counts as an unset lap and cannot beat the goal.
            if (m_best_times[0].t[i].time > 0 && m_best_times[0].t[i].time <= m_goal_time)
            {
                m_has_beaten_challenge = true;
            }
        }
    }
    
    // Clear the times list
    public void ClearPracticeTimes()
    {
        m_best_times = null;
    }

    // Get the number of laps that have valid timed values
    private int get_total_valid_laps()
    {
        int i = 0;

        // Only the player's laps (index 0) decide how many rows are valid.
        CRecordProvider.LapTimeInfo[] times = m_best_times[i].t;
        for( int lap = 0; lap < times.Length; lap++ )
        {
            if ( !is_plausible_laptime(times[lap].time) )
            {
                // The first implausible time ends the valid run; for example, a bad time at lap 4
                // returns 3, and one at lap 0 returns -1.
                return ( lap - 1 );
            }
        }
        // When every time is plausible the result is the index of the last lap.
        return ( times.Length - 1 ); 
    }

    // Update the list of player and opponent times with the new list_idx indicting the top value
    public bool update_list( int top_idx )
    {
        bool any_visible = false;

        // Opponent times are walked too, but only the player's entries write to the rows.
        int player_cnt = m_best_times.Length;
        for( int j = 0; j < player_cnt; j++ )
        {
            CRecordProvider.LapTimeInfo[] practice_times = m_best_times[j].t;

            for( int i = 0; i < m_rows.Length; i++ )
            {
                int idx = top_idx + i;
                string time_str;
                string lap_str;
                string rank_str;

                // An index past the end or an implausible time leaves the row blank instead of
                // failing.
                if( idx < practice_times.Length && is_plausible_laptime( practice_times[idx].time ) )
                {
                    time_str    = VSUtil.FormatLapTime( practice_times[idx].time );
                    lap_str     = practice_times[idx].lap_num.ToString();
                    any_visible = true;
                    // Rank is stored zero-based, so it is shifted by one before formatting as an
                    // ordinal.
                    rank_str    = VSUtil.FormatOrdinal( practice_times[idx].rank + 1 );
                }
                else
                {
                    time_str = string.Empty;
                    lap_str  = string.Empty;
                    rank_str = string.Empty;
                }

                // Update the player's laps. The player's lap display has a checkmark column
                if( j == 0 )
                {
                    Row r = m_rows[i];
                    r.time_val.text = time_str;
                    r.rank_val.text = rank_str;
                    r.label.text    = lap_str;
                    // The checkmark marks laps at or under the goal; unlike the challenge flag, a
                    // zero time is not excluded here.
                    r.checkmark.SetActive( idx < practice_times.Length && practice_times[idx].time <= m_goal_time );
                }
            }
        }

        // True if any lap, from any car, produced text in the current window.
        return any_visible;
    }

    // Overlay is being initialized, set up, and display
    public bool OverlayInit()
    {
        // Each open starts the list back at the top.
        m_top_idx = 0;
        
        // Create the gameObjects and hookup the references on first use
        if (m_rows == null)
        {
            // Rows are looked up once and reused on later opens.
            m_rows = make_rows();
        }

        // Display nothing if there are no laps recorded
        if (m_best_times == null)
        {
            return false;
        }   
        
        // Scroll only when there are at least as many valid laps as rows
        m_needs_to_scroll = ( get_total_valid_laps() >= m_rows.Length );

        // Get rid of the scroll button if widnow displaying all times
        m_scroll_list_button.SetActive(m_needs_to_scroll);

        // Show the rows up to the number of valid laps
        for( int i = 0; i < m_rows.Length; i++ )
            m_rows[i].label.gameObject.SetActive(i <= get_total_valid_laps());
        
        // The goal is read fresh on every open, so the header always shows the current value.
        m_goal_time = PhysDLL.QMGetGoalTime();
        
        m_goal_time_text = VSUtil.FindChildComponent<TextMeshProUGUI>(gameObject, "GoalTime");
        m_goal_checkmark = VSUtil.FindChildComponent<Transform>(gameObject, "GoalCheckmark").gameObject;
        m_goal_dash = VSUtil.FindChildComponent<Transform>(gameObject, "GoalDash").gameObject;

        m_career_bonus_panel = VSUtil.FindChildComponent<Transform>(gameObject, "CareerBonusPanel").gameObject;
        m_career_bonus_checkmark = VSUtil.FindChildComponent<Transform>(gameObject, "CareerBonusCheckmark").gameObject;
        m_career_bonus_dash = VSUtil.FindChildComponent<Transform>(gameObject, "CareerBonusDash").gameObject;
        m_career_bonus_best_time = VSUtil.FindChildComponent<TextMeshProUGUI>(gameObject, "CareerBonusBestTime");
        m_career_bonus_text = VSUtil.FindChildComponent<TextMeshProUGUI>(gameObject, "CareerBonusText");
        
        m_goal_checkmark.SetActive( m_has_beaten_challenge );
        m_goal_dash.SetActive( !m_has_beaten_challenge );

        bool can_have_career_stuff = DORNEMEXGameMaster.GetGlobal().GetCareerStatus().HasCareerProgress();

        m_career_bonus_panel.SetActive( can_have_career_stuff );
        ICareerStatus careerStatus = DORNEMEXGameMaster.GetGlobal().GetCareerStatus();
        if ( careerStatus.HasCareerProgress() )
        {
            bool has_collected_bonus = careerStatus.GetPracticeAwardMoney() > 0;
            m_career_bonus_checkmark.SetActive( has_collected_bonus );
            m_career_bonus_dash.SetActive( !has_collected_bonus );
            LCarStats carStats = DORNEMEXGameMaster.GetGlobal().GetFocusCarStats(0);
            // A fastest lap of zero or less is shown as a zero time.
            m_career_bonus_best_time.text = VSUtil.FormatLapTime( carStats.fastest_lap > 0.0f ? carStats.fastest_lap : 0.0f );
            m_career_bonus_text.text = StringUtil.MakeCashString( careerStatus.CalcPracticePayout() );
        }
        m_goal_time_text.text = "GOAL " + VSUtil.FormatLapTime( m_goal_time );

        return update_list( m_top_idx );
    }

    public void scroll_up()
    {
        if( m_top_idx > 0 )
        {
            m_top_idx -= 1;
            update_list( m_top_idx );
            OverlayHelper.PlaySound( UISound.Select );
        }
        else
        {
            OverlayHelper.PlaySound( UISound.Bonk );
        }
    }

    public void scroll_down()
    {
        // With 12 valid laps and 10 rows, m_top_idx can step from 0 up to 3 before the bonk sound
        // plays.
        if( m_top_idx <= get_total_valid_laps() - m_rows.Length )
        {
            m_top_idx += 1;
            update_list( m_top_idx );
            OverlayHelper.PlaySound( UISound.Select );
        }
        else
        {
            OverlayHelper.PlaySound( UISound.Bonk );
        }
    }

    public void TurnOffScrollButton()
    {
        m_scroll_list_button.SetActive(false);
    }

    public void ButtonPress(OverlayMessage b)
    {
        // Input is ignored when every lap already fits in the window.
        if (m_needs_to_scroll)
        {
            switch (b.msg)
            {
            case Message.Up:
            case Message.AnalogUp:
                scroll_up();
                break;
            case Message.Down:
            case Message.AnalogDown:
                scroll_down();
                break;
            default:
                break;
            }
        }
    }
}
