/*
 * Keeps the player's own season progress ready for display: the latest standings row, a copy of
 * that row taken before each race, one finish position per completed event with the current win
 * streak, and flags for playoff, bracket, championship-race and title milestones. The constructor
 * and NotifyStartNewSeason build everything through init. After that, the season code drives the
 * object through ISeasonProgressUpdateable: submitting or removing a result refreshes the
 * standing, the finish list and the chase flag, while committing results copies the standing into
 * the pre-race snapshot and recomputes every flag. The ISeasonProgressPlayerViewModel getters only
 * read this cached state.
 */
using System.Collections.Generic;
using System;

namespace DORNEMEX.GameState
{
    public class SeasonProgressPlayerViewModel
        : ISeasonProgressPlayerViewModel
        , ISeasonProgressUpdateable
    {
        /// <summary>
        /// This is refreshed from the points-sorted standings on init and on every submit, remove
        /// and commit, and most getters read from it.
        /// </summary>
        private SPParticipantStandingsDisplayRow m_postrace_standing;
        /// <summary>
        /// This is replaced only at init and at commit, so between a submit and its commit it still
        /// shows the standing from before that race.
        /// </summary>
        private SPParticipantStandingsDisplayRow m_prerace_standing;
        private bool m_in_playoffs;
        private bool m_just_made_playoffs;
        private bool m_just_made_bracket_x;
        private bool m_just_made_championship_race;
        private LeagueBundle<bool> m_just_won_championship = new LeagueBundle<bool>();
        /// <summary>
        /// Holds one entry per completed event, in event order: the player's zero-based finish, or
        /// -1 when the player has no result for that event.
        /// </summary>
        private List<int> m_finish_positions;
        /// <summary>
        /// Counts the consecutive wins at the end of m_finish_positions; for example, finishes 0,
        /// 0, 2, 0 give a streak of 1.
        /// </summary>
        private int m_win_streak;
        /// <summary>
        /// A value of -1 means no bracket flag is held; any other value is the participant count
        /// that m_just_made_bracket_x refers to.
        /// </summary>
        private int m_just_made_bracket_participant_count = -1;
        private PersonaId m_persona_id;

        /// <summary>
        /// Finish positions are zero-based, so 0 is a win.
        /// </summary>
        private const int FIRST_PLACE_IDX = 0;

        public SeasonProgressPlayerViewModel(ISeasonProgress season_progress, ISeasonInfo season_info,
                                             ISeasonProgressViewModel season_progress_vm)
        {
            init(season_progress, season_info, season_progress_vm);
        }

        private void init(ISeasonProgress season_progress, ISeasonInfo season_info,
                          ISeasonProgressViewModel season_progress_vm)
        {
            m_persona_id = season_progress.GetParticipantSeasonInfo(season_progress.GetPlayerParticipantId()).personaId;

            // The post-race row must be filled first, because the pre-race copy and the
            // championship check read it.
            update_postrace_standing(season_progress, season_progress_vm);
            m_prerace_standing = new SPParticipantStandingsDisplayRow(m_postrace_standing);

            init_finish_positions(season_progress, season_info, season_progress_vm);

            // A finished season has no next event, so the flags are judged on the last event run.
            bool look_at_next_event = !season_progress.IsSeasonFinished();
            update_flags(season_progress, season_info, look_at_next_event);
        }

        private void init_finish_positions(ISeasonProgress season_progress, ISeasonInfo season_info,
                                           ISeasonProgressViewModel season_progress_vm)
        {
            m_finish_positions = new List<int>();

            // While the season runs, GetCurrentEventIdx points at the next event, so completed
            // events end one before it; for example, a current index of 5 covers events 0 through
            // 4. A finished season covers every event.
            int max_event_idx = (season_progress.IsSeasonFinished() ?
                                 season_info.seasonEventList.Count - 1 :
                                 season_progress.GetCurrentEventIdx() - 1);

            ParticipantId player_participant_id = season_progress.GetPlayerParticipantId();

            for (int event_idx = 0; event_idx <= max_event_idx; ++event_idx)
            {
                SPParticipantResultDisplayRow[] results = season_progress_vm.GetEventResults(event_idx);
                // FindIndex returns -1 when the player is missing from an event, and that is
                // recorded as a finish of -1.
                int results_idx = Array.FindIndex(results, p => p.participantId == player_participant_id);

                int finish_pos = (results_idx >= 0 ? results[results_idx].finishPos : -1);
                add_finish_position(finish_pos, event_idx);
            }
        }

        private void update_prerace_standing()
        {
            // Struct assignment copies every field, so later refreshes of the post-race row do not
            // reach this snapshot.
            m_prerace_standing = m_postrace_standing;
        }

        private void update_postrace_standing(ISeasonProgress season_progress,
                                              ISeasonProgressViewModel season_progress_view_model)
        {
            SPParticipantStandingsDisplayRow[] standings_by_points =
                season_progress_view_model.GetPointsSortedStandings();

            // The player must be present in the standings; otherwise FindIndex yields -1 and the
            // array access throws.
            int player_idx = Array.FindIndex(standings_by_points,
                                             p => p.participantId == season_progress.GetPlayerParticipantId());
            m_postrace_standing = standings_by_points[player_idx];
        }

        private void add_finish_position(int finish_pos, int event_idx)
        {
            m_finish_positions.Add(finish_pos);

            // A win extends the streak; any other value, including -1 for a missing result, resets
            // it to 0.
            if (finish_pos == FIRST_PLACE_IDX) // first
            {
                m_win_streak += 1;
            }
            else
            {
                m_win_streak = 0;
            }
        }

        /// <summary>
        /// Expects the entry added last. The streak is then recounted from the remaining entries,
        /// so it matches what add_finish_position built before the removed entry.
        /// </summary>
        private void remove_finish_position(int event_idx)
        {
            // event_idx is used directly as the list index, which matches the event index because
            // entries are added one per event starting at 0.
            m_finish_positions.RemoveAt(event_idx);

            m_win_streak = 0;
            // Walks back from the end, counting wins until the first non-win; for example, 0, 2,
            // 0, 0 remaining after the removal gives 2.
            for (int i = m_finish_positions.Count - 1; i >= 0 && m_finish_positions[i] == FIRST_PLACE_IDX; --i)
            {
                m_win_streak += 1;
            }
        }

        private void update_is_in_chase(ISeasonProgress season_progress, ISeasonInfo season_info,
                                        bool looking_at_next_event)
        {
            ParticipantId participant_id = season_progress.GetPlayerParticipantId();
            int furthest_bracket_reached_idx =
                season_progress.GetParticipantSeasonInfo(participant_id).furthestBracketReachedIdx;
            // A finished season starts one past the end of the list, so callers must then pass
            // looking_at_next_event as false for the index to step back onto the last event.
            int current_event_idx = (season_progress.IsSeasonFinished() ?
                                     season_info.seasonEventList.Count :
                                     season_progress.GetCurrentEventIdx());

            if (!looking_at_next_event)
            {
                // Moves from the upcoming event to the one just run.
                current_event_idx -= 1;
            }

            int current_bracket_idx = season_info.seasonEventList[current_event_idx].seasonBracketIdx;

            // The player counts as having reached a bracket once their furthest bracket is at or
            // beyond it; for example, a furthest bracket of 2 with a current bracket of 1 gives
            // true.
            bool player_reached_bracket = furthest_bracket_reached_idx >= current_bracket_idx;
            bool current_bracket_is_chase = season_info.seasonBracketList[current_bracket_idx].isChase;

            // This is true only while the current bracket is a chase bracket and the player got
            // that far.
            m_in_playoffs = (current_bracket_is_chase && player_reached_bracket);
        }

        private ISeasonInfo get_season_info(ISeasonProgress season_progress)
        {
            ISeasonInfo season_info = season_progress.GetSeasonInfo();
            return season_info;
        }

        private ISeasonProgressViewModel get_season_progress_view_model()
        {
            // The notify handlers fetch the view model from the global game state, whereas the
            // constructor receives it as a parameter.
            ISeasonProgressViewModel season_progress_view_model = GSProxy.gameState.GetSeasonProgressViewModel();
            return season_progress_view_model;
        }

        private void update_flags(ISeasonProgress season_progress, ISeasonInfo season_info, bool look_at_next_event)
        {
            // update_is_in_chase must run first, because update_just_made_playoffs reads
            // m_in_playoffs.
            update_is_in_chase(season_progress, season_info, look_at_next_event);
            update_just_made_playoffs(season_progress, season_info, look_at_next_event);
            // Brackets are checked from largest to smallest, and only one bracket flag is held at
            // a time, keyed by its participant count.
            update_just_made_bracket_x(season_progress, season_info, look_at_next_event, 16);
            update_just_made_bracket_x(season_progress, season_info, look_at_next_event, 12);
            update_just_made_bracket_x(season_progress, season_info, look_at_next_event, 8);
            update_just_made_bracket_x(season_progress, season_info, look_at_next_event, 6);
            update_just_made_championship_race(season_progress, season_info);
            update_just_won_championship(season_progress, season_info);
        }

        private void update_just_made_playoffs(ISeasonProgress season_progress, ISeasonInfo season_info,
                                               bool look_at_next_event)
        {
            int first_playoff_bracket_idx = season_info.FindFirstPlayoffBracketIdx();

            // Looking ahead uses the next event; otherwise the season's final event is used rather
            // than the event just run.
            int current_event_idx = (look_at_next_event ?
                                     season_progress.GetCurrentEventIdx() :
                                     season_info.seasonEventList.Count - 1);

            // This stays -1 when the season has no playoff bracket, so no valid event index can
            // match it.
            int first_event_in_playoffs = -1;

            if (first_playoff_bracket_idx != -1)
            {
                first_event_in_playoffs = season_info.GetEventIndicesForBracketIdx(first_playoff_bracket_idx)[0];
            }

            // This is true only at the first event of the first playoff bracket while the player
            // is in the chase.
            m_just_made_playoffs = (m_in_playoffs && first_event_in_playoffs == current_event_idx);
        }

        private void update_just_made_bracket_x(ISeasonProgress season_progress, ISeasonInfo season_info,
                                                bool look_at_next_event, int participant_count)
        {
            int bracket_idx = season_info.FindPlayoffBracketIdxByParticipants(participant_count);

            // A season with no bracket of this size leaves the held flag untouched.
            if (bracket_idx == -1)
            {
                return;
            }

            ParticipantId participant_id = season_progress.GetPlayerParticipantId();
            ISPParticipantSeasonInfo participant_season_info =
                season_progress.GetParticipantSeasonInfo(participant_id);
            int furthest_bracket_reached_idx = participant_season_info.furthestBracketReachedIdx;
            int current_event_idx = (!season_progress.IsSeasonFinished() ?
                                     season_progress.GetCurrentEventIdx() :
                                     season_info.seasonEventList.Count);

            if (!look_at_next_event)
            {
                current_event_idx -= 1;
            }

            int first_event_in_bracket = season_info.GetEventIndicesForBracketIdx(bracket_idx)[0];
            // The player must be exactly in this bracket, not past it, and the event looked at
            // must be the bracket's first.
            bool is_in_bracket = furthest_bracket_reached_idx == bracket_idx;
            bool is_first_event = current_event_idx == first_event_in_bracket;

            // For example, when the player enters the 12-driver bracket at its first event, the 16
            // call clears a held 16 flag, the 12 call sets (true, 12), and the 8 and 6 calls leave
            // it alone because each clears only its own count.
            if (is_first_event && is_in_bracket)
            {
                set_just_made_bracket(true, participant_count);
            }
            else if (m_just_made_bracket_participant_count == participant_count)
            {
                set_just_made_bracket(false, -1);
            }
        }

        private void set_just_made_bracket(bool just_made_bracket, int participant_count)
        {
            m_just_made_bracket_x = just_made_bracket;
            m_just_made_bracket_participant_count = participant_count;
        }

        private void update_just_made_championship_race(ISeasonProgress season_progress, ISeasonInfo season_info)
        {
            int last_bracket_idx = season_info.FindLastPlayoffBracketIdx();

            if (last_bracket_idx == -1)
            {
                m_just_made_championship_race = false;
                return;
            }

            ParticipantId participant_id = season_progress.GetPlayerParticipantId();
            int furthest_bracket_idx =
                season_progress.GetParticipantSeasonInfo(participant_id).furthestBracketReachedIdx;
            // This stays true from when the player reaches the last playoff bracket until the
            // season finishes.
            m_just_made_championship_race = (!season_progress.IsSeasonFinished() &&
                                             furthest_bracket_idx == last_bracket_idx);
        }

        private void update_just_won_championship(ISeasonProgress season_progress, ISeasonInfo season_info)
        {
            //for safety, default false
            m_just_won_championship.SetAllLeagues(false);

            // There must be at least one bracket here, and the title counts only when the final
            // bracket is a chase bracket.
            ISeasonBracket last_bracket = season_info.seasonBracketList[season_info.seasonBracketList.Count - 1];
            bool last_bracket_is_chase = last_bracket.isChase;

            // pointsPos is zero-based, so 0 is the points leader; only the season's own league is
            // set.
            if (season_progress.IsSeasonFinished() && m_postrace_standing.pointsPos == 0 && last_bracket_is_chase)
            {
                m_just_won_championship.SetByLeague(season_info.leagueType, true);
            }
        }

        void ISeasonProgressUpdateable.NotifySubmitRaceResults(ISeasonProgress season_progress)
        {
            ISeasonInfo season_info = get_season_info(season_progress);
            ISeasonProgressViewModel season_progress_vm = get_season_progress_view_model();
            // Only the post-race row is refreshed here; the pre-race snapshot keeps the earlier
            // standing until commit.
            update_postrace_standing(season_progress, season_progress_vm);

            // The current index has already moved past the submitted event, so the event just run
            // is one before it, or the last event once the season is finished.
            int event_idx = (season_progress.IsSeasonFinished() ?
                             season_info.seasonEventList.Count - 1 :
                             season_progress.GetCurrentEventIdx() - 1);
            SPParticipantResultDisplayRow[] event_results = season_progress_vm.GetEventResults(event_idx);
            int results_idx = Array.FindIndex(event_results,
                                              r => r.participantId == season_progress.GetPlayerParticipantId());

            int finish_pos = (results_idx >= 0 ? event_results[results_idx].finishPos : -1);
            add_finish_position(finish_pos, event_idx);
            // Only the chase flag is refreshed here, judged on the event just run; the milestone
            // flags wait for commit.
            update_is_in_chase(season_progress, season_info, false);
        }

        void ISeasonProgressUpdateable.NotifyRemoveLastSubmittedRaceResults(ISeasonProgress season_progress)
        {
            ISeasonInfo season_info = get_season_info(season_progress);
            ISeasonProgressViewModel season_progress_vm = get_season_progress_view_model();
            update_postrace_standing(season_progress, season_progress_vm);

            // This takes the current index itself as the removed event, one higher than the index
            // NotifySubmitRaceResults used.
            int event_idx = (season_progress.IsSeasonFinished() ?
                             season_info.seasonEventList.Count - 1 :
                             season_progress.GetCurrentEventIdx());
            remove_finish_position(event_idx);

            // The chase flag is judged looking ahead to the next event again.
            update_is_in_chase(season_progress, season_info, true);
        }

        void ISeasonProgressUpdateable.NotifyCommitRaceResults(ISeasonProgress season_progress)
        {
            ISeasonInfo season_info = get_season_info(season_progress);
            ISeasonProgressViewModel season_progress_view_model = get_season_progress_view_model();
            update_postrace_standing(season_progress, season_progress_view_model);

            // This runs after the post-race refresh, so the snapshot holds the committed standing
            // going into the next race.
            update_prerace_standing();

            bool look_at_next_event = !season_progress.IsSeasonFinished();
            update_flags(season_progress, season_info, look_at_next_event);
        }

        void ISeasonProgressUpdateable.NotifyStartNewSeason(ISeasonProgress season_progress)
        {
            // Clears the cached player state; init then rebuilds the standing, finishes and flags
            // for the new season.
            m_finish_positions.Clear();
            m_postrace_standing = new SPParticipantStandingsDisplayRow();
            m_prerace_standing = new SPParticipantStandingsDisplayRow();
            m_in_playoffs = false;
            m_win_streak = 0;

            ISeasonInfo season_info = get_season_info(season_progress);
            ISeasonProgressViewModel season_progress_view_model = get_season_progress_view_model();
            init(season_progress, season_info, season_progress_view_model);
        }

        bool ISeasonProgressPlayerViewModel.IsInChase()
        {
            return m_in_playoffs;
        }

        bool ISeasonProgressPlayerViewModel.JustMadePlayoffs()
        {
            return m_just_made_playoffs;
        }

        bool ISeasonProgressPlayerViewModel.JustMadeBracketX(int participant_count)
        {
            // This answers true only for the participant count that set the flag.
            return m_just_made_bracket_x && m_just_made_bracket_participant_count == participant_count;
        }

        bool ISeasonProgressPlayerViewModel.JustMadeChampionshipRace()
        {
            return m_just_made_championship_race;
        }

        bool ISeasonProgressPlayerViewModel.JustWonChampionship(LeagueType league)
        {
            // The flag is kept per league, so a title in one league does not show for another.
            return m_just_won_championship.GetByLeague(league);
        }

        int ISeasonProgressPlayerViewModel.GetTotalSeasonWins()
        {
            // This reads the post-race row, so it already includes a submitted race before that
            // race is committed.
            return m_postrace_standing.winTotal;
        }

        int ISeasonProgressPlayerViewModel.GetPointsPos()
        {
            return m_postrace_standing.pointsPos;
        }

        int ISeasonProgressPlayerViewModel.GetBracketPos()
        {
            return m_postrace_standing.bracketPos;
        }

        int ISeasonProgressPlayerViewModel.GetWinStreak()
        {
            return m_win_streak;
        }

        int ISeasonProgressPlayerViewModel.GetChampionshipPoints()
        {
            return m_postrace_standing.championshipPoints;
        }

        int ISeasonProgressPlayerViewModel.GetPlayoffPoints()
        {
            return m_postrace_standing.playoffPoints;
        }

        PersonaId ISeasonProgressPlayerViewModel.GetPersonaId()
        {
            return m_persona_id;
        }

        SPParticipantStandingsDisplayRow ISeasonProgressPlayerViewModel.GetPreraceStanding()
        {
            return m_prerace_standing;
        }

        int ISeasonProgressPlayerViewModel.GetFinishPos(int event_idx)
        {
            // This throws for an event not yet recorded; a value of -1 means the player had no
            // result in that event.
            return m_finish_positions[event_idx];
        }
    }
}
