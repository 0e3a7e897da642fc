using System.Collections;
using System.Collections.Generic;
using System.Xml.Schema;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using TMPro;
using DORNEMEX;
using DORNEMEX.Utility.Coroutines;

/// <summary>
/// Shows either the focus car's current lap and lap total, or the remaining time when the contest
/// is time limited, for one viewport. OnEnable chooses the lap or time update function once, and
/// Update calls it every frame. When stages are enabled, laps are counted within the current stage.
/// The show transition is held back until the panel has something to display.
/// </summary>
public class VSCurrentLapPanel : VSPanelHelper, IVisualRequiringViewport
{
	private TextMeshProUGUI m_cur_lap;
	private TextMeshProUGUI m_total_laps;
	private TextMeshProUGUI m_time_remaining;
	private TextMeshProUGUI m_stage_title;
	private GameObject m_lap_group;
	private GameObject m_time_group;
	private DORNEMEXGameMaster m_gm;

	/// <summary>
	/// Chosen in OnEnable and called every Update, so the time-limited or lap mode is fixed until
	/// the panel is enabled again.
	/// </summary>
	private System.Action m_update_func;

	int m_viewport_idx;
	void IVisualRequiringViewport.SetViewportIndex(int viewport_idx) { m_viewport_idx = viewport_idx; }

	private bool should_be_visible()
	{
		DORNEMEXGameMaster gm = DORNEMEXGameMaster.GetGlobal();
		if(gm.IsContestTimeLimited())
			return true;
		CurrentLapInfo info = CalculateCurrentLapInfo(gm, gm.GetFocusCarStats(m_viewport_idx).cur_lap);
		return info.cur_lap > 0;
	}

	/// <summary>
	/// Before showing, yields a frame at a time until should_be_visible is true, then steps the
	/// base transition through to its end.
	/// </summary>
	public override IEnumerator StartTransition(Overlay.Vis v, Overlay.TransitionType tt)
	{
		if (v == Overlay.Vis.Visible) {
			// Wait until the car is racing to show the panel
			while (!should_be_visible()) {
				yield return null;
			}
		}

		IEnumerator it = new NestedCoroutineIterator(base.StartTransition(v, tt));
		while( it.MoveNext() ) { yield return null; }
	}

	void Awake()
	{
		m_cur_lap = VSUtil.FindChildComponent<TextMeshProUGUI>( this.gameObject, "Lap");
		m_total_laps = VSUtil.FindChildComponent<TextMeshProUGUI>( this.gameObject, "LapTotal");
		m_time_remaining = VSUtil.FindChildComponent<TextMeshProUGUI>( this.gameObject, "TimeRemaining" );
		m_stage_title = VSUtil.FindChildComponent<TextMeshProUGUI>( this.gameObject, "StageLabel" );
		m_lap_group = VSUtil.FindChildComponent<Transform>( this.gameObject, "LapGroup" ).gameObject;
		m_time_group = VSUtil.FindChildComponent<Transform>( this.gameObject, "TimeGroup" ).gameObject;
	}

	void OnEnable()
	{
		m_gm = DORNEMEXGameMaster.GetGlobal();
		var is_time_limited = m_gm.IsContestTimeLimited();

		m_lap_group.SetActive(!is_time_limited);
		m_time_group.SetActive(is_time_limited);

		if(is_time_limited)
		{
			m_update_func = update_time_limit;
		}
		else
		{
			var stage = m_gm.GetStageStatus();
			// The stage label is shown only when stages are enabled and this is not the last
			// stage; the number is one-based.
			m_stage_title.gameObject.SetActive(stage.cfg.IsEnabled() && stage.cur_stage < stage.cfg.stage_cnt-1);
			m_stage_title.text = string.Format("STAGE {0}", stage.cur_stage+1);
			m_update_func = update_current_lap;
		}
		// Called at once so the fields are filled before the first Update.
		m_update_func();
	}

	public struct CurrentLapInfo
	{
		public int cur_lap;
		public int num_laps;
	}

	/// <summary>
	/// Without stages, or on the last stage, the lap is taken against the full race total. On
	/// earlier stages both values are relative to the stage. For example, with a start lap of 10
	/// and an end lap of 21, num_laps is 21 - 10 - 1 = 10, and a raw lap of 13 becomes 13 - 10 = 3
	/// before it is bounded between 0 and num_laps.
	/// </summary>
	public static CurrentLapInfo CalculateCurrentLapInfo(DORNEMEXGameMaster gm, int cur_lap)
	{
		CurrentLapInfo info = new CurrentLapInfo();

		var stage = gm.GetStageStatus();
		if(!stage.cfg.IsEnabled() || stage.cur_stage == stage.cfg.stage_cnt-1 )
		{
			info.num_laps = gm.GetNumLaps();
			info.cur_lap = DORNEMEXMath.iMin(cur_lap, info.num_laps);
		}
		else
		{
			info.num_laps = stage.cur_stage_end_lap - stage.cur_stage_start_lap - 1;
			info.cur_lap = DORNEMEXMath.iBound(cur_lap - stage.cur_stage_start_lap, 0, info.num_laps);
		}
		

		return info;
	} 

	void update_current_lap()
	{
		CurrentLapInfo info = CalculateCurrentLapInfo(m_gm, m_gm.GetFocusCarStats(m_viewport_idx).cur_lap);

		// The lap group stays hidden while the computed lap is 0, such as before the stage's first
		// counted lap.
		var show_laps = (info.cur_lap > 0);
		m_lap_group.SetActive(show_laps);
		if(show_laps)
		{
			m_cur_lap.text = info.cur_lap.ToString();
			m_total_laps.text = string.Format("/ {0}", info.num_laps);
		}
	}

	void update_time_limit()
	{
		m_time_remaining.text = VSUtil.FormatTimeLimit(m_gm.GetTimeRemaining());
	}

	void Update()
	{
		m_update_func();
	}

	void NotifySlideOutComplete()
	{
	}
};
