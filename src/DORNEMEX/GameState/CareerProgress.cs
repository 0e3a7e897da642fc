/*
 * Works out which phase the career is in and keeps the week-by-week calendar that drives the days
 * between races. Each league has a series manager, and the next event is found by comparing dates
 * across the four leagues in the order dirt, truck, xfinity, cup; an event-league override skips
 * that comparison. get_career_progress_state checks the phases in a fixed order, and the display
 * fields and per-league flags help decide the result. create_calendar fills the days of
 * m_season_weeks, and init_calendar_to_event then sets m_current_week, m_current_week_idx and
 * m_current_day from an event date, so the weeks must be filled first. prepare_post_season stores
 * season history, grants awards, fills in team picks and sets each league's post-season status.
 */
using DORNEMEX.Game;
using DORNEMEX.Types;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


namespace DORNEMEX.GameState {
  public partial class CareerProgress : ICareerProgress, IStandingsResultsHandler, IParticipantAngerCoordinator {

    // constants //
    private const int MAX_SEASON_COUNT = 10;

    private const float RANK_A_UPGRADE_PCT = 1.0f;
    private const float RANK_B_UPGRADE_PCT = 0.5f;
    private const float RANK_C_UPGRADE_PCT = 0.0f;

    private const float CHANCE_OF_RELATIONSHIP_CHANGE = 0.75f;

    /// <summary>
    /// The same player state object is read through ICareerPlayerState and changed through
    /// ICareerPlayerStateController; methods cast this field to whichever interface they need.
    /// </summary>
    private CareerPlayerState m_career_player_state = new CareerPlayerState();

    /// <summary>
    /// One series manager per league. get_current_series_manager and
    /// get_series_manager_for_prev_event pick one of them by comparing event dates.
    /// </summary>
    private LeagueBundle<DORNEMEX.Game.CareerSeriesManager> m_career_series_managers;

    /// <summary>
    /// A non-null save is what is_career_in_progress treats as a career in progress.
    /// </summary>
    private CareerProgress.CareerProgressSaveable m_save;

    /// <summary>
    /// A copy of the entry at m_current_week_idx in m_season_weeks. It is replaced by an empty Week
    /// in post-season.
    /// </summary>
    private CareerProgress.Week              m_current_week;
    private List<CareerProgress.Week>        m_season_weeks;
    /// <summary>
    /// Index into m_season_weeks, set by init_calendar_to_event. update_this_week sets it to -1
    /// once the season is over.
    /// </summary>
    private int                              m_current_week_idx;
    /// <summary>
    /// Used as an index into the current week's days array. update_this_week sets it to
    /// DayOfWeek.LENGTH in post-season.
    /// </summary>
    private DayOfWeek                        m_current_day;

    /// <summary>
    /// Its Count is part of the PRE_CAREER test. prepare_post_season appends one entry per league
    /// at the end of each season.
    /// </summary>
    private CareerProgress.HistoricSeasonBundle m_historic_seasons = new CareerProgress.HistoricSeasonBundle();

    private DORNEMEX.Game.TeamManager m_team_manager;

    private IncentiveFactory m_incentive_factory;

    private DORNEMEX.Game.HotSeatScheduler m_hot_seat_scheduler;

    /// <summary>
    /// While any of the four result displays (sim, race, hot seat result, incentive result) is
    /// non-null, the state is POST_EVENT.
    /// </summary>
    private SimResultDisplay m_sim_result_display;
    private RaceResultDisplay m_race_result_display;
    private HotSeatOfferDisplay m_hot_seat_result_display;
    private IncentiveResultDisplay m_incentive_result_display;
    /// <summary>
    /// prepare_post_season clears this at season end.
    /// </summary>
    private TeamInviteDisplay m_special_invite_display;
    private OfferDisplay m_offer;
    /// <summary>
    /// Both offer displays must be null for the state to be PRE_SEASON.
    /// </summary>
    private HotSeatOfferDisplay m_hot_seat_offer_display;
    private IncentiveOfferDisplay m_incentive_offer_display;

    private UpgradeCollection m_upgrades;

    private DORNEMEX.Game.RelationManager m_relation_manager;

    private List<DORNEMEX.Game.IncidentPacket> m_incidents_this_race;

    private LeagueBundle<DORNEMEX.Game.TeamFacility> m_current_team_facility_bundle;
    private LeagueBundle<object> m_paused_team_facilities;
    private TeamChassisType m_race_chassis;

    private SponsorManager m_sponsor_manager;

    private TweetManager m_tweet_manager;

    private DORNEMEX.Game.TeamPickScheduler m_team_pick_scheduler;

    /// <summary>
    /// Per-league flag that makes is_pre_event true for that league. prepare_post_season resets
    /// every league to false.
    /// </summary>
    private LeagueBundle<bool> m_has_new_team_pick;

    /// <summary>
    /// PRE_CAREER needs this false, no historic seasons and no series intro seen in any league.
    /// </summary>
    private bool m_career_started;

    private bool m_can_view_garage_setups;

    /// <summary>
    /// LeagueType.MAX means no override. Any other value makes that league's manager current and
    /// turns off the pre-season, post-season and post-season-prep checks.
    /// </summary>
    private LeagueType m_current_event_league_override = LeagueType.MAX;

    /// <summary>
    /// Filled by set_post_season_status. is_post_season_prep checks whether every league's entry is
    /// null.
    /// </summary>
    private LeagueBundle<PostSeasonStatus> m_post_season_league_status = new LeagueBundle<PostSeasonStatus>();

    private LeagueBundle<bool> m_has_seen_series_intro = new LeagueBundle<bool>();

    private TutorialManager m_tutorial_manager = new TutorialManager();

    public CareerProgress() {

    }

    /// <summary>
    /// True only when the player is in a hot-seat league and some calendar day from today onward is
    /// marked as a hot seat. Today counts. For example, with m_current_week_idx 3 and the current
    /// day WEDNESDAY, week 3 is scanned from the WEDNESDAY index and weeks 4 onward from the MONDAY
    /// index.
    /// </summary>
    private bool any_hot_seats_remaining() {

      ICareerPlayerState player_state = m_career_player_state;
      if (player_state.PlayerIsInHotSeatLeague()) {

        for (int w = m_current_week_idx; w < m_season_weeks.Count; w++) {
          int d_start = (w == m_current_week_idx) ? (int)m_current_day : (int)DayOfWeek.MONDAY;
          for (int d = d_start; d < m_season_weeks[w].days.Length; d++) {
            if (m_season_weeks[w].days[d].isHotSeat) {
              return true;
            }
          }
        }

      }

      return false;

    }

    #region Career Information
    private bool is_career_in_progress() {
      bool is_progressing = (m_save != null);
      return is_progressing;
    }
    #endregion

    #region Event League Override
    /// <summary>
    /// While the override is set, get_current_series_manager returns this league's manager, and
    /// is_pre_season, is_post_season and is_post_season_prep all return false.
    /// clear_current_event_league_override undoes it.
    /// </summary>
    private void override_current_series_manager(LeagueType league) {
      m_current_event_league_override = league;
    }

    private void clear_current_event_league_override() {
      m_current_event_league_override = LeagueType.MAX;
    }
    #endregion

    #region Calendar
    /// <summary>
    /// The override wins first. Post-season returns null, which is why get_career_progress_state
    /// tests POST_SEASON before is_pre_event and update_this_week returns early in that state.
    /// Otherwise this returns the league whose next event has the earliest date.
    /// </summary>
    private DORNEMEX.Game.CareerSeriesManager get_current_series_manager() {

      if (should_override_current_league()) {
        return m_career_series_managers.GetByLeague(m_current_event_league_override);
      }

      if (is_post_season()) {
        return null;
      }

      var next_event_bundle = new LeagueBundle<SeasonEvent>();

      next_event_bundle.cup = get_next_event_from_season(m_career_series_managers.cup.GetSeasonProgress());
      next_event_bundle.xfinity = get_next_event_from_season(m_career_series_managers.xfinity.GetSeasonProgress());
      next_event_bundle.truck = get_next_event_from_season(m_career_series_managers.truck.GetSeasonProgress());
      next_event_bundle.dirt = get_next_event_from_season(m_career_series_managers.dirt.GetSeasonProgress());

      // Pairwise comparison in which a tie keeps the league already chosen, so events on the same
      // date favour dirt, then truck, then xfinity, then cup. For example, with dirt null, truck
      // on date X and xfinity on an earlier date, truck beats dirt and then xfinity beats truck.
      // If every event is null the chain ends on CUP, but the post-season check above stops that
      // case first.
      LeagueType next_event_league = calc_more_recent_next_event(next_event_bundle.dirt, next_event_bundle.truck, LeagueType.DIRT, LeagueType.TRUCK);
      next_event_league = calc_more_recent_next_event(next_event_bundle.GetByLeague(next_event_league), next_event_bundle.xfinity, next_event_league, LeagueType.XFINITY);
      next_event_league = calc_more_recent_next_event(next_event_bundle.GetByLeague(next_event_league), next_event_bundle.cup, next_event_league, LeagueType.CUP);

      return m_career_series_managers.GetByLeague(next_event_league);

    }

    private bool should_override_current_league() {
      return m_current_event_league_override != LeagueType.MAX;
    }

    private bool are_playoffs_active_for_season(DORNEMEX.Game.CareerSeriesManager series_manager) {
      var season_progress = series_manager.GetSeasonProgressViewModel();

      return season_progress.IsChaseActive();
    }

    /// <summary>
    /// Returns league_a when event A exists and B is null or A's date is earlier or the same;
    /// otherwise returns league_b, including when both are null.
    /// </summary>
    private LeagueType calc_more_recent_next_event(SeasonEvent next_event_a,
        SeasonEvent next_event_b,
        LeagueType league_a,
        LeagueType league_b) {
      bool is_event_a_more_recent = next_event_a != null &&
          (next_event_b == null ||
              (next_event_a.date.Compare(next_event_b.date) <= 0));

      return is_event_a_more_recent ? league_a : league_b;
    }

    /// <summary>
    /// Used as the predicate for LeagueBundle.TestAllLeagues, to ask whether each league's entry is
    /// null.
    /// </summary>
    private bool is_null_test<T>(T obj) where T : class {
      return (obj == null);
    }

    /// <summary>
    /// A player with no joined teams counts as having picked, so this returns false. It returns
    /// true only when no joined team's league has a current incentive.
    /// </summary>
    private bool no_incentives_picked_yet() {
      ICareerPlayerState player_state = m_career_player_state;
      List<ITeamDisplay> teams = player_state.GetJoinedTeams();
      if (teams.Count <= 0) {
        return false;
      }
      for (int i = 0; i < teams.Count; i++) {
        if (player_state.GetCurrentIncentive(teams[i].league) != null) {
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// All four conditions must hold: the current event is the first one on the calendar, no
    /// hot-seat offer display is open, no incentive offer display is open, and the player still has
    /// something to choose. That last one means a hot seat whose offer has not been shown, or no
    /// incentives picked in any joined league.
    /// </summary>
    private bool is_pre_season() {

      if (should_override_current_league()) {
        return false;
      }

      bool is_hot_seat_offer_null = (m_hot_seat_offer_display == null);
      bool is_incentive_offer_null = (m_incentive_offer_display == null);

      bool is_hot_seat_available = false;
      ICareerPlayerStateController player_state = m_career_player_state;
      IHotSeat hot_seat = player_state.GetHotSeat();
      if (hot_seat != null && !hot_seat.wasOfferDisplayed) {
        is_hot_seat_available = true;
      }

      bool is_player_ready = is_hot_seat_available || no_incentives_picked_yet();

      return (is_first_event_on_calendar() && is_hot_seat_offer_null && is_incentive_offer_null && is_player_ready);
    }

    /// <summary>
    /// The state is POST_EVENT as long as any one of the four result displays is set. The order of
    /// the checks does not change the result.
    /// </summary>
    private bool is_post_event() {

      if (m_race_result_display != null) {
        return true;
      }

      if (m_incentive_result_display != null) {
        return true;
      }

      if (m_hot_seat_result_display != null) {
        return true;
      }

      if (m_sim_result_display != null) {
        return true;
      }

      return false;
    }

    /// <summary>
    /// Needs a non-null current series manager, so it is valid only outside post-season. In the
    /// hot-seat league the answer depends only on a hot seat whose offer has not been shown.
    /// Incentives and team picks are ignored there.
    /// </summary>
    private bool is_pre_event() {
      DORNEMEX.Game.CareerSeriesManager series_manager = get_current_series_manager();

      ICareerPlayerState player_state = m_career_player_state;
      ICareerPlayerStateController controller = m_career_player_state;

      LeagueType current_league = series_manager.GetLeague();

      bool in_hot_seat_league = player_state.PlayerIsInHotSeatLeague() &&
          player_state.GetHotSeatLeague() == current_league;

      if (in_hot_seat_league) {
        return controller.GetHotSeat() != null && !controller.GetHotSeat().wasOfferDisplayed;
      }

      bool no_incentive_picked_yet = player_state.GetCurrentIncentive(current_league) == null;

      // The pending team-pick flag for the current league. Together with a missing incentive
      // above, it sends the state to PRE_EVENT.
      bool has_new_team_pick = m_has_new_team_pick.GetByLeague(current_league);

      if (no_incentive_picked_yet || has_new_team_pick) {
        return true;
      }

      return false;
    }

    /// <summary>
    /// Post-season means get_next_event_from_season gives no next event in any of the four leagues.
    /// </summary>
    private bool is_post_season() {

      if (should_override_current_league()) {
        return false;
      }

      var next_event_bundle = new LeagueBundle<SeasonEvent>();

      next_event_bundle.cup = get_next_event_from_season(m_career_series_managers.cup.GetSeasonProgress());
      next_event_bundle.xfinity = get_next_event_from_season(m_career_series_managers.xfinity.GetSeasonProgress());
      next_event_bundle.truck = get_next_event_from_season(m_career_series_managers.truck.GetSeasonProgress());
      next_event_bundle.dirt = get_next_event_from_season(m_career_series_managers.dirt.GetSeasonProgress());

      return next_event_bundle.TestAllLeagues(is_null_test);
    }

    private bool is_career_start() {

      bool has_seen_any_intro = false;
      m_has_seen_series_intro.DoForAllLeagues((has_seen, league) => {
        has_seen_any_intro = has_seen_any_intro || has_seen;
      });

      // PRE_CAREER only before the career flag is set, with no stored seasons and no intro seen in
      // any league.
      return !m_career_started && m_historic_seasons.Count <= 0 && !has_seen_any_intro;
    }

    /// <summary>
    /// Needs no next event in any league. It also needs either every post-season status to be null
    /// or this to count as the last season.
    /// </summary>
    private bool is_post_season_prep() {

      if (should_override_current_league()) {
        return false;
      }

      var next_event_bundle = new LeagueBundle<SeasonEvent>();

      next_event_bundle.cup = get_next_event_from_season(m_career_series_managers.cup.GetSeasonProgress());
      next_event_bundle.xfinity = get_next_event_from_season(m_career_series_managers.xfinity.GetSeasonProgress());
      next_event_bundle.truck = get_next_event_from_season(m_career_series_managers.truck.GetSeasonProgress());
      next_event_bundle.dirt = get_next_event_from_season(m_career_series_managers.dirt.GetSeasonProgress());

      bool show_post_season_prep = next_event_bundle.TestAllLeagues(is_null_test);

      bool are_past_seasons_done = m_post_season_league_status.TestAllLeagues(is_null_test);

      bool is_last_season = true;

      int total_league_counter = 0;

      // is_last_season stays true only when the player has contracts in at most one league and
      // that league is not DIRT. For example, contracts only in CUP keep it true, contracts only
      // in DIRT make it false, and contracts in TRUCK and CUP make it false at the second league.
      for (int index = 0; index < 4; index++) {
        LeagueType league = (LeagueType)index;

        List<TeamContractDisplay> teams = get_team_contracts(league);

        int team_count = teams.Count;
        bool has_league = team_count > 0;
        if (has_league) {
          if (total_league_counter > 0 || league == LeagueType.DIRT) {
            is_last_season = false;
          }
          ++total_league_counter;
        }
      }

      return show_post_season_prep && (are_past_seasons_done || is_last_season);
    }
    #endregion

    #region Change Career State
    /// <summary>
    /// The order of these checks decides the phase. For example, a result display still open in
    /// post-season yields POST_SEASON, not POST_EVENT. POST_SEASON is also checked before
    /// is_pre_event, which needs a non-null series manager.
    /// </summary>
    private CareerProgressState get_career_progress_state() {

      if (is_career_start()) {
        return CareerProgressState.PRE_CAREER;
      }

      if (is_post_season()) {
        return CareerProgressState.POST_SEASON;
      }

      if (is_pre_season()) {
        return CareerProgressState.PRE_SEASON;
      }

      if (is_post_event()) {
        return CareerProgressState.POST_EVENT;
      }

      if (is_pre_event()) {
        return CareerProgressState.PRE_EVENT;
      }

      return CareerProgressState.READY_TO_RACE;
    }

    /// <summary>
    /// For each league, the current season's historic data is recorded when the player raced there,
    /// and null is passed otherwise. After that it grants awards, clears the special invite and the
    /// pending-pick flags, fills in team picks, notifies the player state, clears the tweet
    /// manager's last track and sets each league's post-season status.
    /// </summary>
    private void prepare_post_season() {
      HistoricSeasonData cup_season_data = player_has_races_in_league(LeagueType.CUP) ?
          m_career_series_managers.cup.GetSeasonProgress().GetCurrentSeasonHistoricData() :
          null;
      m_historic_seasons.historicSeasons.cup.AddPastSeason(cup_season_data);

      HistoricSeasonData xfinity_season_data = player_has_races_in_league(LeagueType.XFINITY) ?
          m_career_series_managers.xfinity.GetSeasonProgress().GetCurrentSeasonHistoricData() :
          null;
      m_historic_seasons.historicSeasons.xfinity.AddPastSeason(xfinity_season_data);

      HistoricSeasonData truck_season_data = player_has_races_in_league(LeagueType.TRUCK) ?
          m_career_series_managers.truck.GetSeasonProgress().GetCurrentSeasonHistoricData() :
          null;
      m_historic_seasons.historicSeasons.truck.AddPastSeason(truck_season_data);

      HistoricSeasonData dirt_season_data = player_has_races_in_league(LeagueType.DIRT) ?
          m_career_series_managers.dirt.GetSeasonProgress().GetCurrentSeasonHistoricData() :
          null;
      m_historic_seasons.historicSeasons.dirt.AddPastSeason(dirt_season_data);

      check_post_season_awards();
      m_special_invite_display = null;
      m_has_new_team_pick.SetAllLeagues(false);
      fill_in_team_picks();

      ICareerPlayerStateController player_state = m_career_player_state;
      player_state.NotifyStartPostSeason();

      clear_last_track_from_tweet_manager();

      set_post_season_status();
    }

    /// <summary>
    /// Every league gets a status. Leagues with a team contract get ENTERING_FROM_LEAGUE, and those
    /// without get FINISHED_WITH_LEAGUE.
    /// </summary>
    private void set_post_season_status() {

      m_post_season_league_status.SetForEachLeague((l) => {
        PostSeasonStatus status = new PostSeasonStatus();
        status.league = l;

        bool has_team = get_team_contracts(l).Count > 0;

        status.state = has_team ? PostSeasonState.ENTERING_FROM_LEAGUE : PostSeasonState.FINISHED_WITH_LEAGUE;

        return status;
      });
    }

    /// <summary>
    /// A season-finish award goes to each league with a joined team, and a championship award to
    /// each league where the player's bracket position is 0 and that season is finished. Completion
    /// values climb by 0.125 from 0.125 for a dirt finish to 1.0 for a cup win. The calls come in
    /// league order, finish before win.
    /// </summary>
    private void check_post_season_awards() {

      ICareerPlayerState player_state = m_career_player_state;

      if (player_state.GetJoinedTeamByLeague(LeagueType.DIRT) != null) {
        AwardManager.NotifyAwardCompleted(AwardType.SEASON_FINISH_DIRT);
        GSProxy.playerState.SetCareerCompletion(0.125f);
      }

      if (player_state.GetJoinedTeamByLeague(LeagueType.TRUCK) != null) {
        AwardManager.NotifyAwardCompleted(AwardType.SEASON_FINISH_TRUCK);
        GSProxy.playerState.SetCareerCompletion(0.375f);
      }

      if (player_state.GetJoinedTeamByLeague(LeagueType.XFINITY) != null) {
        AwardManager.NotifyAwardCompleted(AwardType.SEASON_FINISH_XFINITY);
        GSProxy.playerState.SetCareerCompletion(0.625f);
      }

      if (player_state.GetJoinedTeamByLeague(LeagueType.CUP) != null) {
        AwardManager.NotifyAwardCompleted(AwardType.SEASON_FINISH_CUP);
        GSProxy.playerState.SetCareerCompletion(0.875f);
      }

      // Thresholds of 2, 6 and 11 on get_season_count grant the one-, five- and ten-season career
      // awards.
      if (get_season_count() >= 2) {
        AwardManager.NotifyAwardCompleted(AwardType.CAREER_FINISH_ONE_SEASON);
      }
      if (get_season_count() >= 6) {
        AwardManager.NotifyAwardCompleted(AwardType.CAREER_FINISH_FIVE_SEASONS);
      }
      if (get_season_count() >= 11) {
        AwardManager.NotifyAwardCompleted(AwardType.CAREER_FINISH_TEN_SEASONS);
      }

      int player_position = m_career_series_managers.dirt.GetSeasonProgressPlayerViewModel().GetBracketPos();
      bool is_series_finished = m_career_series_managers.dirt.GetSeasonProgress().IsSeasonFinished();
      if (player_position == 0 && is_series_finished) {
        AwardManager.NotifyAwardCompleted(AwardType.SEASON_WIN_DIRT);
        AwardManager.NotifyAwardCompleted(AwardType.SEASON_WIN_DIRT_CHAMPIONSHIP);
        GSProxy.playerState.SetCareerCompletion(0.250f);
      }
      player_position = m_career_series_managers.truck.GetSeasonProgressPlayerViewModel().GetBracketPos();
      is_series_finished = m_career_series_managers.truck.GetSeasonProgress().IsSeasonFinished();
      if (player_position == 0 && is_series_finished) {
        AwardManager.NotifyAwardCompleted(AwardType.SEASON_WIN_TRUCK);
        AwardManager.NotifyAwardCompleted(AwardType.SEASON_WIN_TRUCK_CHAMPIONSHIP);
        GSProxy.playerState.SetCareerCompletion(0.500f);
      }
      player_position = m_career_series_managers.xfinity.GetSeasonProgressPlayerViewModel().GetBracketPos();
      is_series_finished = m_career_series_managers.xfinity.GetSeasonProgress().IsSeasonFinished();
      if (player_position == 0 && is_series_finished) {
        AwardManager.NotifyAwardCompleted(AwardType.SEASON_WIN_XFINITY);
        AwardManager.NotifyAwardCompleted(AwardType.SEASON_WIN_XFINITY_CHAMPIONSHIP);
        GSProxy.playerState.SetCareerCompletion(0.750f);
      }
      player_position = m_career_series_managers.cup.GetSeasonProgressPlayerViewModel().GetBracketPos();
      is_series_finished = m_career_series_managers.cup.GetSeasonProgress().IsSeasonFinished();
      if (player_position == 0 && is_series_finished) {
        AwardManager.NotifyAwardCompleted(AwardType.SEASON_WIN_CUP);
        AwardManager.NotifyAwardCompleted(AwardType.SEASON_WIN_CUP_CHAMPIONSHIP);
        GSProxy.playerState.SetCareerCompletion(1.000f);
      }
    }

    /// <summary>
    /// Runs per league. The player's current team is a candidate only when it is not player-owned.
    /// Empty slots are filled first with that team, if it is not already listed, and then with the
    /// first entry from get_available_teams.
    /// </summary>
    private void fill_in_team_picks() {
      m_career_series_managers.DoForAllLeagues((series_manager, league) => {
        ICareerPlayerStateController controller = m_career_player_state;
        ICareerPlayerState state = m_career_player_state;

        ITeamDisplay player_team = state.GetJoinedTeamByLeague(league);
        TeamId player_team_id = (player_team != null && !player_team.isPlayerOwned) ?
                                  player_team.id : null;

        List<TeamId> picks = controller.GetTeamPicks(league);
        // Only with no picks and is_in_higher_league true are slots added. They are added while
        // the scheduler, using the current reputation, reports that another slot is due, ignoring
        // the schedule.
        if (picks.Count == 0 && is_in_higher_league(league, m_career_player_state)) {
          int rep = m_relation_manager.CalcReputation();
          while (m_team_pick_scheduler.ShouldAddTeamPickSlotIgnoringSchedule(picks.Count, rep)) {
            controller.AddTeamPickSlot(league);
          }
        }

        bool added_player_team = player_team_id != null ? picks.Contains(player_team_id) : true;
        // Example: picks [null, null] with the player's team T not listed gives slot 0 = T and
        // slot 1 = the first available team. When no team is available, the slot is removed and i
        // is decreased so the next slot, which has moved into index i, is checked too.
        for (int i = 0; i < picks.Count; i++) {
          if (picks[i] == null) {
            if (!added_player_team) {
              controller.SetTeamPick(league, player_team_id, i);
              added_player_team = true;
            } else {
              List<TeamStatusDisplay> options = get_available_teams(league);
              if (options.Count > 0) {
                controller.SetTeamPick(league, options[0].team.id, i);
              } else {
                controller.RemoveTeamPickSlot(league, i);
                i--;
              }
            }
          }
        }

        // If dirt still has no picks, a slot is added and filled with a random team from
        // FindTeamsByRank(3). UnityEngine.Random.Range with int arguments excludes the upper
        // bound, so the index stays inside the list.
        if (league == LeagueType.DIRT && controller.GetTeamPicks(league).Count == 0) {
          List<ITeamInfo> tier2 = m_team_manager.FindTeamsByRank(3, league);
          TeamId picked = tier2[UnityEngine.Random.Range(0, tier2.Count)].id;
          controller.AddTeamPickSlot(league);
          controller.SetTeamPick(league, picked, 0);
        }
      });
    }

    /// <summary>
    /// In post-season the calendar position is cleared and the method stops before
    /// get_current_series_manager, which would return null. Otherwise, while the current league's
    /// season is unfinished, the calendar moves to the event at that league's current index.
    /// </summary>
    private void update_this_week() {
      if (get_career_progress_state() == CareerProgressState.POST_SEASON) {
        m_current_week = new CareerProgress.Week();
        m_current_week_idx = -1;
        m_current_day = DayOfWeek.LENGTH;
        return;
      }

      DORNEMEX.Game.CareerSeriesManager series_manager = get_current_series_manager();
      ISeasonProgress season_progress = series_manager.GetSeasonProgress();
      ISeasonInfo season_info = season_progress.GetSeasonInfo();
      CareerProgress.Week prev_week = m_current_week;
      if (season_progress.IsSeasonFinished() == false) {
        int event_idx = season_progress.GetCurrentEventIdx();
        SeasonEvent next_event = season_info.seasonEventList[event_idx];

        init_calendar_to_event(next_event, prev_week);
      }
    }

    /// <summary>
    /// Moves the calendar to the most recent previous event across all leagues, as chosen by
    /// get_series_manager_for_prev_event.
    /// </summary>
    private void init_calendar_to_prev_event() {
      DORNEMEX.Game.CareerSeriesManager series_manager = get_series_manager_for_prev_event();
      ISeasonProgress season_progress = series_manager.GetSeasonProgress();
      CareerProgress.Week prev_week = m_current_week;
      SeasonEvent prev_event = get_prev_event_from_season(season_progress);

      init_calendar_to_event(prev_event, prev_week);
    }

    /// <summary>
    /// Linear search for the week whose inclusive date range holds the event. The loop stops at the
    /// last week, so a date outside every week lands on the final week. A new hot seat is made only
    /// when the week start differs from prev_week's. If today is a hot-seat day, the hot seat is
    /// turned on.
    /// </summary>
    private void init_calendar_to_event(SeasonEvent season_event, CareerProgress.Week prev_week) {
      m_current_week_idx = 0;
      while (m_current_week_idx < (m_season_weeks.Count - 1) && is_date_between_dates(season_event.date, m_season_weeks[m_current_week_idx].startDate, m_season_weeks[m_current_week_idx].endDate) == false) {
        ++m_current_week_idx;
      }
      m_current_week = m_season_weeks[m_current_week_idx];

      update_today(season_event.date, m_current_week);

      bool is_new_week = prev_week.startDate.Compare(m_current_week.startDate) != 0;
      if (is_new_week) {
        make_hot_seat_for_week();
      }

      bool is_hot_seat_today = m_current_week.days[(int)m_current_day].isHotSeat;
      if (is_hot_seat_today) {
        ICareerPlayerStateController player_state = m_career_player_state;
        player_state.ActivateHotSeat();
      }
    }

    /// <summary>
    /// Mirror of calc_more_recent_next_event: the later date wins and a tie keeps league_a. This
    /// lets the prev-event chain pick the latest event already run.
    /// </summary>
    private LeagueType calc_more_recent_prev_events(SeasonEvent prev_event_a,
        SeasonEvent prev_event_b,
        LeagueType league_a,
        LeagueType league_b) {
      bool is_event_a_more_recent = prev_event_a != null &&
          (prev_event_b == null ||
              (prev_event_a.date.Compare(prev_event_b.date) >= 0));


      return is_event_a_more_recent ? league_a : league_b;
    }

    /// <summary>
    /// Returns true with no calendar. Otherwise it finds the first day, in week and day order, that
    /// holds an event, and reports whether that event is the current event of its league. It
    /// returns false when no day holds an event.
    /// </summary>
    private bool is_first_event_on_calendar() {
      if (m_season_weeks == null) {
        return true;
      }

      for (int w = 0; w < m_season_weeks.Count; w++) {
        for (int d = 0; d < m_season_weeks[w].days.Length; d++) {
          if (m_season_weeks[w].days[d].todaysEvent != null) {
            var day = m_season_weeks[w].days[d];
            var series_manager = m_career_series_managers.GetByLeague(day.eventsLeague);
            var season_progress = series_manager.GetSeasonProgress();
            var event_info = season_progress.GetSeasonInfo().seasonEventList[season_progress.GetCurrentEventIdx()].eventInfo;
            return event_info.id == day.todaysEvent.id;
          }
        }
      }

      return false;
    }

    /// <summary>
    /// Same dirt, truck, xfinity, cup chain as get_current_series_manager, but the latest previous
    /// event wins. There is no override or post-season check here.
    /// </summary>
    private DORNEMEX.Game.CareerSeriesManager get_series_manager_for_prev_event() {
      var next_event_bundle = new LeagueBundle<SeasonEvent>();

      next_event_bundle.cup = get_prev_event_from_season(m_career_series_managers.cup.GetSeasonProgress());
      next_event_bundle.xfinity = get_prev_event_from_season(m_career_series_managers.xfinity.GetSeasonProgress());
      next_event_bundle.truck = get_prev_event_from_season(m_career_series_managers.truck.GetSeasonProgress());
      next_event_bundle.dirt = get_prev_event_from_season(m_career_series_managers.dirt.GetSeasonProgress());

      LeagueType next_event_league = calc_more_recent_prev_events(next_event_bundle.dirt, next_event_bundle.truck, LeagueType.DIRT, LeagueType.TRUCK);
      next_event_league = calc_more_recent_prev_events(next_event_bundle.GetByLeague(next_event_league), next_event_bundle.xfinity, next_event_league, LeagueType.XFINITY);
      next_event_league = calc_more_recent_prev_events(next_event_bundle.GetByLeague(next_event_league), next_event_bundle.cup, next_event_league, LeagueType.CUP);

      return m_career_series_managers.GetByLeague(next_event_league);
    }

    /// <summary>
    /// When the exclusion list leaves no team of this rank in the league, the list is reset, so the
    /// random choice can cover the whole rank again.
    /// </summary>
    private List<TeamId> get_hot_seat_exclude_teams(int rank, LeagueType league) {
      ICareerPlayerStateController player_state = m_career_player_state;
      List<TeamId> exclude_list = player_state.GetHotSeatExcludeTeams();

      if (m_team_manager.CountTeamsByRankExcludingTeams(rank, exclude_list, league) <= 0) {
        player_state.ResetHotSeatExcludeTeams();
        exclude_list = player_state.GetHotSeatExcludeTeams();
      }

      return exclude_list;
    }

    /// <summary>
    /// For each hot-seat day of the current week, a random team of the player's hot-seat rank is
    /// picked that is not on the exclusion list. A hot seat is built for it and scheduled. The
    /// default appearance of the persona being replaced is then applied to that team's league
    /// season.
    /// </summary>
    private void make_hot_seat_for_week() {
      ICareerPlayerState player_state = m_career_player_state;
      if (player_state.PlayerIsInHotSeatLeague()) {
        ICareerPlayerStateController controller = m_career_player_state;
        for (int i = 0; i < m_current_week.days.Length; i++) {
          CalendarDay calendarDay = m_current_week.days[i];
          if (calendarDay.isHotSeat) {
            int player_rank = controller.GetHotSeatRank();

            List<TeamId> exclude_list = get_hot_seat_exclude_teams(player_rank, calendarDay.eventsLeague);

            ITeamInfo team_info = m_team_manager.FindRandomTeamByRankExcludingTeams(
                player_rank, exclude_list, calendarDay.eventsLeague);

            IHotSeat hot_seat = m_hot_seat_scheduler.MakeRandomHotSeat(
                player_rank, team_info);

            controller.SetScheduledHotSeat(hot_seat);

            CarAppearanceId appearance = CarAppearanceManager.GetDefaultCarAppearanceForPersona(
                hot_seat.personaToReplace.id);

            SeasonProgress hot_seat_season = m_career_series_managers.GetByLeague(hot_seat.team.league).GetSeasonProgress();
            hot_seat_season.SetPlayerCarAppearanceId(appearance);
          }
        }

      }
    }

    private void update_today(SeasonEvent.Date d, CareerProgress.Week w) {
      this.m_current_day = get_day_of_week(d, w.startDate, w.endDate);
    }

    /// <summary>
    /// Nothing is built before the career starts. Leagues are added in the order dirt, truck,
    /// xfinity, cup. add_events_to_calendar writes day fields without checking them, so on a shared
    /// date the later league's event replaces the earlier one. The hot-seat league is added last.
    /// </summary>
    private void create_calendar() {
      if (get_career_progress_state() == CareerProgressState.PRE_CAREER) {
        return;
      }

      ICareerPlayerState controller = m_career_player_state;
      if (controller.PlayerIsInLeague(LeagueType.DIRT)) {
        add_all_events_to_calendar(m_career_series_managers.dirt.GetSeasonProgress().GetSeasonInfo(), LeagueType.DIRT);
      }

      if (controller.PlayerIsInLeague(LeagueType.TRUCK)) {
        add_all_events_to_calendar(m_career_series_managers.truck.GetSeasonProgress().GetSeasonInfo(), LeagueType.TRUCK);
      }

      if (controller.PlayerIsInLeague(LeagueType.XFINITY)) {
        add_all_events_to_calendar(m_career_series_managers.xfinity.GetSeasonProgress().GetSeasonInfo(), LeagueType.XFINITY);
      }

      if (controller.PlayerIsInLeague(LeagueType.CUP)) {
        add_all_events_to_calendar(m_career_series_managers.cup.GetSeasonProgress().GetSeasonInfo(), LeagueType.CUP);
      }

      ICareerPlayerState player_state = m_career_player_state;
      if (player_state.PlayerIsInHotSeatLeague()) {
        LeagueType hot_seat_league = player_state.GetHotSeatLeague();
        DORNEMEX.Game.CareerSeriesManager series_manager = m_career_series_managers.GetByLeague(hot_seat_league);
        SeasonProgress season_progress = series_manager.GetSeasonProgress();

        ICareerPlayerStateController ctrl = m_career_player_state;
        // In the intro season the hot-seat league gets every event from its first hot seat to its
        // last. In later seasons it gets only the hot-seat events.
        if (ctrl.IsIntroSeason()) {
          add_all_regular_season_events_end_at_last_hot_seat(season_progress.GetSeasonInfo(), hot_seat_league);
        } else {
          add_all_hot_seat_events_to_calendar(season_progress.GetSeasonInfo(), hot_seat_league);
        }
      }
    }

    private void add_all_events_to_calendar(ISeasonInfo season_info, LeagueType league) {
      add_events_to_calendar(season_info.seasonEventList, league, filter_include_all_events);
    }

    private void add_all_hot_seat_events_to_calendar(ISeasonInfo season_info, LeagueType league) {
      add_events_to_calendar(season_info.seasonEventList, league, filter_include_hot_seats_only);
    }

    private void add_all_regular_season_events_to_calendar(ISeasonInfo season_info, LeagueType league) {
      add_events_to_calendar(season_info.seasonEventList, league, filter_include_all_regular_season_events);
    }

    /// <summary>
    /// Drops events after the last hot seat and then events before the first hot seat. The span in
    /// between is kept whole. For example, events E0 to E5 with hot seats at E1 and E3 leave E1, E2
    /// and E3.
    /// </summary>
    private void add_all_regular_season_events_end_at_last_hot_seat(ISeasonInfo season_info, LeagueType league) {
      List<SeasonEvent> events = new List<SeasonEvent>(season_info.seasonEventList);

      for (int i = season_info.seasonEventList.Count - 1; i >= 0; i--) {
        if (m_hot_seat_scheduler.IsEventHotSeat(season_info.seasonEventList[i].eventInfo.id,
            league) == true) {
          break;
        } else {
          events.RemoveAt(i);
        }
      }

      while (m_hot_seat_scheduler.IsEventHotSeat(events[0].eventInfo.id, league) == false) {
        events.RemoveAt(0);
      }

      add_events_to_calendar(events, league, filter_include_all_events);
    }

    private bool filter_include_all_events(SeasonEvent e, LeagueType league) {
      return true;
    }

    /// <summary>
    /// Keeps only events whose bracket is not a chase bracket, looked up in this league's season
    /// info.
    /// </summary>
    private bool filter_include_all_regular_season_events(SeasonEvent e, LeagueType league) {
      DORNEMEX.Game.CareerSeriesManager series_manager = m_career_series_managers.GetByLeague(league);
      ISeasonProgress season_progress = series_manager.GetSeasonProgress();
      ISeasonInfo season_info = season_progress.GetSeasonInfo();

      bool is_part_of_regular_season = (season_info.seasonBracketList[e.seasonBracketIdx].isChase == false);

      return is_part_of_regular_season;
    }

    private bool filter_include_hot_seats_only(SeasonEvent e, LeagueType league) {
      return m_hot_seat_scheduler.IsEventHotSeat(e.eventInfo.id, league);
    }

    /// <summary>
    /// week_idx is never reset between events, so event_list must be in ascending date order. The
    /// break keeps week_idx on the matched week, which lets several events in one week all be
    /// placed. isHotSeat is set only for the player's hot-seat league and for events the scheduler
    /// marks as hot seats.
    /// </summary>
    private void add_events_to_calendar(List<SeasonEvent> event_list, LeagueType league, EventCalendarFilter filter) {
      Sprite league_logo = DORNEMEX.Types.InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetLeagueInfo(league).logo;

      ICareerPlayerState player_state = m_career_player_state;
      bool is_league_hot_seat = player_state.PlayerIsInHotSeatLeague() ? player_state.GetHotSeatLeague() == league : false;

      int event_idx = 0;
      int week_idx = 0;
      for (; event_idx < event_list.Count; ++event_idx) {
        var e = event_list[event_idx];
        for (; week_idx < m_season_weeks.Count; ++week_idx) {
          if (is_date_between_dates(e.date, m_season_weeks[week_idx].startDate, m_season_weeks[week_idx].endDate)) {
            if (filter(e, league)) {
              int dIdx = (int)get_day_of_week(e.date, m_season_weeks[week_idx].startDate, m_season_weeks[week_idx].endDate);
              m_season_weeks[week_idx].days[dIdx].eventsLeague = league;
              m_season_weeks[week_idx].days[dIdx].todaysEvent = e.eventInfo;
              m_season_weeks[week_idx].days[dIdx].leagueLogo = league_logo;
              m_season_weeks[week_idx].days[dIdx].isHotSeat = is_league_hot_seat && m_hot_seat_scheduler.IsEventHotSeat(e.eventInfo.id, league);
            }
            break;
          }
        }
      }
    }

    /// <summary>
    /// Collects each league's remaining events that fall in the week and sorts them by date into
    /// one list.
    /// </summary>
    private List<SeasonEventWithLeague> find_events_in_week(SeasonEvent.Date start_date, SeasonEvent.Date end_date) {
      List<SeasonEventWithLeague> r = find_events_in_week_helper(start_date, end_date, m_career_series_managers.dirt.GetSeasonProgress(), LeagueType.DIRT);
      r.AddRange(find_events_in_week_helper(start_date, end_date, m_career_series_managers.truck.GetSeasonProgress(), LeagueType.TRUCK));
      r.AddRange(find_events_in_week_helper(start_date, end_date, m_career_series_managers.xfinity.GetSeasonProgress(), LeagueType.XFINITY));
      r.AddRange(find_events_in_week_helper(start_date, end_date, m_career_series_managers.cup.GetSeasonProgress(), LeagueType.CUP));
      r.Sort(sort_events_by_date);
      return r;
    }

    private int sort_events_by_date(SeasonEventWithLeague se_a, SeasonEventWithLeague se_b) {
      return se_a.seasonEvent.date.Compare(se_b.seasonEvent.date);
    }

    /// <summary>
    /// Starts at the league's current event and stops at the first event outside the range. If the
    /// current event is not in this week the result is empty, even when later events in the list
    /// would fall inside the range.
    /// </summary>
    private List<SeasonEventWithLeague> find_events_in_week_helper(SeasonEvent.Date start_date, SeasonEvent.Date end_date, SeasonProgress season_progress, LeagueType league_type) {
      List<SeasonEventWithLeague> r = new List<SeasonEventWithLeague>();
      if (season_progress.IsSeasonFinished() == false) {
        ISeasonInfo season_info = season_progress.GetSeasonInfo();
        if (season_progress.IsSeasonFinished() == false) {
          for (int i = season_progress.GetCurrentEventIdx(); i < season_info.seasonEventList.Count; ++i) {
            if (is_date_between_dates(season_info.seasonEventList[i].date, start_date, end_date) == false) {
              break;
            }

            r.Add(new SeasonEventWithLeague(season_info.seasonEventList[i], league_type));
          }
        }
      }
      return r;
    }

    /// <summary>
    /// Both ends are inclusive, so events on the start or end date count as inside the week.
    /// </summary>
    private bool is_date_between_dates(SeasonEvent.Date d, SeasonEvent.Date start_d, SeasonEvent.Date end_d) {
      return (d.Compare(start_d) >= 0) && (d.Compare(end_d) <= 0);
    }
    #endregion
  }
}
