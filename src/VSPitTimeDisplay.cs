/*
 * Shows estimated and elapsed pit stop times and a status label for the viewport's focus car.
 * Update polls the physics pit stop status each frame and keeps the last totals seen while the
 * status was not Inactive, so the figures stay on screen after the stop ends. OnEnable resets that
 * state and sets an entering flag that shows "---" until the stop begins.
 */
using UnityEngine;
using UnityEngine.UI;

using TMPro;

public class VSPitTimeDisplay : MonoBehaviour, IVisualRequiringViewport
{
	TextMeshProUGUI m_estimated_pit_time;
	TextMeshProUGUI m_actual_pit_time;
	TextMeshProUGUI m_actual_pit_time_label;
	const string DEFAULT_STR = "---";

	float m_total_pit_time;
	float m_elapsed_time;
	/// <summary>
	/// True from enable until the first frame the status leaves Inactive; it is not set back until
	/// the next OnEnable.
	/// </summary>
	bool m_is_entering_pit;
	int m_viewport_idx;

	void IVisualRequiringViewport.SetViewportIndex (int viewport_idx) { m_viewport_idx = viewport_idx; }

	void Awake()
	{
		m_estimated_pit_time = VSUtil.FindChildComponent<TextMeshProUGUI> (gameObject, "Estimated");
		m_actual_pit_time = VSUtil.FindChildComponent<TextMeshProUGUI> (gameObject, "Actual");
		m_actual_pit_time_label = VSUtil.FindChildComponent<TextMeshProUGUI> (gameObject, "RowActualLabel");
	}

	string format_pit_label(string label) {
		return string.Format ("{0}:", label);
	}

	string get_pit_status_text(PhysType.LCarPitStopStatus ps)
	{
		switch (ps.status) {
		case PhysType.PitStopStatus.PitTasks: return format_pit_label("Pitting");
		case PhysType.PitStopStatus.DamageRepair: return format_pit_label ("Repairing Damage");
		case PhysType.PitStopStatus.Penalty: return format_pit_label ("Assessing Penalty");
		// Once the stop ends, the label returns to "Actual:", for example after "Repairing
		// Damage:".
		case PhysType.PitStopStatus.Inactive:
			return format_pit_label ("Actual");
		default: break;
		}
		// Statuses not listed above give an empty label.
		return string.Empty;
	}

	bool get_is_entering_pit(PhysType.LCarPitStopStatus ps) {
		return m_is_entering_pit && ps.status == PhysType.PitStopStatus.Inactive;
	}

	void OnEnable()
	{
		m_elapsed_time = 0f;
		m_total_pit_time = 0f;
		m_is_entering_pit = true;
	}

	void Update()
	{
		PhysType.LCarPitStopStatus ps;
		PhysDLL.LMPhysicsGetPitStopStatus (out ps, DORNEMEXGameMaster.GetGlobal ().GetFocusCar (m_viewport_idx));
		if (m_is_entering_pit && ps.status != PhysType.PitStopStatus.Inactive) {
			m_is_entering_pit = false;
		}

		// Copied only during a stop, so after the car leaves the box the final totals remain.
		if (ps.status != PhysType.PitStopStatus.Inactive) {
			m_total_pit_time = ps.total_pit_time;
			m_elapsed_time = ps.elapsed_time;
		}

		m_estimated_pit_time.text = get_is_entering_pit (ps) ? DEFAULT_STR : VSUtil.FormatPitTime (m_total_pit_time, DEFAULT_STR);
		m_actual_pit_time.text = get_is_entering_pit (ps) ? DEFAULT_STR : VSUtil.FormatPitTime(m_elapsed_time, DEFAULT_STR);
		m_actual_pit_time_label.text = get_pit_status_text (ps);
	}
}
