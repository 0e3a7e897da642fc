/*
 * Builds a qualify results table for every racing car, ordered by place, and pages it through a
 * fixed set of rows. OnEnable queries each car's result, sorts by place and starts a ListScroller
 * around the leadmost player car. Each scroll re-slices the sorted array into a window and
 * rewrites the rows. The header shows the goal time, labelled Goal when there is career progress
 * and Pole otherwise.
 */
using Overlay;
using UnityEngine;
using TMPro;
using DORNEMEX.ResultsDisplay;
using PhysType;
using DORNEMEX.AudioSystem;

public class VSQualifyResults : MonoBehaviour
{
    [SerializeField]
    private int m_window_size = 10;

    private VSResultsPagingHelper.Row[] m_row;     // GameObjects of the text fields

    private ContestResult[] m_results;
    private VSResultsPagingHelper.ListScroller m_list_scroller;
    private TextMeshProUGUI    m_pole_text;
    
    private ContestResult[] make_results()
    {
        //for each car, get the result and store that result
        ContestResult[] ret = new ContestResult[ CarList.GetGlobal().GetRacingCarCount() ];
        for( int i = 0; i < ret.Length; i++ )
        {
            DetailedQualifyResult dqr;
            PhysDLL.QMGetQualifyResult( out dqr, i );
            // The car index i is stored with each result because the sort below reorders the
            // array.
            ret[i] = new ContestResult( i, dqr.place, dqr.lap_time, 0 );
        }

        // Sorts ascending by place, so cars with places 3, 1, 2 end up ordered 1, 2, 3.
        System.Array.Sort( ret, (a,b) => a.place-b.place );

        return ret;
    }

    private void update_results(ContestResult[] r)
    {
        CarList cl = CarList.GetGlobal();

        for( int i = 0; i < m_row.Length; i++ )
        {
            // When the window holds fewer results than there are rows, the leftover rows are
            // blanked through UpdateNull.
            ContestResult cr = ( i < r.Length ) ? r[i] : null;
            VSResultsPagingHelper.Row row = m_row[i];

            if( cr == null )
            {
                row.UpdateNull();
                continue;
            }

            // Only the focus car is highlighted, not every player car.
            bool is_player = DORNEMEXGameMaster.GetGlobal().IsFocusCar( cr.car );

            row.Update( cr, cl[cr.car], is_player, "DNF", "---" );
        }
    }

    private void Awake()
    {
        m_row = VSResultsPagingHelper.GetRows( gameObject, m_window_size );
        m_pole_text = VSUtil.FindChildComponent<TextMeshProUGUI>(gameObject, "PoleTitle");
    }

    private void OnEnable()
    {
        m_results = make_results();
        m_list_scroller = new VSResultsPagingHelper.ListScroller( m_results, m_window_size, VSUtil.GetLeadmostPlayerCar(m_results) );

        update_results( VSResultsPagingHelper.GetResultWindowByTopIdx( m_results, m_window_size, m_list_scroller.GetTopIdx() ) );
        
        ICareerStatus careerStatus = DORNEMEXGameMaster.GetGlobal().GetCareerStatus();
        bool has_top_text = careerStatus.HasCareerProgress();
        float goal_time = PhysDLL.QMGetGoalTime();
        m_pole_text.text = (has_top_text ? "Goal" : "Pole") + "\n<size=40>" + VSUtil.FormatLapTime(goal_time);
    }

    public void ButtonPress( OverlayMessage b )
    {
        switch( b.msg )
        {
        case Message.Up:
        case Message.AnalogUp:
            int prev_idx = m_list_scroller.GetTopIdx();

            m_list_scroller.ScrollUp();
            update_results( VSResultsPagingHelper.GetResultWindowByTopIdx( m_results, m_window_size, m_list_scroller.GetTopIdx() ) );

            // Comparing the top index before and after the scroll shows whether the list moved; at
            // either end it does not move, and Bonk plays instead of Select.
            OverlayHelper.PlaySound( (prev_idx != m_list_scroller.GetTopIdx()) ? UISound.Select : UISound.Bonk );
            break;
        case Message.Down:
        case Message.AnalogDown:
            int prev_idx2 = m_list_scroller.GetTopIdx();

            m_list_scroller.ScrollDown();
            update_results( VSResultsPagingHelper.GetResultWindowByTopIdx( m_results, m_window_size, m_list_scroller.GetTopIdx() ) );

            OverlayHelper.PlaySound( (prev_idx2 != m_list_scroller.GetTopIdx()) ? UISound.Select : UISound.Bonk );
            break;
        default:
            break;
        }
    }
}
