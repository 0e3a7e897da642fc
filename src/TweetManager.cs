/*
 * Picks career-mode messages (tweets, news, mentor and agent notes) from a catalogue of ITweetInfo
 * entries and fills in their text for display. Each public Check method calls
 * check_for_conditional_messages, which refreshes the current league and keeps every entry of one
 * message type that passes the condition chain in is_message_triggered. Reaction tweets take a
 * second route: response lists from career progress go through create_incident_tweet_list, which
 * matches each persona to an INCIDENT entry. Chosen lines pass through clean_up_message for
 * placeholder replacement. Viewed ids and the last track live in a nested Data object, which is
 * also the save state, so viewing and prerequisite rules depend on callers reporting views through
 * the Notify methods.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using DORNEMEX;
using DORNEMEX.Types;
using GameState = DORNEMEX.GameState;
using Utility = DORNEMEX.Utility;

/// <summary>
/// Holds no reference to the game state. Every check reads career progress fresh through
/// get_career_progress, so results reflect the state at the moment of the call.
/// </summary>
public class TweetManager {
  /// <summary>
  /// Assigned only inside check_for_conditional_messages. Incident matching, clean_up_message and
  /// the close win or loss checks read whatever value the last such call left; CheckForTweets
  /// refreshes it first, before its reaction passes.
  /// </summary>
  private LeagueType m_current_league;

  /// <summary>
  /// Caps for the incident and pleasant reaction rounds in CheckForTweets. Each cap is lowered
  /// further by the random budget of remaining tweets.
  /// </summary>
  private const int MAX_INCIDENT_TWEETS = 3;
  private const int MAX_PLEASANT_TWEETS = 3;

  /// <summary>
  /// The only persisted state. NotifyLoad replaces it wholesale and GetSaveData hands out this same
  /// instance.
  /// </summary>
  private Data m_data = new Data();
  /// <summary>
  /// Catalogue copied from the game data provider and sorted by ascending priority.
  /// check_for_incident_message returns the first match, so entries with a lower priority value
  /// win.
  /// </summary>
  private List<ITweetInfo> m_tweets = new List<ITweetInfo>();

  /// <summary>
  /// Needs GameState.GSProxy.gameState to be ready at construction. viewedTweets is created here so
  /// check_viewed works before any save is loaded.
  /// </summary>
  public TweetManager() {
    m_data.viewedTweets = new List<HistoricalTweetInfo>();

    TweetList tweet_list = GameState.GSProxy.gameState.GetGameDataProvider().tweetList;
    m_tweets = new List<ITweetInfo>();
    for (int i = 0; i < tweet_list.Count; ++i) {
      m_tweets.Add(tweet_list[i]);
    }

    // List.Sort is not stable, so entries that share a priority value can end up in any relative
    // order.
    m_tweets.Sort(sort_by_priority);
  }

  private static bool VERBOSE(string format, params object[] args) {
    return true;
  }

  /// <summary>
  /// Walks raw_data in order and skips personas in already_seen; a null list excludes no one. For
  /// each persona it takes the first INCIDENT entry from check_for_incident_message and, when
  /// only_videos is set, keeps only entries whose video file exists. It stops after list_limit
  /// tweets, and a negative limit means the whole list. already_seen is only read here, so callers
  /// must add the returned personas to it themselves.
  /// </summary>
  private List<TweetDisplayInfo> create_incident_tweet_list(List<GameState.ResponseDisplay> raw_data,
                                                            int list_limit,
                                                            List<PersonaId> already_seen,
                                                            bool only_videos = false) {
    VERBOSE("create_incident_tweet_list");
    List<TweetDisplayInfo> the_tweets = new List<TweetDisplayInfo>();
    int tweets = 0;
    if (list_limit < 0)
      list_limit = raw_data.Count;
    // Local to one call, so the same line can still repeat across the separate calls made by
    // CheckForTweets.
    List<string> messages_used = new List<string>(); // using this in place of viewedTweetLists because it would add clutter to save files
    for (int i = 0; i < raw_data.Count && tweets < list_limit; ++i) {
      if (already_seen == null || !already_seen.Contains(raw_data[i].personaId)) {
        ITweetInfo msg_info = check_for_incident_message(raw_data[i]);
        // With only_videos false this is always true. With it set, the entry must exist and have
        // its video on disk.
        bool show_incident = !only_videos || (only_videos && msg_info != null && check_for_video(msg_info));
        if (msg_info != null && show_incident) {
          PersonaId displayed_persona = raw_data[i].personaId;
          int msg_idx = msg_info.GetRandomMessageIndex();
          int times_checked = 0;
          int message_count = msg_info.messageArraySize;
          // The search starts at a random line and steps forward with wraparound. Example: 3
          // lines, random start 1, with "7.1" and "7.2" already used, it checks 1, then 2, then 0,
          // and takes 0.
          int list_idx = ((msg_idx + times_checked) % message_count);
          // If every line is already used, times_checked reaches message_count, list_idx wraps
          // back to the random start, and that repeated line is accepted.
          while (messages_used.Count > 0 && messages_used.Contains(create_message_tracking_string(msg_info.id, list_idx)) && times_checked < message_count) {
            ++times_checked;
            list_idx = ((msg_idx + times_checked) % message_count);
          }
          msg_idx = list_idx;
          messages_used.Add(create_message_tracking_string(msg_info.id, msg_idx));
          string message = clean_up_message(msg_info.id, msg_idx);
          the_tweets.Add(new TweetDisplayInfo(msg_info.id, msg_info.messageType, displayed_persona, message, msg_idx, msg_info.videoName, is_negative(msg_info), msg_info.league));
          tweets += 1;
        }
      }
    }
    return the_tweets;
  }

  private string create_message_tracking_string(int id, int msg_idx) {
    return id.ToString() + "." + msg_idx.ToString();
  }

  /// <summary>
  /// Reads the current league and the last raced series once per call, then returns every entry of
  /// the requested type that passes all of its conditions. Because m_tweets is sorted, the result
  /// comes back in priority order.
  /// </summary>
  private List<ITweetInfo> check_for_conditional_messages(ConditionalMessageType search_params) {
    m_current_league = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType;
    LeagueType last_raced_series = get_career_progress().GetLeagueTypeForPreviousEvent();

    List<ITweetInfo> msg_list = new List<ITweetInfo>();
    for (int i = 0; i < m_tweets.Count; ++i) {
      if (m_tweets[i].messageType == search_params && is_message_triggered(m_tweets[i], last_raced_series)) {
        msg_list.Add(m_tweets[i]);
      }
    }

    return msg_list;
  }

  /// <summary>
  /// Returns the first INCIDENT entry, in priority order, that suits this response, or null if none
  /// does.
  /// </summary>
  private ITweetInfo check_for_incident_message(GameState.ResponseDisplay response_info) {
    // ignore messages to the player
    if (PersonaId.IsPlayerPersonaId(response_info.personaId)) {
      return null;
    }

    // The last raced series is read once here and passed to every per-entry check below.
    LeagueType last_raced_series = get_career_progress().GetLeagueTypeForPreviousEvent();
    for (int i = 0; i < m_tweets.Count; ++i) {
      if (m_tweets[i].messageType == ConditionalMessageType.INCIDENT && is_incident_message_appropriate(m_tweets[i], response_info, last_raced_series)) {
        return m_tweets[i];
      }
    }
    return null;
  }

  /// <summary>
  /// Runs the entry through a chain of conditions. A condition applies only when its field holds a
  /// non-default value (above -1, above 0, not MAX, not DONT_CARE, not None, or true), and the
  /// first applicable condition that fails rejects the entry.
  /// </summary>
  private bool is_message_triggered(ITweetInfo info, LeagueType last_raced_series) {
    // A non-repeatable entry is dropped once any viewed record carries its id. This depends on
    // callers using NotifyTweetViewed or NotifyNewsViewed.
    if (!info.isRepeatable && check_viewed(info.id)) { return false; }
    // Chaining works because the prerequisite entry must have been recorded as viewed before this
    // entry can fire.
    if (info.prerequisiteId > -1 && !check_viewed(info.prerequisiteId)) { return false; }
    if (info.postRace && !check_post_race()) { return false; }
    if (info.league != LeagueType.MAX && !check_league_required(info, last_raced_series)) { return false; }
    if (info.isHotSeat != HotSeatMessageRequirement.DOESNT_MATTER && !check_hot_seat_required(info)) { return false; }
    if (info.seasonCount > -1 && !check_for_season_count(info)) { return false; }
    if (info.isSeasonFinished && !check_for_season_finish(info, last_raced_series)) { return false; }
    if (info.isPostSeason && !check_for_post_season(info)) { return false; }
    if (info.seasonStanding > -1 && !check_for_season_standing(info, last_raced_series)) { return false; }
    if (info.maxSeasonStanding > -1 && !check_for_max_season_standing(info, last_raced_series)) { return false; }
    if (info.fansRequired > 0 && !check_fans_required(info)) { return false; }
    if (info.careerEarnings > 0 && !check_career_earnings(info)) { return false; }
    if (info.didWin != WinMessageRequirement.DONT_CARE && !check_did_win(info, last_raced_series)) { return false; }
    if (info.gotTop5 && !check_got_top_5(info, last_raced_series)) { return false; }
    if (info.gotTop10 && !check_got_top_10(info, last_raced_series)) { return false; }
    if (info.gotTop20 && !check_got_top_20(info, last_raced_series)) { return false; }
    if (info.badFinishFactor > -1 && !check_bad_finish_factor(info, last_raced_series)) { return false; }
    if (info.goodFinishFactor > -1 && !check_good_finish_factor(info, last_raced_series)) { return false; }
    if (info.numberOfWins > 0 && !check_win_count(info, last_raced_series)) { return false; }
    if (info.lifetimeWins > 0 && !check_lifetime_win_count(info)) { return false; }
    if (info.numberOfRaces > 0 && !check_number_of_races(info, last_raced_series)) { return false; }
    if (info.winsInARow > 0 && !check_wins_in_a_row(info, last_raced_series)) { return false; }
    // Rival and friend conditions apply only when both the level and the count are set.
    if (info.rivalLevel > -1 && info.rivalCount > -1 && !check_rival_levels(info)) { return false; }
    if (info.friendLevel > -1 && info.friendCount > -1 && !check_friend_levels(info)) { return false; }
    // For INCIDENT entries, incidentCount and incidentSeverity describe the interaction with one
    // persona instead, and is_incident_message_appropriate checks them there.
    if (info.messageType != ConditionalMessageType.INCIDENT) {
      if (info.incidentCount > -1 && !check_incident_count(info)) { return false; }
      if (info.incidentSeverity != PhysType.AIIncidentType.None && !check_incident_severity(info)) { return false; }
    }
    if (info.slumpFactor > -1 && !check_slump(info, last_raced_series)) { return false; }
    if (info.streakFactor > -1 && !check_streak(info, last_raced_series)) { return false; }
    if (info.closeWinFactor > -1f && !check_close_win(info, last_raced_series)) { return false; }
    if (info.closeLossFactor > -1f && !check_close_loss(info, last_raced_series)) { return false; }
    if (info.gainedMomentum && !check_gained_momentum()) { return false; }
    if (info.isInChase && !check_is_in_chase(last_raced_series)) { return false; }
    if (info.joinedNewTeam && !check_joined_new_team(info)) { return false; }
    // A null teamId or NONE_TEAM_ID means the entry has no team condition.
    if (info.teamId != null && info.teamId != TeamId.NONE_TEAM_ID && !check_team(info)) { return false; }
    if (info.teamRanking > 0 && !check_team_ranking(info)) { return false; }

    return true;
  }

  /// <summary>
  /// Runs four layers of checks: the general conditions, the persona's relationship status and
  /// level, the entry's own persona if it names one, and finally the recorded interaction with that
  /// persona against incidentCount and incidentSeverity. The severity comparisons cast the enum to
  /// int, so they depend on the declared order of PhysType.AIIncidentType.
  /// </summary>
  private bool is_incident_message_appropriate(ITweetInfo info, GameState.ResponseDisplay response_info, LeagueType last_raced_series) {
    if (!is_message_triggered(info, last_raced_series))
      return false;

    if (!check_for_appropriate_relationship_level(info, response_info.relationshipStatus, response_info.level))
      return false;

    if (info.personaId != null && info.personaId != response_info.personaId)
      return false;

    // After the check above, both choices name the same persona whenever the entry names one.
    PersonaId persona_id = info.personaId != null ? info.personaId : response_info.personaId;

    PhysType.AIIncidentType actual_interactions = get_career_progress().GetInteractionWith(persona_id);
    // An incidentCount of 0 matches a first interaction. None rejects an earlier pleasant
    // interaction, PleasantInteraction matches anything, and Mild, Moderate or Severe need the
    // recorded interaction to be at least as high in the enum.
    if (info.incidentCount == 0) {
      switch (info.incidentSeverity) {
      case PhysType.AIIncidentType.None:
        if (actual_interactions == PhysType.AIIncidentType.PleasantInteraction)
          return false;
        break;
      case PhysType.AIIncidentType.PleasantInteraction:
        // no checks to be made for this message, it will just match any first interaction with this ai
        break;
      case PhysType.AIIncidentType.Mild:
      case PhysType.AIIncidentType.Moderate:
      case PhysType.AIIncidentType.Severe:
        // Example: the entry wants Moderate and the recorded interaction is Mild. If Mild is
        // declared below Moderate, this returns false.
        if ((int)actual_interactions < (int)info.incidentSeverity) // where the actual larger than the desired means this is not a repeated incident
          return false;
        break;
      default:
        break;
      }
    }
    else if (info.incidentCount > 0) {
      // this is a repeating message, we will return either the later mild/moderate/severe message or the just pleasant message
      switch (info.incidentSeverity) {
      case PhysType.AIIncidentType.None:
        // Any interaction declared above PleasantInteraction rejects a repeating entry that has no
        // severity.
        if ((int)actual_interactions > (int)PhysType.AIIncidentType.PleasantInteraction)
          return false;
        break;
      case PhysType.AIIncidentType.PleasantInteraction:
        if (actual_interactions != PhysType.AIIncidentType.PleasantInteraction)
          return false;
        break;
      case PhysType.AIIncidentType.Mild:
      case PhysType.AIIncidentType.Moderate:
      case PhysType.AIIncidentType.Severe:
        // The repeating branch is the mirror image of the first-time branch: here the recorded
        // interaction must be no higher than the entry's severity.
        if ((int)actual_interactions > (int)info.incidentSeverity)
          return false;
        break;
      default:
        break;
      }
    }
    else if (actual_interactions != info.incidentSeverity) {
      return false;
    }

    return true;
  }

  /// <summary>
  /// Returns false for a null entry or an empty videoName. Otherwise it asks MovieLibrary whether
  /// the file at the sub path exists.
  /// </summary>
  private bool check_for_video(ITweetInfo tweet) {
    if (tweet == null) {
      return false;
    }

    string sub_path = GetVideoSubPath(tweet);
    return sub_path != null && MovieLibrary.MovieExists(sub_path);
  }

  /// <summary>
  /// Scans the whole history linearly. Any record with this id counts, including records added by
  /// SkipPreviousSeries.
  /// </summary>
  private bool check_viewed(int tweetId) {
    return m_data.viewedTweets.FindIndex((x) => { return x.tweetId == tweetId; }) > -1;
  }

  /// <summary>
  /// "Post race" here means SetLastTrack has stored a non-empty track name. Nothing in this class
  /// clears that name.
  /// </summary>
  private bool check_post_race() {
    GameState.ICareerProgress state = get_career_progress();
    if (state != null) {
      return !string.IsNullOrEmpty(m_data.lastTrack);
    }

    return false;
  }

  /// <summary>
  /// Has two modes. Without racingInLeague, the entry's league must be the current league, and the
  /// last race must be either unknown (MAX) or in that same league. With racingInLeague, the
  /// current league is ignored: the player must be in that league's hot seat or have joined a team
  /// there.
  /// </summary>
  private bool check_league_required(ITweetInfo info, LeagueType last_race_series) {
    if (!info.racingInLeague) {
      bool ends_up_in_this_league = last_race_series == LeagueType.MAX || last_race_series == info.league;
      return info.league == m_current_league && ends_up_in_this_league;
    }
    else {
      GameState.ICareerPlayerState player_state = get_career_player_state();
      bool is_a_hot_seat = player_state.PlayerIsInHotSeatLeague() && player_state.GetHotSeatLeague() == info.league;
      bool joined_team = player_state.GetJoinedTeamByLeague(info.league) != null;

      return is_a_hot_seat || joined_team;
    }
  }

  /// <summary>
  /// A missing player state fails the check. A player who is not in a hot-seat league passes every
  /// requirement except IS_A_HOT_SEAT.
  /// </summary>
  private bool check_hot_seat_required(ITweetInfo info) {
    GameState.ICareerPlayerState player_state = get_career_player_state();
    if (player_state != null) {
      if (!player_state.PlayerIsInHotSeatLeague()) {
        return info.isHotSeat != HotSeatMessageRequirement.IS_A_HOT_SEAT;
      }

      // this may be redundant
      // if racing in league and is hot seat, this is true
      bool in_hot_seat_league = info.racingInLeague || (m_current_league == player_state.GetHotSeatLeague());
      if (info.isHotSeat == HotSeatMessageRequirement.IS_A_HOT_SEAT) {
        // A hot-seat entry with league MAX accepts any hot-seat league; any other league must
        // match the player's hot-seat league.
        return in_hot_seat_league && (info.league == LeagueType.MAX || player_state.GetHotSeatLeague() == info.league);
      }
      else if (info.isHotSeat == HotSeatMessageRequirement.NOT_A_HOT_SEAT) {
        // NOT_A_HOT_SEAT passes only when the player is outside the hot-seat league and the entry
        // targets a different league. Any other requirement value falls through and returns false.
        return !in_hot_seat_league && player_state.GetHotSeatLeague() != info.league;
      }
    }
    return false;
  }

  /// <summary>
  /// League MAX compares the overall season count; any other league uses that league's own count.
  /// The check passes once the count reaches seasonCount.
  /// </summary>
  private bool check_for_season_count(ITweetInfo info) {
    GameState.ICareerProgress state = get_career_progress();
    if (state != null) {
      if (info.league == LeagueType.MAX) {
        return state.GetCurrentSeasonCount() >= info.seasonCount;
      }
      else {
        return state.GetCurrentSeasonCount(info.league) >= info.seasonCount;
      }
    }
    return false;
  }

  /// <summary>
  /// Looks for season progress in the entry's league first, then in the last raced series. If
  /// neither league has progress, the check fails. Several checks below use the same fallback.
  /// </summary>
  private bool check_for_season_finish(ITweetInfo info, LeagueType last_raced_series) {
    GameState.ISeasonProgress season_progress;
    if (season_progress_exists(info.league)) {
      season_progress = get_career_progress().GetSeasonProgressByLeague(info.league);
    }
    else if (season_progress_exists(last_raced_series)) {
      season_progress = get_career_progress().GetSeasonProgressByLeague(last_raced_series);
    }
    else {
      return false;
    }

    if (season_progress != null) {
      return season_progress.IsSeasonFinished();
    }
    return false;
  }

  private bool check_for_post_season(ITweetInfo info) {
    GameState.ICareerProgress state = get_career_progress();
    if (state != null) {
      return state.GetCurrentState() == GameState.CareerProgressState.POST_SEASON;
    }
    return false;
  }

  /// <summary>
  /// Passes when the points position is strictly below seasonStanding. Example: with seasonStanding
  /// 5, a position of 4 passes and 5 fails.
  /// </summary>
  private bool check_for_season_standing(ITweetInfo info, LeagueType last_raced_series) {
    GameState.ISeasonProgressPlayerViewModel spview;
    if (season_progress_exists(info.league)) {
      spview = get_career_progress().GetSeasonProgressPlayerViewModelByLeague(info.league);
    }
    else if (season_progress_exists(last_raced_series)) {
      spview = get_career_progress().GetSeasonProgressPlayerViewModelByLeague(last_raced_series);
    }
    else {
      return false;
    }

    if (spview != null) {
      int player_rank = spview.GetPointsPos();
      return player_rank < info.seasonStanding;
    }

    return false;
  }

  /// <summary>
  /// Passes when the points position is at least maxSeasonStanding - 1. Example: with
  /// maxSeasonStanding 10, positions of 9 or more pass.
  /// </summary>
  private bool check_for_max_season_standing(ITweetInfo info, LeagueType last_raced_series) {
    GameState.ISeasonProgressPlayerViewModel spview;
    if (season_progress_exists(info.league)) {
      spview = get_career_progress().GetSeasonProgressPlayerViewModelByLeague(info.league);
    }
    else if (season_progress_exists(last_raced_series)) {
      spview = get_career_progress().GetSeasonProgressPlayerViewModelByLeague(last_raced_series);
    }
    else {
      return false;
    }

    if (spview != null) {
      int player_rank = spview.GetPointsPos();
      return player_rank >= info.maxSeasonStanding - 1;
    }

    return false;
  }

  /// <summary>
  /// Uses the largest of three figures: the player's fan count, and the fanFinish of any pending
  /// incentive or hot-seat result. A reward shown but not yet applied therefore still counts toward
  /// fansRequired.
  /// </summary>
  private bool check_fans_required(ITweetInfo info) {
    GameState.ICareerProgress state = get_career_progress();
    if (state != null) {
      int playerCurrentFanCount = get_career_player_state().GetFans();

      GameState.IncentiveResultDisplay incentiveResult = state.GetIncentiveResult();
      if (incentiveResult != null) {
        playerCurrentFanCount = Mathf.Max(incentiveResult.fanFinish, playerCurrentFanCount);
      }

      GameState.HotSeatOfferDisplay hotSeatResult = state.GetHotSeatResult();
      if (hotSeatResult != null) {
        playerCurrentFanCount = Mathf.Max(hotSeatResult.fanFinish, playerCurrentFanCount);
      }

      if (playerCurrentFanCount >= info.fansRequired) {
        return true;
      }
    }
    return false;
  }

  /// <summary>
  /// Follows the same pattern as check_fans_required, using lifetime earnings and each pending
  /// result's moneyFinish cast to int.
  /// </summary>
  private bool check_career_earnings(ITweetInfo info) {
    GameState.ICareerProgress state = get_career_progress();
    if (state != null) {
      int player_earnings = get_career_player_state().GetLifetimeEarnings();

      GameState.IncentiveResultDisplay incentiveResult = state.GetIncentiveResult();
      if (incentiveResult != null) {
        player_earnings = Mathf.Max((int)incentiveResult.moneyFinish, player_earnings);
      }

      GameState.HotSeatOfferDisplay hotSeatResult = state.GetHotSeatResult();
      if (hotSeatResult != null) {
        player_earnings = Mathf.Max((int)hotSeatResult.moneyFinish, player_earnings);
      }

      return player_earnings >= info.careerEarnings;
    }
    return false;
  }

  /// <summary>
  /// The entry's league must be MAX or the last raced series. Finish positions are compared against
  /// 0 for a win, so position 0 is first place.
  /// </summary>
  private bool check_did_win(ITweetInfo info, LeagueType last_raced_series) {
    // check if the league is expected to create a season progress
    if (info.league != LeagueType.MAX && info.league != last_raced_series) {
      return false;
    }

    if (season_progress_exists(last_raced_series)) {
      // This placeholder is never read, because a failed lookup returns false straight away.
      int player_finish = 40;
      if (!get_recent_finish_in_league(last_raced_series, ref player_finish)) {
        return false;
      }

      // DID_NOT_WIN passes for any non-zero finish. DONT_CARE never reaches this method, and any
      // other value falls to the false below.
      if (info.didWin == WinMessageRequirement.DID_NOT_WIN)
        return player_finish != 0;
      else if (info.didWin == WinMessageRequirement.DID_WIN)
        return player_finish == 0;
    }

    return false;
  }

  /// <summary>
  /// The bands here exclude the win. Positions 1 to 4 pass, which is second to fifth place when 0
  /// is first.
  /// </summary>
  private bool check_got_top_5(ITweetInfo info, LeagueType last_raced_series) {
    if (info.league != LeagueType.MAX && info.league != last_raced_series) {
      return false;
    }

    if (season_progress_exists(last_raced_series)) {
      int player_finish = 40;
      if (!get_recent_finish_in_league(last_raced_series, ref player_finish)) {
        return false;
      }

      return 0 < player_finish && player_finish < 5;
    }
    return false;
  }

  /// <summary>
  /// Positions 5 to 9 pass, so a top-five finish does not also count as top ten.
  /// </summary>
  private bool check_got_top_10(ITweetInfo info, LeagueType last_raced_series) {
    // check if the league is expected to create a season progress
    if (info.league != LeagueType.MAX && info.league != last_raced_series) {
      return false;
    }

    if (season_progress_exists(last_raced_series)) {
      int player_finish = 40;
      if (!get_recent_finish_in_league(last_raced_series, ref player_finish)) {
        return false;
      }

      return 4 < player_finish && player_finish < 10;
    }
    return false;
  }

  /// <summary>
  /// Positions 10 to 19 pass, which is eleventh to twentieth place.
  /// </summary>
  private bool check_got_top_20(ITweetInfo info, LeagueType last_raced_series) {
    // check if the league is expected to create a season progress
    if (info.league != LeagueType.MAX && info.league != last_raced_series) {
      return false;
    }

    if (season_progress_exists(last_raced_series)) {
      int player_finish = 40;
      if (!get_recent_finish_in_league(last_raced_series, ref player_finish)) {
        return false;
      }

      return 9 < player_finish && player_finish < 20;
    }
    return false;
  }

  /// <summary>
  /// Picks the view model with the usual league fallback. It then compares season wins against
  /// numberOfWins, but only when the last raced series also has season progress.
  /// </summary>
  private bool check_win_count(ITweetInfo info, LeagueType last_raced_series) {
    GameState.ISeasonProgressPlayerViewModel spview;
    if (season_progress_exists(info.league)) {
      spview = get_career_progress().GetSeasonProgressPlayerViewModelByLeague(info.league);
    }
    else if (season_progress_exists(last_raced_series)) {
      spview = get_career_progress().GetSeasonProgressPlayerViewModelByLeague(last_raced_series);
    }
    else {
      return false;
    }

    if (season_progress_exists(last_raced_series)) {
      int player_wins = spview.GetTotalSeasonWins();
      return player_wins >= info.numberOfWins;
    }
    return false;
  }

  /// <summary>
  /// Uses CalcTotalWins from career progress, so wins are not limited to one league or season.
  /// </summary>
  private bool check_lifetime_win_count(ITweetInfo info) {
    GameState.ICareerProgress state = get_career_progress();
    if (state != null) {
      return state.CalcTotalWins() >= info.lifetimeWins;
    }
    return false;
  }

  /// <summary>
  /// Takes the validated current event index as the count of races run. Example: numberOfRaces 3
  /// passes once that index reaches 3. The null branch can pass only when numberOfRaces is 0 or
  /// less, and the caller never sends that.
  /// </summary>
  private bool check_number_of_races(ITweetInfo info, LeagueType last_raced_series) {
    GameState.ISeasonProgress sp;
    if (season_progress_exists(info.league)) {
      sp = get_career_progress().GetSeasonProgressByLeague(info.league);
    }
    else if (season_progress_exists(last_raced_series)) {
      sp = get_career_progress().GetSeasonProgressByLeague(last_raced_series);
    }
    else {
      return false;
    }

    if (sp != null) {
      // going off of the currentEventIndex which is always a step in front
      int race_num = Utility.SeasonProgressUtil.GetValidCurrentEventIndex(sp);
      return race_num >= info.numberOfRaces;
    }
    else {
      return 0 >= info.numberOfRaces;
    }
  }

  /// <summary>
  /// Compares the view model's current win streak against winsInARow, using the same league
  /// fallback.
  /// </summary>
  private bool check_wins_in_a_row(ITweetInfo info, LeagueType last_raced_series) {
    GameState.ISeasonProgressPlayerViewModel spview;
    if (season_progress_exists(info.league)) {
      spview = get_career_progress().GetSeasonProgressPlayerViewModelByLeague(info.league);
    }
    else if (season_progress_exists(last_raced_series)) {
      spview = get_career_progress().GetSeasonProgressPlayerViewModelByLeague(last_raced_series);
    }
    else {
      return false;
    }

    if (spview != null) {
      return spview.GetWinStreak() >= info.winsInARow;
    }
    else {
      return 0 >= info.winsInARow;
    }
  }

  /// <summary>
  /// An incidentCount of 0 requires a recent race with no incidents at all. A positive count
  /// requires at least that many recent incidents.
  /// </summary>
  private bool check_incident_count(ITweetInfo info) {
    GameState.ICareerProgress state = get_career_progress();
    if (state != null) {
      int incident_count = state.GetRecentIncidentCount();
      if (info.incidentCount == 0) {
        return incident_count == 0;
      }
      else {
        return incident_count >= info.incidentCount;
      }
    }
    return false;
  }

  /// <summary>
  /// Asks career progress whether a recent incident had exactly the entry's severity; the exact
  /// rule belongs to HadRecentIncidentofSeverity.
  /// </summary>
  private bool check_incident_severity(ITweetInfo info) {
    GameState.ICareerProgress state = get_career_progress();
    if (state != null) {
      return state.HadRecentIncidentofSeverity(info.incidentSeverity);
    }
    return false;
  }

  /// <summary>
  /// League MAX counts rivals across all leagues. For a single league, level 0 uses
  /// GetRivalCountAtAngerLevel and any other level uses GetRivalCountByAngerLevel. Either way, the
  /// count must reach rivalCount.
  /// </summary>
  private bool check_rival_levels(ITweetInfo info) {
    GameState.ICareerProgress state = get_career_progress();
    // We are assuming that if level is 0 and we are looking at enemies
    // that we are looking for haters.
    if (state != null) {
      if (info.league == LeagueType.MAX) {
        return state.GetRivalCountByAngerLevelInAnyLeague(info.rivalLevel) >= info.rivalCount;
      }
      else {
        if (info.rivalLevel == 0) {
          return state.GetRivalCountAtAngerLevel(info.rivalLevel, info.league) >= info.rivalCount;
        }
        else {
          return state.GetRivalCountByAngerLevel(info.rivalLevel, info.league) >= info.rivalCount;
        }
      }
    }
    return false;
  }

  /// <summary>
  /// Mirrors check_rival_levels, using the friend-level counts and friendCount.
  /// </summary>
  private bool check_friend_levels(ITweetInfo info) {
    GameState.ICareerProgress state = get_career_progress();
    if (state != null) {
      if (info.league == LeagueType.MAX) {
        return state.GetFriendCountByFriendLevelInAnyLeague(info.friendLevel) >= info.friendCount;
      }
      else {
        if (info.friendLevel == 0) {
          return state.GetFriendCountAtFriendLevel(info.friendLevel, info.league) >= info.friendCount;
        }
        else {
          return state.GetFriendCountByFriendLevel(info.friendLevel, info.league) >= info.friendCount;
        }
      }
    }
    return false;
  }

  /// <summary>
  /// Compares the last finish with the current points position. Example: points position 12 and
  /// goodFinishFactor 5 pass for a finish of 7 or better, since lower numbers are better places.
  /// </summary>
  private bool check_good_finish_factor(ITweetInfo info, LeagueType last_raced_series) {
    // check if the league is expected to create a season progress
    if (info.league != LeagueType.MAX && info.league != last_raced_series) {
      return false;
    }

    if (season_progress_exists(last_raced_series)) {
      GameState.ISeasonProgressPlayerViewModel spview = get_career_progress().GetSeasonProgressPlayerViewModelByLeague(last_raced_series);

      int player_start = spview.GetPointsPos();
      int player_finish = 40;
      if (!get_recent_finish_in_league(last_raced_series, ref player_finish)) {
        return false;
      }

      return player_finish <= player_start - info.goodFinishFactor;
    }
    return false;
  }

  /// <summary>
  /// The reverse of the good-finish check. Example: points position 12 and badFinishFactor 5 pass
  /// for a finish of 17 or worse.
  /// </summary>
  private bool check_bad_finish_factor(ITweetInfo info, LeagueType last_raced_series) {
    // check if the league is expected to create a season progress
    if (info.league != LeagueType.MAX && info.league != last_raced_series) {
      return false;
    }

    if (season_progress_exists(last_raced_series)) {
      GameState.ISeasonProgressPlayerViewModel spview = get_career_progress().GetSeasonProgressPlayerViewModelByLeague(last_raced_series);

      int player_start = spview.GetPointsPos();
      int player_finish = 0;
      if (!get_recent_finish_in_league(last_raced_series, ref player_finish)) {
        return false;
      }

      return player_finish >= player_start + info.badFinishFactor;
    }
    return false;
  }

  /// <summary>
  /// Requires the entry's league to equal the last raced series exactly, so an entry with league
  /// MAX never matches here.
  /// </summary>
  private bool check_slump(ITweetInfo info, LeagueType last_raced_series) {
    // Slump is consecutive finishes in the same series, not necessarily just last series
    if (info.league != last_raced_series) {
      return false;
    }

    int MIN_RACE_COUNT = 3;
    if (season_progress_exists(last_raced_series)) {
      GameState.ISeasonProgressPlayerViewModel spview = get_career_progress().GetSeasonProgressPlayerViewModelByLeague(last_raced_series);
      if (spview == null)
        return false;

      int player_race_count = get_last_raced_event_idx_for_season(last_raced_series);
      // At least three raced events are needed, because the loop below reads the last three
      // finishes.
      if (player_race_count < MIN_RACE_COUNT)
        return false;

      // A negative result means no usable average, and the check fails.
      int player_average_finish = Utility.SeasonProgressUtil.FindPlayerAverageFinish(player_race_count - MIN_RACE_COUNT, spview);
      if (player_average_finish < 0)
        return false;

      // Reads the finishes at the last raced index and the two indices before it. Example: average
      // 10 and slumpFactor 3 need all three finishes to be 14 or worse; a single 13 fails the
      // check.
      for (int i = 0; i < MIN_RACE_COUNT; ++i) {
        int event_finish = spview.GetFinishPos(player_race_count - i);
        if (event_finish <= (player_average_finish + info.slumpFactor)) {   // if any finish is better than the average, then this is a false positive
          return false;
        }
      }

      return true;
    }

    return false;
  }

  /// <summary>
  /// Mirrors check_slump: same league rule, same three-race minimum, and the same average taken
  /// before the last three finishes.
  /// </summary>
  private bool check_streak(ITweetInfo info, LeagueType last_raced_series) {
    // Streak is consecutive finishes in the same series, not necessarily just last series
    if (info.league != last_raced_series) {
      return false;
    }

    int MIN_RACE_COUNT = 3;
    if (season_progress_exists(last_raced_series)) {
      GameState.ISeasonProgressPlayerViewModel spview = get_career_progress().GetSeasonProgressPlayerViewModelByLeague(last_raced_series);
      if (spview == null) {
        return false;
      }

      int player_race_count = get_last_raced_event_idx_for_season(last_raced_series);
      if (player_race_count < MIN_RACE_COUNT) {
        return false;
      }

      int player_average_finish = Utility.SeasonProgressUtil.FindPlayerAverageFinish(player_race_count - MIN_RACE_COUNT, spview);
      if (player_average_finish < 0) {
        return false;
      }

      // Each of the last three finishes must beat the average by at least streakFactor places.
      // Example: average 10 and factor 3 need 7 or better in all three.
      for (int i = 0; i < MIN_RACE_COUNT; ++i) {
        int event_finish = spview.GetFinishPos(player_race_count - i);
        if (player_average_finish - event_finish < info.streakFactor) {
          return false;
        }
      }

      return true;
    }

    return false;
  }

  /// <summary>
  /// The last race must have been in the current league.
  /// </summary>
  private bool check_close_win(ITweetInfo info, LeagueType last_raced_series) {
    // Must be in series above
    if (last_raced_series != m_current_league) {
      return false;
    }

    GameState.ICareerPlayerState state = get_career_player_state();
    if (state != null) {
      float time_delta = state.GetRecentPosDownRaceTimeDelta();
      if (time_delta < 0f)   // time delta is negative if not found, meaning player did not win race
        return false;
      // Passes when the winning margin is within the factor. Example: closeWinFactor 0.5 accepts a
      // delta of 0.3 and rejects 0.7.
      return info.closeWinFactor >= time_delta;
    }

    return false;
  }

  private bool check_close_loss(ITweetInfo info, LeagueType last_raced_series) {
    // Must be in series above
    if (last_raced_series != m_current_league) {
      return false;
    }

    GameState.ICareerPlayerState state = get_career_player_state();
    if (state != null) {
      // Uses the gap to the position above, and passes when that gap is within closeLossFactor.
      float time_delta = state.GetRecentPosUpRaceTimeDelta();
      if (time_delta < 0f)    // time delta is negative if not found, meaning player won race
        return false;
      return info.closeLossFactor >= time_delta;
    }

    return false;
  }

  private bool check_gained_momentum() {
    GameState.ICareerPlayerState state = get_career_player_state();
    if (state != null) {
      return state.JustGainedMomentum();
    }

    return false;
  }

  /// <summary>
  /// There is no MAX guard here. The view-model lookup is passed the last raced series directly,
  /// and a null result fails the check.
  /// </summary>
  private bool check_is_in_chase(LeagueType last_raced_series) {
    GameState.ISeasonProgressPlayerViewModel spv = get_career_progress().GetSeasonProgressPlayerViewModelByLeague(last_raced_series);
    if (spv != null) {
      return spv.IsInChase();
    }

    return false;
  }

  /// <summary>
  /// "Joined new team" means the team recorded for a league in the recent season differs from the
  /// current team there. If either team is missing, that league cannot count.
  /// </summary>
  private bool check_joined_new_team(ITweetInfo info) {
    GameState.ICareerPlayerState state = get_career_player_state();
    if (state != null) {
      if (info.league != LeagueType.MAX) {
        LeagueType desired_league = info.league;
        GameState.ITeamDisplay recent_team = state.GetJoinedTeamByLeagueInRecentSeason(desired_league);
        GameState.ITeamDisplay current_team = state.GetJoinedTeamByLeague(desired_league);

        if (recent_team == null || current_team == null) {
          return false;
        }

        return recent_team.id != current_team.id;
      }
      else {
        // Looping from 0 up to MAX assumes LeagueType values run contiguously from 0, with MAX
        // after the last league.
        for (int i = 0; i < (int)LeagueType.MAX; ++i) {
          LeagueType league = (LeagueType)i;
          GameState.ITeamDisplay recent_team = state.GetJoinedTeamByLeagueInRecentSeason(league);
          GameState.ITeamDisplay current_team = state.GetJoinedTeamByLeague(league);

          if (recent_team == null || current_team == null) {
            continue;
          }

          if (recent_team.id != current_team.id) {
            return true;
          }
        }
      }
    }

    return false;
  }

  /// <summary>
  /// Passes if any joined team in any league has the entry's teamId.
  /// </summary>
  private bool check_team(ITweetInfo info) {
    GameState.ICareerPlayerState state = get_career_player_state();
    if (state != null) {
      List<GameState.ITeamDisplay> joined_teams = state.GetJoinedTeams();
      foreach (GameState.ITeamDisplay team in joined_teams) {
        if (team.id == info.teamId) {
          return true;
        }
      }
      return false;
    }

    return false;
  }

  /// <summary>
  /// League MAX accepts a match on any joined team's ranking. A specific league checks only the
  /// team joined there.
  /// </summary>
  private bool check_team_ranking(ITweetInfo info) {
    GameState.ICareerPlayerState state = get_career_player_state();
    if (state != null) {
      if (info.league == LeagueType.MAX) {
        List<GameState.ITeamDisplay> joined_teams = state.GetJoinedTeams();
        foreach (GameState.ITeamDisplay team in joined_teams) {
          if (team != null && team.ranking == info.teamRanking) {
            return true;
          }
        }
        return false;
      }
      else {
        GameState.ITeamDisplay current_team = state.GetJoinedTeamByLeague(info.league);
        return current_team != null && current_team.ranking == info.teamRanking;
      }
    }

    return false;
  }

  /// <summary>
  /// Checks the relationship needed for an incident entry. When the entry asks for neither friend
  /// nor rival (one level is 0 and the other is 0 or below), the persona must be NEUTRAL.
  /// </summary>
  private bool check_for_appropriate_relationship_level(ITweetInfo info, GameState.ResponseDisplay.Status relationship_status, int relationship_level) {
    if ((info.friendLevel == 0 && info.rivalLevel <= 0) || (info.friendLevel <= 0 && info.rivalLevel == 0)) {
      if (relationship_status != GameState.ResponseDisplay.Status.NEUTRAL)
        return false;
    }

    // A positive friend level needs FRIEND status at that level or higher. Example: friendLevel 2
    // passes at level 3 and fails at level 1.
    if (info.friendLevel > 0) {
      if (relationship_status != GameState.ResponseDisplay.Status.FRIEND || info.friendLevel > relationship_level) {
        return false;
      }
    }
    if (info.rivalLevel > 0) {
      if (relationship_status != GameState.ResponseDisplay.Status.RIVAL || info.rivalLevel > relationship_level) {
        return false;
      }
    }

    return true;
  }

  /// <summary>
  /// Returns the validated previous event index, or -1 when the league has no season progress.
  /// </summary>
  private int get_last_raced_event_idx_for_season(LeagueType last_raced_series) {
    if (season_progress_exists(last_raced_series))
      return Utility.SeasonProgressUtil.GetValidPreviousEventIndex(get_career_progress().GetSeasonProgressByLeague(last_raced_series));
    return -1;
  }

  /// <summary>
  /// MAX stands for "no league", so it never has season progress. Every other league exists only
  /// when its player view model is non-null.
  /// </summary>
  private bool season_progress_exists(LeagueType last_raced_series) {
    if (last_raced_series == LeagueType.MAX)
      return false;
    return get_career_progress().GetSeasonProgressPlayerViewModelByLeague(last_raced_series) != null;
  }

  private bool are_tweets_equal(ITweetInfo a, ITweetInfo b) {
    return a.badFinishFactor == b.badFinishFactor &&
           a.careerEarnings == b.careerEarnings &&
           a.closeLossFactor == b.closeLossFactor &&
           a.closeWinFactor == b.closeWinFactor &&
           a.didWin == b.didWin &&
           a.fansRequired == b.fansRequired &&
           a.friendCount == b.friendCount &&
           a.friendLevel == b.friendLevel &&
           a.gainedMomentum == b.gainedMomentum &&
           a.goodFinishFactor == b.goodFinishFactor &&
           a.gotTop10 == b.gotTop10 &&
           a.gotTop20 == b.gotTop20 &&
           a.gotTop5 == b.gotTop5 &&
           a.incidentCount == b.incidentCount &&
           a.incidentSeverity == b.incidentSeverity &&
           a.isHotSeat == b.isHotSeat &&
           a.isInChase == b.isInChase &&
           a.isPostSeason == b.isPostSeason &&
           a.isRepeatable == b.isRepeatable &&
           a.isSeasonFinished == b.isSeasonFinished &&
           a.joinedNewTeam == b.joinedNewTeam &&
           a.league == b.league &&
           a.lifetimeWins == b.lifetimeWins &&
           a.maxSeasonStanding == b.maxSeasonStanding &&
           a.messageArraySize == b.messageArraySize &&
           a.messageType == b.messageType &&
           a.numberOfRaces == b.numberOfRaces &&
           a.numberOfWins == b.numberOfWins &&
           a.personaId == b.personaId &&
           a.postRace == b.postRace &&
           a.prerequisiteId == b.prerequisiteId &&
           a.priority == b.priority &&
           a.racingInLeague == b.racingInLeague &&
           a.recentFriend == b.recentFriend &&
           a.recentRival == b.recentRival &&
           a.rivalCount == b.rivalCount &&
           a.rivalLevel == b.rivalLevel &&
           a.seasonCount == b.seasonCount &&
           a.seasonStanding == b.seasonStanding &&
           a.slumpFactor == b.slumpFactor &&
           a.streakFactor == b.streakFactor &&
           a.teamId == b.teamId &&
           a.teamRanking == b.teamRanking &&
           a.videoName == b.videoName &&
           a.winsInARow == b.winsInARow;
  }

  private void validate_tweet_list() {
    List<PersonaTweetTracker> sender_ids = new List<PersonaTweetTracker> ();
    bool errors_found = false;
    for (int i = 0; i < m_tweets.Count; ++i) {
      for (int j = i + 1; j < m_tweets.Count; ++j) {
        if (m_tweets[i].id == m_tweets[j].id) {
          errors_found = true;
        }
        else if (are_tweets_equal(m_tweets[i], m_tweets[j])) {
          errors_found = true;
        }
      }
      if (m_tweets[i].prerequisiteId > -1 && m_tweets[i].prerequisiteId == 0) {
        errors_found = true;
      }

      if (PersonaId.IsValid(m_tweets[i].personaId)) {
        IPersona sender = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetPersonaFromAnyLeagueByPersonaId(m_tweets[i].personaId);
        if (sender == null) {
          errors_found = true;
        }
        else {
          int idx_of_sender = sender_ids.FindIndex((pt) => { return pt.persona_id == sender.id; });
          if (idx_of_sender >= 0) {
            sender_ids[idx_of_sender].tweet_ids.Add(m_tweets[i].id);
          }
          else {
            sender_ids.Add(new PersonaTweetTracker(sender.id, m_tweets[i].id));
          }
        }
      }

      if (m_tweets[i].teamId != null && m_tweets[i].teamId != TeamId.NONE_TEAM_ID) {
        GameState.TeamDisplay team = get_career_progress().GetTeamById(m_tweets[i].teamId);
        if (team == null) {
          errors_found = true;
        }
      }

      if (!CheckForVideo(m_tweets[i].id)) {
        if (!string.IsNullOrEmpty(m_tweets[i].videoName) ||
            m_tweets[i].messageArraySize <= 0) {
          errors_found = true;
        }
      }

      if (m_tweets[i].messageType == ConditionalMessageType.NEWS && m_tweets[i].messageArraySize != 2)
        errors_found = true;
    }

    string sender_tweet_ids = string.Empty;
    for (int i = 0; i < sender_ids.Count; ++i) {
      sender_tweet_ids += sender_ids[i].persona_id + "\n";
      for (int j = 0; j < sender_ids[i].tweet_ids.Count; ++j) {
        sender_tweet_ids += sender_ids[i].tweet_ids[j] + "\n";
      }
    }
  }

  /// <summary>
  /// Fetched on each call rather than cached, so checks always see the live career state.
  /// </summary>
  private GameState.ICareerProgress get_career_progress() {
    GameState.ICareerProgress state = GameState.GSProxy.gameState.GetCareerProgress();
    return state;
  }

  /// <summary>
  /// Dereferences career progress without a null check, so callers of this depend on career
  /// progress existing.
  /// </summary>
  private GameState.ICareerPlayerState get_career_player_state() {
    GameState.ICareerPlayerState player_state = get_career_progress().GetCareerPlayerState ();
    return player_state;
  }

  /// <summary>
  /// Orders entries by ascending priority value.
  /// </summary>
  private int sort_by_priority(ITweetInfo a, ITweetInfo b) {
    return a.priority - b.priority;
  }

  /// <summary>
  /// Shuffles the given list in place and returns that same instance. Each pass swaps the current
  /// last slot with a random index drawn from the whole list; lists with fewer than two items are
  /// left unchanged.
  /// </summary>
  private List<GameState.ResponseDisplay> randomize_repsonse_list(List<GameState.ResponseDisplay> start_list) {
    // randomize it
    int maxIdx = start_list.Count;
    while (maxIdx > 1) {
      --maxIdx;
      int rndIdx = UnityEngine.Random.Range(0, start_list.Count);
      GameState.ResponseDisplay tmp = start_list[rndIdx];
      start_list[rndIdx] = start_list[maxIdx];
      start_list[maxIdx] = tmp;
    }
    return start_list;
  }

  /// <summary>
  /// Returns an empty string for an unknown id. Otherwise it replaces placeholders in the chosen
  /// line: the handle, then the driver name, then SERIES, then TRACK.
  /// </summary>
  private string clean_up_message(int tweetId, int messageIndex) {
    VERBOSE("clean_up_message");
    ITweetInfo tweetInfo = get_tweet_info_by_id(tweetId);

    if (tweetInfo == null) {
      return string.Empty;
    }

    string message = tweetInfo.GetMessage(messageIndex);
    CareerPersonaList league_persona_list = (CareerPersonaList)GameState.GSProxy.gameState.GetGameDataProvider().personaList;
    IPersona player = league_persona_list.GetPlayerPersona();
    string replace_value = "<color=#0d84cfff>" + league_persona_list.GetPlayerPersona().twitterHandle + "</color>";
    // "@Player_1" must be replaced before "Player_1". Otherwise the handle placeholder would turn
    // into "@" followed by the driver name.
    message = message.Replace("@Player_1", replace_value);
    replace_value = player.driverName;
    message = message.Replace("Player_1", replace_value);

    // An entry with league MAX takes the short name of the current league.
    string replace_with = InterfaceSingleton < LeagueManager, ILeagueManager >.Instance.GetLeagueInfo((int)tweetInfo.league < (int)LeagueType.MAX ? tweetInfo.league : m_current_league).shortName;
    message = message.Replace("SERIES", replace_with);

    // Without a stored track name, the TRACK placeholder is left in the text unchanged.
    if (!string.IsNullOrEmpty(m_data.lastTrack)) {
      message = message.Replace("TRACK", m_data.lastTrack);
    }

    return message;
  }

  /// <summary>
  /// Linear search. The first entry with the id wins, and null means the id is unknown.
  /// </summary>
  private ITweetInfo get_tweet_info_by_id(int tweet_id)
  {
    int tweet_index = m_tweets.FindIndex((x) => { return x.id == tweet_id; });
    if (tweet_index >= 0)
      return m_tweets[tweet_index];
    return null;
  }

  /// <summary>
  /// Only INCIDENT entries whose severity is Mild or above in the enum's declared order count as
  /// negative.
  /// </summary>
  private bool is_negative(ITweetInfo tweet_info)
  {
    return tweet_info.messageType == ConditionalMessageType.INCIDENT && tweet_info.incidentSeverity >= PhysType.AIIncidentType.Mild;
  }

  private bool get_recent_finish_in_league(LeagueType desired_series, ref int finish_position) {
    if (!season_progress_exists(desired_series)) {
      return false;
    }

    /* warning, warning: due to the update order, the current progress may not be up to date,
     * this is why we use the last raced event instead of the current event
     */
    int last_race_event_idx = get_last_raced_event_idx_for_season(desired_series);
    // When both the previous and the current event index are 0, no race has been run this season,
    // so there is no finish to report. finish_position is left untouched on every false return.
    if (last_race_event_idx == 0 && last_race_event_idx == Utility.SeasonProgressUtil.GetValidCurrentEventIndex(get_career_progress().GetSeasonProgressByLeague(desired_series))) {
      return false;
    }

    finish_position = get_career_progress().GetSeasonProgressPlayerViewModelByLeague(desired_series).GetFinishPos(last_race_event_idx);
    return true;
  }

  /// <summary>
  /// Enables the postRace condition and the TRACK replacement. The value is kept in save data.
  /// </summary>
  public void SetLastTrack(string track_name) {
    m_data.lastTrack = track_name;
  }

  public List<CareerNewsDisplayInfo> CheckForNewsMessages() {
    var new_list = check_for_conditional_messages(ConditionalMessageType.NEWS);
    var the_news = new List<CareerNewsDisplayInfo>();
    for (int i = 0; i < new_list.Count; ++i) {
      string head_line = clean_up_message(new_list[i].id, 0);
      string body_text = clean_up_message(new_list[i].id, 1);
      LeagueType league = (int)new_list[i].league < (int)LeagueType.MAX ? new_list[i].league : m_current_league;
      the_news.Add(new CareerNewsDisplayInfo(new_list[i].id, league, new_list[i].personaId, head_line, body_text));
    }
    return the_news;
  }

  /// <summary>
  /// Returns every triggered MENTOR entry with one random line and the entry's own persona.
  /// </summary>
  public List<TweetDisplayInfo> CheckForMentorMessages() {
    var new_list = check_for_conditional_messages(ConditionalMessageType.MENTOR);
    var the_mentors = new List<TweetDisplayInfo>();
    for (int i = 0; i < new_list.Count; ++i) {
      int index = new_list[i].GetRandomMessageIndex();
      string message = clean_up_message(new_list[i].id, index);
      the_mentors.Add(new TweetDisplayInfo(new_list[i].id, new_list[i].messageType, new_list[i].personaId, message, index, new_list[i].videoName, is_negative(new_list[i]), new_list[i].league));
    }
    return the_mentors;
  }

  /// <summary>
  /// Same as CheckForMentorMessages, for AGENT entries.
  /// </summary>
  public List<TweetDisplayInfo> CheckForAgentMessages() {
    var new_list = check_for_conditional_messages(ConditionalMessageType.AGENT);
    var the_mentors = new List<TweetDisplayInfo>();
    for (int i = 0; i < new_list.Count; ++i) {
      int index = new_list[i].GetRandomMessageIndex();
      string message = clean_up_message(new_list[i].id, index);
      the_mentors.Add(new TweetDisplayInfo(new_list[i].id, new_list[i].messageType, new_list[i].personaId, message, index, new_list[i].videoName, is_negative(new_list[i]), new_list[i].league));
    }
    return the_mentors;
  }

  /// <summary>
  /// Builds one batch of tweets in this order: triggered TWEET entries, video reactions, rival
  /// reactions, friend reactions, then incident and pleasant reactions limited by a random budget.
  /// used_ids grows as the batch fills, so later passes avoid personas already shown.
  /// </summary>
  public List<TweetDisplayInfo> CheckForTweets() {
    VERBOSE("CheckForTweets/0");
    GameState.ICareerProgress state = get_career_progress();
    List<ITweetInfo> new_list = check_for_conditional_messages(ConditionalMessageType.TWEET);

    List<TweetDisplayInfo> the_tweets = new List<TweetDisplayInfo>();
    List<PersonaId> used_ids = new List<PersonaId>();
    // Seeding these two ids keeps the career and custom player personas out of randomly picked
    // senders.
    used_ids.Add(PersonaId.CAREER_PERSONA_ID);
    used_ids.Add(PersonaId.CUSTOM_PLAYER_ID);
    VERBOSE("CheckForTweets/1");
    for (int i = 0; i < new_list.Count; ++i) {
      VERBOSE("CheckForTweets/1/a");
      PersonaId tweeter_id = new_list[i].personaId;
      // a personaId being not valid means it is generic and should be randomly selected
      // and also not be a tweet about a video, which must be from a specific persona
      if (!PersonaId.IsValid(tweeter_id)) {
        LeagueType league = new_list[i].league == LeagueType.MAX ? m_current_league : new_list[i].league;
        PersonaList persona_list = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetLeagueDataProvider(league).careerPersonaList;
        // Starts at a random persona and steps forward with wraparound to avoid used ids. If all
        // are used, the loop stops after Count steps on a persona that is already taken.
        int index = UnityEngine.Random.Range(0, persona_list.Count);
        int attempts = 0;
        tweeter_id = persona_list[index].id;
        while (used_ids.Contains(tweeter_id) && attempts < persona_list.Count) {
          attempts += 1;
          index = (index + 1) % persona_list.Count;
          tweeter_id = persona_list[index].id;
        }
      }
      VERBOSE("CheckForTweets/1/b");
      // Senders of non-video tweets go through ValidateGenericTweetSender, which may replace them.
      // Video tweets keep the persona chosen above.
      if (!check_for_video(new_list[i])) {
        LeagueType league = new_list[i].league == LeagueType.MAX ? m_current_league : new_list[i].league;
        tweeter_id = state.ValidateGenericTweetSender(tweeter_id, league, used_ids);
      }
      VERBOSE("CheckForTweets/1/c");
      if (!used_ids.Contains(tweeter_id)) {
        used_ids.Add(tweeter_id);
      }
      int m_index = new_list[i].GetRandomMessageIndex();
      string message = clean_up_message(new_list[i].id, m_index);
      the_tweets.Add(new TweetDisplayInfo(new_list[i].id, new_list[i].messageType, tweeter_id, message, m_index, new_list[i].videoName, is_negative(new_list[i]), new_list[i].league));
    }

    VERBOSE("Check For Tweets/2");
    List<TweetDisplayInfo> reaction_tweets = new List<TweetDisplayInfo>();
    List<GameState.ResponseDisplay> reaction_list = new List<GameState.ResponseDisplay>();
    // The pleasant and incident responses are shuffled separately and then joined, so pleasant
    // responses come first in the list.
    reaction_list = randomize_repsonse_list(state.GetRecentPleasantList());
    reaction_list.AddRange(randomize_repsonse_list(state.GetRecentIncidentList()));
    reaction_tweets = create_incident_tweet_list(reaction_list, -1, null, true); // videos go first, if there are two of the same persona, we take the one with the video
    if (reaction_tweets.Count > 0) {
      the_tweets.AddRange(reaction_tweets);

      foreach (TweetDisplayInfo tweet in reaction_tweets) {
        used_ids.Add(tweet.persona);
      }
    }

    VERBOSE("CheckForTweets/3");
    reaction_tweets.Clear();
    // From here on, personas already used are excluded and tweets are not limited to those with
    // videos.
    reaction_tweets = create_incident_tweet_list(state.GetRecentRivalsList(), -1, used_ids, false);
    if (reaction_tweets.Count > 0) {
      the_tweets.AddRange(reaction_tweets);

      foreach (TweetDisplayInfo tweet in reaction_tweets) {
        used_ids.Add(tweet.persona);
      }
    }

    VERBOSE("CheckForTweets/4");
    reaction_tweets.Clear();
    reaction_tweets = create_incident_tweet_list(state.GetRecentFriendsList(), -1, used_ids, false);
    if (reaction_tweets.Count > 0) {
      the_tweets.AddRange(reaction_tweets);

      foreach (TweetDisplayInfo tweet in reaction_tweets) {
        used_ids.Add(tweet.persona);
      }
    }

    VERBOSE("CheckForTweets/5");
    // Random.Range with int arguments excludes the upper bound, so this picks 0 to 5. A zero is
    // raised to 1 when there was a recent severe incident.
    int remaining_tweets_count = UnityEngine.Random.Range(0, 6);
    remaining_tweets_count = (remaining_tweets_count == 0 && state.HadRecentIncidentofSeverity(PhysType.AIIncidentType.Severe)) ? 1 : remaining_tweets_count; // tune likelyhood of no tweets

    // Early in a first full season (current event index 1 or less), the budget is at least 3.
    if (state.IsFirstFullSeason(m_current_league) && season_progress_exists(m_current_league)) {
      int max_start_season_tweet = 3;
      GameState.ISeasonProgress sp = state.GetSeasonProgressByLeague(m_current_league);
      if (Utility.SeasonProgressUtil.GetValidCurrentEventIndex(sp) <= 1) {
        remaining_tweets_count = DORNEMEXMath.iMax(remaining_tweets_count, max_start_season_tweet);
      }
    }

    VERBOSE("CheckForTweets/6");
    reaction_tweets.Clear();
    reaction_list.Clear();
    // The incident round runs after a severe incident or more than two incidents. Since the limit
    // never goes below zero, a budget of 0 yields no tweets here rather than an unlimited list.
    if (state.HadRecentIncidentofSeverity(PhysType.AIIncidentType.Severe) || state.GetRecentIncidentCount() > 2) {
      reaction_list = randomize_repsonse_list(state.GetRecentIncidentList());
      int number_of_tweets = DORNEMEXMath.iMin(MAX_INCIDENT_TWEETS, remaining_tweets_count);
      reaction_tweets = create_incident_tweet_list(reaction_list, number_of_tweets, used_ids, false);
      if (reaction_tweets.Count > 0) {
        the_tweets.AddRange(reaction_tweets);

        foreach (TweetDisplayInfo tweet in reaction_tweets) {
          used_ids.Add(tweet.persona);
        }
        // Subtracts only what was produced, which is at most the limit, so the budget never drops
        // below zero before the pleasant round.
        remaining_tweets_count -= reaction_tweets.Count;
      }
    }

    VERBOSE("CheckForTweets/7");
    reaction_tweets.Clear();
    reaction_list.Clear();
    // Pleasant reactions appear only when there was no severe or moderate incident and fewer than
    // five incidents. Example: a budget of 4 with 2 incident tweets leaves a cap of 2 here.
    if (!state.HadRecentIncidentofSeverity(PhysType.AIIncidentType.Severe) &&
        !state.HadRecentIncidentofSeverity(PhysType.AIIncidentType.Moderate) &&
        state.GetRecentIncidentCount() < 5) {
      reaction_list = randomize_repsonse_list(state.GetRecentPleasantList());
      int number_of_tweets = Math.Min(MAX_PLEASANT_TWEETS, remaining_tweets_count);
      reaction_tweets = create_incident_tweet_list(reaction_list, number_of_tweets, used_ids, false);
      if (reaction_tweets.Count > 0) {
        the_tweets.AddRange(reaction_tweets);

        foreach (TweetDisplayInfo tweet in reaction_tweets) {
          used_ids.Add(tweet.persona);
        }
      }
    }

    VERBOSE("CheckForTweets/8");
    return the_tweets;
  }

  /// <summary>
  /// Returns null when the entry has no video. Because the first part already ends in a separator,
  /// a video named clip gives "Tweets/clip".
  /// </summary>
  public static string GetVideoSubPath(ITweetInfo tweet) {
    if (string.IsNullOrEmpty(tweet.videoName)) {
      return null;
    }
    return Path.Combine("Tweets/", tweet.videoName);
  }

  /// <summary>
  /// Returns false for an unknown id as well as for a missing video file.
  /// </summary>
  public bool CheckForVideo(int tweetId) {
    ITweetInfo tweet = get_tweet_info_by_id(tweetId);
    return check_for_video(tweet);
  }

  /// <summary>
  /// Records the id, persona and line index. A repeated call appends another record, and
  /// check_viewed only needs one.
  /// </summary>
  public void NotifyTweetViewed(TweetDisplayInfo tweet_info) {
    m_data.viewedTweets.Add(new HistoricalTweetInfo(tweet_info.tweetId, tweet_info.persona, tweet_info.messageIndex, false));
  }

  public void NotifyNewsViewed(CareerNewsDisplayInfo news_info) {
    m_data.viewedTweets.Add(new HistoricalTweetInfo(news_info.tweetId, news_info.persona, 0, false));
  }

  /// <summary>
  /// Marks every MENTOR and AGENT entry whose league is declared after start_series as viewed.
  /// Entries with league MAX, and entries for leagues up to start_series, are skipped.
  /// </summary>
  public void SkipPreviousSeries(LeagueType start_series) {
    for (int i = 0; i < m_tweets.Count; ++i) {
      if (m_tweets[i].league == LeagueType.MAX || m_tweets[i].league <= start_series) {
        continue;
      }

      if (m_tweets[i].messageType == ConditionalMessageType.MENTOR || m_tweets[i].messageType == ConditionalMessageType.AGENT) {
        m_data.viewedTweets.Add(new HistoricalTweetInfo(m_tweets[i].id, m_tweets[i].personaId, m_tweets[i].GetRandomMessageIndex(), true));
      }
    }
  }

  /// <summary>
  /// Returns null for an unknown id or when the entry has no override persona. Otherwise it looks
  /// the persona up in any league.
  /// </summary>
  public IPersona GetDisplayOverridePersona(int tweet_id)
  {
    ITweetInfo tweet_info = get_tweet_info_by_id(tweet_id);
    if (tweet_info != null)
    {
      PersonaId override_id = tweet_info.override_display_persona_do_not_use;
      if (override_id != null)
      {
        IPersona override_persona = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetPersonaFromAnyLeagueByPersonaId(override_id);
        return override_persona;
      }
    }

    return null;
  }

  // Save State
  //===========
  public bool NotifyLoad(object save) {
    // A save of the wrong type returns false and keeps the current data.
    Data loaded = save as Data;
    if (loaded == null)
      return false;
    m_data = loaded;

    return true;
  }

  /// <summary>
  /// Returns the live instance, so later views and track changes show up in the object the caller
  /// holds.
  /// </summary>
  public object GetSaveData() {
    return m_data;
  }

  /// <summary>
  /// viewedTweets drives the repeat and prerequisite rules. lastTrack drives the postRace condition
  /// and the TRACK text.
  /// </summary>
  class Data {
    public List<HistoricalTweetInfo> viewedTweets;
    public string lastTrack;
  }

  /// <summary>
  /// tweet_ids is a reference, so adding to it through a struct copy such as sender_ids[i] still
  /// reaches the shared list.
  /// </summary>
  struct PersonaTweetTracker {
    public PersonaId persona_id;
    public List<int> tweet_ids;

    public PersonaTweetTracker(PersonaId p_id, int t_id) {
      persona_id = p_id;
      tweet_ids = new List<int>();
      tweet_ids.Add(t_id);
    }
  }
}
