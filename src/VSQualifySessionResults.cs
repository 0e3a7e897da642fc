/*
 * Builds the results table for the current qualify session and tags each car as advancing to the
 * next session, qualified at its place, or neither. OnEnable sets the title from the qualify
 * status, then builds and sorts the results by place. It starts a ListScroller around the leadmost
 * player car, and Up and Down then page the sorted array through the fixed rows.
 */
using Overlay;
using UnityEngine;
using TMPro;
using DORNEMEX.ResultsDisplay;
using PhysType;

public class VSQualifySessionResults : MonoBehaviour
{
    [SerializeField]
    private int m_window_size = 10;

    private VSResultsPagingHelper.Row[] m_row;
    private TextMeshProUGUI             m_results_title;
    private ContestResult[]             m_results;

    private VSResultsPagingHelper.ListScroller m_list_scroller;
    
    private ContestResult[] make_results()
    {
        QualifyStatus status;
        PhysDLL.QMGetQualifyStatus( out status );

        CarList cars = CarList.GetGlobal();

        ContestResult[] ret = new ContestResult[ cars.GetRacingCarCount() ];

        for( int i = 0; i < ret.Length; i++ )
        {
            DetailedQualifyResult dqr;
            PhysDLL.QMGetQualifyResult( out dqr, i );

            bool is_player_car = cars[i].IsPlayerCar();
            
            // Example with place_required_to_advance 5 in round index 0: place 3 reads "Adv.
            // Session 2", and place 7 reads "Qualified" followed by its ordinal. With a
            // requirement of 0, neither case applies and every car shows "---".
            bool advanced_directly = ( dqr.place <= status.place_required_to_advance );
            
            bool eliminated = ( !advanced_directly && status.place_required_to_advance > 0 );
            
            // A player car whose result comes from a round other than the current one counts as
            // invalid, the same as a result not flagged valid.
            bool invalid = !dqr.is_valid || ( dqr.round != status.current_round && is_player_car );

            ret[i] = new ContestResult();
            ret[i].car = i;
            ret[i].place = dqr.place;
            ret[i].time = dqr.lap_time;
            // Invalid results carry lapsDown -1000 and valid ones carry 0; this is the only place
            // the invalid flag is recorded.
            ret[i].lapsDown = invalid ? -1000 : 0;
            if( advanced_directly )
            {
                // current_round is zero-based, so the next session's one-based number is
                // current_round + 2; round index 0 advances to Session 2.
                ret[i].advanced_text = string.Format( "Adv. Session {0}", status.current_round + 2 );
            }
            else if( eliminated )
            {
                ret[i].advanced_text = string.Format( "Qualified {0}", VSUtil.FormatOrdinal(dqr.place) );
            }
            else
            {
                ret[i].advanced_text = "---";
            }
        }

        System.Array.Sort( ret, (a,b) => a.place-b.place );

        return ret;
    }

    private void update_results(ContestResult[] r)
    {
        QualifyStatus status;
        PhysDLL.QMGetQualifyStatus( out status );

        string default_text = string.Format( "DNF" );
        
        CarList cl = CarList.GetGlobal();

        for( int i = 0; i < m_row.Length; i++ )
        {
            ContestResult cr = ( i < r.Length ) ? r[i] : null;
            VSResultsPagingHelper.Row row = m_row[i];

            if( cr == null )
            {
                row.UpdateNull();
                continue;
            }

            bool is_player = DORNEMEXGameMaster.GetGlobal().IsFocusCar( cr.car );

            row.Update( cr, cl[cr.car], is_player, default_text, "---" );
        }
    }

    private void Awake()
    {
        m_row = VSResultsPagingHelper.GetRows( gameObject, m_window_size );
        m_results_title = VSUtil.FindChildComponent<TextMeshProUGUI>(gameObject, "QualifyResultsTitle");
    }
    
    private void OnEnable()
    {
        QualifyStatus status;
        PhysDLL.QMGetQualifyStatus( out status );

        // The last round is reached when current_round + 1 equals round_cnt. With round_cnt 3,
        // current_round 2 gives "Qualify Results" and current_round 0 gives "Session 1 Results".
        bool last_round = (status.round_cnt == status.current_round + 1);
        m_results_title.text = last_round ? "Qualify Results" : string.Format("Session {0} Results", status.current_round + 1);

        m_results = make_results();

        // A requirement of 0 or less stands for all places. With 12 results, a requirement of 0
        // becomes 12, and a requirement of 20 is clamped to 12 by the next line.
        int place_required = ( status.place_required_to_advance > 0 )
                           ? status.place_required_to_advance
                           : m_results.Length;
        
        place_required = DORNEMEXMath.iMin( m_results.Length, place_required );

        m_list_scroller = new VSResultsPagingHelper.ListScroller( m_results, m_window_size, VSUtil.GetLeadmostPlayerCar(m_results) );
        update_results( VSResultsPagingHelper.GetResultWindowByTopIdx( m_results, m_window_size, m_list_scroller.GetTopIdx() ) );
    }

    public void ButtonPress( OverlayMessage b )
    {
        switch( b.msg )
        {
        case Message.Up:
        case Message.AnalogUp:
            m_list_scroller.ScrollUp();
            update_results( VSResultsPagingHelper.GetResultWindowByTopIdx( m_results, m_window_size, m_list_scroller.GetTopIdx() ) );
            break;
        case Message.Down:
        case Message.AnalogDown:
            m_list_scroller.ScrollDown();
            update_results( VSResultsPagingHelper.GetResultWindowByTopIdx( m_results, m_window_size, m_list_scroller.GetTopIdx() ) );
            break;
        default:
            break;
        }
    }
}
