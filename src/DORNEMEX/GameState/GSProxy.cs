/*
 * A persistent singleton that holds every game-mode substate and chooses which one is active as
 * the current game state. Start builds all the substates, makes the null state active, and
 * subscribes to memory card loads so that each load reruns the league-change handling. The static
 * accessors forward to Instance, so they need the singleton to exist. SetCurrentGameMode swaps the
 * active state, and UpdateRaceCompleteData folds a race result into the player's track record, the
 * year-agnostic totals and the win badges.
 */
using UnityEngine;
using System.Collections;

using DORNEMEX;
using DORNEMEX.Utility.MemCard;
using DORNEMEX.Types;
using DORNEMEX.Game;


namespace DORNEMEX.GameState {
/// <summary>
/// Store the current game mode and persistent game state (Persona, LeagueProgress, LeagueMode)
/// </summary>
public class GSProxy : MonoPersistentSingleton<GSProxy> {
	//Private Variables===========================================

	private bool m_has_initialized; // have we gone through our own Start method?
	/// <summary>
	/// Holds the record stored by CachePlayerRacesAtTrack, and is null after
	/// ClearCacheWinsAtCurrentTrack.
	/// </summary>
	private TrackRecord m_track_record_cache;

	//Substates
	private PlayerState m_player_state;	
	private CareerState m_career_state;
	private QuickRaceState m_quick_race_state;
	private ChallengeState m_challenge_state;
	private MultiplayerGameState m_multiplayer_state;
	private NullGameState m_null_state;
	private ChampionshipStateProvider m_championship_provider;

	//Inspector Variables
	[SerializeField] private EventInfo streamingInstallEvent;
	[SerializeField] private EventInfo defaultTrackProjectEvent;
	[SerializeField] private Persona defaultPersona;
	[SerializeField] private Persona defaultPersonaFuture;
	[SerializeField] private CarAppearanceId defaultCareerCar;

	//Private Variables (non-member)
	private bool m_force_ai_driving;

	public const TrackSettingsConfig.RaceLengthType MULTIPLAYER_RACE_LENGTH_DEFAULT = 
		TrackSettingsConfig.RaceLengthType.PERCENT_2;
	public const TrackSettingsConfig.WearFactorType MULTIPLAYER_TIRE_WEAR_DEFAULT = 
		TrackSettingsConfig.WearFactorType.WEAR_1X;
	
	/// <summary>
	/// Stays INVALID until SetCurrentGameMode is called; m_game_state is set separately in Start.
	/// </summary>
	private GameMode m_current_game_mode = GameMode.INVALID;
	/// <summary>
	/// Wins needed for each badge, in ascending order. A record's win_badge_count is how many of
	/// these thresholds have been reached, from 0 to 5.
	/// </summary>
	private int[] m_badge_win_thresholds = new int[] { 5, 10, 25, 50, 100 };


	//Methods=====================================================

	//Static---------------------------------
	private static LeagueType get_current_league() { return InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType; }

	private void on_load() {
		OnLeagueChanged();
	}

	private void Start() {
		//Player state is easy to instantiate
		m_player_state = new PlayerState();		
		m_null_state = new NullGameState();
		// Until a mode is chosen, gameState returns the null state.
		m_game_state = m_null_state;

		m_quick_race_state = new QuickRaceState( 1 /*One player*/);
		m_championship_provider = new ChampionshipStateProvider();
		m_challenge_state = new ChallengeState();

		m_multiplayer_state = new MultiplayerGameState();
		m_career_state = new CareerState();

		// Subscribes only after every substate exists, because on_load calls OnLeagueChanged,
		// which uses them.
		MemCardSystem.Instance.e_OnLoad += on_load;

		// Set last, so OnLeagueChanged touches the substates only once all of them have been
		// created.
		m_has_initialized = true;
	}

	protected override void OnDestroy() {
		if ( MemCardSystem.isInstantiated ) {
			MemCardSystem.Instance.e_OnLoad -= on_load; //Not guaranteed to still be around at this point.
		}

		base.OnDestroy();
	}


	//Public Statics-------------------------

	public static bool IsInited() { return Instance.m_has_initialized; }

	//What happens when the league type changes?
	public static void OnLeagueChanged() {
		//it is possible for league to change before Start has been called. a simple crash situation
		//i.e. player turns on wifi, which starts downloadling data; league changes.. then start is hitcch 
		//Check for Instance in case we're in a test scene.
		if (!isInstantiated || !Instance.m_has_initialized) return;

		// Of the substates, only the null, championship, quick race and multiplayer states are
		// told about league changes.
		Instance.m_null_state.OnLeagueChanged();
		
		IGameState state = Instance.m_championship_provider;
		state.OnLeagueChanged();
		
		Instance.m_quick_race_state.OnLeagueChanged();
		Instance.m_multiplayer_state.OnLeagueChanged();
	}

	//Accessors
	public static IGameState gameState    { get { return Instance.m_game_state; } }

	/// <summary>
	/// Resets both halves of the career save data, then yields MemCardSystem.Save() so the save
	/// runs as part of this coroutine.
	/// </summary>
	public static IEnumerator ResetCareerData() {
		IMemCardSavable sav = Instance.m_career_state;
		sav.ResetSaveDataGameYearDependent();
		sav.ResetSaveDataGameYearAgnostic();
		yield return MemCardSystem.Save();
	}

	/// <summary>
	/// Always updates player 0's records in the current league. The multiplayer counters grow only
	/// while the game state has a net game model. Badges are recounted last, after the new wins
	/// have been added.
	/// </summary>
	public static void UpdateRaceCompleteData(RaceResultsHandler raceReturn) {
		TrackId track_id = raceReturn.TrackId;
		LeagueType league = get_current_league();
		PlayerRaceResult own_race_result = raceReturn.GetPlayerResult();

		TrackRecord track_record = playerState.GetTrackRecord( league, track_id, 0 );
		track_record.races += own_race_result.GetRacesIncrease();
		track_record.wins += own_race_result.GetWinsIncrease();

		if (gameState.GetNetGameModel() != null) {
			track_record.mp_races += own_race_result.GetRacesIncrease();
			track_record.mp_wins += own_race_result.GetWinsIncrease();
		}

		track_record.top_tens += own_race_result.GetWinsIncrease();
		if (0 < own_race_result.RecentFinishPlace && own_race_result.RecentFinishPlace < 10) {
			++track_record.top_tens;
		}

		// The rating is replaced, not accumulated.
		track_record.rating = own_race_result.TrackRating;
		var gameYearAgnosticStats = playerState.GetGameYearAgnosticStats();

		// These totals are year-agnostic, so they are separate from the per-league track record
		// above.
		gameYearAgnosticStats.miles_raced += own_race_result.DistanceRaced;
		gameYearAgnosticStats.wins += own_race_result.GetWinsIncrease();
		gameYearAgnosticStats.races += own_race_result.GetRacesIncrease();

		Instance.update_player_badge_count(league, raceReturn.TrackId, 0);
	}
	/// <summary>
	/// Picks the persona for the current game year; any other year returns null.
	/// </summary>
	public static IPersona GetDefaultPersona() { switch (LazySingleton<GameYearManager>.Instance.GetCurrentYear()) {
		case GameYearManager.GameYear.PRESENT:	return Instance.defaultPersona;
		case GameYearManager.GameYear.FUTURE:	return Instance.defaultPersonaFuture;
	} return null; }
	public static IPreferredDriverSaveData GetPreferredDriverSaveData() { return Instance.m_player_state; }
	public static GameMode GetCurrentGameMode() { return Instance.m_current_game_mode; }

	/// <summary>
	/// QUICK_RACE and CHALLENGES expose their active state through gameState, while the other modes
	/// are used directly. Any other value, including INVALID, falls back to the null state.
	/// </summary>
	public static void SetCurrentGameMode(GameMode game_mode) {
		Instance.m_current_game_mode = game_mode;
		
		switch ( game_mode ) {
			case GameMode.QUICK_RACE:
				Instance.m_game_state = Instance.m_quick_race_state.gameState;
				break;
			case GameMode.CHAMPIONSHIP:
				Instance.m_game_state = Instance.m_championship_provider;
				break;
			case GameMode.CAREER:
				Instance.m_game_state = Instance.m_career_state;
				break;
			case GameMode.MAIN_MENU:
				Instance.m_game_state = Instance.m_null_state;
				break;
			case GameMode.CHALLENGES:
				Instance.m_game_state = Instance.m_challenge_state.gameState;
				break;
			case GameMode.MULTIPLAYER:
				Instance.m_game_state = Instance.m_multiplayer_state;
				break;
            default:
                Instance.m_game_state = Instance.m_null_state;
                break;
		}
	}
	public static CarAppearanceId GetCareerDefaultCar() {
		return Instance.defaultCareerCar;
	}
	/// <summary>
	/// Championship and career both count as season modes.
	/// </summary>
	public static bool IsSeasonMode() {
		return Instance.m_current_game_mode == GameMode.CHAMPIONSHIP || Instance.m_current_game_mode == GameMode.CAREER;
	}
	public static bool IsCareerMode() {
		return Instance.m_current_game_mode == GameMode.CAREER;
	}
	public static bool IsMultiplayerMode() {
		return Instance.m_current_game_mode == GameMode.MULTIPLAYER;
	}

	//track record cache-------------------------
	public static void ClearCacheWinsAtCurrentTrack() {
		Instance.m_track_record_cache = null;
	}

	public static TrackRecord GetCachedTrackRecord() {
		return Instance.m_track_record_cache;
	}

	/// <summary>
	/// Stores a Clone() of player 0's record for this track in the current league, which
	/// GetCachedTrackRecord returns later.
	/// </summary>
	public static void CachePlayerRacesAtTrack( TrackId track_id ) {
		LeagueType league = get_current_league();
		Instance.m_track_record_cache = Instance.m_player_state.GetTrackRecord( league, track_id, 0 ).Clone();
	}

	/// <summary>
	/// Player 0 uses the platform user name; other players get a one-based label, so index 2 gives
	/// "Player 3".
	/// </summary>
	public static string GetPlayerName( int player_idx ) {
		if ( player_idx == 0 ) {
			return PlatformProxy.platformUserFeatures.GetUserInfo().name;
		}
		else {
			return string.Format( "Player {0}", player_idx + 1 );
		}
	}

	/// <summary>
	/// Modes without selected-event memory report event 0, and SetSelectedEventIndexAtTrack leaves
	/// them alone.
	/// </summary>
	public static int GetSelectedEventIndexAtTrack( TrackId track_id ) {
		ISelectedEventMemory esm = gameState.GetSelectedEventMemory();

		if ( esm != null ) {
			return esm.GetSelectedEventIdx ( track_id );
		} else {
			return 0;
		}

	}

	public static void SetSelectedEventIndexAtTrack( TrackId track_id, int event_idx ) {
		ISelectedEventMemory esm = gameState.GetSelectedEventMemory();

		if ( esm != null ) {
			esm.SetSelectedEventIdx( track_id, event_idx );
		}
	}


    public static bool GetForceAIDriving() { return Instance.m_force_ai_driving; }
    public static void SetForceAIDriving(bool force_ai) { Instance.m_force_ai_driving = force_ai; }


	// internal functions
	private int get_next_player_badge_threshold( int badge_idx ) {
		var next_idx = badge_idx + 1;
		return Instance.m_badge_win_thresholds[next_idx];
	}

	/// <summary>
	/// Raises the badge count while the wins reach the next threshold, and never lowers it.
	/// Example: a count of 0 with 27 wins passes 5, 10 and 25 but not 50, giving 3. The bound on
	/// the array length stops the loop once all five badges are held.
	/// </summary>
	private void update_player_badge_count( LeagueType league, TrackId track_id, int player_idx ) {
		var tr = m_player_state.GetTrackRecord( league, track_id, player_idx );
		var idx = tr.win_badge_count;
		for ( ; idx < m_badge_win_thresholds.Length && tr.wins >= get_next_player_badge_threshold( idx - 1 ); ++idx ) { }
		tr.win_badge_count = idx;
	}

	public static IEventInfo GetDefaultTrackProjectEventInfo() {
		return Instance.defaultTrackProjectEvent;
	}
	public static IEventInfo GetStreamingInstallEventInfo() {
		return Instance.streamingInstallEvent;
	}

	public static PlayerState playerState { get { return Instance.m_player_state; } }

	/// <summary>
	/// The active state that gameState returns; it is assigned in Start and by SetCurrentGameMode.
	/// </summary>
	private IGameState m_game_state;
	
	//Enums==================================
	public enum GameMode {
		MAIN_MENU = 0,
		QUICK_RACE,
		CHALLENGES,
		CHAMPIONSHIP,
		MULTIPLAYER,
		CAREER,
		/// <summary>
		/// Means no mode has been selected yet.
		/// </summary>
		INVALID
	}
}

}
