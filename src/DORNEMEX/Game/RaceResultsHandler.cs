/*
 * Records the outcome of a finished race for the player's car and for the whole field.
 * RaceResultsHandler owns one PlayerRaceResult, seeded from a TrackRecord, and a list of per-place
 * results. Its NotifyRaceFinished passes the same passport and race-record suppliers first to the
 * player result and then to the list rebuild. RaceCarPassportListSupplier adapts a CarList to the
 * passport supplier interface those calls read. Places are zero-based, so place 0 is the winner,
 * and the race record supplier maps between cars and places.
 */
using DORNEMEX;
using DORNEMEX.GameState;
using DORNEMEX.Types;
using System.Collections.Generic;
using DORNEMEX.TrackSupport;
using UnityEngine;
using NMGIEngineCore;

namespace DORNEMEX.Game
{
	/// <summary>
	/// Car indices passed in are used directly as CarList indexes.
	/// </summary>
	public class RaceCarPassportListSupplier : ICarPassportListSupplier
	{
		private CarList m_car_list;
		
		public RaceCarPassportListSupplier(CarList car_list)
		{
			this.m_car_list = car_list;
		}
		CarPassport ICarPassportListSupplier.GetPassport(int car)
		{
			return m_car_list[car].passport;
		}

		int ICarPassportListSupplier.GetRacingCarCount()
		{
			return m_car_list.GetRacingCarCount();
		}
	}

	/// <summary>
	/// Keeps the player's running totals next to the values they started from, so the
	/// Get...Increase methods can report what this session added.
	/// </summary>
	public class PlayerRaceResult
	{
		public class PRInput
		{
			public int car;
			public int track_rating;
			public int total_lap_count;
			public float track_length;
		}

		/// <summary>
		/// Snapshot of the starting TrackRecord. It is never changed after construction, so every
		/// increase is measured against it.
		/// </summary>
		private int m_initial_races;
		private int m_initial_track_rating;
		private int m_initial_wins;

		public PlayerRaceResult(TrackRecord initial_tr)
		{
			m_initial_races = initial_tr.races;
			m_initial_track_rating = initial_tr.rating;
			m_initial_wins = initial_tr.wins;

			Races = initial_tr.races;
			TrackRating = initial_tr.rating;
			Wins = initial_tr.wins;

			// -1 marks that no race has been finished or qualified yet, since valid places start
			// at 0.
			RecentFinishPlace = -1;
			RecentQualifyPlace = -1;

			RecentLedALap = false;
			RecentLedTheMostLaps = false;
			JustBeatChallenge = false;
			DistanceRaced = 0.0f;
		}

		public int RecentFinishPlace { get; private set; }
		public int RecentQualifyPlace { get; private set; }
		public bool RecentLedALap { get; private set; }
		public bool RecentLedTheMostLaps { get; private set; }
		public int TrackRating { get; private set; }
		public TrackId TrackId { get; private set; }
		public EventId EventId { get; private set; }
		public int Races { get; private set; }
		public int Wins { get; private set; }
		public bool JustBeatChallenge { get; private set; }
		public float DistanceRaced { get; private set; }
		public float PosUpRaceTimeDelta { get; private set; }
		public float PosDownRaceTimeDelta { get; private set; }
		public NHostData.DamageReport DamageReport { get; private set; }

		/// <summary>
		/// For example, a starting rating of 40 and a rating of 55 after the last race give 15.
		/// </summary>
		public int GetRatingIncrease()
		{
			return TrackRating - m_initial_track_rating;
		}

		public int GetRacesIncrease()
		{
			return Races - m_initial_races;
		}

		public int GetWinsIncrease()
		{
			return Wins - m_initial_wins;
		}

		public bool GetWonLastRace() { return RecentFinishPlace == 0; }

		public void NotifyCompletedScenario()
		{
			JustBeatChallenge = true;
		}

		/// <summary>
		/// Every synthesized race also counts as a win, and the rating is replaced outright rather
		/// than added to.
		/// </summary>
		public void SynthesizeFakeRaces(int races, int track_rating)
		{
			Races += races;
			Wins += races;
			TrackRating = track_rating;
		}

		/// <summary>
		/// Updates totals and the most recent race's details for pi.car. Totals accumulate, so
		/// calling this twice for the same race counts that race twice. cpls is read only for the
		/// racing car count.
		/// </summary>
		public void NotifyRaceFinished(
			ICarPassportListSupplier cpls,
			IRaceRecordSupplier rrs,
			PRInput pi,
			NHostData.DamageReport dr)
		{
			int lap = rrs.GetLapsLedByCar(pi.car);

			RecentLedALap = lap > 0;
			// Compares against the highest led-lap count, so tied cars all count as leading the
			// most. If GetMostLedLaps returns 0 and this car led none, this is also true.
			RecentLedTheMostLaps = rrs.GetMostLedLaps() == lap;

			// The rating is taken from the input, not computed here.
			TrackRating = pi.track_rating;
			Races += 1;

			RecentFinishPlace = rrs.GetPlaceByCar(pi.car);
			if (RecentFinishPlace == 0)
				Wins += 1;

			// Laps accrued times track length; for example, 10 laps on a track length of 2.5 add
			// 25.
			DistanceRaced += rrs.GetLapsAccruedByCar(pi.car) * pi.track_length;

			float race_time = rrs.GetRaceTimeByCar(pi.car);

			// For 3rd (place 2), up is place 1 and down is place 3. PosUp is this car's time minus
			// the car ahead, and PosDown is the car behind minus this car, so both are gaps: 100 s
			// behind 98 s gives 2. The winner gets -1 for PosUp, and the last racing car gets -1
			// for PosDown.
			int up = RecentFinishPlace - 1;
			int down = RecentFinishPlace + 1;
			PosUpRaceTimeDelta = (up >= 0) ? race_time - rrs.GetRaceTimeByCar(rrs.GetCarByPlace(up)) : -1.0f;
			PosDownRaceTimeDelta = (down < cpls.GetRacingCarCount()) ? rrs.GetRaceTimeByCar(rrs.GetCarByPlace(down)) - race_time : -1.0f;

			DamageReport = dr;
		}
	}

	public class RaceResultsHandler
	{
		/// <summary>
		/// One entry per racing car, stored in finishing order, so pos equals the entry's index.
		/// </summary>
		public class RaceFinishResult
		{
			public CarPassport passport;
			public bool led_a_lap;
			public bool led_the_most_laps;
			public float race_time;
			public int laps_completed;
			public int laps_down;
			public int pos;
			public int car;
		}

		private List<RaceFinishResult> m_results;
		private PlayerRaceResult m_player_result;

		public RaceResultsHandler(TrackId track_id, EventId event_id, TrackRecord initial_tr)
		{
			this.TrackId = track_id;
			this.EventId = event_id;
			m_player_result = new PlayerRaceResult(initial_tr);
			m_results = new List<RaceFinishResult>();
		}

		/// <summary>
		/// Leaves TrackId and EventId at their default values and starts from an empty TrackRecord.
		/// </summary>
		public RaceResultsHandler()
		{
			m_player_result = new PlayerRaceResult(new TrackRecord());
			m_results = new List<RaceFinishResult>();
		}

		public TrackId TrackId { get; private set; }
		public EventId EventId { get; private set; }

		/// <summary>
		/// Rebuilds the list from scratch. It walks places 0 to count-1 and asks the record
		/// supplier which car holds each place.
		/// </summary>
		private void update_result_list(
			ICarPassportListSupplier cpls,
			IRaceRecordSupplier rrs
		)
		{
			int count = cpls.GetRacingCarCount();
			int most_led_laps = rrs.GetMostLedLaps();

			m_results.Clear();

			for (int i = 0; i < count; i++)
			{
				int car = rrs.GetCarByPlace(i);

				int led_laps = rrs.GetLapsLedByCar(car);

				RaceFinishResult result = new RaceFinishResult();
				result.led_a_lap = led_laps > 0;
				// Every car tied with the top led-lap count is marked.
				result.led_the_most_laps = led_laps == most_led_laps;
				result.passport = cpls.GetPassport(car);
				result.race_time = rrs.GetRaceTimeByCar(car);
				result.laps_completed = rrs.GetLapsAccruedByCar(car);
				result.laps_down = rrs.GetLapsDownByCar(car);
				result.pos = i;
				result.car = car;

				m_results.Add(result);
			}
		}

		public int GetResultCount() { return m_results.Count; }
		
		public RaceFinishResult GetResult(int idx) { return m_results[idx]; }

		/// <summary>
		/// Returns null when no entry has that participant id. If several match, it returns the
		/// first in finishing order.
		/// </summary>
		public RaceFinishResult GetResultByParticipantId(ParticipantId participant_id)
		{
			return m_results.Find(r => r.passport.participant_id == participant_id);
		}

		/// <summary>
		/// The player result is updated before the list is rebuilt, and both read the same
		/// suppliers for this race.
		/// </summary>
		public void NotifyRaceFinished(
			ICarPassportListSupplier cpls,
			IRaceRecordSupplier rrs,
			PlayerRaceResult.PRInput pri,
			NHostData.DamageReport dr)
		{
			m_player_result.NotifyRaceFinished(cpls, rrs, pri, dr);
			update_result_list(cpls, rrs);
		}

		public void NotifyCompletedScenario() { m_player_result.NotifyCompletedScenario(); }
		
		public PlayerRaceResult GetPlayerResult() { return m_player_result; }

		/// <summary>
		/// Reads the current game state policy on each call, so the answer can change between
		/// races.
		/// </summary>
		public static bool IsRecordable()
		{
			var pol = GSProxy.gameState.GetGameStatePolicy();
			return pol.shouldSaveRaceResults;
		}
	}
}
