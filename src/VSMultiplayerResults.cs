/*
 * Builds a paged standings table of every racing car for one viewport. update_results reads the
 * physics place list and the record provider into the reusable m_results array, takes the window
 * that starts at the scroller's top index, and update_rows paints that window onto the row
 * widgets. Until results are consolidated the table refreshes every frame; after that it only
 * changes when Up or Down scrolls it.
 */
using TMPro;

using DORNEMEX.ResultsDisplay;

using UnityEngine;

public class VSMultiplayerResults : MonoBehaviour, IVisualRequiringViewport
{
	[SerializeField] float m_page_time = 2f;
	[SerializeField] int m_window_size = 10;
	const string UNOFFICIAL_TITLE = "Live Results";
	const string OFFICIAL_TITLE = "Official Results";

	VSResultsPagingHelper.Row[] m_row;
	ContestResult[] m_results;
	GameObject m_root;
	TextMeshProUGUI m_title_text;
	/// <summary>
	/// Counts down from m_page_time after each enable; MayLeaveUnofficialResults reports true once
	/// it reaches zero.
	/// </summary>
	float m_leave_unofficial_result_timer;
	VSResultsPagingHelper.ListScroller m_list_scroller;
	int m_viewport_idx;

	void IVisualRequiringViewport.SetViewportIndex (int idx) { m_viewport_idx = idx; }

	void update_results()
	{
		PhysType.RaceMode race_mode = PhysDLL.GetRaceMode ();
		// Any mode other than RM_RACE is treated as a stage, which ranks cars by best lap rather
		// than by race time.
		bool within_stage = race_mode != PhysType.RaceMode.RM_RACE;

		CRecordProvider record_provider = DORNEMEXProviderManager.GetGlobal ().GetRecordProvider ();

		PhysType.LPlaceList pl;
		PhysDLL.LMPhysicsGetPlaceList (out pl);

		IStageResultHandler stage_result_handler = DORNEMEX.GameState.GSProxy.gameState.GetStageResultHandler ();

		for(int i = 0; i < m_results.Length; i++) {
			int car = pl.car_by_place [i];
			int place = i + 1;
			int laps_down = 0;
			float time = -1f;
			// Once results are consolidated, the recorded place replaces the raw position; the
			// recorded place is zero-based, hence the +1.
			if (record_provider.ActuallyHasConsolidated ()) {
				place = record_provider.GetPlaceByCar (car) + 1;
			}
			if (within_stage) {
				laps_down = 0;
				time = record_provider.GetBestLapTimeByCar (car);
				// Best lap times above this threshold are treated as no lap and stored as -1.
				if (time > 1.7014117e+38f) {
					time = -1f;
				}
			} else {
				// Race time and laps down are filled only for finished cars or after
				// consolidation; cars still running keep time -1.
				if (record_provider.ActuallyHasConsolidated () || record_provider.IsCarFinished (car)) {
					time = record_provider.GetRaceTimeByCar (car);
					laps_down = record_provider.GetLapsDownByCar (car);
				}
			}
			ContestResult r = m_results [i];
			r.car = car;
			r.place = place;
			r.time = time;
			r.lapsDown = laps_down;
			if (stage_result_handler != null) {
				r.wonAStage = stage_result_handler.DidCarWinAnyStages (car);
			}
		}

		update_rows ( VSResultsPagingHelper.GetResultWindowByTopIdx<ContestResult> (m_results, m_window_size, m_list_scroller.GetTopIdx ()));
	}
	void update_rows (ContestResult[] r)
	{
		CarList cl = CarList.GetGlobal ();
		int focus_car = DORNEMEXGameMaster.GetGlobal ().GetFocusCar (m_viewport_idx);
		for (int i = 0; i < m_row.Length; i++) {
			// Rows past the end of the window are blanked, for example rows 8 and 9 when only 8
			// results remain.
			if (i >= r.Length) {
				m_row [i].UpdateNull ();
				continue;
			}

			ContestResult cr = r [i];
			bool is_me = cr.car == focus_car;
			m_row [i].Update (cr, cl [cr.car], is_me, "DISC", "RACING");
		}
	}

	public bool MayLeaveUnofficialResults() { return m_leave_unofficial_result_timer <= 0f; }

	void Awake()
	{
		m_row = VSResultsPagingHelper.GetRows (gameObject, m_window_size);
		m_root = VSUtil.FindChildComponent<Transform> (gameObject, "Root").gameObject;
		m_title_text = VSUtil.FindChildComponent<TextMeshProUGUI> (m_root, "RaceResultsTitle");
		// Sized once to the racing car count; update_results reuses these objects and indexes the
		// place list up to this length.
		m_results = new ContestResult[CarList.GetGlobal ().GetRacingCarCount ()];
		for (int i = 0; i < m_results.Length; i++) {
			m_results [i] = new ContestResult ();
		}
	}

	void OnEnable()
	{
		m_root.SetActive (true);
		// The title is chosen once per enable, so it stays "Live Results" until the panel is
		// re-enabled after consolidation.
		m_title_text.text = DORNEMEXProviderManager.GetGlobal ().GetRecordProvider ().ActuallyHasConsolidated () ? OFFICIAL_TITLE : UNOFFICIAL_TITLE;
		m_leave_unofficial_result_timer = m_page_time;
		// Starts the scroll window at the leadmost player car so that car is in view.
		m_list_scroller = new VSResultsPagingHelper.ListScroller (m_results, m_window_size, VSUtil.GetLeadmostPlayerCar (m_results));
		update_results ();
	}

	void Update()
	{
		m_leave_unofficial_result_timer -= Time.deltaTime;
		if (!DORNEMEXProviderManager.GetGlobal ().GetRecordProvider ().ActuallyHasConsolidated ()) {
			update_results ();
		}
	}

	public void ButtonPress(Overlay.OverlayMessage b)
	{
		switch (b.msg) {
		case Overlay.Message.Up:
		case Overlay.Message.AnalogUp:   m_list_scroller.ScrollUp();   update_results(); break;
		case Overlay.Message.Down:
		case Overlay.Message.AnalogDown: m_list_scroller.ScrollDown(); update_results(); break;
		default: break;
		}
	}
}
