/*
 * Refreshes a race lap panel every frame for one viewport. Awake caches three child text fields.
 * Update reads the focused car's stats and writes the last and best lap times. Counting the laps
 * remaining and formatting that count are both delegated to VSLapPanelHelper.
 */
using TMPro;
using UnityEngine;

public class VSRaceLapPanel : MonoBehaviour, IVisualRequiringViewport
{
	private TextMeshProUGUI m_laps_to_go;
	private TextMeshProUGUI m_last_time;
	private TextMeshProUGUI m_best_time;
	int m_viewport_idx;

	void IVisualRequiringViewport.SetViewportIndex(int viewport_idx) { m_viewport_idx = viewport_idx; }
	void Awake()
	{
		m_last_time = VSUtil.FindChildComponent<TextMeshProUGUI>(this.gameObject, "LastLap");
		m_best_time = VSUtil.FindChildComponent<TextMeshProUGUI>(this.gameObject, "BestLap");
		m_laps_to_go = VSUtil.FindChildComponent<TextMeshProUGUI>(this.gameObject, "LapsToGo");
	}

	void Update()
	{
		DORNEMEXGameMaster gameMaster = DORNEMEXGameMaster.GetGlobal();
		PhysType.LCarStats stat = gameMaster.GetFocusCarStats(m_viewport_idx);

		m_last_time.text = VSUtil.FormatLapTime(stat.last_laptime);
		m_best_time.text = VSUtil.FormatLapTime(stat.fastest_lap);

		// The count needs both the game master and the car stats; it is formatted in a separate
		// step.
		int laps_to_go = VSLapPanelHelper.GetLapsToGo(gameMaster, stat);
		m_laps_to_go.text = VSLapPanelHelper.GetLapsToGoText(laps_to_go);
	}
}
