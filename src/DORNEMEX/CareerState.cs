using System.Collections.Generic;
using NMGIEngineCore;


namespace DORNEMEX
{
namespace GameState
{


public partial class CareerState : BaseGameState, Utility.MemCard.IMemCardSavable
{
	/// <summary>
	/// Version number registered with the save system together with the "CareerState" key in the
	/// constructor.
	/// </summary>
	private const int MEMCARD_VERSION = 14;

	private ICareerProgress m_career_progress = null;
	private CareerGameDataProvider m_career_game_data_provider = null;
	private CareerSpeedRatingRetriever m_speed_rating_retriever = null;
	private GarageSetupWarehouse m_garage_warehouse = null;
	private TrackSettings m_track_settings = null;
	private ISelectedDrivers m_player_drivers = null;

	private bool m_shown_team_explanation = false;

	private GameStatePolicy m_policy;

	private SimpleStageResultHandler m_stage_result_handler = null;


	/// <summary>
	/// Keeps one persona list per league (cup, xfinity, truck, dirt). Every accessor that takes no
	/// league resolves to the current league at call time, so results change when the league
	/// changes.
	/// </summary>
	public class CareerGameDataProvider : BaseGameDataProvider
	{
		private LeagueBundle<CareerPersonaList> m_career_persona_lists = null;


		// --- constructor

		public CareerGameDataProvider()
			: base()
		{
			m_career_persona_lists = new LeagueBundle<CareerPersonaList>();

			m_career_persona_lists.cup = new CareerPersonaList(LeagueType.CUP);
			m_career_persona_lists.xfinity = new CareerPersonaList(LeagueType.XFINITY);
			m_career_persona_lists.truck = new CareerPersonaList(LeagueType.TRUCK);
			m_career_persona_lists.dirt = new CareerPersonaList(LeagueType.DIRT);
		}


		/// <summary>
		/// LeagueType.MAX means "use the current league" and is resolved through the LeagueManager
		/// on each call.
		/// </summary>
		private CareerPersonaList get_persona_list(LeagueType league = LeagueType.MAX)
		{
			if (league == LeagueType.MAX)
			{
				ILeagueManager lm = Types.InterfaceSingleton<LeagueManager, ILeagueManager>.Instance;
				league = lm.GetCurrentLeagueInfo().leagueType;
			}

			return m_career_persona_lists.GetByLeague(league);
		}


		/// <summary>
		/// Replaces the list for the given league only; the other leagues keep theirs.
		/// </summary>
		public void SetNewPersonaList(CareerPersonaList pl, LeagueType league)
		{
			m_career_persona_lists.SetByLeague(league, pl);
		}


		public CareerPersonaList GetCareerPersonaList(LeagueType league = LeagueType.MAX)
		{
			return get_persona_list(league);
		}


		// ----------------------------------------------------------------
		// IGameDataProvider interface

		// Always return the persona list for the current league
		// Overrides BaseGameDataProvider.personaList
		public override IPersonaList personaList
		{
			get
			{	
				return get_persona_list();
			}
		}


		/// <summary>
		/// Career has no championship seasons, so callers must handle null here.
		/// </summary>
		public override ISeasonList championshipSeasonList
		{ 
			get
			{
				return null;
			}
		}
	}
}
}
}

namespace DORNEMEX
{
namespace GameState
{


public partial class CareerState
{

// --- constructor/destructor ---

public CareerState()
{
	// Order matters: m_track_settings must exist before its defaults are applied. Registration
	// comes last, after every field it saves or resets has been built.
	m_policy = make_career_policy();

	m_career_game_data_provider = new CareerGameDataProvider();
	m_speed_rating_retriever = new CareerSpeedRatingRetriever();
	m_garage_warehouse = make_career_garage_warehouse();
	m_track_settings = new TrackSettings();
	make_career_default_track_settings(m_track_settings);
	m_stage_result_handler = new SimpleStageResultHandler();
	m_career_progress = make_career_progress();

	Utility.MemCard.MemCardSystem.RegisterSavable("CareerState", MEMCARD_VERSION, 0, this);
}


private static GarageSetupWarehouse make_career_garage_warehouse()
{
	GarageSetupWarehouse warehouse = new GarageSetupWarehouse("Custom Career");
	return warehouse;
}


/// <summary>
/// Raises the race length to at least PERCENT_4 and leaves a longer one alone, which relies on the
/// declaration order of RaceLengthType. Damage is always forced to LIGHT_DAMAGE.
/// </summary>
private static void make_career_default_track_settings(TrackSettings s)
{
	if (s.Get().raceLength < TrackSettingsConfig.RaceLengthType.PERCENT_4)
	{
		s.Get().raceLength = TrackSettingsConfig.RaceLengthType.PERCENT_4;
	}
	s.Get().damage = TrackSettingsConfig.DamageSettings.LIGHT_DAMAGE;

}


private static ICareerProgress make_career_progress()
{
	return new CareerProgress();
}


/// <summary>
/// The pqrSetting set here is overwritten from player settings on every GetGameStatePolicy call.
/// </summary>
private static GameStatePolicy make_career_policy()
{
	GameStatePolicy policy = new GameStatePolicy();

	policy.shouldAdjustSpeedRatingBasedOnUpgrades = true;
	policy.canRecordFirstTrackRating = false;
	policy.shouldPlayRaceIntroMovie = true;

	policy.shouldSaveRaceResults = true;
	policy.shouldUseDefaultLoadingScreen = false;
	policy.shouldAllowStageQualifying = true;
	policy.allowRaceStories = true;
	policy.shouldPlayRaceIntro = true;
	policy.shouldPlayRaceNarrationIntro = true;
	policy.useCustomNamePlate = true;

	policy.pqrSetting = Settings.PQRSetting.RACE_ONLY;

	return policy;
}


// ----------------------------------------------------------------
// Public

public CareerPersonaList GetCareerPersonaListByLeague(LeagueType league)
{
	return m_career_game_data_provider.GetCareerPersonaList(league);
}


// ----------------------------------------------------------------
// IGameState interface

public override ISeasonProgress GetSeasonProgress()
{
	return m_career_progress.GetCurrentSeasonProgress();
}


public override ISeasonProgressViewModel GetSeasonProgressViewModel()
{
	return m_career_progress.GetCurrentSeasonProgressViewModel();	
}


public override ISeasonProgressPlayerViewModel GetSeasonProgressPlayerViewModel()
{
	return m_career_progress.GetCurrentSeasonProgressPlayerViewModel();
}


public override IStandingsResultsHandler GetStandingsResultsHandler()
{
	return m_career_progress;
}


public override ICareerProgress GetCareerProgress()
{
	return m_career_progress;
}


public override IParticipantAngerCoordinator GetParticipantAngerCoordinator()
{
	return m_career_progress;
}


public override IUpgradeCollection GetUpgrades()
{
	return m_career_progress.GetUpgrades();
}


public override PhysType.DraftBuddyConfiguration GetDraftBuddyConfiguration(PersonaId persona_id)
{
	return m_career_progress.GetDraftBuddyConfiguration(persona_id);
}


public override ISpeedRatingRetriever GetSpeedRatingRetriever()
{
	return m_speed_rating_retriever;
}


public override GarageSetupWarehouse GetGarageSetupWarehouse()
{
	return m_garage_warehouse;
}


public override IGameDataProvider GetGameDataProvider()
{
	return m_career_game_data_provider;
}


public override TrackSettings.Data GetTrackSettingsData()
{
	return m_track_settings.Get();
}


/// <summary>
/// Uses the default league argument, so the drivers are those of the current league.
/// </summary>
public override ISelectedDrivers GetSelectedDrivers()
{
	return m_career_game_data_provider.GetCareerPersonaList();
}


public override IStageResultHandler GetStageResultHandler()
{
	return m_stage_result_handler;
}


/// <summary>
/// Refreshes pqrSetting from careerPracticeQualify on every read. The same policy instance is
/// returned each time, so all holders see the refreshed value.
/// </summary>
public override GameStatePolicy GetGameStatePolicy()
{
	m_policy.pqrSetting = GSProxy.playerState.GetSettingsData().careerPracticeQualify;
	return m_policy;
}


public override List<CarEntry> MakeCarList()
{
	return GetSeasonProgress().MakeParticipantList();
}


public override string GetAnalyticsName()
{
	return "career";
}


} // CareerState

} // GameState
} // DORNEMEX


namespace DORNEMEX
{
namespace GameState
{


// ----------------------------------------------------------------
// This part of CareerState is about serializing *most* of CareerState, leaving out:
//	* m_career_game_data_provider (we compute the persona lists)
//	* m_speed_rating_retriever (stateless)
//	* m_policy (stateless)
public partial class CareerState
{
	// For bi-directional conversion between this class and the data we save to disk/SS
	// Alas, it couldn't be internal to NotifyLoadGameYearDependent.
	// C# doesn't allow serializing instances of a class that is defined within another method.
	private class CareerStateSaveable
	{
		public object careerProgress;
		// Alas, we can't save the whole m_career_progress because it is a CareerProgress instance
		// and would pull in lots of other objects.
		// Thus, we save only the part of careerProgress that are specific to CareerProgress,
		// not subclasses. Case in point: we don't save non-race events or career day events.

		public object garageSetup;	// save only custom garage setups
		public object trackSettings;	// m_track_settings, i.c. settings for visual and physics
		public bool hasShownTeamExplanation;	// m_shown_team_explanation, but it's defunct
	}


	////////////////////////////////

	void Utility.MemCard.IMemCardSavable.ResetSaveDataGameYearAgnostic()
	{
		// Nothing
	}


	////////////////////////////////

	void Utility.MemCard.IMemCardSavable.ResetSaveDataGameYearDependent()
	{
		// Set all instance vars to the initial state from the constructor
		m_career_progress = make_career_progress();
		// Career progress is replaced by a new object, but the warehouse and track settings are
		// reset in place. References returned earlier by GetGarageSetupWarehouse stay valid;
		// earlier GetCareerProgress results still point to the old progress.
		m_garage_warehouse.Clear();
		// Only raises a race length below PERCENT_4, so a longer length survives a reset.
		make_career_default_track_settings(m_track_settings);
		m_shown_team_explanation = false;
		// Notice the assymetry: under normal operation (i.e. not call n e.g. the Datacenter menu),
		// the creation of instance vars happen *once*, in the constructor
	}


	////////////////////////////////

	object Utility.MemCard.IMemCardSavable.GetSaveDataGameYearAgnostic()
	{
		return null;
	}


	////////////////////////////////

	object Utility.MemCard.IMemCardSavable.GetSaveDataGameYearDependent()
	{
		// Don't save: m_career_game_data_provider, m_policy

		CareerStateSaveable s = new CareerStateSaveable();

		// Each member produces its own save object; the fields here match the ones read back in
		// NotifyLoadGameYearDependent.
		s.careerProgress = m_career_progress.GetSaveData();
		s.garageSetup = m_garage_warehouse.GetGarageSaveData();
		s.trackSettings = m_track_settings.GetTrackSettingsSaveData();
		s.hasShownTeamExplanation = m_shown_team_explanation;

		return s;
	}


	////////////////////////////////

	// Do NOT modify the current instance unless all data can be loaded without error.
	// This means first checking it all into local variables and then only checking it in to the current instance if all loads succeeded.
	bool Utility.MemCard.IMemCardSavable.NotifyLoadGameYearAgnostic(object o)
	{
		return true;
	}


	////////////////////////////////

	// Do NOT modify the current instance unless all data can be loaded without error.
	// This means first checking it all into local variables and then only checking it in to the current instance if all loads succeeded.
	// Note: specific data validation work doesn't belong here; it belongs in SaveSystem.
	bool Utility.MemCard.IMemCardSavable.NotifyLoadGameYearDependent(object data)
	{
		// A null or wrong-typed object fails the whole load.
		if (data == null)
		{
			return false;
		}

		// object to CareerStateSaveable
		CareerStateSaveable prep = null;
		if (data is CareerStateSaveable)
		{
			prep = (CareerStateSaveable)data;
		}
		else
		{
			return false;
		}

		// The three loads run in this order and stop at the first failure. The team explanation
		// flag is set only when all three return true.
		if (!m_career_progress.NotifyLoad(prep.careerProgress))
		{
			return false;
		}

		if (!m_garage_warehouse.NotifyGarageLoad(prep.garageSetup))
		{
			return false;
		}

		if (!m_track_settings.NotifyTrackSettingsLoad(prep.trackSettings))
		{
			return false;
		}

		m_shown_team_explanation = prep.hasShownTeamExplanation;

		return true;
	}


} // CareerState

} // GameState
} // DORNEMEX
