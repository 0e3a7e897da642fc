using System;
using System.Collections.Generic;
using NMGIEngineCore;

namespace DORNEMEX.GameState
{

public class ChampionshipState : BaseGameState
{
	/// <summary>
	/// Built around one base player persona id. Most lists return null in this mode, so callers
	/// must handle null.
	/// </summary>
	public class ChampionshipGameDataProvider : BaseGameDataProvider
	{
		private ChampionshipPersonaList m_persona_list = null;

		public ChampionshipGameDataProvider(PersonaId base_player_id)
		: base()
		{
			m_persona_list = new ChampionshipPersonaList(base_player_id);
		}


		public override IPersonaList personaList
		{
			get
			{
				return m_persona_list;
			}
		}


		public override ITeamList teamList
		{
			get
			{
				return null;
			}
		}


		public override IEventList hotSeatSchedule
		{
			get
			{
				return null;
			}
		}


		public override IHotSeatList hotSeatList
		{
			get
			{
				return null;
			}
		}


		public override IIncentiveOfferList incentiveOfferList
		{
			get
			{
				return null;
			}
		}


		public override IIncentivePayoutSchedule incentivePayoutSchedule
		{
			get
			{
				return null;
			}
		}


		public override IIncentiveList incentiveList
		{
			get
			{
				return null;
			}
		}


		public override CareerSeasonDefinition careerSeasonDefinition
		{
			get
			{
				return null;
			}
		}


		public override ICustomTeamLogoList customTeamLogoList
		{
			get
			{
				return null;
			}
		}


		public override ISponsorInfoList sponsorInfoList
		{
			get
			{
				return null;
			}
		}


		public override IEventList teamPickSchedule
		{
			get
			{
				return null;
			}
		}
	}
	////////////////////////////////


	public enum ConstructionIntent
	{
		/// <summary>
		/// Marks the empty constructor that is followed by NotifyLoad.
		/// </summary>
		ForImminentLoading
	}


	private ChampionshipGameDataProvider m_game_data_provider = null;
	private SeasonProgress m_season_progress = null;
	private BasicSpeedRatingRetriever m_speed_rating_retriever = new BasicSpeedRatingRetriever();

	private PersonaId m_base_persona_id = null;
	private SeasonId m_season_id = null;
	private CarAppearanceId m_appearance_id = null;

	private SeasonProgressViewModel m_season_progress_view_model = null;
	private SeasonProgressPlayerViewModel m_season_progress_player_view_model = null;
	private GameStatePolicy m_policy;
	private SimpleStageResultHandler m_stage_result_handler = null;


	public ChampionshipState(SeasonId id, PersonaId base_persona_id, CarAppearanceId appearance_id)
	: base()
	{
		init(id, base_persona_id, appearance_id);
	}


	/// <summary>
	/// Leaves every field null except the speed rating retriever. NotifyLoad must succeed before
	/// any getter is used, otherwise MakeCarList and similar calls throw NullReferenceException.
	/// </summary>
	public ChampionshipState(ConstructionIntent ci)
	: base()
	{
		// By design, this constructor does nothing.
		// It is intended merely as a way to construct the object, after which you should prepare it for deserialization.
	}


	////////////////////////////////
	// IGameState-derived functions

	public override IGameDataProvider GetGameDataProvider()
	{
		return m_game_data_provider;	
	}

	public override ISeasonProgress GetSeasonProgress()
	{
		return m_season_progress;	
	}


	public override ISeasonProgressViewModel GetSeasonProgressViewModel()
	{
		return m_season_progress_view_model;	
	}


	public override ISeasonProgressPlayerViewModel GetSeasonProgressPlayerViewModel()
	{
		return m_season_progress_player_view_model;	
	}


	public override IStandingsResultsHandler GetStandingsResultsHandler()
	{
		return m_season_progress;
	}


	public override ISpeedRatingRetriever GetSpeedRatingRetriever()
	{
		return m_speed_rating_retriever;
	}


	public override IStageResultHandler GetStageResultHandler()
	{
		return m_stage_result_handler;
	}


	public override PhysType.DraftBuddyConfiguration GetDraftBuddyConfiguration(PersonaId persona_id)
	{
		// Returns a new configuration with the same values for every persona; persona_id is not
		// used.
		return new PhysType.DraftBuddyConfiguration()
		{
			vs_player_active_t   = 1000000.0f,
			vs_player_inactive_t = 1.0f
		};
	}


	public override GameStatePolicy GetGameStatePolicy()
	{
		// Refreshes pqrSetting from championshipPracticeQualify on every read, on the shared
		// policy instance.
		m_policy.pqrSetting = GSProxy.playerState.GetSettingsData().championshipPracticeQualify;
		return m_policy;
	}


	public override List<CarEntry> MakeCarList()
	{
		return m_season_progress.MakeParticipantList();
	}


	public override string GetAnalyticsName()
	{
		return "championship";
	}


	////////////////////////////////

	// Simple accessors


	public IGameState gameState
	{
		get
		{
			return this;
		}
	}


	////////////////////////////////


	private void init(SeasonId id, PersonaId base_persona_id, CarAppearanceId appearance_id)
	{
		// Overwrites every field, so calling it again, as NotifyLoad does, discards the previous
		// season and provider.
		m_policy = BaseGameState.make_default_policy();

		m_season_id = id;
		m_base_persona_id = base_persona_id;
		m_appearance_id = appearance_id;
		
		m_stage_result_handler = new SimpleStageResultHandler();
		
		m_game_data_provider = new ChampionshipGameDataProvider(base_persona_id);

		ISeasonInfo s = m_game_data_provider.championshipSeasonList.GetById(id);
		IPersonaList pl = create_randomized_persona_list(m_game_data_provider.personaList, s.leagueType);
		
		// The base id goes to the provider, while the season gets player slot 0's id from
		// ChampionshipPersonaList.
		m_season_progress = new SeasonProgress(s, pl, ChampionshipPersonaList.GetPlayerPersonaId(0), appearance_id);
	}


	/// <summary>
	/// Player personas come first in their original order, are kept even beyond the cap, and are
	/// excluded from the shuffle. Others fill up to GetMaxRacingCars. For example, with a cap of 40
	/// and one player, 39 random personas are added. The result differs on each call.
	/// </summary>
	private IPersonaList create_randomized_persona_list(IPersonaList init_persona_list, LeagueType league_type)
	{
		List<IPersona> l = new List<IPersona>();
		List<PersonaId> excluded_personas = new List<PersonaId>();

		// search if the player is in here
		for (int i=0; i<init_persona_list.Count; ++i)
		{
			if (PersonaId.IsPlayerPersonaId(init_persona_list[i].id))
			{
				l.Add(init_persona_list[i]);
				excluded_personas.Add(init_persona_list[i].id);
			}
		}

		// Add the rest of the randomized persona list
		List<PersonaId> sub_list = CarListUtility.GetRandomizedPersonaListExcluding(init_persona_list, excluded_personas);
		int maxPersonasReqd = DORNEMEXOptionsHub.GetMaxRacingCars(league_type);
		for (int i = 0; i < sub_list.Count && l.Count < maxPersonasReqd; ++i)
		{
			l.Add(init_persona_list.GetById(sub_list[i]));
		}

		return new SimplePersonaList(l);
	}


	/// <summary>
	/// Must be paired with DisconnectViewModels; both view model getters return null before this
	/// and after the disconnect.
	/// </summary>
	public void ConnectViewModels()
	{
		ISeasonProgress sp = m_season_progress;
		sp.BeginCaching(out m_season_progress_view_model, out m_season_progress_player_view_model);
	}


	public void DisconnectViewModels()
	{
		m_season_progress_view_model = null;
		m_season_progress_player_view_model = null;

		ISeasonProgress sp = m_season_progress;
		sp.EndCaching();
	}


	public void SetCarAppearanceId(CarAppearanceId id)
	{
		// Updates the season progress and the stored id together so that saves and the running
		// season agree.
		m_season_progress.SetPlayerCarAppearanceId(id);
		m_appearance_id = id;
	}


	public CarAppearanceId GetCarAppearanceId()
	{
		return m_appearance_id;
	}


	public PersonaId GetBasePersonaId()
	{
		return m_base_persona_id;
	}


	// Mechanics to convert a ChampionshipState to a form appropriate for saving to 
	// disk or  to a cloud service, as well as convert back in again

	private class ChampionshipStateSaveable
	{
		public object 	seasonprogress_data;	// object used to hold SeasonProgress data for unfinished seasons
		public SeasonId season_id;		
		public PersonaId base_persona_id;
		public CarAppearanceId appearance_id;
	}			


	// GetSaveData converts the contents of a ChampionshipState to a serializable form
	public object GetSaveData()
	{
		ChampionshipStateSaveable css = new ChampionshipStateSaveable();

		css.seasonprogress_data = m_season_progress.GetSaveData();
		css.season_id = m_season_id;
		css.base_persona_id = m_base_persona_id;
		css.appearance_id = m_appearance_id;

		return css;
	}


	// NotifyLoad converts data from a serialized form back into real data held by a ChampionshipState
	// Do NOT modify the current instance unless all data can be loaded without error.
	// This means first checking it all into local variables and then only checking it in to the current instance 
	// if all loads succeeded.
	public bool NotifyLoad(object data)
	{		
		ChampionshipStateSaveable css = data as ChampionshipStateSaveable;
			
		if (css == null)
		{
			return false;
		}
			
		// Confirm the persona's new car appearance unlocks (from app updates) are not overwritten by what was in the save
		css.appearance_id =	CarAppearanceManager.FixupUnavailableCarAppearance("ChampionshipState/NotifyLoad", css.appearance_id, css.base_persona_id);
			
		// Replaces all state before the season data is checked, so a false return leaves a freshly
		// initialized season, not the previous one.
		init(css.season_id, css.base_persona_id, css.appearance_id);

		if (!m_season_progress.NotifyLoad(css.seasonprogress_data))
		{
			return false;
		}

		// Applied after the season load so that the fixed-up appearance wins over the one held in
		// the season data.
		m_season_progress.SetPlayerCarAppearanceId(css.appearance_id);

		return true;
	}
}

} // DORNEMEX.GameState namespace
