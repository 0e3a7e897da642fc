/*
 * Manages championship mode as a fixed array of season slots, one per entry in the game data's
 * default season list. Each slot holds a season id, a live ChampionshipState once begun or
 * activated, and header stats that can be shown without loading the season. As a
 * GameStateDelegator, this class forwards game-state calls to the state last passed to SetState: a
 * PreSelectionState before a slot is current, and the slot's own state afterwards. Saved
 * championships live in m_save as nodes keyed by slot index. The IMemCardSavable members write and
 * read those nodes, and ActivateChampionship rebuilds a slot's state from its node on demand.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

using DORNEMEX;
using DORNEMEX.GameState;
using DORNEMEX.Utility;
using DORNEMEX.Utility.MemCard;
using DORNEMEX.Types;
using NMGIEngineCore;

/// <summary>
/// Slots are addressed by index throughout, and a valid index is below the length of the default
/// season list, because m_championships is sized from that list.
/// </summary>
public class ChampionshipStateProvider : GameStateDelegator, IMemCardSavable, IChampionship {
	// Inner Classes
	//______________________________________________________________

	public class PreSelectionState : BaseGameState {
		/// <summary>
		/// GetSelectedDrivers and OnLeagueChanged both use this one object, so a league change
		/// updates the same selection that callers read.
		/// </summary>
		private DriverSelectionInitializedFromSaveData m_pd;

		public PreSelectionState() 
			: base() {
			m_pd = new DriverSelectionInitializedFromSaveData();
		}

		public override ISelectedDrivers GetSelectedDrivers() {
			return m_pd;
		}

		public override List<CarEntry> MakeCarList() {
			// No car list exists before a championship is chosen, so callers get null.
			return null;
		}

		public override string GetAnalyticsName() {
			return "pre-championship";
		}

		public override void OnLeagueChanged() {
			m_pd.OnLeagueChanged();
		}
	}


	//______________________________________________________________
	// Private Variables
	//______________________________________________________________

	private const int MEMCARD_VERSION = 0;

	/// <summary>
	/// Holds one entry per default season slot. The element type is a struct, so writes go through
	/// m_championships[index] rather than through a local copy.
	/// </summary>
	private ChampionshipSeasonSlot[] m_championships;
	/// <summary>
	/// -1 means no championship is current, and GetCurrentChampionshipState checks for it before
	/// indexing the array.
	/// </summary>
	private int m_current_season_slot_idx;

	/// <summary>
	/// The saved node list can hold nodes for slots whose ChampionshipState is still null; those
	/// slots stay that way until ActivateChampionship loads them.
	/// </summary>
	private ChampionshipStateProviderSaveable m_save;
	private TrackSettings m_track_settings = new TrackSettings(); // one per championship, not per season


	//______________________________________________________________
	// Constructor
	//______________________________________________________________

	public ChampionshipStateProvider()
		: base( new PreSelectionState() ) {
		// The array must be sized before reset_all_slots_to_default, which writes every index.
		m_championships = new ChampionshipSeasonSlot[ get_default_season_slot_list().Count ];

		reset_all_slots_to_default();

		// m_save must exist before init_peekable_data, which walks its node list. A fresh saveable
		// has an empty list, so no stats are overlaid at this point.
		m_save = new ChampionshipStateProviderSaveable();

		init_peekable_data();

		// Registers this object with the memory card system, so the IMemCardSavable members below
		// are used to save and load its data.
		MemCardSystem.RegisterSavable("ChampionshipStateProvider", MEMCARD_VERSION, MEMCARD_VERSION, this);
	}

	//______________________________________________________________
	// Private Methods
	//______________________________________________________________


	private bool save_contains_data_for_championship( int season_slot_idx ) {
		// A null m_save counts as having no data, because index_of_season_in_data does not check
		// m_save itself.
		if ( m_save != null ) {
			return index_of_season_in_data( season_slot_idx ) >= 0;
		}
		return false;
	}

	/// <summary>
	/// Searches the saved nodes in order for the one whose seasonSlotIdx matches, and returns its
	/// list position, not the slot index. It returns -1 when the list is null or nothing matches.
	/// Example: with nodes for slots 3 then 0, asking for slot 0 returns 1.
	/// </summary>
	private int index_of_season_in_data( int season_slot_idx ) {
		if ( m_save.championshipSeasons != null ) {
			for ( int i = 0; i < m_save.championshipSeasons.Count; i++ ) {
				if ( m_save.championshipSeasons[ i ].seasonSlotIdx == season_slot_idx ) {
					return i;
				}
			}
		}

		return -1;
	}

	/// <summary>
	/// This is the first step shared by starting and loading. It looks up the season info from the
	/// id alone, before any season progress exists, and switches the UI league to match. Callers
	/// yield on it, so the league is set before the ChampionshipState is built.
	/// </summary>
	private IEnumerator shared_championship_prep( int season_slot_idx, SeasonId season_id ) {
		validate_season_slot( season_slot_idx );

		// The lookup works from the season id alone because no season progress exists yet.
		ISeasonInfo season_info = SeasonProgressUtil.GetSeasonInfoBeforeSeasonProgressCreation(season_id);
		yield return UIUtility.UI_SetCurrentLeague( season_info.leagueType );
	}

	private IEnumerator begin_championship( int season_slot_idx, SeasonId season_id, PersonaId base_persona_id, CarAppearanceId appearance_id ) {
		yield return shared_championship_prep( season_slot_idx, season_id );

		// The slot fields are written only after the league switch has finished. Nothing is
		// written to m_save until the next save.
		m_championships[ season_slot_idx ].seasonId = season_id;			
		m_championships[ season_slot_idx ].championshipState = new ChampionshipState( season_id, base_persona_id, appearance_id );
	}

	private IEnumerator prepare_championship_for_load( int season_slot_idx, SeasonId season_id ) {
		yield return shared_championship_prep( season_slot_idx, season_id );

		m_championships[ season_slot_idx ].seasonId = season_id;
		// The state is created empty; ActivateChampionship fills it through NotifyLoad straight
		// after this step.
		m_championships[ season_slot_idx ].championshipState = new ChampionshipState( ChampionshipState.ConstructionIntent.ForImminentLoading );	
	}

	/// <summary>
	/// Internal twin of GetChampionshipState, used by ActivateChampionship to reach the state it
	/// just built.
	/// </summary>
	private ChampionshipState get_championship_state( int season_slot_idx ) {
		validate_season_slot( season_slot_idx );
		return m_championships[ season_slot_idx ].championshipState;
	}

	private List<ISeasonInfo> get_default_season_slot_list() {
		IGameState gs = this;

		return gs.GetGameDataProvider().championshipDefaultSeasonSlotList;
	}

	/// <summary>
	/// Rebuilds every slot from its default season and discards any live states.
	/// </summary>
	private void reset_all_slots_to_default() {
		for ( int i = 0; i < m_championships.Length; i++ ) {
			reset_slot_to_default( i );
		}
	}

	/// <summary>
	/// Replaces the slot entirely: it gets the default season id, no live state, and header stats
	/// that carry only the default season info, so the counters start at their type defaults.
	/// </summary>
	private void reset_slot_to_default( int season_slot_idx ) {
		List<ISeasonInfo> default_seasons = get_default_season_slot_list();
		ISeasonInfo default_season = default_seasons[ season_slot_idx ];

		m_championships[ season_slot_idx ] = new ChampionshipSeasonSlot();
		m_championships[ season_slot_idx ].seasonId = default_season.id;			
		m_championships[ season_slot_idx ].championshipState = null;
		m_championships[ season_slot_idx ].peekableStats = new ChampionshipPeekStats { seasonInfo = default_season };
	}

	/// <summary>
	/// Refreshes the current slot's header stats from its live season progress, so a current slot
	/// with a non-null ChampionshipState is required. currentEvent is the count of completed races:
	/// with 3 of 10 races done, it holds 3 and eventCount holds 10.
	/// </summary>
	private void update_header() {
		ISeasonProgress sp = m_championships[ m_current_season_slot_idx ].championshipState.GetSeasonProgress();
		ISeasonProgressPlayerViewModel vm = m_championships[ m_current_season_slot_idx ].championshipState.GetSeasonProgressPlayerViewModel();
		ISeasonInfo seasonInfo = sp.GetSeasonInfo();

		m_championships[ m_current_season_slot_idx ].peekableStats.currentEvent = DORNEMEX.Utility.SeasonProgressUtil.GetNumRacesCompleted( sp );
		m_championships[ m_current_season_slot_idx ].peekableStats.currentPlace = SeasonProgressUtil.FindBracketAppropriatePlayerPosition( sp, vm );
		m_championships[ m_current_season_slot_idx ].peekableStats.eventCount = seasonInfo.seasonEventList.Count;
		m_championships[ m_current_season_slot_idx ].peekableStats.isSeasonFinished = sp.IsSeasonFinished();
		m_championships[ m_current_season_slot_idx ].peekableStats.seasonInfo = seasonInfo;
	}

	/// <summary>
	/// Copies the header stats from each saved node onto its slot. Slots without a node keep
	/// whatever stats they already have. seasonInfo is not stored in the node, so it is looked up
	/// again from the node's season id. Each node's seasonSlotIdx must be a valid array index.
	/// </summary>
	private void init_peekable_data() {
		for ( int i = 0; i < m_save.championshipSeasons.Count; i++ ) {
			var season_node = m_save.championshipSeasons[ i ];
			m_championships[ season_node.seasonSlotIdx ].peekableStats.currentEvent = season_node.peekableStats.currentEvent;
			m_championships[ season_node.seasonSlotIdx ].peekableStats.currentPlace = season_node.peekableStats.currentPlace;
			m_championships[ season_node.seasonSlotIdx ].peekableStats.eventCount = season_node.peekableStats.eventCount;
			m_championships[ season_node.seasonSlotIdx ].peekableStats.isSeasonFinished = season_node.peekableStats.isSeasonFinished;
			m_championships[ season_node.seasonSlotIdx ].peekableStats.seasonInfo = SeasonProgressUtil.GetSeasonInfoBeforeSeasonProgressCreation( season_node.seasonId );
		}
	}

	private void validate_season_slot( int season_slot_idx ) {
	}


	//______________________________________________________________
	// Public Methods
	//______________________________________________________________


	public IEnumerator BeginChampionship( int season_slot_idx, SeasonId season_id, PersonaId base_persona_id, CarAppearanceId appearance_id ) {
		yield return begin_championship( season_slot_idx, season_id, base_persona_id, appearance_id );
	}

	/// <summary>
	/// Returns the header stats, which come from the defaults, a saved node or update_header, so
	/// the season does not have to be loaded.
	/// </summary>
	public ChampionshipPeekStats PeekAtChampionshipStats( int season_slot_idx ) {
		validate_season_slot( season_slot_idx );
		return m_championships[ season_slot_idx ].peekableStats;
	}

	public ChampionshipState GetChampionshipState( int season_slot_idx ) {
		validate_season_slot( season_slot_idx );
		return m_championships[ season_slot_idx ].championshipState;
	}

	public ChampionshipState GetCurrentChampionshipState() {
		// The -1 check keeps the array from being indexed when no championship is current.
		if ( m_current_season_slot_idx == -1 ) {
			return null;
		}

		return m_championships[ m_current_season_slot_idx ].championshipState;
	}

	/// <summary>
	/// Detaches the view models of whichever championship is current, even when a different slot is
	/// being deleted, and always ends with no championship current.
	/// </summary>
	public void DeleteChampionship( int season_slot_idx ) {
		if ( GetCurrentChampionshipState() != null ) {
			GetCurrentChampionshipState().DisconnectViewModels();
		}

		int idx_of_season_in_data = index_of_season_in_data( season_slot_idx );
		bool season_exists_in_data = idx_of_season_in_data >= 0;
		validate_season_slot( season_slot_idx );
		// A slot counts as active when a state has been built for it, whether begun fresh or
		// activated from save.
		bool season_is_active = m_championships[ season_slot_idx ].championshipState != null;	

		if ( season_exists_in_data ) {
			// Removing the node means the next save will not restore this slot.
			m_save.championshipSeasons.RemoveAt( idx_of_season_in_data );
		}

		// Only a slot that was live or saved is reset; a slot that was never used is left as it
		// is.
		if ( season_is_active || season_exists_in_data ) {
			if ( season_slot_idx == m_current_season_slot_idx ) {
				// The delegator is switched away from the slot's state before the slot is cleared.
				SetState( new PreSelectionState() );
			}

			reset_slot_to_default( season_slot_idx );
		}

		m_current_season_slot_idx = -1;

		// Reapplies the saved stats for the remaining slots. The deleted slot has no node now, so
		// it keeps its default stats.
		init_peekable_data();
	}

	/// <summary>
	/// The slot's ChampionshipState must be non-null, so BeginChampionship or ActivateChampionship
	/// has to have run first. The steps run in order: choose the slot, delegate to its game state,
	/// wait for the UI league switch, reconnect the view models, then refresh the header.
	/// </summary>
	public IEnumerator SetCurrentChampionship( int season_slot_idx ) {
		validate_season_slot( season_slot_idx );
		m_current_season_slot_idx = season_slot_idx;
		SetState( m_championships[ season_slot_idx ].championshipState.gameState );

		ISeasonInfo si = m_championships[ season_slot_idx ].championshipState.gameState.GetSeasonProgress().GetSeasonInfo();
		yield return UIUtility.UI_SetCurrentLeague( si.leagueType );

		ChampionshipState champ_state = GetCurrentChampionshipState();
		// Disconnecting and then connecting means the view models are connected afresh whether or
		// not they were connected already.
		champ_state.DisconnectViewModels();
		champ_state.ConnectViewModels();
		// update_header reads m_current_season_slot_idx, which was set above.
		update_header();
	}

	public bool SaveContainsDataForChampionship( int season_slot_idx ) {
		return save_contains_data_for_championship( season_slot_idx );
	}

	/// <summary>
	/// Returns true only when the slot has a saved node and no live state has been built yet. A
	/// fresh championship that has not been saved returns false.
	/// </summary>
	public bool ChampionshipNeedsActivation( int season_slot_idx ) {
		if ( save_contains_data_for_championship( season_slot_idx ) ) {
			validate_season_slot( season_slot_idx );
			ChampionshipSeasonSlot slot_data = m_championships[ season_slot_idx ];
			return slot_data.championshipState == null;
		}

		return false;
	}

	/// <summary>
	/// Rebuilds the slot's state from its saved node and reports the outcome as the last value it
	/// yields. That value is true after a successful NotifyLoad, and false when the load fails or
	/// no node has the slot index. After a failed load, the slot keeps the empty state built for
	/// loading. This method does not make the slot current.
	/// </summary>
	public IEnumerator ActivateChampionship( int season_slot_idx ) {
		for ( int i = 0; i < m_save.championshipSeasons.Count; i++ ) {
			var c_season = m_save.championshipSeasons[ i ];

			if ( season_slot_idx == m_save.championshipSeasons[ i ].seasonSlotIdx ) {
				// The nested coroutine is yielded so the league switch finishes before NotifyLoad
				// runs.
				yield return prepare_championship_for_load( c_season.seasonSlotIdx, c_season.seasonId );

				if ( !get_championship_state( c_season.seasonSlotIdx ).NotifyLoad( c_season.saveData ) ) {
					yield return false;
					yield break;
				}

				yield return true;
				yield break;
			}
		}

		yield return false;
	}

	/// <summary>
	/// Leaves nothing current and activates a new pre-selection state, then reapplies the saved
	/// header stats so the slot list can show them.
	/// </summary>
	public void ClearCurrentChampionship() {
		if ( GetCurrentChampionshipState() != null ) {
			GetCurrentChampionshipState().DisconnectViewModels();
		}

		m_current_season_slot_idx = -1;
		SetState( new PreSelectionState() );

		init_peekable_data();
	}

	//Interface Accessors
	//------------------------------------------------

	void IChampionship.UpdateHeader() {
		update_header();
	}

	void IChampionship.NotifyEnteringChampionshipMode() {
		SetState( new PreSelectionState() );
	}

	//______________________________________________________________
	// IGameState
	//______________________________________________________________

	public override TrackSettings.Data GetTrackSettingsData() {
		// All slots share this single TrackSettings instance.
		return m_track_settings.Get();
	}

	//______________________________________________________________
	// IGameState
	//______________________________________________________________

	public override IChampionship GetChampionship() {
		return this;
	}

	//______________________________________________________________
	// MemCard
	//______________________________________________________________

	void IMemCardSavable.ResetSaveDataGameYearAgnostic() {

	}

	/// <summary>
	/// Clears every year-dependent part: the track settings, every slot back to its default, and
	/// the save. init_peekable_data then finds no nodes to apply.
	/// </summary>
	void IMemCardSavable.ResetSaveDataGameYearDependent() {
		m_track_settings = new TrackSettings();
		reset_all_slots_to_default();

		m_save = new ChampionshipStateProviderSaveable();

		init_peekable_data();
	}

	object IMemCardSavable.GetSaveDataGameYearAgnostic() {
		return null;
	}

	/// <summary>
	/// Writes a node for each slot that has a live state, replacing that slot's existing node or
	/// appending a new one. Saved slots that are not yet activated keep their old nodes untouched.
	/// The same m_save object is returned and kept, so later calls keep updating it.
	/// </summary>
	object IMemCardSavable.GetSaveDataGameYearDependent() {
		// save all of the championship slots
		for ( int i = 0; i < m_championships.Length; i++ ) {
			ChampionshipSeasonSlot slot_data = m_championships[ i ];
			ChampionshipState slot_state = slot_data.championshipState;

			if ( slot_state != null ) {
				ISeasonProgress sp = slot_state.GetSeasonProgress();
				// personaId comes from the player participant's season info. The header stats are
				// copied without seasonInfo, which loading looks up again from seasonId.
				ChampionshipSeasonNode node = new ChampionshipSeasonNode {
					seasonId = slot_data.seasonId,
					seasonSlotIdx = i,
					personaId = sp.GetParticipantSeasonInfo( sp.GetPlayerParticipantId() ).personaId,
					saveData = slot_state.GetSaveData(),
					peekableStats = new ChampionshipHeaderStats { 
						isSeasonFinished = slot_data.peekableStats.isSeasonFinished,
						eventCount = slot_data.peekableStats.eventCount,
					currentEvent = slot_data.peekableStats.currentEvent,
						currentPlace = slot_data.peekableStats.currentPlace
					}
				};

				// Replacing the node found for this slot keeps at most one node per slot across
				// repeated saves.
				int idx_of_season_in_data = index_of_season_in_data( i );
				bool season_exists_in_data = idx_of_season_in_data >= 0;
				if ( season_exists_in_data ) {
					m_save.championshipSeasons[ idx_of_season_in_data ] = node;
				} else {			
					m_save.championshipSeasons.Add( node );
				}
			}
		}

		m_save.trackSettings = m_track_settings.GetTrackSettingsSaveData();

		return m_save;
	}

	bool IMemCardSavable.NotifyLoadGameYearAgnostic( object o ) {
		return true;
	}

	/// <summary>
	/// Rejects null or an object of another type, leaving m_save as it was. Otherwise it adopts the
	/// object and reapplies its header stats before loading the track settings. Slot states are not
	/// rebuilt here; ChampionshipNeedsActivation and ActivateChampionship handle that one slot at a
	/// time.
	/// </summary>
	bool IMemCardSavable.NotifyLoadGameYearDependent( object data ) {
		// check data for nulls
		if ( data == null ) {
			return false;
		}

		var saveData = data as ChampionshipStateProviderSaveable;
		if ( saveData != null ) {
			m_save = saveData;
			init_peekable_data();
		} else {
			return false;
		}

		// When the track settings fail to load, this returns false even though m_save has already
		// been replaced.
		if ( !m_track_settings.NotifyTrackSettingsLoad( m_save.trackSettings ) ) {
			return false;
		}

		return true;
	}

	// serializable structs
	//__________________________________________________
	[Serializable]
	public struct ChampionshipHeaderStats {
		/// <summary>
		/// Number of races completed, as written by update_header.
		/// </summary>
		public int currentEvent;
		public int eventCount;
		public int currentPlace;
		public bool isSeasonFinished;
	}

	[Serializable]
	public struct ChampionshipSeasonNode {
		/// <summary>
		/// Slot this node belongs to; saving replaces an existing node for the slot rather than
		/// adding a second one.
		/// </summary>
		public int seasonSlotIdx;
		public SeasonId seasonId;
		public PersonaId personaId;
		public ChampionshipHeaderStats peekableStats;
		/// <summary>
		/// Opaque data from ChampionshipState.GetSaveData, passed back to NotifyLoad on activation.
		/// </summary>
		public object saveData;
	}

	[Serializable]
	private class ChampionshipStateProviderSaveable {
		/// <summary>
		/// Opaque data from TrackSettings.GetTrackSettingsSaveData, passed back to
		/// NotifyTrackSettingsLoad.
		/// </summary>
		public object trackSettings;
		public List<ChampionshipSeasonNode> championshipSeasons = new List<ChampionshipSeasonNode>();
	}

	/// <summary>
	/// Because this is a value type, reading an element into a local makes a copy; writes must
	/// index the array.
	/// </summary>
	private struct ChampionshipSeasonSlot {
		public SeasonId seasonId;
		public ChampionshipState championshipState;
		public ChampionshipPeekStats peekableStats;
	}

}
