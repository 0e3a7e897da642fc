/*
 * Drives a replay overlay that shows the focused car's lap and race position against their totals,
 * and hides that overlay while a highlight replay plays. Awake builds the slide-on animator.
 * OnEnable caches the text fields and the racing car count, and outside highlights it restarts the
 * slide-on at once. Update checks the highlight state every frame before refreshing the text. The
 * child at index 0 is the root that gets toggled, not this object, so Update keeps running while
 * the overlay is hidden.
 */
using UnityEngine;
using TMPro;

public class ReplayStats : MachVisualComponent
{
	GameObject m_root;
	
	TextMeshProUGUI m_lap;
	TextMeshProUGUI m_pos;
     
	TextMeshProUGUI m_lap_total;
	TextMeshProUGUI m_pos_total;
	
    TextMeshProUGUI m_tick;
    TextMeshProUGUI m_clip_type;
    TextMeshProUGUI m_interest;
	
	int m_racing_car_count=0;
 
    DORNEMEXAnimator m_trans_on = null;
    Animator animator = null;
     
	void OnEnable()
	{
		m_lap       = VSUtil.FindChildComponent<TextMeshProUGUI>(gameObject, "LapText");
		m_pos       = VSUtil.FindChildComponent<TextMeshProUGUI>(gameObject, "PosText");
     	
		m_lap_total = VSUtil.FindChildComponent<TextMeshProUGUI>(gameObject, "LapTotal");
		m_pos_total = VSUtil.FindChildComponent<TextMeshProUGUI>(gameObject, "PosTotal");
       	
		m_root = transform.GetChild(0).gameObject;
		m_root.SetActive(true);
        	
		m_racing_car_count = CarList.GetGlobal().GetRacingCarCount();

        if (!is_highlight_replay())
        {
            transition_now();
        }
	}
	
	void Awake()
	{
        animator = GetComponent<Animator>();
        m_trans_on = new DORNEMEXAnimator(animator, "TransitionOn", false);
    }
    
    void OnDisable()
	{
		m_root.SetActive(false);
	}
	
	void Update ()
	{
        transition_check();

        DORNEMEXGameMaster game_master = DORNEMEXGameMaster.GetGlobal();
  		
		PhysType.LCarStats player_car_stats = game_master.GetFocusCarStats(0);
		
			// Laps
			int total_laps = game_master.GetNumLaps();
			// Caps the shown lap at the race's lap count and lifts values of zero or below to 1,
			// e.g. lap 13 of 12 shows 12 and lap 0 shows 1.
			int cur_lap = DORNEMEXMath.iMin(total_laps, player_car_stats.cur_lap);
			if(cur_lap <= 0)
				cur_lap = 1;
				
			m_lap.text = string.Format("{0}",cur_lap);
			m_lap_total.text = string.Format("/ {0}",total_laps);
	
			// Racing Position
			m_pos.text = string.Format("{0}", player_car_stats.place, m_racing_car_count);
			// Uses the car count cached in OnEnable, so a change during the replay appears only
			// after the component is re-enabled.
			m_pos_total.text = string.Format("/ {0}", m_racing_car_count);		

	}

    private void transition_check()
    {
        bool is_highlight = is_highlight_replay();

        if (is_highlight)
        {
            if (m_root.activeSelf)
            {
                m_root.SetActive(false);
            }
        }
        else
        {
            // The slide-on restarts only when the root was hidden and the previous run has
            // finished, so leaving a highlight reveals the root with a fresh transition.
            if (!m_root.activeSelf)
            {
                m_root.SetActive(true);
                if(m_trans_on.IsDone())
                {
                    play_transition();
                }
            }
        }
    }

    private void transition_now()
    {
        if (!m_trans_on.IsDone())
        {
            // Forcing an unfinished run to its end first lets the restart begin from a completed
            // state.
            m_trans_on.SkipToEnd();
        }
        play_transition();
    }

    private bool is_highlight_replay()
    {
        DORNEMEXGameMaster game = DORNEMEXGameMaster.GetGlobal();
        return game.GetReplayHighlightsController().ReplayIsHighlight();
    }

    private void play_transition()
    {
        StartCoroutine(m_anim_system.PlayTransition(m_trans_on, true));
    }
}
