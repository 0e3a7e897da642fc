/*
 * Drives the practice and qualify goal panel for one viewport: lap times, time remaining, laps
 * left, a goal time to beat, and the checkmark and warning animations. Awake finds the widgets and
 * subscribes to new-lap and race-mode-restart events. OnEnable resets per-session state and picks
 * the title for the mode. Update relies on m_gm being set in OnEnable, and it refreshes the texts
 * and advances the goal state each frame. Beating the goal latches until the next enable, and
 * untimed qualify also shows laps to go and collapses the lap rows when the focus car finishes.
 */
using UnityEngine;
using UnityEngine.UI;

using DORNEMEX.AudioSystem;

using TMPro;

public class VSPracticeGoalPanel : MonoBehaviour, IVisualRequiringViewport
{
	DORNEMEXGameMaster m_gm;
	GameObject m_current_lap_panel;
	GameObject m_fastest_lap_panel;
	GameObject m_laps_left_panel;
	TextMeshProUGUI m_time_remaining;
	TextMeshProUGUI m_title;
	TextMeshProUGUI m_goal_header;
	TextMeshProUGUI m_time_to_beat;
	TextMeshProUGUI m_cur_lap_time;
	TextMeshProUGUI m_cur_lap_label;
	TextMeshProUGUI m_fastest_lap_time;
	TextMeshProUGUI m_laps_left;
	TextMeshProUGUI m_end_practice_text;
	public Animator m_checkmark_animator;
	public Animator m_warning_animator;
	const string CHECKMARK_OFF_ANIM = "Off";
	const string CHECKMARK_WIN_ANIM = "Win";
	const string WARNING_OFF_ANIM = "Off";
	const string WARNING_PULSE_ANIM = "Pulse";
	const string WARNING_ON_ANIM = "On";
	bool m_has_beaten_challenge;
	/// <summary>
	/// Reset only by cb_new_race_mode, not by OnEnable, so the goal sound plays once per practice
	/// or qualify start even if the panel is re-enabled in between.
	/// </summary>
	bool m_has_played_challenge_completed_sound;
	bool m_is_qualify_session_over;
	bool m_has_started_stage_qualify;
	/// <summary>
	/// Seconds left to show the previous lap instead of the current one; notify_new_lap sets it to
	/// 3 and Update counts it down.
	/// </summary>
	float m_show_prev_time_countdown_t;
	int m_viewport_idx;


	void IVisualRequiringViewport.SetViewportIndex (int viewport_idx) { m_viewport_idx = viewport_idx; }

	float time_to_beat()
	{
		return PhysDLL.QMGetGoalTime();
	}

	float warning_seconds()
	{
		return 3f;
	}

	void cb_new_race_mode(PhysType.RaceMode rm)
	{
		bool data_race = rm == PhysType.RaceMode.RM_QUALIFY || rm == PhysType.RaceMode.VRM_RESTARTING_INTERACTIVE_PRACTICE_MODE || rm == PhysType.RaceMode.RM_PRACTICE;
		if (data_race) {
			m_has_played_challenge_completed_sound = false;
		}
	}

	void notify_new_lap (int car, int lap, float time, int pos)
	{
		if (car != DORNEMEXGameMaster.GetGlobal ().GetFocusCar (m_viewport_idx)) {
			return;
		}
		// Only the viewport's focus car triggers the previous-lap display.
		m_show_prev_time_countdown_t = 3f;
	}

	void Awake()
	{
		m_time_remaining = VSUtil.FindChildComponent<TextMeshProUGUI> (gameObject, "TimeRemainingText");
		m_title = VSUtil.FindChildComponent<TextMeshProUGUI> (gameObject, "TitleText");
		m_current_lap_panel = VSUtil.FindChildComponent<Transform> (gameObject, "CurLapRow").gameObject;
		m_fastest_lap_panel = VSUtil.FindChildComponent<Transform> (gameObject, "FastestLapRow").gameObject;
		m_laps_left_panel = VSUtil.FindChildComponent<Transform> (gameObject, "LapsLeftRow").gameObject;
		m_end_practice_text = VSUtil.FindChildComponent<TextMeshProUGUI> (gameObject, "EndPractice");
		m_goal_header = VSUtil.FindChildComponent<TextMeshProUGUI> (gameObject, "GoalHeader");
		m_time_to_beat = VSUtil.FindChildComponent<TextMeshProUGUI> (gameObject, "TimeToBeat");
		m_cur_lap_time = VSUtil.FindChildComponent<TextMeshProUGUI> (gameObject, "CurLap");
		m_cur_lap_label = VSUtil.FindChildComponent<TextMeshProUGUI> (gameObject, "CurLapLabel");
		m_fastest_lap_time = VSUtil.FindChildComponent<TextMeshProUGUI> (gameObject, "FastestLap");
		m_laps_left = VSUtil.FindChildComponent<TextMeshProUGUI> (gameObject, "LapsLeftLabel");
		m_checkmark_animator.Play (CHECKMARK_OFF_ANIM);
		m_warning_animator.Play (WARNING_OFF_ANIM);
		m_has_beaten_challenge = false;
		m_show_prev_time_countdown_t = 0f;
		DORNEMEXProviderManager.GetGlobal ().GetRecordProvider ().NewLapEvent += notify_new_lap;
		DORNEMEXGameMaster.GetGlobal ().RestartNewRaceModeEvent += cb_new_race_mode;
	}

	void OnEnable()
	{
		m_gm = DORNEMEXGameMaster.GetGlobal ();
		m_checkmark_animator.Play (CHECKMARK_OFF_ANIM);
		m_warning_animator.Play (WARNING_OFF_ANIM);
		m_has_beaten_challenge = false;
		m_fastest_lap_panel.gameObject.SetActive (true);
		m_current_lap_panel.gameObject.SetActive (true);
		m_laps_left_panel.gameObject.SetActive (false);
		m_is_qualify_session_over = false; 
		m_has_started_stage_qualify = false;
		m_time_remaining.gameObject.SetActive (true);

		PhysType.RaceMode race_mode = PhysDLL.GetRaceMode ();
		if (race_mode == PhysType.RaceMode.RM_QUALIFY) {
			// Untimed qualify hides the fastest lap row; timed qualify keeps it.
			bool timed_qualify = m_gm.IsContestTimeLimited ();
			m_fastest_lap_panel.gameObject.SetActive (timed_qualify);
		}
		
		update_title_text ();
	}

	void update_title_text() {
		PhysType.RaceMode race_mode = PhysDLL.GetRaceMode ();
		m_goal_header.text = "Goal";
		switch (race_mode) {
		case PhysType.RaceMode.RM_PRACTICE:
			m_title.text = "Practice";
			m_end_practice_text.text = "End Practice";
			break;
		case PhysType.RaceMode.RM_QUALIFY:
			m_end_practice_text.text = "End Qualify";
			bool timed_qualify = m_gm.IsContestTimeLimited ();
			if (timed_qualify) {
				PhysType.QualifyStatus qs;
				PhysDLL.QMGetQualifyStatus(out qs);
				// current_round is zero-based, so round 0 shows "Session 1".
				int session_number = qs.current_round + 1;
				m_title.text = string.Format("Session {0}", session_number);
			} else {
				ICareerStatus cs = DORNEMEXGameMaster.GetGlobal().GetCareerStatus();
				bool career_progress = cs.HasCareerProgress();
				// Without career progress the goal is the pole time, so the header reads "Pole".
				m_goal_header.text = career_progress ? "Goal" : "Pole";
				m_title.text = "Qualify";
				m_time_remaining.gameObject.SetActive (false);
			}
			break;
		// Only practice and qualify are expected here; any other mode leaves the title untouched
		// and asserts.
		default: DORNEMEXDebug.Assert (false); break;
		}
	}

	bool should_show_prev_lap_time(PhysType.LCarStats cs)
	{
		// Needs both the countdown running and a recorded last lap, so the current time shows
		// until the first lap is completed.
		return m_show_prev_time_countdown_t > 0f && cs.last_laptime > 0f;
	}

	void Update()
	{
		if (m_show_prev_time_countdown_t > 0f) {
			m_show_prev_time_countdown_t -= Time.deltaTime;
		}

		PhysType.RaceMode race_mode = PhysDLL.GetRaceMode ();

		PhysType.LCarStats cs = DORNEMEXGameMaster.GetGlobal ().GetFocusCarStats(m_viewport_idx);
		m_time_remaining.text = VSUtil.FormatTimeLimit (m_gm.GetTimeRemaining ());
		m_fastest_lap_time.text = VSUtil.FormatLapTime (cs.fastest_lap);
		if (race_mode == PhysType.RaceMode.RM_QUALIFY && !m_gm.IsContestTimeLimited ()) {
			// The laps-left row appears once the focus car's lap clock first runs, and it stays
			// until the next enable.
			if (!m_has_started_stage_qualify && cs.elapsed_lap_time > 0f) {
				m_has_started_stage_qualify = true;
				m_laps_left_panel.SetActive (true);
			}
			int laps_to_go = VSLapPanelHelper.GetLapsToGo (m_gm, cs);
			m_laps_left.text = VSLapPanelHelper.GetLapsToGoText (laps_to_go);
		}

		if (should_show_prev_lap_time (cs)) {
			m_cur_lap_label.text = "Previous";
			m_cur_lap_time.text = VSUtil.FormatElapsedLapTime (cs.last_laptime);
		} else {
			m_cur_lap_label.text = "Current";
			m_cur_lap_time.text = VSUtil.FormatElapsedLapTime(cs.elapsed_lap_time);
		}

		// Once the goal is beaten, the goal text, checkmark and warning are left as set and no
		// further checks run.
		if (!m_has_beaten_challenge) {
			float ttb = time_to_beat ();
			m_time_to_beat.text = VSUtil.FormatLapTime(ttb);
			// A fastest lap of 0 means none yet, so it never counts as beating the goal.
			if (cs.fastest_lap > 0f && cs.fastest_lap <= ttb) {
				m_has_beaten_challenge = true;
				if (!m_has_played_challenge_completed_sound) {
					Overlay.OverlayHelper.PlaySound (UISound.PracticeGoalHit);
					m_has_played_challenge_completed_sound = true;
				}
				m_checkmark_animator.Play (CHECKMARK_WIN_ANIM);
				// Overwrites the current-lap text with the winning lap for this frame only; on the
				// next frame it shows the current or previous lap again.
				m_cur_lap_time.text = VSUtil.FormatElapsedLapTime(cs.fastest_lap);
				m_warning_animator.Play (WARNING_OFF_ANIM);
			} else {
				// With a goal of 60 and 3 warning seconds: elapsed 58 pulses, exactly 60 still
				// pulses, 61 stays on, and 50 is off.
				float warning_threshold = ttb - warning_seconds ();
				if (cs.elapsed_lap_time >= warning_threshold && cs.elapsed_lap_time <= ttb) {
					m_warning_animator.Play (WARNING_PULSE_ANIM);
				} else if (cs.elapsed_lap_time >= ttb) {
					m_warning_animator.Play (WARNING_ON_ANIM);
				} else {
					m_warning_animator.Play (WARNING_OFF_ANIM);
				}
			}
		}

		if (race_mode == PhysType.RaceMode.RM_QUALIFY) {
			bool timed_qualify = m_gm.IsContestTimeLimited ();
			if (!timed_qualify && !m_is_qualify_session_over) {
				int focus_car = DORNEMEXGameMaster.GetGlobal ().GetFocusCar (m_viewport_idx);
				// Finishing is read from the focus car's record. Once that car finishes, both lap
				// rows hide for the rest of this enable.
				bool all_cars_finished = DORNEMEXProviderManager.GetGlobal ().GetRecordProvider().IsCarFinished(focus_car);
				if (all_cars_finished) {
					m_is_qualify_session_over = true;
					m_fastest_lap_panel.gameObject.SetActive (false);
					m_current_lap_panel.gameObject.SetActive (false);
				}
			}
		}
	}
}
