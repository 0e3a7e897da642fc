/*
 * Records each car's lap times and finish details, plus each player's summed damage, for one race.
 * Lap and race-over calls only queue a notification if a handler is subscribed;
 * DispatchNotifications later raises the queued events and empties both queues. Once every car has
 * finished, ConsolidateRaceResults builds the place-to-car table that GetCarByPlace and
 * GetPlaceByCar read. do_reset rebuilds all per-car and per-player data and re-enables
 * notifications. It runs from the constructor, Reset and AbandonResults.
 */
using DORNEMEX.GameState;
using DORNEMEX.Types;
using NHostData;
using System.Collections.Generic;
using UnityEngine;

public class CRecordProvider: NHostData.IRecordProvider, DORNEMEX.Game.IRaceRecordSupplier
{
	const int MAX_LAP_TIMES=500;

	/// <summary>
	/// Set only by RaceOver; a null reference on a car means that car has not finished yet.
	/// </summary>
	private class FinishInfo
	{
		public int laps_down;
		public int laps_led;
		public float racetime;
		public int finish_place;

		public FinishInfo()
		{}
	}

	/// <summary>
	/// Receives the arguments of one queued NewLap call when DispatchNotifications runs.
	/// </summary>
	public delegate void f_NotifyNewLap(
		int car,
		int lap,
		float time,
		int pos);

	public delegate void f_RaceOverEvent(
		int car,
		int laps_down,
		int laps_led,
		float racetime,
		int current_place);

	/// <summary>
	/// One slot of a car's sorted best-lap table; rank is the slot index the entry was written to.
	/// </summary>
	public struct LapTimeInfo
	{
		public float time;
		public int lap_num;	//	that this time was aggregated on.
		public int rank;
	}

	private class CarInfo
	{
	/// <summary>
	/// Every slot starts empty, with time float.MaxValue and lap_num INVALID, so any real lap time
	/// sorts ahead of the empty slots.
	/// </summary>
	public CarInfo()
	{
		best_lap_time=new LapTimeInfo[MAX_LAP_TIMES];
		for(int i=0;i<best_lap_time.Length;++i)
		{
			best_lap_time[i].time=float.MaxValue;
			best_lap_time[i].lap_num=INVALID;
			best_lap_time[i].rank=i;
		}
		finish_info=null;
		laps_accrued=0;
	}

	//	public
	public LapTimeInfo[] best_lap_time;
	/// <summary>
	/// Counts only laps passed to NewLap with a nonzero lap number.
	/// </summary>
	public int laps_accrued;
	public FinishInfo finish_info;
	};

	public CRecordProvider() {
		int car_count=CarList.GetGlobal().GetRacingCarCount();
		m_carinfo = new CarInfo[car_count];
		for(int i=0;i<car_count;i++)
		{
			m_carinfo[i] = new CarInfo();
		}

		int player_count=CarList.GetGlobal().CountPlayers();
		m_players_damage_report = new DamageReport[player_count];

		for(int i=0; i < player_count; i++)
		{
			m_players_damage_report[i] = new DamageReport();
		}

		m_lap_notify=new List<PendingLapNotification>(128);
		m_raceover_notify=new List<int>(128);
		do_reset();
	}

//	IRecordProvider implementation
	static bool be_verbose() { return false; }

	/// <summary>
	/// Replaces the objects instead of clearing them, so arrays returned earlier by
	/// GetBestLapTimesByCar keep the old values.
	/// </summary>
	void do_reset() {
		for(int i=0;i<m_carinfo.Length;i++)
		{
			m_carinfo[i]=new CarInfo();
		}

		for (int i = 0; i < m_players_damage_report.Length; i++)
		{
			m_players_damage_report[i] = new DamageReport();
		}

		m_car_by_place=null;

		m_enable_notifications=true;

		m_lap_notify.Clear();
		m_raceover_notify.Clear();
	}

	bool is_record_consolidate_complete() {
		return m_car_by_place!=null;
	}

	/// <summary>
	/// Keeps the table sorted by ascending time. The new entry goes before the first slot with a
	/// strictly larger time, so it lands after any equal times. Everything from that slot on moves
	/// down one place and the last slot falls off. For example, with 50, 52 and then empty slots,
	/// inserting 51 gives i=1, so the table becomes 50, 51, 52. If all slots hold smaller or equal
	/// times, nothing is inserted.
	/// </summary>
	static void insert_lap_time(LapTimeInfo[] a, float time, int lap) {
		int i=0;
		for(;i<a.Length;i++)
		{
			if(a[i].time>time) {
				break;
			}
		}

		LapTimeInfo _new;
		_new.lap_num=lap;
		_new.time=time;
		_new.rank=INVALID;

//		Shift;
		for(;i<a.Length;i++)
		{
			LapTimeInfo temp=a[i];
			a[i]=_new;
			a[i].rank=i;
			_new=temp;
		}
	}

	void IRecordProvider.Reset() {
		do_reset();
		// Only Reset clears this flag; AbandonResults leaves it unchanged.
		m_consolidated = false;
	}

	void IRecordProvider.NewLap(int car,int lap,float time,int pos) {
		CarInfo c=m_carinfo[car];
		// Lap 0 is neither stored nor counted, but it is still queued for notification.
		if (lap != 0) {
			insert_lap_time(c.best_lap_time,time,lap);
			c.laps_accrued++;
		}

		// Nothing is queued while there are no subscribers, so a handler added later never sees
		// earlier laps.
		if(NewLapEvent!=null)
		{
			m_lap_notify.Add(new PendingLapNotification(car,lap,time,pos));
		}
	}

	void IRecordProvider.RaceOver(int car,int laps_down,int laps_led,float racetime,int current_place) {
		CarInfo c=m_carinfo[car];
		if(be_verbose()) {
		}

		FinishInfo fi=new FinishInfo();
		fi.laps_down=laps_down;
		fi.laps_led=laps_led;
		fi.racetime=racetime;
		fi.finish_place=current_place;
		c.finish_info=fi;

		if(RaceOverEvent!=null) {
			m_raceover_notify.Add(car);
		}
	}

	void IRecordProvider.SetDamageReport(ref DamageReport src_DamageReport, int player_id)
	{
		if (be_verbose()) {
		}

		DORNEMEXDebug.Assert(player_id < m_players_damage_report.Length);

		// Adds to the running totals rather than replacing them; totals return to zero only in
		// do_reset.
		m_players_damage_report[player_id].damage_aero+=src_DamageReport.damage_aero;
		m_players_damage_report[player_id].damage_chassis+=src_DamageReport.damage_chassis;
		m_players_damage_report[player_id].damage_engine+=src_DamageReport.damage_engine;
		m_players_damage_report[player_id].damage_radiator+=src_DamageReport.damage_radiator;
	}

	float IRecordProvider.GetRecordLapTime(int player_id)
	{
		var mim=DORNEMEXOptionsHub.GetGlobal();
		float result=GSProxy.playerState.GetTrackRecord(mim.GetLeague(),mim.GetEventInfo().track.id, player_id).fastest_lap;
		// A stored record at or below Mathf.Epsilon means no record exists, and 999.999 is
		// returned instead.
		return result > Mathf.Epsilon ? result : 999.999f;
	}

	public int GetCarByPlace(int place) {
		DORNEMEXDebug.Assert(m_car_by_place!=null);
		// place is zero-based: index 0 is the winner.
		return m_car_by_place[place];
	}

	public int GetPlaceByCar(int car) {
		DORNEMEXDebug.Assert(m_car_by_place!=null);

		// Linear search of the place table; returns the zero-based place, or INVALID after the
		// panic call.
		for(int i=0;i<m_car_by_place.Length;i++)
		{
			if(m_car_by_place[i]==car) {
				return i;
			}
		}

		DORNEMEXDebug.Panic("DORNEMEXRecord: Car cannot be found in the car by place list");

		return INVALID;
	}

	public int GetFinishPlace(int car) {
		DORNEMEXDebug.Assert(m_carinfo[car].finish_info!=null);
		return m_carinfo[car].finish_info.finish_place;
	}

	public LapTimeInfo[] GetBestLapTimesByCar(int car) {
		return m_carinfo[car].best_lap_time;
	}

	/// <summary>
	/// Returns the car's lap times ordered by lap number. This accommodates a staggered
	/// start: the lowest recorded lap is shifted to the first slot, no matter how many
	/// laps had already been completed before it.
	/// </summary>
	/// <param name="car"></param>
	public LapTimeInfo[] GetBestLapTimesSortedByLapByCar(int car)
	{
		LapTimeInfo[] arr = new LapTimeInfo[MAX_LAP_TIMES];

		for (int i = 0; i < arr.Length; i++)
		{
			arr[i].time = float.MaxValue;
			arr[i].lap_num = INVALID;
			arr[i].rank = i;
		}

		// This starts above MAX_LAP_TIMES, so any valid lap index replaces it.
		int numUnused = 2000;

		// Calculate free spaces...
		for (int i = 0; i < m_carinfo[car].best_lap_time.Length; i++)
		{
			// lap_num minus one; empty slots (INVALID) give -2 and are skipped.
			int lapIndex = m_carinfo[car].best_lap_time[i].lap_num - 1;
			if (lapIndex >= 0 && lapIndex < numUnused)
			{
				numUnused = lapIndex;
			}
		}

		// This is what makes this inefficient, it is O(N)
		for (int i = 0; i < m_carinfo[car].best_lap_time.Length; i++)
		{
			// Each entry is placed at its lap index minus the lowest lap index. For example, if
			// laps 3, 4 and 5 are recorded, numUnused is 2 and lap 3 goes to slot 0. Copied
			// entries keep the rank from the best-time table.
			int lapIndex = m_carinfo[car].best_lap_time[i].lap_num - 1;
			if (lapIndex >= 0 && lapIndex < arr.Length)
			{
				// this skips those empty slots at the beginning
				// of our list.
				arr[lapIndex - numUnused] = m_carinfo[car].best_lap_time[i];
			}
		}

		return arr;
	}

	public float GetBestLapTimeByCar(int car) {
		// Slot 0 holds the fastest lap, which stays float.MaxValue until a lap has been recorded.
		return m_carinfo[car].best_lap_time.Length > 0 ?
			m_carinfo[car].best_lap_time[0].time :
			-1.0f;
	}

	public int GetLapsAccruedByCar(int car) {
		return m_carinfo[car].laps_accrued;
	}

	public int GetLapsLedByCar(int car) {
		DORNEMEXDebug.Assert(m_carinfo[car].finish_info!=null);
		return m_carinfo[car].finish_info.laps_led;
	}

	public float GetRaceTimeByCar(int car) {
		DORNEMEXDebug.Assert(m_carinfo[car].finish_info!=null);
		return m_carinfo[car].finish_info.racetime;
	}

	public int GetLapsDownByCar(int car) {
		DORNEMEXDebug.Assert(m_carinfo[car].finish_info!=null);
		return m_carinfo[car].finish_info.laps_down;
	}

	public DamageReport GetDamageReportByPlayer(int player_id)
	{
		return m_players_damage_report[player_id];
	}

	/// <summary>
	/// Cars that have not finished are ignored; the result is 0 if none have finished.
	/// </summary>
	public int GetMostLedLaps() {
		int most_led=0;
		for(int i=0;i<m_carinfo.Length;i++)
		{
			CarInfo c=m_carinfo[i];
			if(c.finish_info==null) {
				continue;
			}
			most_led=DORNEMEXMath.iMax(most_led,c.finish_info.laps_led);
		}

		return most_led;
	}

	/// <summary>
	/// Both queues are cleared even while notifications are disabled, so those events are dropped
	/// rather than held back.
	/// </summary>
	public void DispatchNotifications() {
		if(m_enable_notifications) {
			if(NewLapEvent!=null) {
				for(int i=0;i<m_lap_notify.Count;i++) {
					m_lap_notify[i].Dispatch(NewLapEvent);
				}
			}

			if(RaceOverEvent!=null) {
				for(int i=0;i<m_raceover_notify.Count;i++)
				{
					int car=m_raceover_notify[i];
					CarInfo c=m_carinfo[car];
					FinishInfo fi=c.finish_info;
					DORNEMEXDebug.Assert(fi!=null);
					if(fi!=null) {
						// Reads finish_info at dispatch time, so a later RaceOver for the same car
						// before dispatch would report the newer values.
						RaceOverEvent.Invoke(car,fi.laps_down,fi.laps_led,fi.racetime,fi.finish_place);
					}
				}
			}
		}//enable notification

		m_lap_notify.Clear();
		m_raceover_notify.Clear();
	}

	public void AbandonResults() {
		do_reset();
	}

	/// <summary>
	/// True once the place table has been built. HasConsolidated instead reports the flag set by
	/// NotifyConsolidateComplete.
	/// </summary>
	public bool ActuallyHasConsolidated() {
		return m_car_by_place!=null;
	}

	public bool HasConsolidated() {
		return m_consolidated;
	}

	public void NotifyConsolidateComplete() {
		m_consolidated=true;
	}

	void dump_race_results() {
		for(int i=0;i<m_carinfo.Length;i++)
		{
			CarInfo c=m_carinfo[i];
			FinishInfo fi=c.finish_info;
			if(fi==null) {
				continue;
			}
		}
	}

	/// <summary>
	/// Returns null when every car has a finish place from 1 to the car count with no repeats. For
	/// example, places 1, 3, 3 for three cars return "Duplicate place."
	/// </summary>
	string sanity_test_race_results() {
		bool[] places;
		places=new bool[m_carinfo.Length];
		for(int i=0;i<places.Length;i++) {
			places[i]=false;
		}

		for(int i=0;i<m_carinfo.Length;i++) {
			CarInfo c=m_carinfo[i];
			FinishInfo fi=c.finish_info;
			if(fi==null) {
				return "Not all cars have a race result";
			}

			int p=fi.finish_place-1;
			if(p<0 || p>=m_carinfo.Length) {
				return "Place out of range.";
			}

			if(places[p]) {
				return "Duplicate place.";
			}

			places[p]=true;
		}

		for(int i=0;i<places.Length;i++) {
			if(!places[i]) {
				return "Missing Place";
			}
		}

		return null;
	}

	/// <summary>
	/// Builds the zero-based place-to-car table; cars without a usable finish place are skipped
	/// because a failed assert does not stop execution.
	/// </summary>
	public void ConsolidateRaceResults() {
		DORNEMEXDebug.Assert(PhysDLL.GetRaceMode()==PhysType.RaceMode.RM_RACE, "Current mode is not race mode");

		string problems=sanity_test_race_results();
		if(problems!=null) {
			dump_race_results();
			DORNEMEXDebug.Assert(false,problems);
		}

		// Unfilled slots keep the default value 0.
		m_car_by_place=new int[m_carinfo.Length];

		for(int i=0;i<m_carinfo.Length;i++) {
			CarInfo c=m_carinfo[i];
			if(c.finish_info==null) {
				continue;
			}
			// finish_place is one-based, so place 1 goes to index 0.
			int p=c.finish_info.finish_place-1;
			if(p<0 || p>=m_car_by_place.Length) {
				continue;
			}
			m_car_by_place[p]=i;
		}
	}

	public bool IsCarFinished(int car) {
		return m_carinfo[car].finish_info!=null;
	}

	public bool IsAnyCarFinished() {
		for(int i=0;i<m_carinfo.Length;i++) {
			if(IsCarFinished(i)) {
				return true;
			}
		}

		return false;
	}

	public bool AreAllCarsFinished() {
		for(int i=0;i<m_carinfo.Length;i++) {
			if(!IsCarFinished(i)) {
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Holds a copy of NewLap's arguments until DispatchNotifications passes them to NewLapEvent.
	/// </summary>
	struct PendingLapNotification {
		public PendingLapNotification(int car,int lap,float time,int pos)
		{
			this.car=car;
			this.lap=lap;
			this.time=time;
			this.pos=pos;
		}

		public void Dispatch(f_NotifyNewLap f) {
			f(car,lap,time,pos);
		}

		int car;
		int lap;
		float time;
		int pos;
	};
	List<PendingLapNotification> m_lap_notify;
	List<int/*car*/> m_raceover_notify;
	public void EnterDebugReplayMode() {
		// Stays disabled until do_reset runs again.
		m_enable_notifications=false;	//	Something wants to record, so turn off notfication.  Who cares about result data anyway?
	}

	public event f_NotifyNewLap NewLapEvent;
	public event f_RaceOverEvent RaceOverEvent;

	private CarInfo[] m_carinfo;
	private DamageReport[] m_players_damage_report;	//	One per player, not per car -- cannot use existing stuff

	private const int INVALID = -1;
	/// <summary>
	/// Maps a zero-based place to a car index; it is null until ConsolidateRaceResults runs.
	/// </summary>
	private int[] m_car_by_place;

	private bool m_enable_notifications;

	private bool m_consolidated;
}
