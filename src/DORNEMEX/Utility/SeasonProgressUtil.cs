/*
 * Helpers that derive season labels, indices and standings from an ISeasonProgress and its
 * ISeasonInfo. Most of them use a "valid current event index", which is clamped to the last event
 * once the season is finished. An event is mapped to its bracket through seasonBracketIdx, and the
 * bracket's isChase flag decides whether chase-style rules apply. Overloads without a progress
 * argument first fetch it from the global game state.
 */
using UnityEngine;
using DORNEMEX;
using DORNEMEX.GameState;

namespace DORNEMEX.Utility
{
  public static class SeasonProgressUtil
  {
    static int m_cahced_player_position;

    /// <summary>The valid event index is set to the index of the final event in a
    /// season if a complete session is finished. Otherwise it's just the current 
    /// event index.
    /// </summary>
    static int get_valid_current_event_idx(ISeasonProgress season_progress)
    {
      // For example, with 36 events a finished season yields 35, regardless of what
      // GetCurrentEventIdx reports.
      if (season_progress.IsSeasonFinished())
      {
        return season_progress.GetSeasonInfo().seasonEventList.Count - 1;
      }
      return season_progress.GetCurrentEventIdx();
    }

    /// <summary>Gets the 'Race XXX' label for the current event the player is viewing.</summary>
    public static string GetRaceLabel(int event_idx)
    {
      var season_progress = get_season_progress();
      return GetRaceLabel(season_progress, season_progress.GetSeasonInfo(), event_idx);
    }

    public static string GetRaceLabel(
      ISeasonProgress season_progress, ISeasonInfo season_info, int event_idx)
    {
      // An index equal to the event count means one past the last event and gets its own label.
      // Larger indices throw when the event list is indexed.
      if (event_idx == season_info.seasonEventList.Count)
      {
        return "End Of Season";
      }

      int bracket_idx = season_info.seasonEventList[event_idx].seasonBracketIdx;
      ISeasonBracket bracket = season_info.seasonBracketList[bracket_idx];

      string race_label = bracket.displayName;

      if ( bracket.isChase )
      {
        // A null progress never reaches this index, because the condition below short-circuits to
        // the bracket-relative label.
        int event_idx_to_use = 
          season_progress == null ? 0 : GetValidCurrentEventIndex(season_progress);

        // The bracket-relative label is used only when the player's furthest bracket equals the
        // bracket of the current valid event. Otherwise a chase event is labelled by its overall
        // race number.
        if ( season_progress == null ||
             season_progress.GetParticipantSeasonInfo(
               season_progress.GetPlayerParticipantId()).furthestBracketReachedIdx 
               == season_info.seasonEventList[event_idx_to_use].seasonBracketIdx )
        {
          if ( bracket.numRaces > 1 )
          {
            // Subtracts the races of all earlier brackets. For example, with brackets of 26 and 10
            // races, event 28 in bracket 1 gives 28 - 26 = 2, and the label ends "Race 3".
            int race_idx = event_idx;
            for( int i=0; i<bracket_idx; ++i )
              race_idx -= season_info.seasonBracketList[i].numRaces;
            race_label += "  -  Race " + ( (race_idx%bracket.numRaces)+1 ).ToString();
          }
        }
        else
        {
          race_label = "Race " + ( event_idx+1 ).ToString();
        }
      }
      else
      {
        // Beginner - DiRT 4 Tour - Race xxxx
        race_label += "Race " + ( event_idx+1 ).ToString();
      }
      return race_label;
    }

    public static int GetValidCurrentEventIndex()
    {
      var season_progress = get_season_progress();
      return get_valid_current_event_idx(season_progress);
    }

    public static int GetValidCurrentEventIndex(ISeasonProgress season_progress)
    {
      return get_valid_current_event_idx(season_progress);
    }

    public static int GetValidPreviousEventIndex()
    {
      var season_progress = get_season_progress();
      return GetValidPreviousEventIndex(season_progress);
    }

    public static int GetValidPreviousEventIndex(ISeasonProgress season_progress)
    {
      // Same finished-season clamp as get_valid_current_event_idx.
      if (season_progress.IsSeasonFinished())
      {
        return season_progress.GetSeasonInfo().seasonEventList.Count - 1;
      }

      var previous_idx = (season_progress.GetCurrentEventIdx() - 1);
      // Clamped at 0, so on the first event the previous and current indices are both 0.
      if (previous_idx < 0)
        previous_idx = 0;

      return previous_idx;
    }

    public static int GetNumRacesCompleted(ISeasonProgress season_progress)
    {
      int current_event_idx = get_valid_current_event_idx(season_progress);
      // In a finished season of 36 events, the clamped index 35 gives 36 completed. Otherwise, the
      // current index counts the events before it.
      return season_progress.IsSeasonFinished()
        ? current_event_idx + 1
        : current_event_idx;
    }

    /// <summary>This function returns either POINT position or BRACKET position based on if 
    /// the season is in the chase.</summary>
    public static int FindBracketAppropriatePlayerPosition(
      ISeasonProgress season_progress, ISeasonProgressPlayerViewModel sp_player_vm)
    {
      var event_idx = GetValidCurrentEventIndex(season_progress);
      var season_info = season_progress.GetSeasonInfo();
      // Same event-to-bracket lookup as IsSeasonInChase. A chase bracket picks the bracket
      // position, and anything else picks the points position.
      var bracket_idx = season_info.seasonEventList[event_idx].seasonBracketIdx;
      var bracket = season_info.seasonBracketList[bracket_idx];
      var is_bracket_league = bracket.isChase;
      return is_bracket_league ? 
        sp_player_vm.GetBracketPos() : sp_player_vm.GetPointsPos();
    }

    public static int FindPlayerAverageFinish(
      int final_event_idx, ISeasonProgressPlayerViewModel season_progress_player_view)
    {
      int sum_position = 0;
      // The bound is inclusive, so final_event_idx + 1 finishes are summed. For example, finishes
      // 1, 2 and 4 give 7 / 3 = 2.33, which rounds to 2.
      for (int event_idx = 0; event_idx <= final_event_idx; ++event_idx)
      {
        sum_position += season_progress_player_view.GetFinishPos(event_idx);
      }

      float average_position = (float)sum_position / (final_event_idx + 1);

      // if there are fractions of result, then round the value up if the fraction of it
      // is at least 0.5; round down otherwise
      return Mathf.RoundToInt(average_position);
    }

    public static ISeasonInfo GetSeasonInfoBeforeSeasonProgressCreation(
      SeasonId season_id )
        // Returns null if season not found. 
    {
      // Linear scan that returns the first season whose id matches.
      ISeasonList sl = GSProxy.gameState.GetGameDataProvider().championshipSeasonList;
      foreach (ISeasonInfo si in sl)
      {
        if (si.id == season_id)
          return si;
      }

      return null;
    }

    public static bool IsSeasonInChase()
    {
        ISeasonProgress season_progress = get_season_progress();
        return IsSeasonInChase(season_progress);
    }

    public static bool IsSeasonInChase(ISeasonProgress season_progress)
    {
        // Looks up the bracket of the valid current event, so a finished season reports the
        // bracket of its last event.
        int bracket_idx = season_progress.GetSeasonInfo().seasonEventList[GetValidCurrentEventIndex(season_progress)].seasonBracketIdx;
        return season_progress.GetSeasonInfo().seasonBracketList[bracket_idx].isChase;
    }

    private static ISeasonProgress get_season_progress()
    {
      ISeasonProgress s = GSProxy.gameState.GetSeasonProgress();
      return s;
    }
  }
}
