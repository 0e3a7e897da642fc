/*
 * Tracks one season of races. It stores every submitted race result, each participant's furthest
 * bracket reached and a running points-sorted standings list, and derives championship points,
 * playoff points, wins and bracket orderings from those results. Results arrive through
 * IStandingsResultsHandler: SubmitRaceResults appends an event and steps the standings forward,
 * RemoveLastSubmittedRaceResults steps them back, and CommitRaceResults resets totals when the
 * next event opens a new bracket. The calc_* helpers can also rebuild most totals from scratch by
 * walking m_race_results by event index and reading bracket rules from the season info. Observers
 * registered in BeginCaching are notified after each submit, remove and commit, and EndCaching
 * clears them. GetSaveData and NotifyLoad persist only participant info and raw results, and
 * BeginCaching recomputes the standings from them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DORNEMEX.Utility.FileIO;
using DORNEMEX.Types;
using DORNEMEX.Game;
using NMGIEngineCore;

namespace DORNEMEX.GameState {
    #region SeasonProgressClass
    /// <summary>
    /// Implements both the read side (ISeasonProgress), which the view models built in BeginCaching
    /// are constructed with, and the write side (IStandingsResultsHandler), which receives, removes
    /// and commits race results.
    /// </summary>
    public class SeasonProgress : ISeasonProgress, IStandingsResultsHandler {
        /// <summary>
        /// Immutable per-race record for one participant. finishPosition is zero-based throughout
        /// this class: 0 is the winner for win counting, for the 5-point race-win bonus and for the
        /// 40 finish points.
        /// </summary>
        public class SPParticipantRaceResults : ISPParticipantRaceResults {
            /// <summary>
            /// Parameter order puts laps led before laps completed, and NotifyLoad passes its saved
            /// values in that same order.
            /// </summary>
            public SPParticipantRaceResults( ParticipantId participant_id, PersonaId proxy_persona_id, int stage_points_accumulated, int stages_won, int totalLapsLed, int totalLapsCompleted, int finalPosition, int qualify_position, float fastest_lap, int speed_rating ) {
                m_participant_id = participant_id;
                m_proxy_persona_id = proxy_persona_id;
                m_stage_points_accumulated = stage_points_accumulated;
                m_stages_won = stages_won;
                m_laps_led = totalLapsLed;
                m_laps_completed = totalLapsCompleted;
                m_finish_position = finalPosition;
                m_qualify_position = qualify_position;
                m_fastest_lap = fastest_lap;
                m_speed_rating = speed_rating;

            }
            public ParticipantId participantId { get { return m_participant_id; } }
            public PersonaId proxyPersonaId { get { return m_proxy_persona_id; } }
            public int stagePointsAccumulated { get { return m_stage_points_accumulated; } }
            public int stagesWon { get { return m_stages_won; } }
            public int lapsLed { get { return m_laps_led; } }
            public int lapsCompleted { get { return m_laps_completed; } }
            public int finishPosition { get { return m_finish_position; } }
            public int qualifyPosition { get { return m_qualify_position; } }
            public float fastestLap { get { return m_fastest_lap; } }
            public int speedRating { get { return m_speed_rating; } }

            private ParticipantId m_participant_id;
            private PersonaId m_proxy_persona_id;
            private int m_stage_points_accumulated;
            private int m_stages_won;
            private int m_laps_led;
            private int m_laps_completed;
            private int m_finish_position;
            private int m_qualify_position;
            private float m_fastest_lap;
            private int m_speed_rating;
        }

        /// <summary>
        /// Holds one event's results. The list is private and every accessor hands out a copy, so
        /// callers can reorder or change what they receive without disturbing the stored order.
        /// </summary>
        public class SPRaceResults : ISPRaceResults {
            public SPRaceResults( ISPParticipantRaceResults[] participants ) {
                // The input array is copied before sorting, so the caller's array is left
                // untouched. After the sort, entry 0 holds finishPosition 0, and
                // get_participant_wins_to_event and get_participant_wins_in_bracket_for_event read
                // that entry directly as the winner. List.Sort is unstable, so two entries that
                // share a finish position may come out in either order.
                m_participant_race_results = new List<ISPParticipantRaceResults>( participants );


                // sorting array
                m_participant_race_results.Sort( this.sort_by_position );
            }
            /// <summary>
            /// Returns a new list on each call, already in finish order. This property and
            /// finishPositionSortedParticipantRaceResults yield the same ordering.
            /// </summary>
            public List<ISPParticipantRaceResults> participantRaceResults { get { return new List<ISPParticipantRaceResults>( m_participant_race_results.ToArray() ); } }
            public List<ISPParticipantRaceResults> finishPositionSortedParticipantRaceResults { 
                get {
                    List<ISPParticipantRaceResults> copy = new List<ISPParticipantRaceResults>( m_participant_race_results.ToArray() );
                    return copy;
                }
            }
            /// <summary>
            /// Linear search by participant id. It returns null rather than throwing when the
            /// participant has no entry in this race.
            /// </summary>
            public ISPParticipantRaceResults GetParticipantsRaceResult( ParticipantId id ) {
                
                int index = m_participant_race_results.FindIndex(   delegate( ISPParticipantRaceResults x ) {
                                                                return x.participantId == id;
                                                            } );
                if( index >= 0 ) {
                    return m_participant_race_results[ index ];
                }

                return null;
            }

            /// <summary>
            /// Ascending by finish position: comparing position 0 with position 3 gives 0 - 3, a
            /// negative result, so 0 comes first.
            /// </summary>
            private int sort_by_position( ISPParticipantRaceResults a, ISPParticipantRaceResults b ) {
                return ( a.finishPosition - b.finishPosition );
            }


            private List<ISPParticipantRaceResults> m_participant_race_results;
        }

        /// <summary>
        /// Per-participant season record kept in m_participant_info, where the list index equals
        /// participantId.m_val. The persona and participant ids are fixed by the constructor.
        /// </summary>
        public class SPParticipantSeasonInfo : ISPParticipantSeasonInfo {
            public SPParticipantSeasonInfo( PersonaId id, ParticipantId partId ) {
                m_furthest_bracket_reached_idx = 0;
                m_persona_id = id;
                m_participant_id = partId;
            }

            public ParticipantId participantId { get { return m_participant_id; } }
            public PersonaId personaId { get { return m_persona_id; } }
            /// <summary>
            /// Index of the latest bracket this participant qualified into. It starts at 0. In a
            /// season that starts in a chase bracket it becomes -1 for drivers outside the first
            /// bracket's field. update_participant_season_info raises it when a new bracket begins.
            /// The points calculators treat -1 as never having qualified and guard every bracket
            /// lookup with a &gt;= 0 test.
            /// </summary>
            public int furthestBracketReachedIdx {
                get { return m_furthest_bracket_reached_idx; }
                set { m_furthest_bracket_reached_idx = value; }
            }

            private ParticipantId m_participant_id;
            private PersonaId m_persona_id;
            private int m_furthest_bracket_reached_idx;
        }

        /// <summary>
        /// Immutable snapshot of one participant's totals. Updates never modify an instance;
        /// step_season_standings_total_for_event and CommitRaceResults build new ones and replace
        /// the whole standings list.
        /// </summary>
        public class SPParticipantStandingsInfo : ISPParticipantStandingsInfo {
            public SPParticipantStandingsInfo( ParticipantId id, int championship_points, int playoff_points, int unapplied_playoff_points, int wins, int currentBracketWins ) {
                m_participant_id = id;
                m_championship_points = championship_points;
                m_playoff_points = playoff_points;
                m_unapplied_playoff_points = unapplied_playoff_points;

                m_total_wins = wins;
                m_wins_in_current_bracket = currentBracketWins;
            }

            public ParticipantId participantId { get { return m_participant_id; } }
            public int championshipPoints { get { return m_championship_points; } }
            public int playoffPoints { get { return m_playoff_points; } }
            public int unappliedPlayoffPoints { get { return m_unapplied_playoff_points; } }
            public int totalWins { get { return m_total_wins; } }
            public int winsInCurrentBracket { get { return m_wins_in_current_bracket; } }


            private ParticipantId m_participant_id;
            private int m_championship_points;
            private int m_playoff_points;
            private int m_unapplied_playoff_points;
            private int m_total_wins;
            private int m_wins_in_current_bracket;
        }

		public enum CareerType
		{
			CAREER_INTO,
			REGULATION
		}

        public ISeasonInfo GetSeasonInfo() {
            return m_season_info;
        }

        public bool IsSeasonFinished() { return is_season_finished(); }
        /// <summary>
        /// Returns the number of submitted results while the season is running, which is the index
        /// of the next race. Once every event has a result it returns the last event index instead.
        /// </summary>
        public int GetCurrentEventIdx() { return get_current_event_idx(); }

        public ParticipantId GetPlayerParticipantId() { return m_player_participant_id; }
        public CarAppearanceId GetPlayerCarAppearanceId() { return m_player_appearance_id; }
        public void SetPlayerCarAppearanceId( CarAppearanceId id ) { m_player_appearance_id = id; }
        public ISPRaceResults GetRaceResults( int event_idx ) {
            return get_race_results( event_idx );
        }

        /// <summary>
        /// Copy of the running totals. They are in SortByPoints order after any submit, remove,
        /// commit or BeginCaching, each of which sorts before storing.
        /// </summary>
        public ISPParticipantStandingsInfo[] GetCurrentStandingsInfo() {
            return m_points_sorted_standings.ToArray();
        }

        /// <summary>
        /// Recomputes totals from scratch from the stored results rather than reading the running
        /// list. INCLUDE_FINAL_EVENT counts event_idx itself. EXCLUDE_FINAL_EVENT stops just before
        /// it but still uses event_idx's bracket to choose which rules apply.
        /// </summary>
        public ISPParticipantStandingsInfo[] GetStandingsInfoThroughEvent( int event_idx, GetStandingsInfoThroughEventOptions option ) {
            return get_standings_info_through_event( event_idx, option );
        }

        /// <summary>
        /// Totals for a single event only, unsorted and in participant id order. Each win field is
        /// 1 for that race's winner and 0 for everyone else.
        /// </summary>
        public ISPParticipantStandingsInfo[] GetStandingsInfoForEvent( int event_idx ) {
            return get_standings_info_for_event( event_idx );
        }

        /// <summary>
        /// Orders a standings array by the advancement rules of bracket bracketIdx and returns a
        /// new array; the input is copied first and left unchanged. Both win-based rules re-sort
        /// only a top slice by wins in the current bracket, and positions below that slice keep
        /// their first-pass order.
        /// </summary>
        public ISPParticipantStandingsInfo[] SortStandingsInfoForBracket( ISPParticipantStandingsInfo[] standings, int bracketIdx ) {
            List<ISPParticipantStandingsInfo> standings_info = new List<ISPParticipantStandingsInfo>( standings );

            // Only the leader-guaranteed rule uses this index; it sizes its slice from the
            // following bracket, so that rule needs bracketIdx to have a successor in
            // seasonBracketList.
            int bracketIdxPlus1 = bracketIdx + 1;

            switch( m_season_info.seasonBracketList[bracketIdx].advancementRules ) {
                // The first pass puts the current points leader (m_points_sorted_standings[0]) at
                // the top, then drivers inside the playoff cutoff ahead of those outside it. The
                // top numChaseDrivers of the next bracket are then re-sorted by wins in the
                // current bracket, then points. Example: if the next bracket takes 12, indices 0
                // to 11 are reordered so a two-win driver outranks a one-win driver with more
                // points, and indices 12 onward keep first-pass order. The standings must hold at
                // least that many entries.
                case SeasonBracket.AdvancementRules.WIN_THEN_POINTS_WITH_POINTS_LEADER_GUARANTEED:
                    standings_info.Sort( sort_for_chase_with_leader_guaranteed );
                    List<ISPParticipantStandingsInfo> sorted_by_wins = new List<ISPParticipantStandingsInfo>();
                    for( int i = 0; i < m_season_info.seasonBracketList[bracketIdxPlus1].numChaseDrivers; ++i ) {
                        sorted_by_wins.Add( standings_info[i] );
                    }
                    sorted_by_wins.Sort( SortByWinsInCurrentBracketThenPoints );
                    for( int i = 0; i < m_season_info.seasonBracketList[bracketIdxPlus1].numChaseDrivers; ++i ) {
                        standings_info[i] = sorted_by_wins[i];
                    }
                    break;

                // Sorts by points first, then re-sorts the top numChaseDrivers of this same
                // bracket by wins in the bracket, then points. A win only moves a driver who
                // already sits inside the bracket's field on points.
                case SeasonBracket.AdvancementRules.WIN_THEN_POINTS:
                    standings_info.Sort( SortByPoints );
                    List<ISPParticipantStandingsInfo> qualifiers = new List<ISPParticipantStandingsInfo>();
                    for( int i = 0; i < m_season_info.seasonBracketList[bracketIdx].numChaseDrivers; ++i ) {
                        qualifiers.Add( standings_info[i] );
                    }
                    qualifiers.Sort( SortByWinsInCurrentBracketThenPoints );
                    for( int i = 0; i < m_season_info.seasonBracketList[bracketIdx].numChaseDrivers; ++i ) {
                        standings_info[i] = qualifiers[i];
                    }
                    break;

                // Pure points order, with the participant id tiebreaker.
                case SeasonBracket.AdvancementRules.POINTS_BASED:
                    standings_info.Sort( SortByPoints );
                    break;

                // Any other rule returns the copy in its incoming order.
                default:
                    break;
            }

            return standings_info.ToArray();
        }

        /// <summary>
        /// False while in the final bracket. Both needs lists look up seasonBracketList[current +
        /// 1] for the number of advancing drivers, and that entry does not exist there.
        /// </summary>
        public bool IsNeedsPointsOrWinsValid() {
            if( get_current_bracket_index() == m_season_info.seasonBracketList.Count - 1 ) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds a short list from positions below the advancing cut. It first takes drivers past
        /// the cut who still out-point the last advancing driver. It then pads from the threshold
        /// window up to five entries, swapping the player in when the player is found in that
        /// window. The standings follow the current bracket's rules; the size of the cut comes from
        /// the next bracket.
        /// </summary>
        public ISPParticipantStandingsInfo[] GetSubsetOfParticipantsThatNeedWinsForCurrentBracket() {
            int currentBracketIdx = get_current_bracket_index();
            int numChaseDrivers = m_season_info.seasonBracketList[currentBracketIdx + 1].numChaseDrivers;

            ISeasonBracket currentBracket = m_season_info.seasonBracketList[currentBracketIdx];
            // Need to sort by bracket type, not sorted by seed
            List<ISPParticipantStandingsInfo> standings = new List<ISPParticipantStandingsInfo>( SortStandingsInfoForBracket( m_points_sorted_standings.ToArray(), currentBracketIdx ) );
            // Championship points of the last driver inside the cut; with 16 advancing this is
            // standings[15]. Under the win-first orderings, a driver below this slot can still
            // have more points.
            int chaseCutoffPoints = standings[numChaseDrivers - 1].championshipPoints;

            List<ISPParticipantStandingsInfo> playerIsInNeedsWinsList = new List<ISPParticipantStandingsInfo>();

            // Players beyond the number of chase drivers are out unless more than 5 after the last needs wins
            for( int i = numChaseDrivers; i < currentBracket.lowerNeedsWinsThreshold - 1; ++i ) {
                // Scans indices numChaseDrivers through lowerNeedsWinsThreshold - 2 and takes only
                // drivers strictly above the cut's points. With numChaseDrivers 16 and a lower
                // threshold of 17, this range is empty.
                if( standings[i].championshipPoints > chaseCutoffPoints ) {
                    playerIsInNeedsWinsList.Add( standings[i] );
                }
            }

            // Pad to up to 5 and always include the player
            for( int i = currentBracket.lowerNeedsWinsThreshold - 1; i < currentBracket.upperNeedsWinsThreshold; ++i ) {
                // Scans indices lowerNeedsWinsThreshold - 1 through upperNeedsWinsThreshold - 1.
                // Entries are added while fewer than five are held. Once five are held, reaching
                // the player drops the most recently added row and appends the player. Example:
                // with a window of 16 to 29 and the player at 25, rows 16 to 20 are taken, then
                // row 20 is replaced by the player. The standings must reach index
                // upperNeedsWinsThreshold - 1.
                if( ( playerIsInNeedsWinsList.Count < 5 ) || ( standings[i].participantId == m_player_participant_id ) ) {
                    // Pad to 5, then remove oldest for player
                    if( playerIsInNeedsWinsList.Count == 5 ) {
                        playerIsInNeedsWinsList.RemoveAt( playerIsInNeedsWinsList.Count - 1 );
                    }

                    playerIsInNeedsWinsList.Add( standings[i] );
                }
            }

            return playerIsInNeedsWinsList.ToArray();
        }

        /// <summary>
        /// Counterpart for drivers who need points. It takes drivers between the cut and the wins
        /// threshold who do not out-point the cut. It then pads from positions past both the
        /// playoff point cutoff and the wins window, with the same five-entry limit and player
        /// swap.
        /// </summary>
        public ISPParticipantStandingsInfo[] GetSubsetOfParticipantsThatNeedPointsForCurrentBracket() {
            int currentBracketIdx = get_current_bracket_index();
            int numChaseDrivers = m_season_info.seasonBracketList[currentBracketIdx + 1].numChaseDrivers;
            ISeasonBracket currentBracket = m_season_info.seasonBracketList[currentBracketIdx];
            // Need to sort by bracket type, not sorted by seed
            List<ISPParticipantStandingsInfo> standings = new List<ISPParticipantStandingsInfo>( SortStandingsInfoForBracket( m_points_sorted_standings.ToArray(), currentBracketIdx ) );
            int chaseCutoffPoints = standings[numChaseDrivers - 1].championshipPoints;

            List<ISPParticipantStandingsInfo> playerIsInNeedsPointsList = new List<ISPParticipantStandingsInfo>();

            // Players between the number of chase drivers and the needs wins threshold are still in if they don't have wins
            for( int i = numChaseDrivers; i < currentBracket.lowerNeedsWinsThreshold; ++i ) {
                // Scans numChaseDrivers through lowerNeedsWinsThreshold - 1 and keeps drivers at
                // or below the cut's points, the complement of the strict test in the wins list.
                if( standings[i].championshipPoints <= chaseCutoffPoints ) {
                    playerIsInNeedsPointsList.Add( standings[i] );
                }
            }

            // Pad to up to 5 and always include the player

            int upperNeedsPointsThreshold = DORNEMEXMath.iMax( get_playoff_point_position_cutoff() + 1, currentBracket.upperNeedsWinsThreshold );

            // Padding starts past both the playoff point position cutoff and the wins window. For
            // a CUP season (cutoff 29) with upperNeedsWinsThreshold 30, the start is max(30, 30) =
            // 30, and the scan runs to the end of the standings.
            for( int i = upperNeedsPointsThreshold; i < standings.Count; ++i ) {
                if( ( playerIsInNeedsPointsList.Count < 5 ) || ( standings[i].participantId == m_player_participant_id ) ) {
                    // Pad to 5, then remove oldest for player
                    if( playerIsInNeedsPointsList.Count == 5 ) {
                        playerIsInNeedsPointsList.RemoveAt( playerIsInNeedsPointsList.Count - 1 );
                    }

                    playerIsInNeedsPointsList.Add( standings[i] );
                }
            }

            return playerIsInNeedsPointsList.ToArray();
        }

        public ISPParticipantSeasonInfo[] GetAllParticipantSeasonInfo() {
            return m_participant_info.ToArray();
        }

        /// <summary>
        /// Builds the car entry list for the current event. The player comes first as a
        /// PlayerCarEntry with sort order 0, then AI entries in participant id order until the
        /// league's maximum car count is reached. If the player id is absent from the participant
        /// info, only AI entries are added.
        /// </summary>
        public List<CarEntry> MakeParticipantList() {
            EventId currentEventId = m_season_info.seasonEventList[get_current_event_idx()].eventInfo.id;

            List<CarEntry> participantList = new List<CarEntry>();

            // Pick out the player first so that he always gets included.
            int maxCarCount = DORNEMEXOptionsHub.GetMaxRacingCars( this.m_season_info.leagueType );

            ISPParticipantSeasonInfo[] participantInfo = GetAllParticipantSeasonInfo();
            ParticipantId playerParticipantId = GetPlayerParticipantId();
            int sortOrder = 0;
            for( int i = 0; i < participantInfo.Length; ++i ) {
                if( participantInfo[i].participantId != playerParticipantId ) {
                    continue;
                }

                CarAppearanceId appearanceId = m_player_appearance_id;
                CarPassport passport = new CarPassport( participantInfo[i].personaId, participantInfo[i].participantId, appearanceId );
                participantList.Add( new PlayerCarEntry( sortOrder, passport ) );
                ++sortOrder;
            }

            // The car cap is checked before each candidate, so a skipped AI uses up a loop step
            // but not a slot.
            for( int i = 0; ( i < participantInfo.Length ) && ( participantList.Count < maxCarCount ); ++i ) {
                if( participantInfo[i].participantId == playerParticipantId ) {
                    continue;
                }

                CarAppearanceId appearanceId = CarAppearanceManager.GetEventCarAppearanceForPersona( participantInfo[i].personaId, currentEventId );
                CarPassport passport = new CarPassport( participantInfo[i].personaId, participantInfo[i].participantId, appearanceId );
                // AI cars whose event appearance matches the player's chosen appearance are left
                // out, so no AI car shares it, and the next participant can take the slot.
                if( appearanceId != m_player_appearance_id ) {
                    participantList.Add( new AICarEntry( passport ) );
                }
            }

            return participantList;
        }

        public ISPParticipantSeasonInfo GetParticipantSeasonInfo( ParticipantId id ) {
            return get_participant_season_info( id );
        }

        /// <summary>
        /// Rebuilds m_points_sorted_standings from the stored results, creates the two view models
        /// and registers them as observers. Calls should pair with EndCaching; a second
        /// BeginCaching without one adds a further pair of observers to the list.
        /// </summary>
        void ISeasonProgress.BeginCaching( out SeasonProgressViewModel season_progress_vm, out SeasonProgressPlayerViewModel season_progress_player_vm ) {
            // Mid-season, the totals cover the races before the current event (EXCLUDE at the next
            // race's index). Once the season is finished, they cover every event, including the
            // last.
            GetStandingsInfoThroughEventOptions includeLastEventInTotal = ( IsSeasonFinished() ? GetStandingsInfoThroughEventOptions.INCLUDE_FINAL_EVENT : GetStandingsInfoThroughEventOptions.EXCLUDE_FINAL_EVENT );
            int currentEventIndex = IsSeasonFinished() ? m_season_info.seasonEventList.Count - 1 : get_current_event_idx();
            m_points_sorted_standings = new List<ISPParticipantStandingsInfo>( GetStandingsInfoThroughEvent( currentEventIndex, includeLastEventInTotal ) );
            m_points_sorted_standings.Sort( SortByPoints );

            season_progress_vm = new SeasonProgressViewModel( this, m_season_info );
            // The player view model receives the season view model, so the season one is built
            // first.
            season_progress_player_vm = new SeasonProgressPlayerViewModel( this, m_season_info, season_progress_vm );

            m_season_progress_observers.Add( season_progress_vm );
            m_season_progress_observers.Add( season_progress_player_vm );

            // should_write_to_log_file gates the view model references and the log file that
            // dump_state uses; they are kept only while logging is on.
            if( this.should_write_to_log_file() ) {
                m_season_progress_vm = season_progress_vm;
                m_season_progress_player_vm = season_progress_player_vm;
                start_log();
                log_transaction( "Season Loaded" );
            }
        }

        /// <summary>
        /// Drops every observer, so later submits, removes and commits notify nobody until
        /// BeginCaching runs again.
        /// </summary>
        void ISeasonProgress.EndCaching() {
            m_season_progress_observers.Clear();

            if( this.should_write_to_log_file() ) {
                m_season_progress_player_vm = null;
                m_season_progress_vm = null;
                end_log();
            }
        }

        

        /// <summary>
        /// Final standings through the last submitted event, ordered by the rules of that event's
        /// bracket, with stats for each participant. Needs at least one submitted result, since it
        /// indexes m_race_results.Count - 1.
        /// </summary>
        public HistoricSeasonData GetCurrentSeasonHistoricData() {
            List<ISPParticipantStandingsInfo> finalResults = new List<ISPParticipantStandingsInfo>( GetStandingsInfoThroughEvent( m_race_results.Count - 1, GetStandingsInfoThroughEventOptions.INCLUDE_FINAL_EVENT ) );
            finalResults = new List<ISPParticipantStandingsInfo>( SortStandingsInfoForBracket( finalResults.ToArray(), m_season_info.seasonEventList[m_race_results.Count - 1].seasonBracketIdx ) );

            List<ParticipantSeasonStats> stats = new List<ParticipantSeasonStats>();
            for( int i = 0; i < finalResults.Count; ++i ) {
                ParticipantSeasonStats participantStats = calc_season_stats( finalResults[i].participantId );
                participantStats.isPlayer = ( finalResults[i].participantId == GetPlayerParticipantId() );
                // Zero-based: the first row after bracket sorting gets finishPosition 0, matching
                // the zero-based race positions.
                participantStats.finishPosition = i;
                stats.Add( participantStats );
            }

            HistoricSeasonData data = new HistoricSeasonData( stats.ToArray() );

            return data;
        }

        public ParticipantSeasonStats CalcPlayerSeasonStats() {
            return calc_season_stats( m_player_participant_id );
        }

        /// <summary>
        /// Descending championship points: a on 40 and b on 35 gives -5, which places a first. Ties
        /// fall through to sort_by_participant_id_tiebreaker. The same-id check returns 0, so
        /// comparing an entry with itself is consistent.
        /// </summary>
        public int SortByPoints( ISPParticipantStandingsInfo a, ISPParticipantStandingsInfo b ) {
            if( a.participantId == b.participantId ) {
                return 0;
            }

            int diff = ( b.championshipPoints - a.championshipPoints );
            if( diff != 0 ) {
                return diff;
            }

            return sort_by_participant_id_tiebreaker( a, b );
        }

        /// <summary>
        /// Descending total wins, then descending points, then the id tiebreaker.
        /// </summary>
        public int SortByWinsThenPoints( ISPParticipantStandingsInfo a, ISPParticipantStandingsInfo b ) {
            if( a.participantId == b.participantId ) {
                return 0;
            }

            int diff = ( b.totalWins - a.totalWins );
            if( diff != 0 ) {
                return diff;
            }
            diff = ( b.championshipPoints - a.championshipPoints );
            if( diff != 0 ) {
                return diff;
            }

            return sort_by_participant_id_tiebreaker( a, b );
        }

        /// <summary>
        /// Like SortByWinsThenPoints but counts only wins inside the current bracket, so earlier
        /// wins stop counting once winsInCurrentBracket is reset to 0 at a bracket change.
        /// </summary>
        public int SortByWinsInCurrentBracketThenPoints( ISPParticipantStandingsInfo a, ISPParticipantStandingsInfo b ) {
            if( a.participantId == b.participantId ) {
                return 0;
            }

            int diff = ( b.winsInCurrentBracket - a.winsInCurrentBracket );
            if( diff != 0 ) {
                return diff;
            }
            diff = ( b.championshipPoints - a.championshipPoints );
            if( diff != 0 ) {
                return diff;
            }

            return sort_by_participant_id_tiebreaker( a, b );
        }

        /// <summary>
        /// Builds debug text with the standings after the previous race, the sorted order for the
        /// upcoming one, the needs lists, the race results and the per-race points. It returns
        /// early once the season is finished, because the sections read both the current event and
        /// the one before it.
        /// </summary>
        public void DumpCurrentSeasonState() {
            if( this.IsSeasonFinished() ) {
                return;
            }

            // Both the points and chase sections use totals through the previous event, including
            // it, so they reflect the race just run. The chase order uses that event's bracket
            // rules.
            ISPParticipantStandingsInfo[] chase_standings_unsorted = this.GetStandingsInfoThroughEvent( (this.GetCurrentEventIdx() - 1), GetStandingsInfoThroughEventOptions.INCLUDE_FINAL_EVENT );
            ISPParticipantStandingsInfo[] chase_standings = this.SortStandingsInfoForBracket( chase_standings_unsorted, this.GetSeasonInfo().seasonEventList[this.GetCurrentEventIdx() - 1].seasonBracketIdx );
            ISPParticipantStandingsInfo[] points_standings_unsorted = this.GetStandingsInfoThroughEvent( (this.GetCurrentEventIdx() - 1), GetStandingsInfoThroughEventOptions.INCLUDE_FINAL_EVENT );
            List<ISPParticipantStandingsInfo> points_standings = new List<ISPParticipantStandingsInfo>( points_standings_unsorted );
            points_standings.Sort( this.SortByPoints );

            string debug_text = "Points Standings \n\n";
            for( int i = 0; i < points_standings.Count; ++i ) {
                debug_text = debug_text + "Points Standings: " + (i + 1) + "\n" +
                "Driver: " + m_persona_list.GetById( this.GetParticipantSeasonInfo( points_standings[i].participantId ).personaId ).driverName + "\n" +
                "Total Points: " + points_standings[i].championshipPoints + "\n" +
                "Total Wins: " + points_standings[i].totalWins + "\n\n";
            }

            debug_text = debug_text + "Chase Standings \n\n";
            for( int i = 0; i < chase_standings.Length; ++i ) {
                debug_text = debug_text +
                "Driver: " + m_persona_list.GetById( this.GetParticipantSeasonInfo( chase_standings[i].participantId ).personaId ).driverName + "\n" +
                "Total Points: " + chase_standings[i].championshipPoints + "\n" +
                "Total Wins: " + chase_standings[i].totalWins + "\n" +
                "Wins In Current Bracket: " + chase_standings[i].winsInCurrentBracket + "\n\n";
            }

            // This view uses EXCLUDE_FINAL_EVENT at the current index, so it holds the same races
            // but is ordered by the upcoming event's bracket. That order differs from the previous
            // section after a bracket change.
            ISPParticipantStandingsInfo[] chase_standings_next = this.SortStandingsInfoForBracket( this.GetStandingsInfoThroughEvent( this.GetCurrentEventIdx(), GetStandingsInfoThroughEventOptions.EXCLUDE_FINAL_EVENT ), this.GetSeasonInfo().seasonEventList[this.GetCurrentEventIdx()].seasonBracketIdx );

            debug_text = debug_text + "Next Chase Standings \n\n";
            for( int i = 0; i < chase_standings_next.Length; ++i ) {
                debug_text = debug_text +
                "Driver: " + m_persona_list.GetById( this.GetParticipantSeasonInfo( chase_standings_next[i].participantId ).personaId ).driverName + "\n" +
                "Total Points: " + chase_standings_next[i].championshipPoints + "\n" +
                "Total Wins: " + chase_standings_next[i].totalWins + "\n" +
                "Wins In Current Bracket: " + chase_standings_next[i].winsInCurrentBracket + "\n\n";
            }

            // Needs wins and needs points are not valid if the player has finished the last bracket of the season but not the season itself (ie still have races through career + to do)
            if( this.IsNeedsPointsOrWinsValid() ) {
                // Points Standings is a 1-based rank, found by searching the points-sorted list
                // for each listed driver.
                ISPParticipantStandingsInfo[] needWins = GetSubsetOfParticipantsThatNeedWinsForCurrentBracket();
                debug_text = debug_text + "Needs Wins \n\n";
                for( int i = 0; i < needWins.Length; ++i ) {
                    debug_text = debug_text +
                    "Driver: " + m_persona_list.GetById( this.GetParticipantSeasonInfo( needWins[i].participantId ).personaId ).driverName + "\n" +
                    "Total Points: " + needWins[i].championshipPoints + "\n" +
                    "Total Wins: " + needWins[i].totalWins + "\n" +
                    "Points Standings: " + ( points_standings.FindIndex( delegate( ISPParticipantStandingsInfo x ) { return x.participantId == needWins[i].participantId; } ) + 1 ) + "\n\n";
                }
                ISPParticipantStandingsInfo[] needPoints = GetSubsetOfParticipantsThatNeedPointsForCurrentBracket();
                debug_text = debug_text + "Needs Points \n\n";
                for( int i = 0; i < needPoints.Length; ++i ) {
                    debug_text = debug_text +
                    "Driver: " + m_persona_list.GetById( this.GetParticipantSeasonInfo( needPoints[i].participantId ).personaId ).driverName + "\n" +
                    "Total Points: " + needPoints[i].championshipPoints + "\n" +
                    "Total Wins: " + needPoints[i].totalWins + "\n" +
                    "Points Standings: " + ( points_standings.FindIndex( delegate( ISPParticipantStandingsInfo x ) { return x.participantId == needPoints[i].participantId; } ) + 1 ) + "\n\n";
                }
            }

            // Race results come out in finish order, since SPRaceResults sorts on construction.
            ISPRaceResults raceResults = this.GetRaceResults( this.GetCurrentEventIdx() - 1 );
            List<ISPParticipantRaceResults> participantRaceResults = raceResults.participantRaceResults;
            debug_text = debug_text + "Race Results \n\n";
            for( int i = 0; i < participantRaceResults.Count; ++i ) {
                debug_text = debug_text +
                "Driver: " + m_persona_list.GetById( this.GetParticipantSeasonInfo( participantRaceResults[i].participantId ).personaId ).driverName + "\n" +
                "Finish Position: " + participantRaceResults[i].finishPosition + "\n" +
                "Qualify Position: " + participantRaceResults[i].qualifyPosition + "\n" +
                "Fastest Lap Time: " + participantRaceResults[i].fastestLap + "\n" +
                "Laps Led: " + participantRaceResults[i].lapsLed + "\n\n";
            }

            // Per-event points for the previous race only, ranked by SortByPoints so the race's
            // biggest scorer comes first.
            List<ISPParticipantStandingsInfo> eventRaceResults = new List<ISPParticipantStandingsInfo>( GetStandingsInfoForEvent( this.GetCurrentEventIdx() - 1 ) );
            eventRaceResults.Sort( this.SortByPoints );

            string debug_text_2 = "Race Points \n\n";
            for( int i = 0; i < eventRaceResults.Count; ++i ) {
                debug_text_2 = debug_text_2 + "Race Standings: " + ( i + 1 ) + "\n" +
                "Driver: " + m_persona_list.GetById( this.GetParticipantSeasonInfo( eventRaceResults[i].participantId ).personaId ).driverName + "\n" +
                "Total Points: " + eventRaceResults[i].championshipPoints + "\n" +
                "Total Wins: " + eventRaceResults[i].totalWins + "\n\n";
            }
        }

        /// <summary>
        /// Appends the next event's results and moves the running totals forward by that one event,
        /// without recomputing earlier races. While the season is still running, it then updates
        /// furthest brackets. If this event closes a bracket whose rules award end-of-bracket
        /// playoff points, it also recalculates the bracket 0 end bonus. Observers are notified
        /// last, after all state is updated.
        /// </summary>
        void IStandingsResultsHandler.SubmitRaceResults( ISPParticipantRaceResults[] race ) {
            m_race_results.Add( new SPRaceResults( race ) );
            int eventIdx = ( m_race_results.Count - 1 );

            // The new event's index is Count - 1 because it was just appended. The step reads its
            // results from m_race_results, so the append must come first.
            m_points_sorted_standings = step_season_standings_total_for_event( eventIdx, +1 );

			if( !this.IsSeasonFinished() ) {
                update_participant_season_info();

                int bracketIdxPostSubmit = m_season_info.seasonEventList[eventIdx].seasonBracketIdx;
                SeasonBracket.PointsRulesFlags pointsRulesPostSubmit = m_season_info.seasonBracketList[bracketIdxPostSubmit].pointsRules;
                // True only for the final race of the bracket, e.g. the event at index 25 when
                // bracket 0 has 26 races.
                bool bracketEndsPostSubmit = ( eventIdx == calc_idx_of_last_race_in_bracket( bracketIdxPostSubmit ) );
                bool hasEndBracketPlayoffPointsPostSubmit = is_bit_set( pointsRulesPostSubmit, SeasonBracket.PointsRulesFlags.PLAYOFF_END_BRACKET_POS );

                if( hasEndBracketPlayoffPointsPostSubmit && bracketEndsPostSubmit ) {
                    create_regular_season_end_playoff_points_from_data();
                }
			}

            m_season_progress_observers.ForEach( delegate( ISeasonProgressUpdateable u ) {
                u.NotifySubmitRaceResults( this );
            } );
        }

        /// <summary>
        /// Reverses the last submit: the totals step back by the last event's per-event values,
        /// then that results entry is dropped and observers are notified.
        /// </summary>
        void IStandingsResultsHandler.RemoveLastSubmittedRaceResults( IEventInfo eventVerifier ) {
            int eventIdx = ( m_race_results.Count - 1 );

            // Must run before RemoveAt, because the per-event totals being subtracted are
            // calculated from the results still stored at eventIdx.
            m_points_sorted_standings = step_season_standings_total_for_event( eventIdx, -1 );

			if( !this.IsSeasonFinished() ) {
                update_participant_season_info();
			}

            m_race_results.RemoveAt( m_race_results.Count - 1 );

            m_season_progress_observers.ForEach( delegate( ISeasonProgressUpdateable u ) {
                u.NotifyRemoveLastSubmittedRaceResults( this );
            } );
        }

        /// <summary>
        /// Runs after a race is committed. When the next event starts a new bracket, every
        /// standings entry is rebuilt: wins in the bracket and unapplied playoff points reset to 0,
        /// and points reset according to how far each driver got. Observers are notified whether or
        /// not a reset happened.
        /// </summary>
        void IStandingsResultsHandler.CommitRaceResults( RaceResultsHandler race_results_handler ) {
            if( is_new_bracket() ) {
                int curBracketIdx = get_current_bracket_index();
                // Index of the first event of the new bracket, used as the exclusive end of the
                // championship point range below.
                int newEventIdx = m_race_results.Count;

                List<ISPParticipantStandingsInfo> newInitStandings = new List<ISPParticipantStandingsInfo>();

                // Index of the first chase bracket, or -1 when none exists;
                // calc_init_bracket_champ_points returns 0 for -1.
                int chaseIdx = -1;
                for( int i = 0; i < m_season_info.seasonBracketList.Count; ++i ) {
                    if( m_season_info.seasonBracketList[i].isChase ) {
                        chaseIdx = i;
                        break;
                    }
                }

                for( int i = 0; i < m_points_sorted_standings.Count; ++i ) {
                    ISPParticipantStandingsInfo info = m_points_sorted_standings[i];
                    ParticipantId participantId = m_points_sorted_standings[i].participantId;
                    ISPParticipantSeasonInfo participantSeasonInfo = GetParticipantSeasonInfo( participantId );
                    // Drivers who qualified into this bracket restart at its base points, plus
                    // their carried playoff points when the bracket's PLAYOFF_POINTS flag is set.
                    // Their championship points from earlier races are discarded.
                    if( participantSeasonInfo.furthestBracketReachedIdx == curBracketIdx ) {
                        int playoffPoints = calc_init_bracket_playoff_points( curBracketIdx, participantId );
                        int championshipPoints = calc_init_bracket_champ_points( curBracketIdx, participantId, playoffPoints );
                        info = new SPParticipantStandingsInfo( participantId, championshipPoints, playoffPoints, 0, m_points_sorted_standings[i].totalWins, 0 );
                    }
                    else if( participantSeasonInfo.furthestBracketReachedIdx >= 0 && 
                             participantSeasonInfo.furthestBracketReachedIdx == (curBracketIdx - 1) &&
                             m_season_info.seasonBracketList[curBracketIdx - 1].isChase ) {
                        // Drivers eliminated from the previous chase bracket keep the playoff
                        // points carried into that bracket and restart from the first chase
                        // bracket's base. They then get back every championship point scored from
                        // the race index given by calc_number_of_races_to_first_playoff_bracket up
                        // to the new bracket's first event.
                        int playoffPoints = calc_init_bracket_playoff_points( participantSeasonInfo.furthestBracketReachedIdx, participantId );
                        int championshipPoints = calc_init_bracket_champ_points( chaseIdx, participantId, playoffPoints );
                        championshipPoints += calc_championship_points_for_event_range( participantId, calc_number_of_races_to_first_playoff_bracket(), newEventIdx );
                        info = new SPParticipantStandingsInfo( m_points_sorted_standings[i].participantId, championshipPoints, playoffPoints, 0, m_points_sorted_standings[i].totalWins, 0 );
                    }
                    else {
                        // Everyone else keeps their points, playoff points and total wins; only
                        // the per-bracket fields reset to 0.
                        info = new SPParticipantStandingsInfo( m_points_sorted_standings[i].participantId, m_points_sorted_standings[i].championshipPoints, m_points_sorted_standings[i].playoffPoints, 0, m_points_sorted_standings[i].totalWins, 0 );
                    }
                    newInitStandings.Add( info );
                }

                // Re-sorted because the reset can change the order; for example, a qualifier reset
                // to the bracket base can move above a non-qualifier with more raw points.
                newInitStandings.Sort( SortByPoints );

                m_points_sorted_standings = newInitStandings;
            }

            m_season_progress_observers.ForEach( delegate( ISeasonProgressUpdateable u ) {
                u.NotifyCommitRaceResults( this );
            } );
        }

        /// <summary>
        /// Last zero-based standings position that counts as inside the playoff point range for a
        /// league; returns -1 after an assert for leagues not handled.
        /// </summary>
        public static int GetPlayoffPointPositionCutoff( LeagueType league ) {
            return get_playoff_point_position_cutoff( league );
        }

        /// <summary>
        /// Snapshot for saving: the player ids, each participant's season info as three parallel
        /// lists in participant order, and every race's raw per-participant results. Standings are
        /// not saved; they are derived from these results.
        /// </summary>
        public object GetSaveData() {
            SeasonProgressSaveable saveObj = new SeasonProgressSaveable();
            saveObj.playerParticipantId = m_player_participant_id;
            saveObj.playerAppearanceId = m_player_appearance_id;

            // build up participant season info list
            for( int i = 0; i < m_participant_info.Count; ++i ) {
                // The three lists stay parallel: index i in each describes participant i, and
                // NotifyLoad relies on that.
                saveObj.seasonInfoPartId.Add( m_participant_info[i].participantId );
                saveObj.seasonInfoPersonaId.Add( m_participant_info[i].personaId );
                saveObj.seasonInfoFurthestBrackReached.Add( m_participant_info[i].furthestBracketReachedIdx );
            }

            // build up race results
            for( int i = 0; i < m_race_results.Count; ++i ) {
                // One RaceResult per submitted event, written in stored finish order, so loading
                // rebuilds the same event indices.
                SeasonProgressSaveable.RaceResult res = new SeasonProgressSaveable.RaceResult();

                for( int j = 0; j < m_race_results[i].participantRaceResults.Count; ++j ) {
                    SeasonProgressSaveable.PartResult partRes;
                    partRes = new SeasonProgressSaveable.PartResult();
                    partRes.participantId = m_race_results[i].participantRaceResults[j].participantId;
                    partRes.proxyPersonaId = m_race_results[i].participantRaceResults[j].proxyPersonaId;
                    partRes.stagePointsAccumulated = m_race_results[i].participantRaceResults[j].stagePointsAccumulated;
                    partRes.stagesWon = m_race_results[i].participantRaceResults[j].stagesWon;
                    partRes.lapsCompleted = m_race_results[i].participantRaceResults[j].lapsCompleted;
                    partRes.lapsLed = m_race_results[i].participantRaceResults[j].lapsLed;
                    partRes.finishPosition = m_race_results[i].participantRaceResults[j].finishPosition;
                    partRes.qualifyPosition = m_race_results[i].participantRaceResults[j].qualifyPosition;
                    partRes.fastestLap = m_race_results[i].participantRaceResults[j].fastestLap;
                    partRes.speedRating = m_race_results[i].participantRaceResults[j].speedRating;

                    res.participantResults.Add( partRes );
                }

                saveObj.raceResults.Add( res );
            }

            return saveObj;
        }

        /// <summary>
        /// Restores state from a SeasonProgressSaveable. Returns false for null or any other type,
        /// and when the saved player participant id differs from the one this instance computed
        /// from its persona list. On success it replaces the results list and recomputes the
        /// end-of-regular-season playoff bonus; the running standings are left for BeginCaching to
        /// rebuild.
        /// </summary>
        public bool NotifyLoad( object data ) {
            if( data == null ) {
                return false;
            }

            SeasonProgressSaveable saveData = null;

            if( data is SeasonProgressSaveable ) {
                saveData = (SeasonProgressSaveable)data;
            }
            else {
                return false;
            }

            m_player_appearance_id = saveData.playerAppearanceId;

            List<SeasonProgress.SPParticipantSeasonInfo> participantInfo = new List<SeasonProgress.SPParticipantSeasonInfo>();
            // Reads the three parallel lists at the same index, so they must be of equal length.
            for( int i = 0, size = saveData.seasonInfoPartId.Count; i < size; i++ ) {
                SPParticipantSeasonInfo ppoints = new SPParticipantSeasonInfo( saveData.seasonInfoPersonaId[i], saveData.seasonInfoPartId[i] );
                ppoints.furthestBracketReachedIdx = saveData.seasonInfoFurthestBrackReached[i];
                participantInfo.Add( ppoints );
            }

            // replace participant info with saved info
            m_participant_info = participantInfo;

            // verify the player_participant id match
            if( m_player_participant_id != saveData.playerParticipantId ) {
                // m_player_participant_id was set in the constructor by matching the player
                // persona, so a save only loads into an instance built with the same participant
                // ordering for the player.
                return false;
            }

            // take over the race results
            List<SPRaceResults> raceResults = new List<SPRaceResults>();
            for( int eventIdx = 0; eventIdx < saveData.raceResults.Count; ++eventIdx ) {
                List<ISPParticipantRaceResults> participantResults = new List<ISPParticipantRaceResults>();
                for( int j = 0; j < saveData.raceResults[eventIdx].participantResults.Count; ++j ) {
                    // Laps led is passed before laps completed, matching the constructor's
                    // parameter order.
                    participantResults.Add( new SPParticipantRaceResults( saveData.raceResults[eventIdx].participantResults[j].participantId, saveData.raceResults[eventIdx].participantResults[j].proxyPersonaId, saveData.raceResults[eventIdx].participantResults[j].stagePointsAccumulated, saveData.raceResults[eventIdx].participantResults[j].stagesWon, saveData.raceResults[eventIdx].participantResults[j].lapsLed, saveData.raceResults[eventIdx].participantResults[j].lapsCompleted, saveData.raceResults[eventIdx].participantResults[j].finishPosition, saveData.raceResults[eventIdx].participantResults[j].qualifyPosition, saveData.raceResults[eventIdx].participantResults[j].fastestLap, saveData.raceResults[eventIdx].participantResults[j].speedRating ) );
                }
                raceResults.Add( new SPRaceResults( participantResults.ToArray() ) );
            }

            m_race_results = raceResults;

            // Needs m_race_results already replaced, since it computes from the loaded results and
            // acts only once the current event is past bracket 0.
            create_regular_season_end_playoff_points_from_data();

            return true;
        }

        /// <summary>
        /// Plain data holder with public fields, filled by GetSaveData and read by NotifyLoad.
        /// </summary>
        private class SeasonProgressSaveable {
            public SeasonProgressSaveable() {
                raceResults = new List<RaceResult>();
            }

            public ParticipantId playerParticipantId;
            public CarAppearanceId playerAppearanceId;

            public List<ParticipantId> seasonInfoPartId = new List<ParticipantId>();
            public List<PersonaId> seasonInfoPersonaId = new List<PersonaId>();
            public List<int> seasonInfoFurthestBrackReached = new List<int>();

            // This might be unnecessary since we may be able to recalc from the above
            public class RaceResult {
                public RaceResult() {
                    participantResults = new List<PartResult>();
                }
                public List<PartResult> participantResults;
            }

            /// <summary>
            /// Value type mirroring SPParticipantRaceResults field for field.
            /// </summary>
            public struct PartResult {
                public ParticipantId participantId;
                public PersonaId proxyPersonaId;
                public int stagePointsAccumulated;
                public int stagesWon;
                public int lapsLed;
                public int lapsCompleted;
                public int finishPosition;
                public int qualifyPosition;
                public float fastestLap;
                public int speedRating;
            }

            public List<RaceResult> raceResults;

        }

        // Internal
        private ISPParticipantStandingsInfo[] get_standings_info_for_event( int event_idx ) {
            // Builds single-event totals for every participant: championship and playoff points
            // over the range [event_idx, event_idx + 1), the same playoff figure stored as
            // unapplied playoff points, and 1 or 0 for both win counts. These are the deltas that
            // step_season_standings_total_for_event adds or subtracts.
            List<SPParticipantStandingsInfo> race_standings = new List<SPParticipantStandingsInfo>();
            for( int i = 0; i < m_participant_info.Count; ++i ) {
                ParticipantId id = m_participant_info[i].participantId;
                // champPoints is true when this participant won the race. The cast relies on
                // m_race_results holding SPRaceResults.
                bool champPoints = did_win_race(  (SPRaceResults)get_race_results( event_idx ), id );
                race_standings.Add( new SPParticipantStandingsInfo( id, calc_championship_points_for_event_range( id, event_idx, event_idx + 1 ), calc_playoff_points_for_event_range( id, event_idx, event_idx + 1 ), calc_playoff_points_for_event_range( id, event_idx, event_idx + 1 ), ( champPoints == true ? 1 : 0 ), ( champPoints == true ? 1 : 0 ) ) );
            }

            return race_standings.ToArray();
        }

        /// <summary>
        /// Every logging helper, as well as BeginCaching and EndCaching, checks this gate. It
        /// returns false, so those logging branches are skipped.
        /// </summary>
        private bool should_write_to_log_file() {
            return false;
        }

        /// <summary>
        /// When the current event opens a new bracket, ranks the totals through the last submitted
        /// event by the previous bracket's rules. It then raises furthestBracketReachedIdx to the
        /// new bracket for the top numChaseDrivers of the new bracket.
        /// </summary>
        private void update_participant_season_info() {
            if( is_new_bracket() ) {
                // bracket for this event
                int curBracketIdx = get_current_bracket_index();
                // bracket leading up to event
                int prevBracketIdx = ( curBracketIdx - 1 );

                List<ISPParticipantStandingsInfo> resultsAfterPrevEventSorted = new List<ISPParticipantStandingsInfo>( SortStandingsInfoForBracket( GetStandingsInfoThroughEvent( ( m_race_results.Count - 1 ), GetStandingsInfoThroughEventOptions.INCLUDE_FINAL_EVENT ), prevBracketIdx ) );

                // update furthest bracket reached
                for( int standingIdx = 0; standingIdx < m_season_info.seasonBracketList[curBracketIdx].numChaseDrivers; ++standingIdx ) {
                    // Indexes m_participant_info by participantId.m_val, relying on ids matching
                    // list positions as assigned in the constructor.
                    m_participant_info[resultsAfterPrevEventSorted[standingIdx].participantId.m_val].furthestBracketReachedIdx = curBracketIdx;
                }
            }
        }

        /// <summary>
        /// Compares the current event's bracket with the previous event's. After the season is
        /// finished the index equals the event count, which fails the upper bound, so this returns
        /// false; it also returns false at event 0.
        /// </summary>
        private bool is_new_bracket() {
            int curEventIdx = ( this.IsSeasonFinished() ? m_season_info.seasonEventList.Count : get_current_event_idx() );
            if( ( curEventIdx > 0 ) && ( curEventIdx < m_season_info.seasonEventList.Count ) ) {
                if( m_season_info.seasonEventList[curEventIdx - 1].seasonBracketIdx != m_season_info.seasonEventList[curEventIdx].seasonBracketIdx ) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Counts the races whose first entry, the winner after SPRaceResults' sort, is this
        /// participant. INCLUDE_FINAL_EVENT widens the range to take in eventIdx itself: eventIdx 4
        /// then counts races 0 to 4.
        /// </summary>
        private int get_participant_wins_to_event( int eventIdx, ParticipantId participantId, GetStandingsInfoThroughEventOptions option ) {
            if( option == GetStandingsInfoThroughEventOptions.INCLUDE_FINAL_EVENT ) {
                eventIdx++;
            }

            int wins = 0;

            for( int i = 0; i < eventIdx; ++i ) {
                if( m_race_results[i].participantRaceResults[0].participantId == participantId ) {
                    wins++;
                }
            }

            return wins;
        }

        /// <summary>
        /// Counts wins within the bracket that contains eventIdx, over all of that bracket's
        /// submitted races, not only those up to eventIdx. Example: with brackets of 26 and 3
        /// races, 28 results submitted and eventIdx 27, the start is 26 and the end is min(29, 28)
        /// = 28, so races 26 and 27 are checked.
        /// </summary>
        private int get_participant_wins_in_bracket_for_event( int eventIdx, ParticipantId participantId ) {
            int bracketStartEventIdx = 0;
            int bracketEndEventIdx = 0;

            int currentBracketIdx = m_season_info.seasonEventList[eventIdx].seasonBracketIdx;

            if( currentBracketIdx > 0 ) {
                for( int bracketIdxCalc = 0; bracketIdxCalc < currentBracketIdx; ++bracketIdxCalc ) {
                    bracketStartEventIdx += m_season_info.seasonBracketList[bracketIdxCalc].numRaces;
                }
            }

            bracketEndEventIdx = bracketStartEventIdx + m_season_info.seasonBracketList[currentBracketIdx].numRaces;
            bracketEndEventIdx = ( bracketEndEventIdx < m_race_results.Count ? bracketEndEventIdx : m_race_results.Count );

            int wins = 0;
            for( int i = bracketStartEventIdx; i < bracketEndEventIdx; ++i ) {
                if( m_race_results[i].participantRaceResults[0].participantId == participantId ) {
                    wins++;
                }
            }

            return wins;
        }

        // assumes the race does contain a SPParticipantRaceResults for the requested participant
        private ISPParticipantRaceResults find_participant_race_results_from_race( SPRaceResults results, ParticipantId participantId ) {
            for( int i = 0; i < results.participantRaceResults.Count; ++i ) {
                if( results.participantRaceResults[i].participantId == participantId ) {
                    return results.participantRaceResults[i];
                }
            }

            // Asserts, then returns null; the event-range point sums and did_win_race skip the
            // race on null.
            UnityEngine.Debug.Assert( false, "Failed to find the participant in the race results." );
            return null;
        }

        /// <summary>
        /// Maps the current event index to its bracket by accumulating race counts. Example: with
        /// brackets of 26, 3 and 3 races, event 26 is past the first 26 and below 29, so it is in
        /// bracket 1.
        /// </summary>
        private int get_current_bracket_index() {
            int eventIdx = this.get_current_event_idx();
            int bracketEndEventIdx = 0;
            for( int bracketIdx = 0; bracketIdx < m_season_info.seasonBracketList.Count; ++bracketIdx ) {
                bracketEndEventIdx += m_season_info.seasonBracketList[bracketIdx].numRaces;
                if( eventIdx < bracketEndEventIdx ) {
                    return bracketIdx;
                }
            }
            // not valid, but need to find a way to return something
            UnityEngine.Debug.Assert( false, "Failed to find the current bracket since the current event index isn't within the races of any bracket" );
            return 0;
        }

        /// <summary>
        /// Sum of races in the brackets before bracketIdx, which is the event index of that
        /// bracket's first race; 0 for bracket 0.
        /// </summary>
        private int calc_number_of_races_to_bracket( int bracketIdx ) {
            int racesToBracket = 0;
            for( int i = 0; i < bracketIdx; ++i ) {
                racesToBracket += m_season_info.seasonBracketList[i].numRaces;
            }
            return racesToBracket;
        }

        /// <summary>
        /// Sums the race counts of every non-chase bracket, wherever it sits in the list. This
        /// equals the first chase race's index when all non-chase brackets come first.
        /// </summary>
        private int calc_number_of_races_to_first_playoff_bracket() {
            int racesToFirstPlayoffBracket = 0;
            for( int i = 0; i < m_season_info.seasonBracketList.Count; ++i ) {
                if( m_season_info.seasonBracketList[i].isChase == false ) {
                    racesToFirstPlayoffBracket += m_season_info.seasonBracketList[i].numRaces;
                }
            }
            return racesToFirstPlayoffBracket;
        }

        /// <summary>
        /// Index of a bracket's final race; bracket 1 of [26, 3] gives 26 + 3 - 1 = 28.
        /// </summary>
        private int calc_idx_of_last_race_in_bracket( int bracket_idx ) {
            return ( calc_number_of_races_to_bracket( bracket_idx ) + m_season_info.seasonBracketList[bracket_idx].numRaces - 1 );
        }

        /// <summary>
        /// Index of the first chase bracket, or -1 when the season has none.
        /// </summary>
        private int find_first_playoff_bracket_idx() {
            for( int i = 0; i < m_season_info.seasonBracketList.Count; ++i ) {
                if( m_season_info.seasonBracketList[i].isChase ) {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Recomputes a participant's championship total from scratch. In a regular bracket it is
        /// every race's points from event 0. In a chase bracket it starts from the bracket's base
        /// points, plus carried playoff points when allowed, and adds only the races since the
        /// bracket's start, or since the first playoff race for drivers eliminated earlier. Drivers
        /// who never qualified keep counting from event 0.
        /// </summary>
        private int calc_championship_points_through_event( int event_idx, ParticipantId participant_id, GetStandingsInfoThroughEventOptions option ) {
            int championship_points = 0;
            int bracket_idx = m_season_info.seasonEventList[event_idx].seasonBracketIdx;

            // The bracket is read before the decrement, so EXCLUDE_FINAL_EVENT still applies the
            // rules of event_idx's bracket while counting races only up to event_idx - 1.
            if( option == GetStandingsInfoThroughEventOptions.EXCLUDE_FINAL_EVENT ) {
                --event_idx;
            }

            bool hasChase = m_season_info.seasonBracketList[bracket_idx].isChase;
            if( hasChase ) {
                // To the players not at the final bracket, not a playoff bracket, calculate all points, return.
                int firstPlayoffBracketIdx = find_first_playoff_bracket_idx();
                if( m_participant_info[participant_id.m_val].furthestBracketReachedIdx >= 0 ) {
                    int playoffPointsInit = 0;
                    // The player has reached a new bracket.
                    if( m_participant_info[participant_id.m_val].furthestBracketReachedIdx >= bracket_idx ) {
                        // Still in this bracket or beyond: restart at this bracket's base plus its
                        // carried playoff points.
                        playoffPointsInit = calc_init_bracket_playoff_points( bracket_idx, participant_id );
                        championship_points = calc_init_bracket_champ_points( bracket_idx, participant_id, playoffPointsInit );
                    }
                    else if( m_season_info.seasonBracketList[m_participant_info[participant_id.m_val].furthestBracketReachedIdx].isChase == true ) {
                        // Eliminated in an earlier chase bracket: the carried playoff points come
                        // from the furthest bracket reached, and the base from the first chase
                        // bracket.
                        playoffPointsInit = calc_init_bracket_playoff_points( m_participant_info[participant_id.m_val].furthestBracketReachedIdx, participant_id );
                        championship_points = calc_init_bracket_champ_points( firstPlayoffBracketIdx, participant_id, playoffPointsInit );
                    }
                }


                // Race points added on top of the base. They count from the current bracket's
                // first race for drivers still in it, from the first playoff race for eliminated
                // chase drivers, and from event 0 otherwise, including furthestBracketReachedIdx
                // -1.
                if( m_participant_info[participant_id.m_val].furthestBracketReachedIdx >= 0 ) {
                    if( m_season_info.seasonBracketList[m_participant_info[participant_id.m_val].furthestBracketReachedIdx].isChase == true ) {
                        if( m_participant_info[participant_id.m_val].furthestBracketReachedIdx >= bracket_idx ) {
                            // Example: with brackets of 26 and 3 races, event_idx 27 included and
                            // furthest bracket 1, the total is bracket 1's base plus the points
                            // from races 26 and 27.
                            championship_points += calc_championship_points_for_event_range( participant_id, calc_number_of_races_to_bracket( bracket_idx ), event_idx + 1 );
                        }
                        else {
                            championship_points += calc_championship_points_for_event_range( participant_id, calc_number_of_races_to_first_playoff_bracket(), event_idx + 1 );
                        }
                    }
                    else {
                        championship_points += calc_championship_points_for_event_range( participant_id, 0, event_idx + 1 );
                    }
                }
                else {
                    championship_points += calc_championship_points_for_event_range( participant_id, 0, event_idx + 1 );
                }

                // If it's a playoff drivers championship points, intialize base points, then calculate individual races.
            }
            else {
                // If it's a regular season, initialize to zero, then calculate individual races over till event
                championship_points += calc_championship_points_for_event_range( participant_id, 0, event_idx + 1 );
            }

            return championship_points;
        }

        /// <summary>
        /// Playoff total for a participant. In a chase bracket it is the carried-in points plus
        /// this bracket's earned points for drivers still in it, while eliminated chase drivers get
        /// only the carry from their furthest bracket. In a regular bracket of a season with a
        /// chase, it is the points earned in bracket 0, capped at that bracket's last race;
        /// otherwise it is 0.
        /// </summary>
        private int calc_playoff_points_through_event( int event_idx, ParticipantId participant_id, GetStandingsInfoThroughEventOptions option ) {
            int playoff_points = 0;
            int bracket_idx = m_season_info.seasonEventList[event_idx].seasonBracketIdx;
            if( option == GetStandingsInfoThroughEventOptions.EXCLUDE_FINAL_EVENT ) {
                --event_idx;
            }

            // Only chase brackets have playoff points, regular season end bracket playoff points will be added later.
            if( m_season_info.seasonBracketList[bracket_idx].isChase ) {
                // Calculate all points, return.
                if( m_participant_info[participant_id.m_val].furthestBracketReachedIdx >= 0 ) {
                    // The player has reached the current bracket or a new one, find how he got there.
                    if( m_participant_info[participant_id.m_val].furthestBracketReachedIdx >= bracket_idx ) {
                        playoff_points = calc_init_bracket_playoff_points( bracket_idx, participant_id );
                    }
                    else if( m_season_info.seasonBracketList[m_participant_info[participant_id.m_val].furthestBracketReachedIdx].isChase == true ) {
                        playoff_points = calc_init_bracket_playoff_points( m_participant_info[participant_id.m_val].furthestBracketReachedIdx, participant_id );
                    }

                    if( m_season_info.seasonBracketList[m_participant_info[participant_id.m_val].furthestBracketReachedIdx].isChase == true ) {
                        if( m_participant_info[participant_id.m_val].furthestBracketReachedIdx >= bracket_idx ) {
                            // Start with end of previous bracket, through end of bracket indicated by this this chase session result event index
                            playoff_points += calc_playoff_points_for_event_range( participant_id, calc_number_of_races_to_bracket( bracket_idx ), event_idx + 1 );
                        }
                    }
                }
            }
            else if( m_season_info.hasChase == true ) {
                // This is where we need to have a cumulative Playoff Points, it's -1 because the first chase return is handled in the other cases
                int lastRaceInLastRegularSeasonBracket = calc_idx_of_last_race_in_bracket( 0 );
                // Example: bracket 0 has 26 races (last index 25) and event_idx is 30, so the
                // range stops at 25 + 1 = 26. With EXCLUDE at event 0, the clamp gives -1 and the
                // range is empty.
                int clampedEventId = DORNEMEXMath.iMin( lastRaceInLastRegularSeasonBracket, event_idx );   // stops race results outside of season getting through
                playoff_points += calc_playoff_points_for_event_range( participant_id, 0, clampedEventId + 1 );
            }

            return playoff_points;
        }

        /// <summary>
        /// Sums points over events [starting_event_idx, final_event_idx). The rule flags come from
        /// the starting event's bracket and apply to every event in the range. starting_event_idx
        /// must be a valid event index even when the range is empty, and m_race_results must hold
        /// every index below final_event_idx.
        /// </summary>
        private int calc_championship_points_for_event_range(   ParticipantId participant_id, int starting_event_idx,
                                                                int final_event_idx ) {
            int points = 0;
            SeasonEvent seasonEvent = m_season_info.seasonEventList[starting_event_idx];
            SeasonBracket.PointsRulesFlags pointsRules = m_season_info.seasonBracketList[seasonEvent.seasonBracketIdx].pointsRules;

            for( int event_idx = starting_event_idx; event_idx < final_event_idx; ++event_idx ) {
                ISPParticipantRaceResults race = find_participant_race_results_from_race( m_race_results[event_idx], participant_id );
                seasonEvent = m_season_info.seasonEventList[event_idx];

                // Participant maybe dead for dead events and this means damn close to no points anyway
                if( race != null ) {
                    // Finish points and stage points are separate flags, so a bracket may award
                    // either, both or neither.
                    if( is_bit_set( pointsRules, SeasonBracket.PointsRulesFlags.FINISH_POSITION ) ) {
                        points += calc_points_for_finish_position( race );
                    }

                    if( is_bit_set( pointsRules, SeasonBracket.PointsRulesFlags.STAGE_POINTS ) ) {
                        points += race.stagePointsAccumulated;
                    }
                }
            }

            return points;
        }

        /// <summary>
        /// Sums race-win and stage-win playoff points over [starting_event_idx, final_event_idx)
        /// under the starting event's bracket rules. When that bracket has PLAYOFF_END_BRACKET_POS,
        /// it then adds the stored end-of-regular-season bonus once per call, however many events
        /// the range covers, including none.
        /// </summary>
        private int calc_playoff_points_for_event_range(    ParticipantId participant_id, int starting_event_idx,
                                                            int final_event_idx ) {
            int points = 0;
            SeasonEvent seasonEvent = m_season_info.seasonEventList[starting_event_idx];
            SeasonBracket.PointsRulesFlags pointsRules = m_season_info.seasonBracketList[seasonEvent.seasonBracketIdx].pointsRules;

            for( int event_idx = starting_event_idx; event_idx < final_event_idx; ++event_idx ) {
                ISPParticipantRaceResults race = find_participant_race_results_from_race( m_race_results[event_idx], participant_id );
                seasonEvent = m_season_info.seasonEventList[event_idx];

                // Participant maybe dead for dead events and this means damn close to no points anyway
                if( race != null ) {
                    if( is_bit_set( pointsRules, SeasonBracket.PointsRulesFlags.PLAYOFF_RACE_WIN ) ) {
                        points += calc_playoff_points_for_win( race );
                    }

                    if( is_bit_set( pointsRules, SeasonBracket.PointsRulesFlags.PLAYOFF_STAGE_WINS ) ) {
                        points += calc_playoff_points_for_stage_wins( race );
                    }
                }
            }

            if( is_bit_set( pointsRules, SeasonBracket.PointsRulesFlags.PLAYOFF_END_BRACKET_POS ) ) {
                // The dictionary indexer throws if the id is missing.
                // init_regular_season_end_playoff_points seeds every participant with 0, so the
                // lookup succeeds before any bonus is computed.
                points += m_regular_season_end_playoff_points[participant_id];
            }

            return points;
        }

        /// <summary>
        /// Playoff points earned so far in the current bracket, from its first event up to but
        /// excluding event_idx. Only participants whose furthest bracket is exactly that bracket
        /// get them; everyone else gets 0.
        /// </summary>
        private int calc_unapplied_playoff_points_through_event( ParticipantId participant_id, int event_idx ) {
            int curSeasonBracketIdx = m_season_info.seasonEventList[event_idx].seasonBracketIdx;
            int participantFurthestBracketReached = get_participant_season_info( participant_id ).furthestBracketReachedIdx;

            // This function only works if we're in the first race of a new bracket
            if( curSeasonBracketIdx != participantFurthestBracketReached ) {
                return 0;
            }

            // Assumes GetEventIndicesForBracketIdx returns at least one index. Example: if the
            // bracket starts at event 26 and event_idx is 28, races 26 and 27 count.
            int[] eventIndicesForBracketIdx = m_season_info.GetEventIndicesForBracketIdx( curSeasonBracketIdx );
            int firstEventIdx = eventIndicesForBracketIdx[0];
            int lastEventIdx = event_idx;

            return calc_playoff_points_for_event_range( participant_id, firstEventIdx, lastEventIdx );
        }

        /// <summary>
        /// Base points a driver restarts from on entering a bracket, plus the given playoff points
        /// when the bracket has PLAYOFF_POINTS. An index of -1, meaning no chase bracket, yields 0.
        /// </summary>
        private int calc_init_bracket_champ_points( int bracket_idx, ParticipantId participant_id, int playoff_points ) {
            if( bracket_idx < 0 ) {
                return 0;
            }

            int bracketBasePoints = 0;

            SeasonBracket.PointsRulesFlags pointsRules = m_season_info.seasonBracketList[bracket_idx].pointsRules;

            bracketBasePoints = m_season_info.seasonBracketList[bracket_idx].basePoints;

            if( is_bit_set( pointsRules, SeasonBracket.PointsRulesFlags.PLAYOFF_POINTS ) ) {
                bracketBasePoints += playoff_points;
            }

            return bracketBasePoints;
        }

        /// <summary>
        /// Walks from bracket_idx down to 0. For each bracket flagged
        /// PLAYOFF_INCOMING_FROM_PREV_BRACKET, it adds the playoff points earned over the whole
        /// preceding bracket. Example: with bracket 0 regular and brackets 1 and 2 both flagged,
        /// bracket 2's carry is bracket 1's playoff points plus bracket 0's, including bracket 0's
        /// end bonus if bracket 0 has that flag.
        /// </summary>
        private int calc_init_bracket_playoff_points( int bracket_idx, ParticipantId participant_id ) {
            // This will attempt to get the intial playoff points for the given bracket id from prior carried over brackets and add them to it. Then run through the new chase events and gather those points.

            int basePlayoffPoints = 0;

            for( int i = ( bracket_idx ); i >= 0; --i ) {
                SeasonBracket.PointsRulesFlags pointsRules = m_season_info.seasonBracketList[i].pointsRules;

                if( is_bit_set( pointsRules, SeasonBracket.PointsRulesFlags.PLAYOFF_INCOMING_FROM_PREV_BRACKET ) ) {
                    // A flagged bracket needs a predecessor; at index 0 this would look up bracket
                    // -1.
                    int prevBracketIdx = i - 1;
                    int idxFirstEventInBracket = calc_number_of_races_to_bracket( prevBracketIdx );
                    int idxLastEventInBracket = calc_idx_of_last_race_in_bracket( prevBracketIdx ) + 1;
                    basePlayoffPoints += calc_playoff_points_for_event_range( participant_id, idxFirstEventInBracket, idxLastEventInBracket );
                }
            }

            return basePlayoffPoints;
        }

        /// <summary>
        /// True when any bit of flag is present in val.
        /// </summary>
        private bool is_bit_set( SeasonBracket.PointsRulesFlags val, SeasonBracket.PointsRulesFlags flag ) {
            return !( ( val & flag ) == 0 );
        }

        /// <summary>
        /// Finish points are 40 for position 0, then 35 for position 1, falling by one per place
        /// and never below 1. Example: position 4 gives 35 - 3 = 32, and position 40 gives 1.
        /// </summary>
        private int calc_points_for_finish_position( ISPParticipantRaceResults participant_results ) {
            UnityEngine.Debug.Assert( participant_results.finishPosition >= 0 );
            return calc_points_by_position_first_place_special( participant_results.finishPosition,
                                                                40, //first_place_points,
                                                                35, //second_place_points,
                                                                1 ); //minimum_points );
        }

        /// <summary>
        /// One playoff point per stage won.
        /// </summary>
        private int calc_playoff_points_for_stage_wins( ISPParticipantRaceResults participant_results ) {
            return participant_results.stagesWon;
        }

        /// <summary>
        /// Five playoff points for winning, zero otherwise.
        /// </summary>
        private int calc_playoff_points_for_win( ISPParticipantRaceResults participant_results ) {
            return participant_results.finishPosition == 0 ? 5 : 0;
        }

        /// <summary>
        /// End-of-bracket playoff bonus by zero-based standings position: 15, then 10, then 8 for
        /// position 2, falling by one and never below 0. Example: position 5 gives 8 - 3 = 5, and
        /// position 10 and below give 0.
        /// </summary>
        private int calc_playoff_points_for_bracket_finish_position( int standings_pos ) {
            if( standings_pos == 0/* position one is 0 */) {
                return 15;
            }
            else if( standings_pos == 1/* position two is 1 */) {
                return 10;
            }
            else {
                return calc_points_from_position( standings_pos, 2, 8, 0 );
            }
        }

        /// <summary>
        /// Position 0 gets a fixed award; later positions use the linear scale starting at position
        /// 1.
        /// </summary>
        private int calc_points_by_position_first_place_special( int position, int first_place_points, int second_place_points, int minimum_points ) {
            if( position == 0 ) {
                return first_place_points;
            }
            else {
                return calc_points_from_position( position, 1, second_place_points, minimum_points );
            }
        }

        /// <summary>
        /// Linear decline of one point per place from start_position, floored at minimum_points.
        /// </summary>
        private int calc_points_from_position( int position, int start_position, int start_points, int minimum_points ) {
            int final_position = position - start_position;
            return DORNEMEXMath.iMax( minimum_points, start_points - final_position );
        }

        /// <summary>
        /// True only when the participant has a result in this race and it is finish position 0. A
        /// missing participant also triggers the lookup's assert.
        /// </summary>
        private bool did_win_race( SPRaceResults race, ParticipantId id ) {
            if( ( find_participant_race_results_from_race( race, id ) != null ) && ( find_participant_race_results_from_race( race, id ).finishPosition == 0 ) ) { return true; } else { return false; }
        }

        private bool check_for_most_laps_led( SPRaceResults race, ParticipantId id ) {
            if( find_participant_race_results_from_race( race, id ) == null ) {
                return false;
            }

            int cur = find_participant_race_results_from_race( race, id ).lapsLed;

            for( int i = 0; i < race.participantRaceResults.Count; ++i ) {
                if( race.participantRaceResults[i].lapsLed > cur ) {
                    return false;
                }
            }

            return true;
        }

        private int sort_for_chase( ISPParticipantStandingsInfo a, ISPParticipantStandingsInfo b ) {
            if( a.participantId == b.participantId ) {
                return 0;
            }

            if( ( m_points_sorted_standings.FindIndex( delegate( ISPParticipantStandingsInfo x ) { return x.participantId == a.participantId; } ) <= this.get_playoff_point_position_cutoff() ) &&
                ( m_points_sorted_standings.FindIndex( delegate( ISPParticipantStandingsInfo x ) { return x.participantId == b.participantId; } ) > this.get_playoff_point_position_cutoff() )
                ) {
                return 1;
            }

            if( ( m_points_sorted_standings.FindIndex( delegate( ISPParticipantStandingsInfo x ) { return x.participantId == b.participantId; } ) <= this.get_playoff_point_position_cutoff() ) &&
                ( m_points_sorted_standings.FindIndex( delegate( ISPParticipantStandingsInfo x ) { return x.participantId == a.participantId; } ) > this.get_playoff_point_position_cutoff() )
                ) {
                return -1;
            }

            if( a.winsInCurrentBracket != b.winsInCurrentBracket ) {
                return ( b.winsInCurrentBracket - a.winsInCurrentBracket );
            }

            if( a.championshipPoints != b.championshipPoints ) {
                return ( b.championshipPoints - a.championshipPoints );
            }

            return sort_by_participant_id_tiebreaker( a, b );
        }

        /// <summary>
        /// Comparator for the leader-guaranteed rule. The current points leader always sorts first,
        /// then drivers inside the playoff point cutoff ahead of those outside it, then more wins
        /// in the bracket, then more points, then the id tiebreaker.
        /// </summary>
        private int sort_for_chase_with_leader_guaranteed( ISPParticipantStandingsInfo a, ISPParticipantStandingsInfo b ) {
            if( a.participantId == b.participantId ) {
                return 0;
            }

            if( a.participantId == m_points_sorted_standings[0].participantId ) {
                return -1;
            }

            if( b.participantId == m_points_sorted_standings[0].participantId ) {
                return 1;
            }

            // Positions come from FindIndex on the running standings, so a driver missing from
            // them gets -1 and counts as inside the cutoff. For CUP (cutoff 29), index 29 is
            // inside and index 30 is outside.
            if( ( m_points_sorted_standings.FindIndex( delegate( ISPParticipantStandingsInfo x ) { return x.participantId == a.participantId; } ) <= this.get_playoff_point_position_cutoff() ) &&
                ( m_points_sorted_standings.FindIndex( delegate( ISPParticipantStandingsInfo x ) { return x.participantId == b.participantId; } ) > this.get_playoff_point_position_cutoff() )
                ) {
                return -1;
            }

            if( ( m_points_sorted_standings.FindIndex( delegate( ISPParticipantStandingsInfo x ) { return x.participantId == b.participantId; } ) <= this.get_playoff_point_position_cutoff() ) &&
                ( m_points_sorted_standings.FindIndex( delegate( ISPParticipantStandingsInfo x ) { return x.participantId == a.participantId; } ) > this.get_playoff_point_position_cutoff() )
                ) {
                return 1;
            }

            if( a.winsInCurrentBracket != b.winsInCurrentBracket ) {
                return ( b.winsInCurrentBracket - a.winsInCurrentBracket );
            }

            if( a.championshipPoints != b.championshipPoints ) {
                return ( b.championshipPoints - a.championshipPoints );
            }

            return sort_by_participant_id_tiebreaker( a, b );
        }


        /// <summary>
        /// The returned positions are zero-based and inclusive: callers treat any index up to and
        /// including the cutoff as inside.
        /// </summary>
        private static int get_playoff_point_position_cutoff( LeagueType league ) {
            // Playoffs Points for positions up -- so 20 = 19th place.
            switch( league ) {
                case LeagueType.CUP:
                    return 29;
                case LeagueType.TRUCK:
                case LeagueType.XFINITY:
                case LeagueType.DIRT:
                    return 19;
                default:
                    UnityEngine.Debug.Assert( false, "Invalid league expecting Cup, Xfinity or Truck" );
                    return -1;
            }
        }

        private int get_playoff_point_position_cutoff() {
            return get_playoff_point_position_cutoff( m_season_info.leagueType );
        }

        /// <summary>
        /// Final tiebreaker, so equal totals still sort deterministically. Before the first race
        /// the player sorts after every tied rival, so an all-zero opening table shows the player
        /// below the AI drivers; after that the player sorts ahead of tied rivals. Other ties go by
        /// ascending participant id.
        /// </summary>
        private int sort_by_participant_id_tiebreaker( ISPParticipantStandingsInfo a, ISPParticipantStandingsInfo b ) {
            if( this.get_current_event_idx() == 0 ) {
                if( a.participantId == m_player_participant_id ) {
                    return 1;
                }

                if( b.participantId == m_player_participant_id ) {
                    return -1;
                }
            }

            if( a.participantId == m_player_participant_id ) {
                return -1;
            }
            else if( b.participantId == m_player_participant_id ) {
                return 1;
            }

            // Ascending id: ids 3 and 7 give -4, so 3 comes first.
            return ( a.participantId.m_val - b.participantId.m_val );
        }

        private IPersona get_persona_from_persona_id( PersonaId persona_id ) {
            IPersona returnPersona;

            if( PersonaId.IsPlayerPersonaId( persona_id ) ) {
                returnPersona = GSProxy.gameState.GetGameDataProvider().personaList.GetById( persona_id );
            } else {
                returnPersona = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetPersonaFromAnyLeagueByPersonaId( persona_id );
            }

            return returnPersona;
        }

        /// <summary>
        /// Applies one event's per-event totals to a copy of the running standings, adding with
        /// direction +1 or subtracting with -1, and returns a new list sorted by points. Entries
        /// without a per-event record are carried over unchanged.
        /// </summary>
        private List<ISPParticipantStandingsInfo> step_season_standings_total_for_event( int event_idx, int direction ) {
            List<ISPParticipantStandingsInfo> participantStandings = new List<ISPParticipantStandingsInfo>( get_standings_info_for_event( event_idx ) );
            List<ISPParticipantStandingsInfo> temp_points_standings_init = new List<ISPParticipantStandingsInfo>( m_points_sorted_standings.ToArray() );

            // Because we are going to re-sort the results after we apply a single event
            List<ISPParticipantStandingsInfo> final_points = new List<ISPParticipantStandingsInfo>();

            for( int i = 0; i < temp_points_standings_init.Count; i++ ) {
                //add total points for each driver to total points in season
                ISPParticipantStandingsInfo eventResultTotal = participantStandings.Find( delegate( ISPParticipantStandingsInfo s ) { return s.participantId == temp_points_standings_init[i].participantId; } );

                //do a null check, because sometimes we'll have drivers who don't have a record for an event (for instance, if they were a last minute sub)
                if( eventResultTotal != null ) {

                    // Example: 120 points plus an event worth 38 gives 158 on submit, and removing
                    // the same event brings it back to 120.
                    int championshipPoints = ( temp_points_standings_init[i].championshipPoints + ( direction * eventResultTotal.championshipPoints ) );
                    int playoffPoints = ( temp_points_standings_init[i].playoffPoints + ( direction * eventResultTotal.playoffPoints ) );
                    int unappliedPlayoffPoints = ( temp_points_standings_init[i].unappliedPlayoffPoints + ( direction * eventResultTotal.unappliedPlayoffPoints ) );
                    int totalWins = ( temp_points_standings_init[i].totalWins + ( direction * eventResultTotal.totalWins ) );
                    int winsInCurrentBracket = ( temp_points_standings_init[i].winsInCurrentBracket + ( direction * eventResultTotal.winsInCurrentBracket ) );

                    final_points.Add( new SPParticipantStandingsInfo( temp_points_standings_init[i].participantId, championshipPoints, playoffPoints, unappliedPlayoffPoints, totalWins, winsInCurrentBracket ) );
                }
                else {
                    final_points.Add( temp_points_standings_init[i] );
                }
            }
            // Re-sorted so m_points_sorted_standings stays in SortByPoints order; the leader
            // lookup at index 0 and the FindIndex cutoff checks depend on it.
            final_points.Sort( SortByPoints );

            return final_points;
        }

        /// <summary>
        /// Throws if event_idx is outside the submitted results.
        /// </summary>
        private ISPRaceResults get_race_results( int event_idx ) {
            return m_race_results[event_idx];
        }

        private void sort_points_sorted_list_through_event( int event_idx ) {
            if( event_idx == m_last_event_idx_points_sorted_for ) { return; } else { m_last_event_idx_points_sorted_for = event_idx; }

            if( this.IsSeasonFinished() ) {
                m_points_sorted_standings = new List<ISPParticipantStandingsInfo>( GetStandingsInfoThroughEvent( event_idx - 1, GetStandingsInfoThroughEventOptions.INCLUDE_FINAL_EVENT ) );
            } else {
                m_points_sorted_standings = new List<ISPParticipantStandingsInfo>( GetStandingsInfoThroughEvent( event_idx, GetStandingsInfoThroughEventOptions.EXCLUDE_FINAL_EVENT ) );
            }

            m_points_sorted_standings.Sort( SortByPoints );
        }

        /// <summary>
        /// Seeds every participant with a 0 bonus so calc_playoff_points_for_event_range can index
        /// the dictionary before any bonus is set.
        /// </summary>
        private void init_regular_season_end_playoff_points() {
            m_regular_season_end_playoff_points = new Dictionary<ParticipantId, int>();
            for( int i = 0; i < m_participant_info.Count; ++i ) {
                m_regular_season_end_playoff_points.Add( m_participant_info[i].participantId, 0 );
            }
        }

        /// <summary>
        /// Sets every participant's end-of-regular-season playoff bonus from bracket 0's final
        /// points order. This happens only when bracket 0 has PLAYOFF_END_BRACKET_POS and the
        /// current event is past bracket 0; earlier calls leave the existing values, which are 0
        /// after construction.
        /// </summary>
        private void create_regular_season_end_playoff_points_from_data() {
            ISeasonBracket seasonBracket = m_season_info.seasonBracketList[0];

            // Does this bracket use end of bracket points
            if( is_bit_set( seasonBracket.pointsRules, SeasonBracket.PointsRulesFlags.PLAYOFF_END_BRACKET_POS ) ) {
                // Are we asking for the points after the last race in this bracket? At the moment this is the way we can know that the playoff points have been determined by the results
                int numRacesInBracket = m_season_info.seasonBracketList[0].numRaces;
                if( this.get_current_event_idx() >= numRacesInBracket ) {
                    int indexOfLastRaceInBracket = ( m_season_info.seasonBracketList[0].numRaces - 1 );
                    ISPParticipantStandingsInfo[] pointsAtEndOfBracket = get_standings_info_through_event( indexOfLastRaceInBracket, GetStandingsInfoThroughEventOptions.INCLUDE_FINAL_EVENT );
                    // Points-only order decides the bonus, regardless of bracket 0's advancement
                    // rules.
                    Array.Sort( pointsAtEndOfBracket, SortByPoints );

                    for( int i = 0; i < pointsAtEndOfBracket.Length; ++i ) {
                        ParticipantId participantId = pointsAtEndOfBracket[i].participantId;
                        // Position i is zero-based, so the points leader gets 15 and second place
                        // gets 10.
                        m_regular_season_end_playoff_points[participantId] = this.calc_playoff_points_for_bracket_finish_position( i );
                    }
                }
            }
        }

        /// <summary>
        /// Builds from-scratch totals for each participant at event_idx under the given option. Ids
        /// are created from list indices, matching how the constructor assigned them. Wins in the
        /// bracket come from get_participant_wins_in_bracket_for_event, which ignores the option.
        /// </summary>
        private ISPParticipantStandingsInfo[] get_standings_info_through_event( int event_idx, GetStandingsInfoThroughEventOptions option ) {
            List<SPParticipantStandingsInfo> standings = new List<SPParticipantStandingsInfo>();
            for( int i = 0; i < m_participant_info.Count; ++i ) {
                ParticipantId id = new ParticipantId( i );
                standings.Add( new SPParticipantStandingsInfo( id, ( calc_championship_points_through_event( event_idx, id, option ) ), ( calc_playoff_points_through_event( event_idx, id, option ) ), calc_unapplied_playoff_points_through_event( id, event_idx ), get_participant_wins_to_event( event_idx, id, option ), get_participant_wins_in_bracket_for_event( event_idx, id ) ) );
            }

            return standings.ToArray();
        }

        /// <summary>
        /// Opens a log file in the directory named by the temp environment variable; the file name
        /// adds Career when upgrades are present, followed by the season id.
        /// </summary>
        private void start_log() {
            if( should_write_to_log_file() ) {
                bool careerMode = !( GSProxy.gameState.GetUpgrades() == null );
                string logCareerAddition = careerMode ? "Career" : String.Empty;
                string logFilename = "SeasonProgress" + logCareerAddition + m_season_info.id.ToString() + ".log";
                string filePath = System.IO.Path.Combine( System.Environment.GetEnvironmentVariable( "temp" ), logFilename );

                m_file_writer = new FileWriter( filePath, FileWriter.FileWriterOpenMode.CREATE );
            }
        }

        private void end_log() {
            if( ( should_write_to_log_file() == true ) && ( m_file_writer != null ) ) {
                m_file_writer.Close();
                m_file_writer = null;
            }
        }

        private void log_transaction( string transaction_type ) {
            if( should_write_to_log_file() ) {
                m_file_writer.WriteString( "\n\nTransaction: " + transaction_type + "\n\n" );
                dump_state();
            }
        }

        /// <summary>
        /// Writes the raw results, the displayed results, and the view models' cached standings and
        /// player values. It needs BeginCaching to have stored both view models.
        /// </summary>
        private void dump_state() {
            if( should_write_to_log_file() ) {
                // Standings Info
                m_file_writer.WriteString( "\n\n Raw Race Results \n\n" );
                for( int eventIdx = 0; eventIdx < m_race_results.Count; ++eventIdx ) {
                    List<ISPParticipantRaceResults> participantResults = m_race_results[eventIdx].finishPositionSortedParticipantRaceResults;
                    string trackName = m_season_info.seasonEventList[eventIdx].eventInfo.track.trackName;
                    m_file_writer.WriteString( "\n\n" + trackName + "\n\n" );
                    m_file_writer.WriteString( "finishPosition, driverName, stagePointsAccumulated, stageWins, fastestLap, lapsLed, qualifyPosition, speedRating\n" );
                    for( int j = 0; j < participantResults.Count; ++j ) {
                        IPersona persona = m_persona_list.GetById( GetParticipantSeasonInfo( participantResults[j].participantId ).personaId );
                        m_file_writer.WriteString( participantResults[j].finishPosition + ", " + persona.driverName + ", " + participantResults[j].stagePointsAccumulated +
                            ", " + participantResults[j].stagesWon + ", " + participantResults[j].fastestLap + ", " + participantResults[j].lapsLed +
                            ", " + participantResults[j].qualifyPosition + ", " + participantResults[j].speedRating + "\n" );

                    }
                }

                ISeasonProgressViewModel season_progress_vm = m_season_progress_vm;

                //Display Results Info
                m_file_writer.WriteString( "\n\n Display Results \n\n" );
                int last_event_to_display = this.IsSeasonFinished() ? m_season_info.seasonEventList.Count - 1 : this.get_current_event_idx() - 1;
                for( int i = 0; i <= last_event_to_display; ++i ) {
                    string trackName = m_season_info.seasonEventList[i].eventInfo.track.trackName;
                    m_file_writer.WriteString( "\n\n" + trackName + "\n\n" );
                    m_file_writer.WriteString( "finishPos, driverName, driverNumber, pointsThisEvent\n" );
                    SPParticipantResultDisplayRow[] race_results = season_progress_vm.GetEventResults( i );
                    for( int j = 0; j < race_results.Length; ++j ) {
                        m_file_writer.WriteString( race_results[j].finishPos + ", " + race_results[j].driverName + ", " + race_results[j].driverNumber + ", " + race_results[j].pointsThisEvent + "\n" );
                    }
                }

                //Display Standings Info
                m_file_writer.WriteString( "\n\n Points Sorted Display Standings \n\n" );
                SPParticipantStandingsDisplayRow[] raceStandings = season_progress_vm.GetPointsSortedStandings();
                display_standings_to_string( raceStandings );

                m_file_writer.WriteString( "\n\n Chase Sorted Display Standings \n\n" );
                SPParticipantStandingsDisplayRow[] chaseStandings = season_progress_vm.GetChaseSortedStandings();
                display_standings_to_string( chaseStandings );

                m_file_writer.WriteString( "\n\n Chase Grid Snapshots \n\n" );
                for( int i = 0; i < season_progress_vm.GetNumChaseBrackets(); ++i ) {
                    BracketSnapshot snapshot = season_progress_vm.GetPlayoffBracketStandings( i );
                    display_standings_to_string( snapshot.standings.ToArray() );
                }

                m_file_writer.WriteString( "\n\n Wins Needed List \n\n" );
                SPParticipantCriteriaNeededDisplayRow[] needWinsList = season_progress_vm.GetCurrentNeedWinsList();
                display_criteria_needed_to_string( needWinsList );

                m_file_writer.WriteString( "\n\n Points Needed List \n\n" );
                SPParticipantCriteriaNeededDisplayRow[] needPointsList = season_progress_vm.GetCurrentNeedPointsList();
                display_criteria_needed_to_string( needPointsList );

                ISeasonProgressPlayerViewModel season_progress_player_vm = m_season_progress_player_vm;

                // Player VM Debug
                m_file_writer.WriteString( "\n\n Player Finish Positions \n\n" );
                for( int i = 0; i <= last_event_to_display; ++i ) {
                    string trackName = m_season_info.seasonEventList[i].eventInfo.track.trackName;
                    int finishPos = season_progress_player_vm.GetFinishPos( i );
                    m_file_writer.WriteString( trackName + ", " + finishPos + "\n" );
                }

                m_file_writer.WriteString( "\n\n Player Cached Values \n\n" );
                m_file_writer.WriteString( "points pos: " + season_progress_player_vm.GetPointsPos() + "\n" );
                m_file_writer.WriteString( "bracket pos: " + season_progress_player_vm.GetBracketPos() + "\n" );
                m_file_writer.WriteString( "is in chase: " + season_progress_player_vm.IsInChase() + "\n" );
                m_file_writer.WriteString( "total season wins: " + season_progress_player_vm.GetTotalSeasonWins() + "\n" );
                m_file_writer.WriteString( "win streak: " + season_progress_player_vm.GetWinStreak() + "\n" );
                m_file_writer.WriteString( "persona id: " + season_progress_player_vm.GetPersonaId() + "\n" );
                m_file_writer.WriteString( "pre-race standing: \n" );

                var preRaceStandings = season_progress_player_vm.GetPreraceStanding();
                display_standing_to_string( preRaceStandings );
            }

        }

        private void display_standing_to_string( SPParticipantStandingsDisplayRow standing ) {
            if( should_write_to_log_file() == true ) {
                display_standings_to_string( new SPParticipantStandingsDisplayRow[] { standing } );
            }
        }

        private void display_standings_to_string( SPParticipantStandingsDisplayRow[] standings ) {
            if( should_write_to_log_file() ) {
                m_file_writer.WriteString( "pointsPos, bracketPos, driverName, driverNumber, participantId, winTotal, winsInCurrentBracket, plusMinus, advancing, playoffPoints, unappliedPlayoffPointschampionshipPoints\n" );
                for( int i = 0; i < standings.Length; ++i ) {
                    string participantIdStr = standings[i].participantId != null ? standings[i].participantId.m_val.ToString() : String.Empty;
                    m_file_writer.WriteString( standings[i].pointsPos + ", " + standings[i].bracketPos + ", " + standings[i].driverName + ", " + standings[i].driverNumber +
                    ", " + participantIdStr + ", " + standings[i].winTotal +
                    ", " + standings[i].winsInCurrentBracket + ", " + standings[i].plusMinus + ", " + standings[i].advancing + ", " + standings[i].playoffPoints +
                    ", " + standings[i].unappliedPlayoffPoints + ", " + standings[i].championshipPoints + "\n" );
                }
            }
        }

        private void display_criteria_needed_to_string( SPParticipantCriteriaNeededDisplayRow[] criteria_needed_list ) {
            if( should_write_to_log_file() ) {
                m_file_writer.WriteString( "driverName, driverNumber, participantId, winsNeeded, pointsNeeded\n" );
                for( int i = 0; i < criteria_needed_list.Length; ++i ) {
                    m_file_writer.WriteString( criteria_needed_list[i].driverName + ", " + criteria_needed_list[i].driverNumber + ", " +
                    criteria_needed_list[i].participantId.m_val + ", " + criteria_needed_list[i].winsNeeded + ", " + criteria_needed_list[i].pointsNeeded + "\n" );
                }
            }
        }

        /// <summary>
        /// Clamped to the last event index once the season is finished, so callers can always index
        /// seasonEventList with it.
        /// </summary>
        private int get_current_event_idx() {
            return ( is_season_finished() ? ( m_season_info.seasonEventList.Count - 1 ) : m_race_results.Count );
        }

        private SPParticipantSeasonInfo get_participant_season_info( ParticipantId id ) {
            return m_participant_info[id.m_val];
        }

        /// <summary>
        /// Finished once there is a result for every scheduled event.
        /// </summary>
        private bool is_season_finished() {
            return m_race_results.Count >= m_season_info.seasonEventList.Count;
        }

        /// <summary>
        /// Builds a participant's season stats by scanning every submitted race; races without an
        /// entry for the participant add nothing.
        /// </summary>
        private ParticipantSeasonStats calc_season_stats( ParticipantId participant_id ) {
            ParticipantSeasonStats participantStats = new ParticipantSeasonStats( participant_id );
            participantStats.participantId = participant_id;

            for( int i = 0; i < m_race_results.Count; ++i ) {
                List<ISPParticipantRaceResults> participants = m_race_results[i].finishPositionSortedParticipantRaceResults;
                for( int j = 0; j < participants.Count; ++j ) {
                    ISPParticipantRaceResults participant = participants[j];
                    if( participant.participantId == participant_id ) {

                        ++participantStats.races;
                        participantStats.lapsCompleted += participant.lapsCompleted;
                        participantStats.lapsLed += participant.lapsLed;
                        if( participant.qualifyPosition == 1 ) { ++participantStats.poleQualifies; }
                        // Finish positions are zero-based, so < 20 counts places 1 through 20, and
                        // likewise for top 10 and top 5.
                        if( participant.finishPosition < 20 ) { ++participantStats.top20s; }
                        if( participant.finishPosition < 10 ) { ++participantStats.top10s; }
                        if( participant.finishPosition < 5 ) { ++participantStats.top5s; }
                        if( participant.finishPosition == 0 ) { ++participantStats.wins; }
                        // Stops at the first entry found for this participant in the race.
                        break;
                    }
                }
            }

            return participantStats;
        }

        // member variables

        // used for temp calculation only
        private Dictionary<ParticipantId, int> m_regular_season_end_playoff_points;

        /// <summary>
        /// One entry per submitted event: the list index is the event index, and Count is the
        /// number of races run.
        /// </summary>
        private List<SPRaceResults> m_race_results = new List<SPRaceResults>();
        /// <summary>
        /// The list index equals participantId.m_val, and lookups throughout index it directly by
        /// id.
        /// </summary>
        private List<SPParticipantSeasonInfo> m_participant_info = new List<SPParticipantSeasonInfo>();
        /// <summary>
        /// Running totals kept in SortByPoints order after each update; index 0 is treated as the
        /// points leader.
        /// </summary>
        private List<ISPParticipantStandingsInfo> m_points_sorted_standings = new List<ISPParticipantStandingsInfo>();
        private int m_last_event_idx_points_sorted_for = 0;
        private ISeasonInfo m_season_info;

        private ParticipantId m_player_participant_id;
        private CarAppearanceId m_player_appearance_id;

        /// <summary>
        /// View models notified after each submit, remove and commit; BeginCaching fills this list
        /// and EndCaching clears it.
        /// </summary>
        private List<ISeasonProgressUpdateable> m_season_progress_observers = new List<ISeasonProgressUpdateable>();

        private FileWriter m_file_writer;

        ISeasonProgressViewModel m_season_progress_vm;
        ISeasonProgressPlayerViewModel m_season_progress_player_vm;

        IPersonaList m_persona_list;

        /// <summary>
        /// Assigns participant ids 0 to n-1 in persona list order and records the player's id by
        /// matching persona id. A season that starts in a chase bracket gets seeded standings;
        /// otherwise everyone starts at zero in id order.
        /// </summary>
        public SeasonProgress( ISeasonInfo info, IPersonaList seasonParticipants, PersonaId player_persona_id, CarAppearanceId player_appearance_id ) {
            m_persona_list = seasonParticipants;

            m_player_appearance_id = player_appearance_id;

            m_season_info = info;
            for( int i = 0; i < seasonParticipants.Count; ++i ) {
                ParticipantId participantId = new ParticipantId( i );
                // If no persona matches, m_player_participant_id keeps its default value.
                if( seasonParticipants[i].id == player_persona_id ) {
                    m_player_participant_id = participantId;
                }

                m_participant_info.Add( new SPParticipantSeasonInfo( seasonParticipants[i].id, participantId ) );
            }

            init_regular_season_end_playoff_points();

            // initial standings are all zero unless it's a chase session
            m_points_sorted_standings = new List<ISPParticipantStandingsInfo>();
            m_last_event_idx_points_sorted_for = 0;
            // Chase-start seeding: the player is added first, with 1500 points, ahead of the
            // car-limit check applied to the others.
            if( info.seasonBracketList[0].isChase ) {
                // Make sure the player is in the standings!  Even if they didn't finish the regular season
                m_points_sorted_standings.Add( new SPParticipantStandingsInfo( new ParticipantId( m_player_participant_id.m_val ), 1500, 0, 0, 0, 0 ) );

                for( int i = 0; i < m_participant_info.Count; i++ ) {
                    ISPParticipantSeasonInfo participantInfo = m_participant_info[i];
                    if( i != m_player_participant_id.m_val ) {

                        if( m_points_sorted_standings.Count < DORNEMEXOptionsHub.GetMaxRacingCars( m_season_info.leagueType ) ) {

                            // Random.Range with floats can return either end, so after rounding
                            // the base is 600 to 800, plus the persona's chaseWeight.
                            int randomStartingPoints = Mathf.RoundToInt( UnityEngine.Random.Range( 600f, 800f ) ) + seasonParticipants.GetById( m_participant_info[i].personaId ).aiSkill.chaseWeight;
                            m_points_sorted_standings.Add( new SPParticipantStandingsInfo( participantInfo.participantId, randomStartingPoints, 0, 0, 0, 0 ) );
                        }
                        else {
                            // Once the league's car limit is reached, the remaining drivers enter
                            // with 0 points.
                            m_points_sorted_standings.Add( new SPParticipantStandingsInfo( participantInfo.participantId, 0, 0, 0, 0, 0 ) );

                        }
                    }
                }
                m_points_sorted_standings.Sort( SortByPoints );
            }
            else {
                // Regular-season start: all totals are zero and left in id order.
                for( int i = 0; i < m_participant_info.Count; i++ ) {
                    m_points_sorted_standings.Add( new SPParticipantStandingsInfo( new ParticipantId( i ), 0, 0, 0, 0, 0 ) );
                }
            }

            // Initialize to starting chase season resumption if necessary --  this is a hack to allow random chase on top of a chase session.  New bracket structure should resolve this.
            if( info.seasonBracketList[0].isChase ) {
                // Second pass for chase-start seasons, over the freshly sorted seeded list.
                List<ISPParticipantStandingsInfo> newInitStandings = new List<ISPParticipantStandingsInfo>();
                for( int i = 0; i < m_points_sorted_standings.Count; ++i ) {
                    ISPParticipantStandingsInfo info_item = m_points_sorted_standings[i];

                    ParticipantId participantId = m_points_sorted_standings[i].participantId;

                    // The top numChaseDrivers of bracket 0 by seeded points reset to bracket 0's
                    // base points with no playoff points; the seeded random totals only decide who
                    // makes the field.
                    if( i < m_season_info.seasonBracketList[0].numChaseDrivers ) {
                        int championshipPoints = calc_init_bracket_champ_points( 0 /*no bonus points */, participantId, 0 );
                        info_item = new SPParticipantStandingsInfo( participantId, championshipPoints, 0, 0, m_points_sorted_standings[i].totalWins, 0 );
                    }
                    else {
                        // Drivers outside the field are marked -1, so the points calculators treat
                        // them as never having qualified.
                        m_participant_info[participantId.m_val].furthestBracketReachedIdx = -1;
                    }

                    newInitStandings.Add( info_item );
                }

                m_points_sorted_standings = newInitStandings;
                // newInitStandings and m_points_sorted_standings refer to the same list here, so
                // this sorts the stored standings.
                newInitStandings.Sort( SortByPoints );
            }
        }
    }
    #endregion
}
