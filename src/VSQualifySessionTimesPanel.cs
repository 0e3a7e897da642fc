/*
 * Drives a per-frame qualifying HUD for one viewport. Awake caches the child text fields and rows
 * once, so it must run before Update. Each Update polls the qualify status from PhysDLL and the
 * stats of the car focused in the viewport set through IVisualRequiringViewport. It then writes
 * the last lap, best lap, cutoff time and place. It also toggles the status and cutoff rows and
 * sets the status text from a comparison of place with the advance place.
 */
using DORNEMEX.GameState;
using TMPro;
using UnityEngine;
using UnityEngine.Profiling;

public class VSQualifySessionTimesPanel : MonoBehaviour, IVisualRequiringViewport
{
	private TextMeshProUGUI m_current_time;
	private TextMeshProUGUI m_best_time;
	private TextMeshProUGUI m_cutoff_time;
	private TextMeshProUGUI m_place;
	private TextMeshProUGUI m_status;
	private GameObject m_status_row;
	private GameObject m_cutoff_row;

	private int m_viewport_idx;
	void IVisualRequiringViewport.SetViewportIndex(int viewport_idx) { m_viewport_idx = viewport_idx; }
	/// <summary>
	/// True only when the round is time-limited and a positive advance place is set. A time-limited
	/// round with place_required_to_advance 0 hides the cutoff row.
	/// </summary>
	private static bool round_requires_cutoff_time(ref PhysType.QualifyStatus qs)
	{
		return qs.is_time_limited && qs.place_required_to_advance > 0;
	}

	void Awake()
	{
		m_current_time = VSUtil.FindChildComponent<TextMeshProUGUI>(this.gameObject, "CurrentTime");
		m_best_time = VSUtil.FindChildComponent<TextMeshProUGUI>(this.gameObject, "BestTime");
		m_cutoff_time = VSUtil.FindChildComponent<TextMeshProUGUI>(this.gameObject, "CutoffTime");
		m_place = VSUtil.FindChildComponent<TextMeshProUGUI>(this.gameObject, "Place");
		m_status = VSUtil.FindChildComponent<TextMeshProUGUI>(this.gameObject, "Status");

		m_status_row = VSUtil.FindChildComponent<Transform>(this.gameObject, "StatusRow").gameObject;
		m_cutoff_row = VSUtil.FindChildComponent<Transform>(this.gameObject, "CutoffRow").gameObject;
	}


	void Update()
	{
		PhysType.QualifyStatus qs;
		PhysDLL.QMGetQualifyStatus(out qs);
		PhysType.LCarStats stat = DORNEMEXGameMaster.GetGlobal().GetFocusCarStats(m_viewport_idx);

		m_current_time.text = VSUtil.FormatLapTime(stat.last_laptime);
		m_best_time.text = VSUtil.FormatLapTime(stat.fastest_lap);
		m_cutoff_time.text = VSUtil.FormatLapTime(qs.time_required_to_advance);
		m_place.text = VSUtil.FormatOrdinal(stat.place);

		// A fastest lap under 1 second counts as no timed lap yet, so a zero placeholder keeps the
		// status row hidden.
		bool has_done_timed_lap = stat.fastest_lap >= 1f;

		m_status_row.SetActive(has_done_timed_lap);
		m_cutoff_row.SetActive(round_requires_cutoff_time(ref qs));

		// Shows "---" when there is no cutoff time (under 1 s) or in the last round; current_round
		// is zero-based, so with round_cnt 3 the last round is 2.
		if ((qs.time_required_to_advance < 1f) || qs.current_round == (qs.round_cnt - 1))
		{
			m_status.text = "---";
		}
		else
		{
			// An equal place still advances: with a cutoff place of 5, place 5 shows "Advanced"
			// and place 6 shows "Outside Cutoff".
			if (stat.place <= qs.place_required_to_advance)
			{
				m_status.text = "Advanced";
			}
			else
			{
				m_status.text = "Outside Cutoff";
			}
		}
	}
}
