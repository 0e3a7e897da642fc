/*
 * Builds a qualifying result card once per enable. OnEnable reads the focused car's detailed
 * qualify result and the goal time, so the text stays fixed until the object is enabled again. The
 * viewport index must be set before enabling, because it selects the car. One of two layouts is
 * chosen: a centered time with the goal under it, or the grid place plus time with a "Goal" or
 * "Pole" label. An animator state matching that layout is played.
 */
using DORNEMEX;
using DORNEMEX.GameState;
using static DORNEMEX.GameState.Settings;
using Overlay;
using TMPro;
using UnityEngine;
using UnityEngine.Profiling;

public class VSQualifyTime : MonoBehaviour, IVisualRequiringViewport
{
	private TextMeshProUGUI m_pos_text;
	private TextMeshProUGUI m_qualify_centered_time;
	private TextMeshProUGUI m_time_text;
	private TextMeshProUGUI m_goal_upper_text;
	private Animator m_checkmark_animator;

	int m_viewport_idx;

	void IVisualRequiringViewport.SetViewportIndex(int viewport_idx) { m_viewport_idx = viewport_idx; }

	void Awake()
	{
		m_pos_text = VSUtil.FindChildComponent<TextMeshProUGUI>(this.gameObject, "PosText");
		// The centered time field is filled only by the time-based layout; the other layout clears
		// it.
		m_qualify_centered_time = VSUtil.FindChildComponent<TextMeshProUGUI>(this.gameObject, "TimeTextCentered"); 
		m_time_text = VSUtil.FindChildComponent<TextMeshProUGUI>(this.gameObject, "TimeText");
		m_goal_upper_text = VSUtil.FindChildComponent<TextMeshProUGUI>(this.gameObject, "PoleLabel");

		m_checkmark_animator = VSUtil.FindChildComponent<Animator>(this.gameObject, "ExpandingLayoutGroup");
	}

	void OnEnable()
	{
		int carNo = DORNEMEXGameMaster.GetGlobal().GetFocusCar(m_viewport_idx);

		PhysType.DetailedQualifyResult result_last;
		PhysDLL.QMGetQualifyResult(out result_last, carNo);
        PQRSetting pqrSetting = GSProxy.gameState.GetGameStatePolicy().pqrSetting;
		
        // PRACTICE_QUALIFY and QUALIFY are the time-based modes, where the goal time matters more than the
        // grid place.
        bool isTimeBasedSubsection = pqrSetting == PQRSetting.PRACTICE_QUALIFY ||
                                      pqrSetting == PQRSetting.QUALIFY;
        bool isSplitScreen = OverlayHelper.IsSplitscreen();

		float goalTime = PhysDLL.QMGetGoalTime();
		// A lap counts only when it is positive and not above the goal. With a goal of 80.0, a lap
		// of 79.5 or 80.0 achieves it, and a 0 lap (none set) does not.
		bool isGoalAchieved = ((result_last.lap_time > 0) && (result_last.lap_time <= goalTime));

		// Reaching the goal always selects the place layout, even in time-based policies or
		// splitscreen.
		if (!isGoalAchieved && (isTimeBasedSubsection || isSplitScreen))
		{
			m_pos_text.text = string.Empty;
			m_qualify_centered_time.text = VSUtil.FormatLapTime(result_last.lap_time);
			m_goal_upper_text.text = "Goal\n" + VSUtil.FormatLapTime(goalTime);
			m_time_text.text = string.Empty;

            // State names passed to Play must exist in the Animator found on
            // "ExpandingLayoutGroup".
            m_checkmark_animator.Play("TimeBased");
		}
		else
		{
			m_pos_text.text = VSUtil.FormatOrdinal(result_last.place);
			m_qualify_centered_time.text = string.Empty;
			ICareerStatus careerStatus = DORNEMEXGameMaster.GetGlobal().GetCareerStatus();
			bool hasCareerProgress = careerStatus.HasCareerProgress();
			// Career progress switches the label between "Goal" and "Pole". The alpha tags dim the
			// label, then restore full alpha and enlarge the time below it.
			m_goal_upper_text.text = "<alpha=#aa>" + (hasCareerProgress ? "Goal" : "Pole") +"<alpha=#ff>\n<size=32>" + VSUtil.FormatLapTime(goalTime);
			m_time_text.text = VSUtil.FormatLapTime(result_last.lap_time);
            m_checkmark_animator.Play(isGoalAchieved ? "PoleWin" : "PoleLose");
		}
	}
}
