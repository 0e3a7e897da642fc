/*
 * Shows a pageable table of stage standings for one viewport. On enable it titles the panel with
 * the current stage, fills one reused ContestResult per racing car in finishing order from the
 * physics place list, and opens a scroller at the leadmost player car. Up and down input then
 * scrolls and repaints the visible window of rows. Awake must run first, since it allocates the
 * row and result arrays.
 */
using UnityEngine;
using TMPro;
using Overlay;

using DORNEMEX.ResultsDisplay;

public class VSStageResults : MonoBehaviour, IVisualRequiringViewport
{
	void IVisualRequiringViewport.SetViewportIndex(int idx) { m_viewport_idx = idx; }


	[SerializeField]
	TextMeshProUGUI	m_title_text;

	[SerializeField]
	bool m_is_final;

	[SerializeField]
	int m_window_size = 5;

	VSResultsPagingHelper.ListScroller m_list_scroller;
	VSResultsPagingHelper.Row[] m_row;
	ContestResult[] m_results;

	int m_viewport_idx;

	void Awake()
	{
		m_row = VSResultsPagingHelper.GetRows(gameObject, m_window_size);
		// One slot per racing car, indexed by place and overwritten on each refresh.
		m_results = new ContestResult[CarList.GetGlobal().GetRacingCarCount()];
		for(int i = 0; i < m_results.Length; i++)
			m_results[i] = new ContestResult();
	}

	private void update_title()
	{
		PhysType.StageStatus ss = new PhysType.StageStatus();
		PhysDLL.StageGetStatus(ss);
		string live_or_final = (m_is_final ? "FINAL" : "LIVE");
		// cur_stage counts from zero, so stage index 0 on a live panel reads "STAGE 1 LIVE
		// RESULTS".
		m_title_text.text = string.Format("STAGE {0} {1} RESULTS", ss.cur_stage+1, live_or_final);
	}

	private void update_results()
	{
		PhysType.LPlaceList plist;
		PhysDLL.LMPhysicsGetPlaceList(out plist);
		PhysType.LCarStats cs = new PhysType.LCarStats();
		for(int place = 0; place < m_results.Length; place++)
		{
			int car = plist.car_by_place[place];
			PhysDLL.LMPhysicsGetCarStats(cs, car);

			ContestResult cr = m_results[place];
			cr.car = car;
			cr.place = place+1;
			if(cs.has_finished_stage) {
				cr.time = cs.questionable_stage_finish_time;
				cr.stagePoints = StagePointsHelper.GetPointsForPlace(place);
				// A negative time_from_leader is truncated and negated, so -2.0 gives 2 laps down;
				// any non-negative value gives 0.
				cr.lapsDown = (cs.time_from_leader < 0.0f ? -1 * (int)cs.time_from_leader : 0);
				if(place == 0) {
					cr.wonAStage = true;
				}
			} else {
				cr.time = 0.0f;
				cr.lapsDown = 0;
			}
		}
	}

	private void update_rows(ContestResult[] r)
	{
		var carList = CarList.GetGlobal();
		int focusCar = DORNEMEXGameMaster.GetGlobal().GetFocusCar(m_viewport_idx);
		for(int i = 0; i < m_row.Length; i++)
		{
			// Rows past the end of the window's results are blanked.
			if(i >= r.Length) {
				m_row[i].UpdateNull();
				continue;
			}

			ContestResult cr = r[i];
			bool isPlayerCar = (cr.car == focusCar);
			m_row[i].Update(cr, carList[cr.car], isPlayerCar, "DISC", "RACING");
		}
	}

	private void update_rows()
	{
		update_rows(VSResultsPagingHelper.GetResultWindowByTopIdx(m_results, m_window_size, m_list_scroller.GetTopIdx()));
	}

	void OnEnable()
	{
		update_title();
		update_results();

		// Rebuilt on each enable, so the list reopens at the leadmost player car.
		m_list_scroller = new VSResultsPagingHelper.ListScroller(m_results, m_window_size, VSUtil.GetLeadmostPlayerCar(m_results));
		update_rows();
	}

	public void ButtonPress(OverlayMessage b)
	{
		switch (b.msg) {
            case Message.Up:
			case Message.AnalogUp:
				m_list_scroller.ScrollUp();
				update_rows();
            	break;
            case Message.Down:
			case Message.AnalogDown:
				m_list_scroller.ScrollDown();
				update_rows();
            	break;
		}
	}
}
