/*
 * Shows the focus car's last and best lap times for its viewport, refreshed every frame from the
 * game master's car stats.
 */
using UnityEngine;

using TMPro;

public class VSPracticeLapPanel : MonoBehaviour, IVisualRequiringViewport
{
	TextMeshProUGUI m_last_time;
	TextMeshProUGUI m_best_time;
	int m_viewport_idx;

	void IVisualRequiringViewport.SetViewportIndex (int viewport_idx) { m_viewport_idx = viewport_idx; }

	void Awake()
	{
		m_last_time = VSUtil.FindChildComponent<TextMeshProUGUI> (gameObject, "LastLap");
		m_best_time = VSUtil.FindChildComponent<TextMeshProUGUI> (gameObject, "BestLap");
	}

	/// <summary>
	/// The viewport index set by the visual system decides which focus car's stats are read.
	/// </summary>
	void Update()
	{
		PhysType.LCarStats cs = DORNEMEXGameMaster.GetGlobal().GetFocusCarStats(m_viewport_idx);
		m_last_time.text = VSUtil.FormatLapTime(cs.last_laptime);
		m_best_time.text = VSUtil.FormatLapTime(cs.fastest_lap);
	}
}
