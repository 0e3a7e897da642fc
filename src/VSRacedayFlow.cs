/*
 * Draws the race-day progress strip: a practice circle, up to three qualify circles joined by
 * lines, and a race circle, each with a label and side panels. SetRacedayMode is the entry point.
 * It stores the mode, resets panels and buttons to defaults, then recolours every circle, line and
 * label through the update_complete_* helpers, which look their child up by name on each call.
 * Whether practice counts as done comes from m_show_best_lap, set by StorePracticeTimes and
 * ClearPracticeTimes. Call those before SetRacedayMode, since the flag is only read there.
 */
using DORNEMEX.GameState;
using static DORNEMEX.GameState.Settings;
using TMPro;
using UnityEngine;
using UnityEngine.Profiling;
using UnityEngine.UI;


public class VSRaceDayFlow : MonoBehaviour, IVisualRequiringViewport
{
	/// <summary>
	/// CURRENT_COMPLETE shows the Complete image tinted with the current colour; DISABLED hides the
	/// whole circle group.
	/// </summary>
	private enum CircleState {CURRENT, CURRENT_COMPLETE, COMPLETE, INCOMPLETE, FUTURE, DISABLED};
	private enum LineState { COMPLETE, INCOMPLETE, FUTURE };
	private enum TextState { CURRENT, COMPLETE, INCOMPLETE, FUTURE };

	/// <summary>
	/// These four colours are shared by circles, lines and labels, so changing one restyles all
	/// three.
	/// </summary>
	[SerializeField] private Color m_completed_color;
	[SerializeField] private Color m_incompleted_color;
	[SerializeField] private Color m_current_color;
	[SerializeField] private Color m_future_color;

	[SerializeField] private GameObject m_practice_popup;
	[SerializeField] private GameObject m_Y_button_prompt;
	[SerializeField] private GameObject m_practice_A_button;
	[SerializeField] private GameObject m_practice_popout_bar;

	[SerializeField] private TextMeshProUGUI m_Y_button_text;
	[SerializeField] private TextMeshProUGUI m_practice_A_button_text;

	/// <summary>
	/// IsPracticeGoalAchieved reads this, so it returns false until SetRacedayMode has stored
	/// RM_PRACTICE.
	/// </summary>
	PhysType.RaceMode m_rm;
	int m_viewport_idx;

	/// <summary>
	/// Records whether practice times were stored; it decides whether practice shows as complete or
	/// skipped in the qualify and race views.
	/// </summary>
	bool m_show_best_lap = false;

	void IVisualRequiringViewport.SetViewportIndex(int viewport_idx) { m_viewport_idx = viewport_idx; }

	void OnEnable()
	{
	}


	/// <summary>
	/// Looks the circle up by name on every call. For any state other than DISABLED, it shows the
	/// one child image that matches the state and hides the rest.
	/// </summary>
	void update_complete_circle(string circle_root_name, CircleState state)
	{
		VerticalLayoutGroup cVLG = VSUtil.FindChildComponent<VerticalLayoutGroup>(this.gameObject, circle_root_name);
		{
			if (state == CircleState.DISABLED)
			{
				cVLG.gameObject.SetActive(false);
			}
			else
			{
				cVLG.gameObject.SetActive(true);
				Image cCurrent = VSUtil.FindChildComponent<Image>(cVLG.gameObject, "Current");
				Image cComplete = VSUtil.FindChildComponent<Image>(cVLG.gameObject, "Complete");
				Image cIncomplete = VSUtil.FindChildComponent<Image>(cVLG.gameObject, "Incomplete");
				Image cFuture = VSUtil.FindChildComponent<Image>(cVLG.gameObject, "Future");


				cCurrent.gameObject.SetActive(state == CircleState.CURRENT);
				cComplete.gameObject.SetActive(state == CircleState.COMPLETE || state == CircleState.CURRENT_COMPLETE);
				cIncomplete.gameObject.SetActive(state == CircleState.INCOMPLETE);
				cFuture.gameObject.SetActive(state == CircleState.FUTURE);
				// The colour is set on every call, so a Complete image once tinted for
				// CURRENT_COMPLETE goes back to the completed colour.
				cComplete.color = (state == CircleState.CURRENT_COMPLETE) ? m_current_color : m_completed_color;
			}
		}
	}

	/// <summary>
	/// The name refers to the line's own Image, not to a parent group; only its colour changes.
	/// </summary>
	void update_complete_line(string line_root_name, LineState state)
	{
		Image cLineCompletedImage = VSUtil.FindChildComponent<Image>(this.gameObject, line_root_name);

		switch(state)
		{
			case LineState.COMPLETE:
				cLineCompletedImage.color = m_completed_color;
				break;
			
			case LineState.INCOMPLETE:
				cLineCompletedImage.color = m_incompleted_color;
				break;
			
			case LineState.FUTURE:
				cLineCompletedImage.color = m_future_color;
				break;
		}
	}

	void update_complete_text(string text_name, TextState state)
	{
		TextMeshProUGUI cTextObj = VSUtil.FindChildComponent<TextMeshProUGUI>(this.gameObject, text_name);

		switch(state)
		{ 
			case TextState.COMPLETE:
				cTextObj.color = m_completed_color;
				break;

			case TextState.INCOMPLETE:
				cTextObj.color = m_incompleted_color;
				break;

			case TextState.CURRENT:
				cTextObj.color = m_current_color;
				break;

			case TextState.FUTURE:
				cTextObj.color = m_future_color;
				break;
		}
	}

	/// <summary>
	/// Compares zero-based indices. With cur_round 1, circle 0 is COMPLETE, circle 1 is CURRENT and
	/// circle 2 is FUTURE.
	/// </summary>
	CircleState get_circle_state(int round_circle, int cur_round)
	{
		if(cur_round == round_circle)
		{
			return CircleState.CURRENT;
		}
		else if(cur_round > round_circle)
		{
			return CircleState.COMPLETE;
		}
		else
		{
			return CircleState.FUTURE;
		}
	}

	/// <summary>
	/// The line leading into circle i turns COMPLETE once cur_round reaches i. With cur_round 1,
	/// QualifyCircle2Line (1) is complete and QualifyCircle3Line (2) is future.
	/// </summary>
	LineState get_line_state(int round_circle, int cur_round)
	{
		if (cur_round >= round_circle)
		{
			return LineState.COMPLETE;
		}
		else
		{
			return LineState.FUTURE;
		}
	}

	/// <summary>
	/// Takes the minimum lap time over valid results, using indices 0 to the racing car count minus
	/// 1 as car numbers. It starts from 1E6, so with no valid result it returns 1E6.
	/// </summary>
	float get_best_qualify_time()
	{
		PhysType.DetailedQualifyResult result;
		float best_time = 1E6f;
		int cnt = CarList.GetGlobal().GetRacingCarCount();

		for( int idx=0; idx<cnt; idx++)
		{
			PhysDLL.QMGetQualifyResult(out result, idx);
			if(!result.is_valid)
				continue;
			best_time = DORNEMEXMath.Min(best_time,result.lap_time);
		}
			
		return best_time;
	}

	/// <summary>
	/// Uses the focused car's fastest lap. With a goal of 90.0, a fastest lap of 89.2 returns true,
	/// and 0 (no lap yet) returns false; every mode other than practice returns false.
	/// </summary>
	public bool IsPracticeGoalAchieved()
	{
		if (m_rm == PhysType.RaceMode.RM_PRACTICE)
		{
			PhysType.LCarStats stat = DORNEMEXGameMaster.GetGlobal().GetFocusCarStats(m_viewport_idx);
			float goal_time = PhysDLL.QMGetGoalTime();

			float last_time = stat.fastest_lap;
			bool is_valid = (last_time > 0.0f) && (last_time <= goal_time);
			
			return is_valid;
		}
		else
		{
			return false;
		}
	}

	public void SetRacedayMode(PhysType.RaceMode rm)
	{
		m_rm = rm;

		// Only the practice branch overwrites this default.
		m_Y_button_text.text = "Next Session"; // Default

		GameObject cPracticeGoalLapPanel = VSUtil.FindChildComponent<Transform>(this.gameObject, "PracticeGoalLapPanel").gameObject;
		GameObject cPracticeBestLapPanel = VSUtil.FindChildComponent<Transform>(this.gameObject, "PracticeBestLapPanel").gameObject;

		TextMeshProUGUI cPracticeGoalLapText = VSUtil.FindChildComponent<TextMeshProUGUI>(this.gameObject, "PracticeGoalLapText");
		TextMeshProUGUI cPracticeBestLapText = VSUtil.FindChildComponent<TextMeshProUGUI>(this.gameObject, "PracticeBestLapText");

		GameObject cPracticeSkipped = VSUtil.FindChildComponent<Transform>(this.gameObject, "PracticeSkipped").gameObject;

		GameObject cPracticeCareerBonus = VSUtil.FindChildComponent<Transform>(this.gameObject, "PracticeCareerBonus").gameObject;

		ICareerStatus cStatus = DORNEMEXGameMaster.GetGlobal().GetCareerStatus();

		// Needs both career progress and a met practice goal. Because IsPracticeGoalAchieved is
		// false outside practice, the bonus stays hidden in qualify and race.
		bool shouldEnableBonusText = cStatus.HasCareerProgress() && IsPracticeGoalAchieved();
		cPracticeCareerBonus.SetActive(shouldEnableBonusText);

		// Both skipped markers start hidden; only the final block (practice) and the race branch
		// (qualify) turn them back on.
		cPracticeSkipped.SetActive(false);

		PhysType.QualifyStatus qStatus;
		PhysDLL.QMGetQualifyStatus(out qStatus);
		// Stays at 1 unless the policy is PRACTICE_QUALIFY or QUALIFY, so other policies always show a
		// single qualifying circle.
		int qCircleCnt = 1;
		int qCurRound = qStatus.current_round;
		bool displayQPanel = false;

		GameObject cQualifyGoalTimePanel = VSUtil.FindChildComponent<Transform>(this.gameObject, "QualifyGoalTimePanel").gameObject;
		TextMeshProUGUI cQualifyGoalTimeLabel = VSUtil.FindChildComponent<TextMeshProUGUI>(this.gameObject, "QualifyGoalTimeLabel");
		TextMeshProUGUI cQualifyGoalTimeText = VSUtil.FindChildComponent<TextMeshProUGUI>(this.gameObject, "QualifyGoalTimeText");
		GameObject cQualifyCurrentPosPanel = VSUtil.FindChildComponent<Transform>(this.gameObject, "QualifyCurrentPosPanel").gameObject;
		TextMeshProUGUI cQualifyCurrentPosText = VSUtil.FindChildComponent<TextMeshProUGUI>(this.gameObject, "QualifyCurrentPosText");
		GameObject cQualifySkipped = VSUtil.FindChildComponent<Transform>(this.gameObject, "QualifySkipped").gameObject;
		
		cQualifyCurrentPosPanel.SetActive(false);
		cQualifySkipped.SetActive(false);

		PQRSetting showPqrPanel = GSProxy.gameState.GetGameStatePolicy().pqrSetting;

		if (showPqrPanel == PQRSetting.PRACTICE_QUALIFY || showPqrPanel == PQRSetting.QUALIFY) // Override for this mode.
		{
			qCircleCnt = qStatus.round_cnt;
		}
		else
		{
			// In quick-qualify policies during qualifying, the panel shows the fastest valid time
			// across all cars as the pole time. In race mode the label is set here but the race
			// branch overrides it below.
			if (m_rm == PhysType.RaceMode.RM_QUALIFY)
			{
				if (showPqrPanel == PQRSetting.PRACTICE_QUICK_QUALIFY || showPqrPanel == PQRSetting.QUICK_QUALIFY)
				{
					displayQPanel = true;
					cQualifyGoalTimeLabel.text = "POLE POS";
					cQualifyGoalTimeText.text = VSUtil.FormatLapTime(get_best_qualify_time());
				}
			}
			else if (m_rm == PhysType.RaceMode.RM_RACE)
			{
				displayQPanel = true;
				cQualifyGoalTimeLabel.text = "POS";
			}
		}

		if (displayQPanel)
		{
			cQualifyGoalTimePanel.SetActive(true);
		}
		else
		{
			cQualifyGoalTimePanel.SetActive(false);
		}

		GameObject cCareerGoalPanel = VSUtil.FindChildComponent<Transform>(this.gameObject, "CareerGoalPanel").gameObject;
		TextMeshProUGUI cCareerGoalPosText = VSUtil.FindChildComponent<TextMeshProUGUI>(this.gameObject, "CareerGoalPosText");
		cCareerGoalPanel.SetActive(false);

		GameObject cStartingPosPanel = VSUtil.FindChildComponent<Transform>(this.gameObject, "StartingPosPanel").gameObject;
		TextMeshProUGUI cStartingPosText = VSUtil.FindChildComponent<TextMeshProUGUI>(this.gameObject, "StartingPosText");
		cStartingPosPanel.SetActive(false);

		// Practice controls default to the popup hidden and the buttons shown; a met practice goal
		// flips all four.
		m_practice_popup.SetActive(false);
		m_Y_button_prompt.SetActive(true);
		m_practice_A_button.SetActive(true);
		m_practice_popout_bar.SetActive(true);

		if (m_rm == PhysType.RaceMode.RM_PRACTICE)
		{
			PhysType.LCarStats stat= DORNEMEXGameMaster.GetGlobal().GetFocusCarStats(m_viewport_idx);
			float goal_time = PhysDLL.QMGetGoalTime();

			float last_time = stat.fastest_lap;
			bool is_practice_complete = IsPracticeGoalAchieved();

			// Once the goal is met, the popup replaces the prompt and the button roles swap: Y
			// continues practice and A moves to the next session.
			if(is_practice_complete)
			{
				m_practice_popup.SetActive(true);
				m_Y_button_prompt.SetActive(false);
				m_practice_A_button.SetActive(false);
				m_practice_popout_bar.SetActive(false);

				// The Y button will continue even if you have already made the practice goal
				m_Y_button_text.text = "Continue Practice";
				// The A button will advance you to the next selection
				m_practice_A_button_text.text = "NEXT SESSION  >";
			}
			else
			{
				bool has_done_first_lap = stat.fastest_lap > 0f;

				// The Y button will advance you to the next selection
				m_Y_button_text.text = "Next Session";
				// The A button continues the session
				m_practice_A_button_text.text = has_done_first_lap ? "CONTINUE PRACTICE  >" : "START PRACTICE  >";
			}

			// With no lap yet (0 or below), 0 is formatted instead.
			cPracticeBestLapText.text = VSUtil.FormatLapTime((last_time > 0.0f) ? last_time : 0.0f);
			cPracticeGoalLapText.text = VSUtil.FormatLapTime(goal_time);

			cPracticeGoalLapPanel.gameObject.SetActive(true);
			cPracticeBestLapPanel.gameObject.SetActive(true);

			update_complete_text("PracticeSessionText", TextState.CURRENT);
			update_complete_text("QualifySessionText", TextState.FUTURE);
			update_complete_text("RaceSessionText", TextState.FUTURE);

			// The practice circle is the only one here that can show complete, and only when the
			// goal is met.
			update_complete_circle("PracticeCircle", is_practice_complete ? CircleState.COMPLETE : CircleState.CURRENT);
			update_complete_line("PracticeLine", LineState.FUTURE);
			update_complete_circle("QualifyCircle1", CircleState.FUTURE);
			// Circles 2 and 3 exist only when the round count exceeds 1 and 2 respectively; a
			// single-round setup hides them.
			update_complete_circle("QualifyCircle2", qCircleCnt > 1 ? CircleState.FUTURE : CircleState.DISABLED);
			update_complete_line("QualifyCircle2Line", LineState.FUTURE);
			update_complete_circle("QualifyCircle3", qCircleCnt > 2 ? CircleState.FUTURE : CircleState.DISABLED);
			update_complete_line("QualifyCircle3Line", LineState.FUTURE);
			update_complete_line("QualifyLine", LineState.FUTURE);
			update_complete_circle("RaceCircle", CircleState.FUTURE);

		}
		else if (m_rm == PhysType.RaceMode.RM_QUALIFY)
		{
			// The current place is shown only from the second round onward (qCurRound 1 or more)
			// of a multi-round qualify.
			if (qCircleCnt > 1 && qCurRound>=1)
			{
				int car_no = DORNEMEXGameMaster.GetGlobal().GetFocusCar(m_viewport_idx);

				PhysType.DetailedQualifyResult result_last;
				PhysDLL.QMGetQualifyResult(out result_last, car_no);

				cQualifyCurrentPosPanel.SetActive(true);
				cQualifyCurrentPosText.text = VSUtil.FormatOrdinal(result_last.place);
			}

			update_complete_text("PracticeSessionText", TextState.COMPLETE);
			update_complete_text("QualifySessionText", TextState.CURRENT);
			update_complete_text("RaceSessionText", TextState.FUTURE);

			// Practice completion here follows the stored flag, not the practice goal.
			update_complete_circle("PracticeCircle", m_show_best_lap ? CircleState.COMPLETE : CircleState.INCOMPLETE);
			update_complete_line("PracticeLine", LineState.COMPLETE);
			update_complete_circle("QualifyCircle1", get_circle_state(0, qCurRound));
			update_complete_circle("QualifyCircle2", qCircleCnt > 1 ? get_circle_state(1, qCurRound) : CircleState.DISABLED);
			update_complete_line("QualifyCircle2Line", get_line_state(1, qCurRound));
			update_complete_circle("QualifyCircle3", qCircleCnt > 2 ? get_circle_state(2, qCurRound) : CircleState.DISABLED);
			update_complete_line("QualifyCircle3Line", get_line_state(2, qCurRound));
			update_complete_line("QualifyLine", LineState.FUTURE);
			update_complete_circle("RaceCircle", CircleState.FUTURE);
		}
		else if (m_rm == PhysType.RaceMode.RM_RACE)
		{
			update_complete_text("PracticeSessionText", TextState.COMPLETE);
			update_complete_text("QualifySessionText", TextState.COMPLETE);
			update_complete_text("RaceSessionText", TextState.CURRENT);

			update_complete_circle("PracticeCircle", m_show_best_lap ? CircleState.COMPLETE : CircleState.INCOMPLETE);
			update_complete_line("PracticeLine", LineState.COMPLETE);
			update_complete_circle("QualifyCircle1", CircleState.COMPLETE);
			update_complete_circle("QualifyCircle2", qCircleCnt > 1 ? CircleState.COMPLETE : CircleState.DISABLED);
			update_complete_line("QualifyCircle2Line", LineState.COMPLETE);
			update_complete_circle("QualifyCircle3", qCircleCnt > 2 ? CircleState.COMPLETE : CircleState.DISABLED);
			update_complete_line("QualifyCircle3Line", LineState.COMPLETE);
			update_complete_line("QualifyLine", LineState.COMPLETE);
			update_complete_circle("RaceCircle", CircleState.CURRENT);

			cStartingPosPanel.SetActive(true);
			int car_no = DORNEMEXGameMaster.GetGlobal().GetFocusCar(m_viewport_idx);
			PhysType.DetailedQualifyResult result_last;
			PhysDLL.QMGetQualifyResult(out result_last, car_no);
			// The race starting position shown is the focused car's qualifying place.
			cStartingPosText.text = VSUtil.FormatOrdinal(result_last.place);

			if(cStatus.HasCareerProgress())
			{
				// The goal position is zero-based, and a negative value means there is no goal. A
				// value of 2 is shown as ordinal 3.
				int car_goal_pos = cStatus.GetGoalPos();

				if(car_goal_pos >= 0)
				{
					cCareerGoalPanel.SetActive(true);
					cCareerGoalPosText.text = VSUtil.FormatOrdinal(car_goal_pos + 1);
				}
			}
			
			// In race mode the panel is re-enabled regardless of displayQPanel, and it is hidden
			// again below if there is no qualifying lap time.
			cQualifyGoalTimePanel.gameObject.SetActive(true);
			cQualifyCurrentPosPanel.SetActive(false);

			if (result_last.lap_time > 0.0f)
			{
				cQualifyGoalTimeLabel.text = "TIME";
				cQualifyGoalTimeText.text = VSUtil.FormatLapTime(result_last.lap_time);
				{
					// The result's round sets how far the circles show as done. A result from
					// round 0 marks circle 2 and the line into circle 3 incomplete. A result from
					// round 1 marks only circle 3 incomplete.
					if (result_last.round < 1)
					{
						update_complete_circle("QualifyCircle2", qCircleCnt > 1 ? CircleState.INCOMPLETE : CircleState.DISABLED);
						update_complete_line("QualifyCircle3Line", LineState.INCOMPLETE);
					}

					if (result_last.round < 2)
					{
						update_complete_circle("QualifyCircle3", qCircleCnt > 2 ? CircleState.INCOMPLETE : CircleState.DISABLED);
					}

				}
			}
			else
			{
				// With no qualifying lap time, qualifying counts as skipped and every qualify
				// circle, line and the label turn incomplete.
				cQualifyGoalTimePanel.gameObject.SetActive(false);
				cQualifySkipped.SetActive(true);
				update_complete_text("QualifySessionText", TextState.INCOMPLETE);
				update_complete_circle("QualifyCircle1", CircleState.INCOMPLETE);
				update_complete_circle("QualifyCircle2", qCircleCnt > 1 ? CircleState.INCOMPLETE : CircleState.DISABLED);
				update_complete_line("QualifyCircle2Line", LineState.INCOMPLETE);
				update_complete_circle("QualifyCircle3", qCircleCnt > 2 ? CircleState.INCOMPLETE : CircleState.DISABLED);
				update_complete_line("QualifyCircle3Line", LineState.INCOMPLETE);
				update_complete_line("QualifyLine", LineState.INCOMPLETE);
			}
		}

		// This runs after the mode branches, so it overrides their practice label and line.
		// Without stored practice times, the practice panels are hidden and the skipped marker is
		// shown.
		if (m_rm == PhysType.RaceMode.RM_RACE || m_rm == PhysType.RaceMode.RM_QUALIFY)
		{
			if (m_show_best_lap)
			{
				update_complete_text("PracticeSessionText", TextState.COMPLETE);
			}
			else
			{
				cPracticeSkipped.SetActive(true);
				cPracticeGoalLapPanel.gameObject.SetActive(false);
				cPracticeBestLapPanel.gameObject.SetActive(false);
				update_complete_text("PracticeSessionText", TextState.INCOMPLETE);
				update_complete_line("PracticeLine", LineState.INCOMPLETE);
			}
		}
	}

	/// <summary>
	/// Only clears the flag; the strip changes on the next SetRacedayMode call.
	/// </summary>
	public void ClearPracticeTimes()
	{
		m_show_best_lap = false;
	}

	/// <summary>
	/// Only sets the flag; qualify and race views built afterwards show practice as complete.
	/// </summary>
	public void StorePracticeTimes()
	{
		m_show_best_lap = true;
	}
}
