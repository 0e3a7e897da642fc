/*
 * Declares the contracts for building race rosters, reading per-car passports and results, and
 * simulating races, along with the small value types they exchange. Roster generation works from
 * the season progress and can swap personas through a list of PersonaProxy pairs. Results can be
 * read by car index or, through GetCarByPlace, looked up the other way from a finishing place.
 */
using System.Collections.Generic;
using NMGIEngineCore;

namespace DORNEMEX.Game
{
	public interface IRosterGenerator
	{
		List<CarEntry> CreateRosterWithoutPlayers(
			DORNEMEX.GameState.ISeasonProgress season_progress);
		List<CarEntry> CreateRosterWithPlayers(
			DORNEMEX.GameState.ISeasonProgress season_progress);
		List<CarEntry> CreateRosterWithPlayersReplacingPersonas(
			DORNEMEX.GameState.ISeasonProgress season_progress,
			List<PersonaProxy> proxies);
	}

  /// <summary>
  /// Max equals 2, the number of real skills, so loops bounded by it cover Speed and Accuracy; any
  /// new skill must go before it.
  /// </summary>
  public enum PitCrewSkillType
  {
    Speed,
    Accuracy,

    // fencepost
    Max
  }

	public interface ICarPassportListSupplier
	{
		CarPassport GetPassport(int car);
		int GetRacingCarCount();
	}

	public interface IRaceRecordSupplier
	{
		int GetLapsLedByCar(int car);
		int GetMostLedLaps();
		int GetPlaceByCar(int car);
		int GetLapsAccruedByCar(int car);
		int GetLapsDownByCar(int car);
		float GetRaceTimeByCar(int car);
		int GetCarByPlace(int place);
	}

	/// <summary>
	/// Pairs a persona with the persona that replaces it, in the form
	/// CreateRosterWithPlayersReplacingPersonas takes as a list.
	/// </summary>
	public struct PersonaProxy
	{
		public IPersona persona;
		public IPersona ProxyPersona;
	}

	public interface ISimRaceModel
	{
		DORNEMEX.GameState.ISPParticipantRaceResults[] GetResults();
    List<IncidentPacket> GetIncidentsWithPersona(PersonaId persona_id);
		RaceResultsHandler GetRaceResultsHandler();
	}

	public struct CalcMomemntumParams
	{
		public int momentum;
		public int finishPos;
		public int rank;
		public LeagueType league;
	};
}
