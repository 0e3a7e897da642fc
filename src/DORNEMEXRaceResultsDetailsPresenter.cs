/*
 * Shows a scrollable window of the finishing order after a race. On enable it builds ContestResult
 * entries from the global race results handler, marking stage winners when a stage result handler
 * exists, and sorts them by place. It then creates a ListScroller of m_window_size rows focused on
 * the leadmost player car and fills the rows. Update keeps rewriting the visible rows until
 * StartTransition hides the Root child and starts a countdown; IsTransitionComplete turns true
 * once the countdown runs out. ButtonPress scrolls on up/down messages and plays a select sound if
 * the window moved, or a bonk sound if not.
 */
using UnityEngine;

using DORNEMEX.ResultsDisplay;
using static DORNEMEX.ResultsDisplay.VSResultsPagingHelper;

public class DORNEMEXRaceResultsDetailsPresenter : MonoBehaviour
{
    /// <summary>
    /// None while interactive, Started while the exit countdown runs, Completed once it has
    /// elapsed; OnEnable resets the state to None.
    /// </summary>
    enum TransitionState
    {
        None,
        Started,
        Completed
    };

    TransitionState m_transition_state;

    [SerializeField]
    float       m_transition_time = 1;
    
    float       m_transition_time_remaining;

    [SerializeField]
    int         m_window_size = 10;

    Row[] m_row;
    ContestResult[] m_results;
    ListScroller m_list_scroller;

    GameObject  m_root; // Transition requests are not forwarded from the parent object.

    static ContestResult[] make_results()
    {
        var rr = DORNEMEXOptionsHub.GetGlobal().GetRaceResultsHandler();
        var res = new ContestResult[rr.GetResultCount()];

        // If stage results is not null, check to see which drivers won any stages.
        var stageResultProvider = DORNEMEX.GameState.GSProxy.gameState.GetStageResultHandler();

        for (int i = 0; i < res.Length; ++i)
        {
            var dfr = rr.GetResult(i);
            // Handler positions are zero-based and places one-based, so pos 0 becomes place 1.
            res[i] = new ContestResult(dfr.car, dfr.pos + 1, dfr.race_time, dfr.laps_down);

            if (stageResultProvider != null)
            {
                res[i].wonAStage = stageResultProvider.DidCarWinAnyStages(dfr.car);
            }
        }

        // Sorts ascending by place, so place 1 comes first whatever order the handler returned.
        // Array.Sort is not stable, so entries with equal places may end up in any order.
        System.Array.Sort(res, (a, b) => { return a.place - b.place; });

        return res;
    }

    /// <summary>
    /// Writes the window r into the fixed rows. Rows beyond r's length are blanked with UpdateNull,
    /// so a window shorter than m_window_size leaves empty trailing rows. Each filled row also
    /// receives its car from the global list, whether it is the player's car, and the "DNF" and
    /// "---" strings.
    /// </summary>
    void update_rows(ContestResult[] r)
    {
            var clist = CarList.GetGlobal();
            for (int row_idx = 0; row_idx < m_row.Length; ++row_idx)
            {
                var result_item = (row_idx < r.Length ? r[row_idx] : null);
                var row_item = m_row[row_idx];
                if (result_item == null)
                {
                    row_item.UpdateNull();
                }
                else
                {
                    var is_player = DORNEMEXGameMaster.GetGlobal().IsPlayerCar(result_item.car);

                    row_item.Update(
                        result_item,
                        clist[result_item.car],
                        is_player,
                        "DNF", 
                        "---"
                        );
                }
            }
    }
    public bool IsTransitionComplete()
    {
        return m_transition_state == TransitionState.Completed;
    }
    /// <summary>
    /// Only a call made in the None state has effect; later calls are ignored until OnEnable resets
    /// the state. Root is hidden at once and the one-second countdown is run by Update.
    /// </summary>
    public void StartTransition()
    {
        if(m_transition_state == TransitionState.None)
        {
            m_transition_time = 1.0f;
            m_transition_state = TransitionState.Started;
            m_root.SetActive(false);
        }
    }

    void Awake()
    {
        // Rows must exist before OnEnable fills them; Unity runs Awake before the first OnEnable.
        m_row = GetRows(gameObject, m_window_size);

        // Transition calls do not reach child objects, so the root is driven directly.
        m_root = VSUtil.FindChildComponent<Transform>(gameObject, "Root").gameObject;
    }

    void OnEnable()
    {
        m_transition_state = TransitionState.None;
        m_root.SetActive(true);

        m_results = make_results();

        // The leadmost player car is given to the scroller as its starting focus.
        m_list_scroller = new ListScroller(m_results, m_window_size, VSUtil.GetLeadmostPlayerCar(m_results));

        update_rows(GetResultWindowByTopIdx(m_results, m_window_size,m_list_scroller.GetTopIdx()));

    }

    void Update()
    {
        switch (m_transition_state )
        {
            // Rows are rewritten every frame from the cached m_results; only OnEnable rebuilds the
            // results themselves.
            case TransitionState.None:
                update_rows(GetResultWindowByTopIdx(m_results, m_window_size, m_list_scroller.GetTopIdx()));
                break;
            case TransitionState.Started:
                m_transition_time -= Time.deltaTime;
                // Completes on the first frame the remaining time drops below zero, for example
                // after about one second of summed deltaTime.
                if (m_transition_time < 0.0f)
                {
                    m_transition_state = TransitionState.Completed;
                }
                break;
            case TransitionState.Completed:
                break;
        }
    }

    public void ButtonPress(Overlay.OverlayMessage b)
    {
        switch (b.msg)
        {
            case Overlay.Message.Up:
            case Overlay.Message.AnalogUp:
                {
                    // The top index is captured before scrolling, so a scroll that cannot move at
                    // the list's end is detected and answered with the bonk sound.
                    var before_idx = m_list_scroller.GetTopIdx();
                    m_list_scroller.ScrollUp();
                    update_rows(GetResultWindowByTopIdx(m_results, m_window_size, m_list_scroller.GetTopIdx()));
                    Overlay.OverlayHelper.PlaySound(
                            (before_idx != m_list_scroller.GetTopIdx()) ? 
                            DORNEMEX.AudioSystem.UISound.Select : 
                            DORNEMEX.AudioSystem.UISound.Bonk);
                }
                break;
            case Overlay.Message.Down:
            case Overlay.Message.AnalogDown:
                {
                    var before_idx = m_list_scroller.GetTopIdx();
                    m_list_scroller.ScrollDown();
                    update_rows(GetResultWindowByTopIdx(m_results, m_window_size, m_list_scroller.GetTopIdx()));
                    Overlay.OverlayHelper.PlaySound(
                            (before_idx != m_list_scroller.GetTopIdx()) ?
                            DORNEMEX.AudioSystem.UISound.Select:
                            DORNEMEX.AudioSystem.UISound.Bonk);
                }
                break;
            default:
                break;
        }
    }    
}
