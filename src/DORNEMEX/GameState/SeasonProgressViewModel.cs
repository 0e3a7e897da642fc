/*
 * Turns an ISeasonProgress and its ISeasonInfo into display rows for the view: championship
 * standings, per-event race results, one snapshot per playoff bracket, and lists of drivers who
 * need wins or points to make the next cut. The constructor runs init, which must find the first
 * playoff bracket before building snapshots, because the snapshot count and slot offsets depend on
 * it. After that, the ISeasonProgressUpdateable notifications patch this state in place: submit
 * appends results, remove drops the newest results, commit refreshes standings, and a new season
 * clears and rebuilds everything. Chase-ordered views are made by re-sorting a copy of the
 * points-ordered rows on bracketPos.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DORNEMEX.Types;
using UnityEngine;
namespace DORNEMEX.GameState
{
	/// <summary>
	/// Per-instance view-model for season progress to decouple the view-impl from the model
	/// </summary>
	public class SeasonProgressViewModel : ISeasonProgressViewModel, ISeasonProgressUpdateable
	{
		/// <summary>
		/// Derived from m_first_playoff_bracket; false when FindFirstPlayoffBracketIdx returns -1.
		/// </summary>
		private bool												m_has_playoffs;
		private bool												m_are_playoffs_active;
		/// <summary>
		/// Absolute bracket index of the first playoff bracket; snapshot slot i holds bracket i +
		/// this value.
		/// </summary>
		private int 												m_first_playoff_bracket;
		/// <summary>
		/// Bracket of the clamped current event, refreshed after every notification; IsChaseActive
		/// reads it.
		/// </summary>
		private ISeasonBracket 										m_current_bracket_info;
		/// <summary>
		/// Rows in championship-points order; each row's bracketPos allows a copy to be sorted into
		/// chase order.
		/// </summary>
		private List<SPParticipantStandingsDisplayRow>				m_points_sorted_display_standings;
		/// <summary>
		/// One slot per bracket from the first playoff bracket to the last, plus a trailing winner
		/// slot. With 5 brackets and playoffs starting at 2, that gives 3 bracket slots and 4
		/// entries in all.
		/// </summary>
		private List<BracketSnapshot>								m_bracket_snapshots;
		/// <summary>
		/// Cleared and refilled in place by update_criteria_needed_lists, and only while a next
		/// bracket exists.
		/// </summary>
		private List<SPParticipantCriteriaNeededDisplayRow>			m_current_need_wins_list;
		private List<SPParticipantCriteriaNeededDisplayRow>			m_current_need_points_list;
		/// <summary>
		/// Outer index is the event index, so rows must be appended in event order and removed from
		/// the end to keep the two aligned.
		/// </summary>
		private List<List<SPParticipantResultDisplayRow>>			m_results_display_rows;

		public SeasonProgressViewModel(ISeasonProgress season_progress, ISeasonInfo season_info)
		{
			init(season_progress, season_info);
		}

		/// <summary>
		/// Call order matters: snapshots need m_first_playoff_bracket, and the criteria lists need
		/// the chase-sorted rows built here.
		/// </summary>
		private void init(ISeasonProgress season_progress, ISeasonInfo season_info)
		{
			find_first_playoff_bracket(season_info);
			init_race_results(season_progress, season_info);
			init_bracket_snapshots(season_progress, season_info);

			// A finished season is clamped to the last event, so the seasonEventList lookups below
			// stay in range.
			var current_event_idx = get_valid_current_event_idx(season_progress, season_info);

			update_current_bracket_info(season_progress);

			var standings_sorted_by_points	= season_progress.GetCurrentStandingsInfo();
			var standings_sorted_by_chase	= season_progress.SortStandingsInfoForBracket(standings_sorted_by_points, season_info.seasonEventList[current_event_idx].seasonBracketIdx);
			// keeping both lists in a local var to minise contruction of new objects during runtime and conveniently sorting later
			m_points_sorted_display_standings = create_standings_display_list(season_progress, season_info, standings_sorted_by_points, standings_sorted_by_chase, current_event_idx);
			// The copy shares the row objects but has its own order, so sorting it leaves the
			// points-ordered field unchanged.
			var chase_sorted_display_standings = new List<SPParticipantStandingsDisplayRow>(m_points_sorted_display_standings.ToArray());
			chase_sorted_display_standings.Sort(sort_by_chase_bracket);

			// Both lists are created before the update call because it clears and refills them
			// instead of assigning new ones.
			m_current_need_points_list	= new List<SPParticipantCriteriaNeededDisplayRow>();
			m_current_need_wins_list		= new List<SPParticipantCriteriaNeededDisplayRow>();
			update_criteria_needed_lists(season_progress, season_info, chase_sorted_display_standings);
		}

		/// <summary>
		/// Covers every event when the season is finished, otherwise only events before the current
		/// one. For example, a current index of 3 adds events 0, 1 and 2.
		/// </summary>
		private void init_race_results(ISeasonProgress season_progress, ISeasonInfo season_info)
		{
			m_results_display_rows = new List<List<SPParticipantResultDisplayRow>>();

			var results_length = season_progress.IsSeasonFinished() ? season_info.seasonEventList.Count : season_progress.GetCurrentEventIdx();
			for(int i = 0; i < results_length; i++)
				add_race_results(i, season_progress);
		}

		private void init_bracket_snapshots(ISeasonProgress season_progress, ISeasonInfo season_info)
		{
			// With no playoffs this is 0, so no bracket or winner snapshots are made.
			var snapshots_length = m_has_playoffs ? (season_info.seasonBracketList.Count - m_first_playoff_bracket) : 0;
			m_bracket_snapshots = new List<BracketSnapshot>(snapshots_length);

			var current_event_idx = get_valid_current_event_idx(season_progress, season_info);

			// find the first event within the first bracket
			var last_event_idx = 0;
			// Sums the races of all pre-playoff brackets. With brackets of 10 and 16 races, this
			// gives 26, the count of events before the first playoff bracket.
			for(int i = 0; i < m_first_playoff_bracket; i++)
				last_event_idx += season_info.seasonBracketList[i].numRaces;

			for(int i = 0; i < snapshots_length; i++)
			{
				m_bracket_snapshots.Add(new BracketSnapshot());

				var current_bracket_idx	= i + m_first_playoff_bracket;
				// Continuing the example, a 3-race first playoff bracket brings the total to 29,
				// and the one-time decrement gives 28, the last event of that bracket. Later
				// passes only add race counts, because the offset carries over.
				last_event_idx			+= season_info.seasonBracketList[current_bracket_idx].numRaces;

				// ignore the last event of the current (non-playoff) bracket since it belongs to the first playoff bracket
				if(i == 0)
					last_event_idx--;

				// don't go beyond latest event
				var event_idx				= last_event_idx;
				var standings_info_options	= GetStandingsInfoThroughEventOptions.INCLUDE_FINAL_EVENT;
				// For a bracket whose last event hasn't been reached, standings are taken at the
				// current event instead, leaving that event out unless the season has finished.
				if(last_event_idx >= current_event_idx)
				{
					event_idx						= current_event_idx;
					standings_info_options			= season_progress.IsSeasonFinished() ? GetStandingsInfoThroughEventOptions.INCLUDE_FINAL_EVENT : GetStandingsInfoThroughEventOptions.EXCLUDE_FINAL_EVENT;
				}
			
				var standings_sorted_by_points	= season_progress.GetStandingsInfoThroughEvent(event_idx, standings_info_options);
				var standings_sorted_by_chase	= season_progress.SortStandingsInfoForBracket(standings_sorted_by_points, season_info.seasonEventList[event_idx].seasonBracketIdx);
				var standings_display_rows		= create_standings_display_list(season_progress, season_info, standings_sorted_by_points, standings_sorted_by_chase, event_idx);
			
				standings_display_rows.Sort(sort_by_chase_bracket);
				
				// the only time we know how many eliminated is after the NEXT bracket starts up (contains another cut)
				if(current_bracket_idx < season_info.seasonBracketList.Count - 1)
					m_bracket_snapshots[i].elimination_count = season_info.seasonBracketList[current_bracket_idx].numChaseDrivers - season_info.seasonBracketList[current_bracket_idx+1].numChaseDrivers;

				// have we calculated the standings for this bracket or if not are there existing standings?
				if(current_bracket_idx <= season_info.seasonEventList[event_idx].seasonBracketIdx)
				{
					var num_cutoff		= season_info.seasonBracketList[current_bracket_idx].numChaseDrivers;
					m_bracket_snapshots[i].standings	= standings_display_rows.GetRange(0, num_cutoff);
				}
				else // create a truncated list based on what we've calculated so far
				{
					// Placeholder-filled list, with only qualified leaders filled in; see
					// create_future_bracket_snapshot.
					var snapshot_standings = create_future_bracket_snapshot(season_progress, season_info, standings_display_rows, current_bracket_idx);
					m_bracket_snapshots[i].standings = snapshot_standings;
				}
			}

			// add an empty bracket for when the winner is retired
			if(m_bracket_snapshots.Count > 0)
			{
				var winner_snapshot = new BracketSnapshot();
				winner_snapshot.standings = create_empty_list<SPParticipantStandingsDisplayRow>(1);
				if(season_progress.IsSeasonFinished())
				{
					var last_bracket_idx = m_bracket_snapshots.Count - 1;
					var out_of_bounds_bracket_idx = season_info.seasonBracketList.Count;
					var last_bracket_standings = m_bracket_snapshots[last_bracket_idx].standings;
					winner_snapshot.standings = create_future_bracket_snapshot(season_progress, season_info, last_bracket_standings, out_of_bounds_bracket_idx);
				}
				m_bracket_snapshots.Add(winner_snapshot);
			}
		}

		/// <summary>
		/// Fills the list with default instances so callers can replace entries by index. A length
		/// of 0 gives an empty list.
		/// </summary>
		private List<T> create_empty_list<T>(int length) where T : new()
		{
			List<T> ret = new List<T>(length);
			for(int i = 0; i < length; i++)
				ret.Add(new T());
			return ret;
		}

		/// <summary>
		/// Builds a preview for bracket_idx. It has numChaseDrivers slots, or 1 when the index is
		/// past the last bracket. In a finished season only slot 0 is set, from the first chase
		/// row. Otherwise, rows are copied from the top of chase order until the first driver
		/// without a win in the current bracket, or whose furthest bracket is below bracket_idx -
		/// 1. Remaining slots keep default rows. While the season is running, the input needs at
		/// least as many rows as slots.
		/// </summary>
		private List<SPParticipantStandingsDisplayRow> create_future_bracket_snapshot(ISeasonProgress season_progress, ISeasonInfo season_info, List<SPParticipantStandingsDisplayRow> chase_sorted_display_standings, int bracket_idx)
		{
			var num_chase_to_display = bracket_idx >= season_info.seasonBracketList.Count ? 1 : season_info.seasonBracketList[bracket_idx].numChaseDrivers;
			var future_bracket_snapshot = create_empty_list<SPParticipantStandingsDisplayRow>(num_chase_to_display);
			if(season_progress.IsSeasonFinished())
			{
				future_bracket_snapshot[0] = chase_sorted_display_standings[0];
				return future_bracket_snapshot;
			}
			for(int i = 0; i < future_bracket_snapshot.Count; i++)
			{
				var driver_positions_season_info		= season_progress.GetParticipantSeasonInfo(chase_sorted_display_standings[i].participantId);
				// bracket_idx is the upcoming bracket, so a driver still counts if they reached
				// the bracket just before it.
				var is_driver_still_in_running			= driver_positions_season_info.furthestBracketReachedIdx >= bracket_idx - 1;
				var driver_has_advanced_out_of_gateway	= chase_sorted_display_standings[i].winsInCurrentBracket > 0;
				if(driver_has_advanced_out_of_gateway && is_driver_still_in_running)
					future_bracket_snapshot[i] = chase_sorted_display_standings[i];
				else
					break;
			}
			return future_bracket_snapshot;
		}

		/// <summary>
		/// Builds one event's rows and appends them, so it must be called for events in order. Each
		/// result's participant must appear in that event's standings, because their championship
		/// points come from the matching entry. A duplicate participant id in the standings makes
		/// Dictionary.Add throw.
		/// </summary>
		private void add_race_results(int event_idx, ISeasonProgress season_progress)
		{
			var participant_race_results			= season_progress.GetRaceResults(event_idx).participantRaceResults.ToArray();
			var current_standings					= season_progress.GetStandingsInfoForEvent(event_idx);
			IDictionary<ParticipantId, ISPParticipantStandingsInfo> participant_map_to_standing_info	= new Dictionary<ParticipantId, ISPParticipantStandingsInfo>();
			for(int i = 0; i < current_standings.Length; i++)
				participant_map_to_standing_info.Add(current_standings[i].participantId, current_standings[i]);
			var results_display_rows = new List<SPParticipantResultDisplayRow>(participant_race_results.Length);
			for(int i = 0; i < participant_race_results.Length; i++)
			{
				ISPParticipantStandingsInfo participant_standing		= null;
				var res													= participant_map_to_standing_info.TryGetValue(participant_race_results[i].participantId, out participant_standing);

				var race_result_info									= participant_race_results[i];
				var persona												= get_persona_from_participant_id(season_progress, race_result_info.participantId);
				// The car number image is taken from the proxy persona, while the name and car
				// number come from the participant's own persona.
				var proxy_persona										= get_persona_from_persona_id(race_result_info.proxyPersonaId);

				results_display_rows.Add(new SPParticipantResultDisplayRow(race_result_info.participantId, race_result_info.finishPosition, persona.driverName, PersonaAssetWarehouse.GetCarNumberImage(proxy_persona), persona.carNumber, participant_standing.championshipPoints));
			}
			// Sorted by ascending finish position, so GetResultsForEventAtPosition can index by
			// finishing order.
			results_display_rows.Sort(sort_results_display_by_finish_pos);
			m_results_display_rows.Add(results_display_rows);
		}

		/// <summary>
		/// Drops the newest event's rows, undoing the latest add_race_results.
		/// </summary>
		private void remove_race_results()
		{
			m_results_display_rows.RemoveAt(m_results_display_rows.Count - 1);
		}

		/// <summary>
		/// Refreshes the points-ordered rows and, during a chase, the snapshots for the current and
		/// next bracket.
		/// </summary>
		private void update_standings(bool look_at_next_event, ISeasonProgress season_progress)
		{
			var season_info								= season_progress.GetSeasonInfo();
			var look_at_next_event_offset				= look_at_next_event ? 0 : -1;
			// The finished case uses the last event. Otherwise it uses the current index, minus
			// one when look_at_next_event is false. For example, a current index of 5 gives 4; a
			// current index of 0 gives -1, which is raised to 0 below.
			var num_qualified_events_helps_us_calculate	= season_progress.IsSeasonFinished() ? season_info.seasonEventList.Count - 1 : season_progress.GetCurrentEventIdx() + look_at_next_event_offset;
			if(num_qualified_events_helps_us_calculate < 0)
				num_qualified_events_helps_us_calculate = 0;

			var bracket_idx						= season_info.seasonEventList[num_qualified_events_helps_us_calculate].seasonBracketIdx;
			// Standings always come from the current totals; the chosen event only decides the
			// bracket and the cutoffs.
			var standings_sorted_by_points		= season_progress.GetCurrentStandingsInfo();
			var standings_sorted_by_bracket		= season_progress.SortStandingsInfoForBracket(season_progress.GetCurrentStandingsInfo(), bracket_idx);
			m_points_sorted_display_standings	= create_standings_display_list(standings_sorted_by_points, standings_sorted_by_bracket, num_qualified_events_helps_us_calculate, season_progress);

			// Snapshots are only touched during chase brackets.
			if(season_info.seasonBracketList[bracket_idx].isChase)
			{
				// keeping both lists in a local var to minise contruction of new objects during runtime and conveniently sorting later
				var points_sorted_display_standings	= new List<SPParticipantStandingsDisplayRow>(m_points_sorted_display_standings.ToArray());
				// This copy is re-sorted into bracket-position order; its top
				// num_drivers_in_bracket rows become the current snapshot.
				points_sorted_display_standings.Sort(sort_by_chase_bracket);
				var num_drivers_in_bracket			= season_info.seasonBracketList[bracket_idx].numChaseDrivers;
				// Converts an absolute bracket index into a snapshot slot. next_bracket_idx is a
				// slot index, and the preview is given the matching bracket index bracket_idx + 1.
				var bracket_offset_for_state		= bracket_idx - m_first_playoff_bracket;
				var next_bracket_idx				= bracket_offset_for_state + 1;
				m_bracket_snapshots[bracket_offset_for_state].standings		= points_sorted_display_standings.GetRange(0, num_drivers_in_bracket);
				// With playoffs starting at bracket 2 and brackets 2 to 4, bracket 4 maps to slot
				// 2. Its next slot is 3, the winner slot, and bracket 5 is past the end, so that
				// preview has a single row.
				m_bracket_snapshots[next_bracket_idx].standings				= create_future_bracket_snapshot(season_progress, season_info, points_sorted_display_standings, bracket_idx + 1);
			}
		}

		/// <summary>
		/// Requires a valid current event index, which the clamp provides even after the season
		/// ends.
		/// </summary>
		private void update_current_bracket_info(ISeasonProgress season_progress)
		{
			var season_info				= get_season_info(season_progress);
			var current_event_idx		= get_valid_current_event_idx(season_progress, season_info);
			var current_bracket_idx		= season_info.seasonEventList[current_event_idx].seasonBracketIdx;
			m_current_bracket_info		= season_info.seasonBracketList[current_bracket_idx];
		}

		private int get_valid_current_event_idx(ISeasonProgress season_progress, ISeasonInfo season_info)
		{
			return season_progress.IsSeasonFinished() ? (season_info.seasonEventList.Count - 1) : season_progress.GetCurrentEventIdx();
		}
		
		/// <summary>
		/// Overload that reads the season info from the progress before delegating.
		/// </summary>
		private List<SPParticipantStandingsDisplayRow> create_standings_display_list(ISPParticipantStandingsInfo[] points_sorted_standings, ISPParticipantStandingsInfo[] chase_sorted_standings, int event_idx, ISeasonProgress season_progress)
		{
			var season_info											= get_season_info(season_progress);
			return create_standings_display_list(season_progress, season_info, points_sorted_standings, chase_sorted_standings, event_idx);
		}

		/// <summary>
		/// Builds one row per driver in points order, each carrying its chase position and a points
		/// gap to the cut line. When a next bracket exists, the line is the last advancing chase
		/// position and the first eliminated position just below it. Without a next bracket, both
		/// reference values are the chase leader's points. chase_sorted_standings must not be
		/// empty.
		/// </summary>
		private List<SPParticipantStandingsDisplayRow> create_standings_display_list(ISeasonProgress season_progress, ISeasonInfo season_info, ISPParticipantStandingsInfo[] points_sorted_standings, ISPParticipantStandingsInfo[] chase_sorted_standings, int event_idx)
		{
			// setup cutoff for eliminated drivers
			// we need the driver who finished eliminated, their points will dictate what the next bracket's cutoff is for eliminated drivers
			var championship_points					= chase_sorted_standings[0].championshipPoints;
			var eliminated_driver_cutoff_points		= chase_sorted_standings[0].championshipPoints;
			var current_bracket_idx					= season_info.seasonEventList[event_idx].seasonBracketIdx;

			// setup cutoff for remaining chase drivers (at the time of the race)
			var next_bracket_idx				= current_bracket_idx + 1;
			var next_bracket_idx_chase_cutoff	= 0; // default to 0 in the case the season has finished
			if(next_bracket_idx < season_info.seasonBracketList.Count)
			{
				next_bracket_idx_chase_cutoff					= season_info.seasonBracketList[next_bracket_idx].numChaseDrivers - 1;
				championship_points								= chase_sorted_standings[next_bracket_idx_chase_cutoff].championshipPoints;
				// The index is clamped so that when the field is only as large as the next
				// bracket, the eliminated reference falls back to the last driver.
				eliminated_driver_cutoff_points					= chase_sorted_standings[Mathf.Min(next_bracket_idx_chase_cutoff + 1, chase_sorted_standings.Length - 1)].championshipPoints;
			}

			// Maps each participant to their chase position. Dictionary.Add throws on a repeated
			// participant id.
			var participant_to_bracket_position	= new Dictionary<ParticipantId, int>(chase_sorted_standings.Length);
			for(int i = 0; i < chase_sorted_standings.Length; i++)
				participant_to_bracket_position.Add(chase_sorted_standings[i].participantId, i);

			var standings_display_rows		= new List<SPParticipantStandingsDisplayRow>(points_sorted_standings.Length);
			var bracket_is_chase			= season_info.seasonBracketList[current_bracket_idx].isChase;
			for(int i = 0; i < points_sorted_standings.Length; i++)
			{
				var driver								= points_sorted_standings[i];
				var persona								= get_persona_from_participant_id(season_progress, driver.participantId);
				var driver_name							= persona.driverName;
				var driver_positions_season_info		= season_progress.GetParticipantSeasonInfo(driver.participantId);
				// Compares against the bracket of event_idx, not the bracket the season is in now.
				var is_driver_still_in_running			= driver_positions_season_info.furthestBracketReachedIdx >= current_bracket_idx;
				var driver_has_advanced_out_of_gateway	= driver.winsInCurrentBracket > 0;
				var should_display_wins_toward_bracket	= bracket_is_chase && is_driver_still_in_running && driver_has_advanced_out_of_gateway;
				// A finished season overrides the chase logic: only the points leader at index 0
				// is flagged.
				if(season_progress.IsSeasonFinished())
					should_display_wins_toward_bracket	= i == 0;
				var should_display_points_behind_leader	= is_driver_still_in_running && season_info.hasChase;

				standings_display_rows.Add(new SPParticipantStandingsDisplayRow(
					points_sorted_standings[i].participantId,
					driver_name,
					i,
					participant_to_bracket_position[driver.participantId],
					PersonaAssetWarehouse.GetCarNumberImage(persona),
					persona.carNumber,
					points_sorted_standings[i].winsInCurrentBracket,
					points_sorted_standings[i].totalWins,
					points_sorted_standings[i].championshipPoints,
					points_sorted_standings[i].playoffPoints,
					points_sorted_standings[i].unappliedPlayoffPoints,
					points_sorted_standings[i].championshipPoints - (participant_to_bracket_position[driver.participantId] > next_bracket_idx_chase_cutoff ? eliminated_driver_cutoff_points : championship_points),
					should_display_wins_toward_bracket,
					should_display_points_behind_leader
				));
			}

			return standings_display_rows;
		}

		/// <summary>
		/// Overload that reads the season info from the progress before delegating.
		/// </summary>
		private void update_criteria_needed_lists(List<SPParticipantStandingsDisplayRow> chase_sorted_standings, ISeasonProgress season_progress)
		{
			var season_info	= get_season_info(season_progress);
			update_criteria_needed_lists(season_progress, season_info, chase_sorted_standings);
		}

		/// <summary>
		/// Rebuilds the need-wins and need-points lists against the cut line of the next bracket.
		/// Nothing changes when there is no next bracket, so the previous contents remain.
		/// </summary>
		private void update_criteria_needed_lists(ISeasonProgress season_progress, ISeasonInfo season_info, List<SPParticipantStandingsDisplayRow> chase_sorted_standings)
		{
			var current_event_idx		= get_valid_current_event_idx(season_progress, season_info);
			var current_bracket_idx		= season_info.seasonEventList[current_event_idx].seasonBracketIdx;
			var next_bracket_idx		= current_bracket_idx + 1;

			var is_chase					= next_bracket_idx < season_info.seasonBracketList.Count;
			if(is_chase)
			{
				// the low man in the race that will trump the pick-up only due to having a win already (need-wins list)
				// or having more points than last place overall without having a win (neeed-points)
				var winning_chase_driver_pos	= season_info.seasonBracketList[next_bracket_idx].numChaseDrivers - 1;

				// Both reference values come from the row at the cut line in chase order, so the
				// list needs more rows than winning_chase_driver_pos.
				var lowest_win_total				= chase_sorted_standings[winning_chase_driver_pos].winTotal;
				var current_end_of_bracket_points	= chase_sorted_standings[winning_chase_driver_pos].championshipPoints;

				// these are potential trump cards only by wins
				var need_wins_participants			= season_progress.GetSubsetOfParticipantsThatNeedWinsForCurrentBracket();
				// Both lists keep the same instances across calls; only their contents are
				// replaced.
				m_current_need_wins_list.Clear();
				for(int i = 0; i < need_wins_participants.Length; i++)
				{
					var persona					= get_persona_from_participant_id(season_progress, need_wins_participants[i].participantId);
					// Example: the line driver has 3 wins and 2000 points. A driver with 1 win and
					// 1990 points gets 3 - 1 = 2, plus 1 for not exceeding the line, giving 3.
					// Their points needed are 2001 - 1990 = 11.
					var needed_wins				= lowest_win_total - need_wins_participants[i].totalWins;
					if(need_wins_participants[i].championshipPoints <= current_end_of_bracket_points)
					{
						// they need one less win if their points total themselves will get them a pick-up
						// the only restriction of a pick-up from less wins would be not having enough points (but they have the most points among those without wins)
						needed_wins++;
					}
					var needed_points_to_tie	= (current_end_of_bracket_points + 1) - need_wins_participants[i].championshipPoints;
					m_current_need_wins_list.Add(new SPParticipantCriteriaNeededDisplayRow(need_wins_participants[i].participantId, persona.driverName, PersonaAssetWarehouse.GetCarNumberImage(persona), persona.carNumber, needed_wins, needed_points_to_tie));
				}

				// these drivers can only 'trump the line' based on points alone (they don't have a win as of yet)
				var need_points_participants	= season_progress.GetSubsetOfParticipantsThatNeedPointsForCurrentBracket();
				m_current_need_points_list.Clear();
				// Points here are measured against one more than the line. Needed wins get no
				// adjustment for the driver's points.
				for(int i = 0; i < need_points_participants.Length; i++)
				{
					var persona					= get_persona_from_participant_id(season_progress, need_points_participants[i].participantId);
					var needed_wins				= lowest_win_total - need_points_participants[i].totalWins;
					var needed_points			= 0;// they've calculated their extra win points already
					needed_points	= (current_end_of_bracket_points + 1) - need_points_participants[i].championshipPoints;
					m_current_need_points_list.Add(new SPParticipantCriteriaNeededDisplayRow(need_points_participants[i].participantId,  persona.driverName, PersonaAssetWarehouse.GetCarNumberImage(persona), persona.carNumber, needed_wins, needed_points));
				}
			}
		}

		/// <summary>
		/// The index is -1 when the season has no playoff bracket, and m_has_playoffs records that.
		/// </summary>
		private void find_first_playoff_bracket(ISeasonInfo season_info)
		{
			// hard-coded first since we only have one and since winners can leave the play-offs more than once it's complicated (and unnecessary)
			m_first_playoff_bracket = season_info.FindFirstPlayoffBracketIdx();
			m_has_playoffs = m_first_playoff_bracket != -1;
		}

		#region localized state get
		/// <summary>
		/// Reads the global game state rather than a passed-in progress. IsParticipantInPlayoffs
		/// relies on this.
		/// </summary>
		private ISeasonProgress get_season_progress()
		{
			var ret = GSProxy.gameState.GetSeasonProgress();
			
			return ret;
		}

		private ISeasonInfo get_season_info(ISeasonProgress season_progress)
		{
			var ret = season_progress.GetSeasonInfo();
			
			return ret;
		}
		#endregion localized state get

		private IPersona get_persona_from_participant_id(ISeasonProgress season_progress, ParticipantId participant_id)
		{
			var participant_season_info			= season_progress.GetParticipantSeasonInfo(participant_id);
			var persona_id						= participant_season_info.personaId;
			return get_persona_from_persona_id(persona_id);
		}

		/// <summary>
		/// Player persona ids are looked up in the game data provider's persona list; any other id
		/// is searched across all leagues.
		/// </summary>
		private IPersona get_persona_from_persona_id(PersonaId persona_id)
		{
			var ret = PersonaId.IsPlayerPersonaId(persona_id) ? GSProxy.gameState.GetGameDataProvider().personaList.GetById(persona_id) : InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetPersonaFromAnyLeagueByPersonaId(persona_id);
			return ret;
		}

		/// <summary>
		/// Comparison for ascending bracketPos; values are subtracted, not compared.
		/// </summary>
		private int sort_by_chase_bracket(SPParticipantStandingsDisplayRow a, SPParticipantStandingsDisplayRow b)
		{
			return a.bracketPos - b.bracketPos;
		}

		private int sort_race_results_by_participant_id(ISPParticipantRaceResults a, ISPParticipantRaceResults b)
		{
			return sort_participant_by_participant_id(a.participantId, b.participantId);
		}

		private int sort_standings_info_by_participant_id(ISPParticipantStandingsInfo a, ISPParticipantStandingsInfo b)
		{
			return sort_participant_by_participant_id(a.participantId, b.participantId);
		}

		/// <summary>
		/// Comparison for ascending finishPos.
		/// </summary>
		private int sort_results_display_by_finish_pos(SPParticipantResultDisplayRow a, SPParticipantResultDisplayRow b)
		{
			return a.finishPos - b.finishPos;
		}

		private int sort_participant_by_participant_id(ParticipantId a, ParticipantId b)
		{
			return a.Compare(b);
		}

		#region ISeasonProgressUpdateable implementation
		/// <summary>
		/// The submitted event is the one just before the current index, or the last event once the
		/// season has finished. Its rows are appended before the standings are refreshed with
		/// look_at_next_event set to false.
		/// </summary>
		void ISeasonProgressUpdateable.NotifySubmitRaceResults(ISeasonProgress season_progress)
		{
			var season_info							    = get_season_info(season_progress);
			var lastEventIndex                          = season_progress.IsSeasonFinished() ? season_info.seasonEventList.Count - 1 : season_progress.GetCurrentEventIdx()-1;
			add_race_results(lastEventIndex, season_progress);
			update_standings(false, season_progress);
			update_current_bracket_info(season_progress);

			var chase_sorted_display_standings = new List<SPParticipantStandingsDisplayRow>(m_points_sorted_display_standings.ToArray());
			chase_sorted_display_standings.Sort(sort_by_chase_bracket);

			update_criteria_needed_lists(chase_sorted_display_standings, season_progress);
		}
		
		/// <summary>
		/// Reverses a submit: standings are refreshed with look_at_next_event set to true, and the
		/// newest event's results are dropped.
		/// </summary>
		void ISeasonProgressUpdateable.NotifyRemoveLastSubmittedRaceResults(ISeasonProgress season_progress)
		{
			update_standings(true, season_progress);
			remove_race_results();
			update_current_bracket_info(season_progress);

			var chase_sorted_display_standings = new List<SPParticipantStandingsDisplayRow>(m_points_sorted_display_standings.ToArray());
			chase_sorted_display_standings.Sort(sort_by_chase_bracket);

			update_criteria_needed_lists(chase_sorted_display_standings, season_progress);
		}
		
		/// <summary>
		/// Refreshes only the standings, the bracket info and the criteria lists; the stored race
		/// results stay as they are.
		/// </summary>
		void ISeasonProgressUpdateable.NotifyCommitRaceResults(ISeasonProgress season_progress)
		{
			update_standings(true, season_progress);
			update_current_bracket_info(season_progress);

			var chase_sorted_display_standings = new List<SPParticipantStandingsDisplayRow>(m_points_sorted_display_standings.ToArray());
			chase_sorted_display_standings.Sort(sort_by_chase_bracket);

			update_criteria_needed_lists(chase_sorted_display_standings, season_progress);
		}

		/// <summary>
		/// Clears the current state, then re-runs init, which also finds the new season's first
		/// playoff bracket again.
		/// </summary>
		void ISeasonProgressUpdateable.NotifyStartNewSeason(ISeasonProgress season_progress)
		{
			m_bracket_snapshots.Clear();
			m_current_need_points_list.Clear();
			m_current_need_wins_list.Clear();
			m_points_sorted_display_standings.Clear();
			m_results_display_rows.Clear();

			var season_info	= get_season_info(season_progress);
			init(season_progress, season_info);
		}
		#endregion ISeasonProgressUpdateable implementation

		#region ISeasonProgressViewModel implementation
		/// <summary>
		/// Returns a fresh array on each call, so reordering it doesn't affect stored state.
		/// </summary>
		SPParticipantStandingsDisplayRow[] ISeasonProgressViewModel.GetPointsSortedStandings()
		{
			return m_points_sorted_display_standings.ToArray();
		}
		/// <summary>
		/// Sorts a copy into chase order; the stored list stays points-ordered.
		/// </summary>
		SPParticipantStandingsDisplayRow[] ISeasonProgressViewModel.GetChaseSortedStandings()
		{
			var ret = m_points_sorted_display_standings.ToArray();
			Array.Sort(ret, sort_by_chase_bracket);
			return ret;
		}

		/// <summary>
		/// Takes a snapshot slot, not an absolute bracket index; the last slot is the winner
		/// snapshot. The stored object itself is returned.
		/// </summary>
		BracketSnapshot ISeasonProgressViewModel.GetPlayoffBracketStandings(int playoff_bracket_idx)
		{
			return m_bracket_snapshots[playoff_bracket_idx];
		}

		SPParticipantCriteriaNeededDisplayRow[] ISeasonProgressViewModel.GetCurrentNeedWinsList()
		{
			return m_current_need_wins_list.ToArray();
		}

		SPParticipantCriteriaNeededDisplayRow[] ISeasonProgressViewModel.GetCurrentNeedPointsList()
		{
			return m_current_need_points_list.ToArray();
		}

		/// <summary>
		/// event_idx must be less than the number of stored events.
		/// </summary>
		SPParticipantResultDisplayRow[] ISeasonProgressViewModel.GetEventResults(int event_idx)
		{
			return m_results_display_rows[event_idx].ToArray();
		}

		/// <summary>
		/// The count includes the trailing winner slot when playoffs exist.
		/// </summary>
		int ISeasonProgressViewModel.GetNumChaseBrackets()
		{
			return m_bracket_snapshots.Count;
		}

		int ISeasonProgressViewModel.GetFirstChaseBracketIdx()
		{
			return m_first_playoff_bracket;
		}

		/// <summary>
		/// Reflects the bracket as of the last init or notification.
		/// </summary>
		bool ISeasonProgressViewModel.IsChaseActive()
		{
			return m_current_bracket_info.isChase;
		}
		
		/// <summary>
		/// Uses the global progress and the raw current event index, without the clamp used
		/// elsewhere.
		/// </summary>
		bool ISeasonProgressViewModel.IsParticipantInPlayoffs(ParticipantId participant_id)
		{
			var season_progress						= get_season_progress();
			var participant_season_info				= season_progress.GetParticipantSeasonInfo(participant_id);
			var season_info							= season_progress.GetSeasonInfo();
			var current_event_idx                   = season_progress.GetCurrentEventIdx();
			var current_bracket_idx	                = season_info.seasonEventList[current_event_idx].seasonBracketIdx;
			return (current_bracket_idx <= participant_season_info.furthestBracketReachedIdx) && season_info.seasonBracketList[current_bracket_idx].isChase;
		}
		
		ISeasonBracket ISeasonProgressViewModel.GetCurrentBracketInfo()
		{
			return m_current_bracket_info;
		}
		
		/// <summary>
		/// position indexes the finish-ordered rows, so 0 is the lowest finishPos.
		/// </summary>
		SPParticipantResultDisplayRow ISeasonProgressViewModel.GetResultsForEventAtPosition(int event_idx, int position)
		{
			var results							= m_results_display_rows[event_idx];
			return results[position];
		}
		#endregion ISeasonProgressViewModel implementation
	}
}
