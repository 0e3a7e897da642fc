/*
 * Computes career totals for one participant by scanning every past season in an IHistoricSeasons
 * source, from index 0 to Count()-1, and skipping null seasons. Each GetTotal method passes a stat
 * kind to get_total_stat_for_participant, which reads the matching field through get_stat.
 * GetTotalSeasons and CalcChampionshipWins run their own scans over the same per-season stat
 * lists. Nothing is cached, so every call walks the whole history again and reflects its current
 * contents.
 */
namespace DORNEMEX
{
  public class SeasonHistorian
  {
    #region Private Types

    /// <summary>
    /// Chooses which ParticipantSeasonStats counter get_stat reads. Because the enum is private,
    /// only the methods of this class pick a value.
    /// </summary>
    private enum SeasonStatType
    {
      RACES,
      LAPS_COMPLETED,
      LAPS_LED,
      POLE_QUALIFIES,
      TOP_20S,
      TOP_10S,
      TOP_5S,
      WINS
    }

    #endregion Private Types

    /// <summary>
    /// Every member is static, so an instance carries no state.
    /// </summary>
    public SeasonHistorian()
    {

    }

    /// <summary>
    /// Adds one counter across all seasons, using only the first stats entry in each season whose
    /// participantId matches. A season with no matching entry adds nothing, so a participant with
    /// no history totals 0.
    /// </summary>
    static int get_total_stat_for_participant
      (IHistoricSeasons         historicSeasons
      ,ParticipantId            participantId
      ,SeasonStatType           statType)
    {
      int result = 0;

      for (int iter = 0; iter < historicSeasons.Count(); iter += 1)
      {
        var season = historicSeasons.GetPastSeason(iter);
        if (season == null)
        {
          continue;
        }

        var season_stats = season.participantSeasonStats;
        for (int stat_iter = 0;
             stat_iter < season_stats.Count;
             stat_iter += 1)
        {
          var stats = season_stats[stat_iter];
          if (participantId == stats.participantId)
          {
            result += get_stat(stats, statType);
            // Stopping at the first match means a second entry for the same participant in one
            // season is not added.
            break;
          }
        }
      }

      return result;
    }

    /// <summary>
    /// Maps the stat kind to its field. A value outside the enum yields -1, and the caller adds
    /// that to its total.
    /// </summary>
    static int get_stat
      (ParticipantSeasonStats   stats
      ,SeasonStatType           statType)
    {
      switch (statType)
      {
      case SeasonStatType.RACES:            return stats.races;
      case SeasonStatType.LAPS_COMPLETED:   return stats.lapsCompleted;
      case SeasonStatType.LAPS_LED:         return stats.lapsLed;
      case SeasonStatType.POLE_QUALIFIES:   return stats.poleQualifies;
      case SeasonStatType.TOP_20S:          return stats.top20s;
      case SeasonStatType.TOP_10S:          return stats.top10s;
      case SeasonStatType.TOP_5S:           return stats.top5s;
      case SeasonStatType.WINS:             return stats.wins;
      default:                              return -1;
      }
    }

    /// <summary>
    /// Find how many championship titles a participant has in their career
    /// </summary>
    public static int CalcChampionshipWins
      (IHistoricSeasons         historic_seasons
      ,ParticipantId            participant_id)
    {
      int result = 0;

      for (int iter = 0; iter < historic_seasons.Count(); iter += 1)
      {
        var season = historic_seasons.GetPastSeason(iter);
        if (season == null)
        {
          continue;
        }

        var season_stats = season.participantSeasonStats;
        for (int stat_iter = 0;
             stat_iter < season_stats.Count;
             stat_iter += 1)
        {
          var stats = season_stats[stat_iter];
          if (stats.participantId != participant_id)
          {
            continue;
          }

          // For example, finishes of 0, 3 and 0 over three seasons give 2 titles.
          if (stats.finishPosition == 0) // 0==first place
          {
            result += 1;
          }
          else
          {
            // Once the participant is found without a title, the scan leaves this season's list.
            break;
          }
        }
      }

      return result;
    }

    #region GetTotal***

    /// <summary>
    /// Each GetTotal wrapper in this region differs only in the stat kind it passes.
    /// </summary>
    public static int GetTotalWins(IHistoricSeasons historic_seasons, ParticipantId participant_id)
    {
      return get_total_stat_for_participant(historic_seasons, participant_id, SeasonStatType.WINS);
    }

    public static int GetTotalLapsCompleted(IHistoricSeasons historic_seasons, ParticipantId participant_id)
    {
      return get_total_stat_for_participant(historic_seasons, participant_id, SeasonStatType.LAPS_COMPLETED);
    }

    public static int GetTotalLapsLed(IHistoricSeasons historic_seasons, ParticipantId participant_id)
    {
      return get_total_stat_for_participant(historic_seasons, participant_id, SeasonStatType.LAPS_LED);
    }

    public static int GetTotalTop5s(IHistoricSeasons historic_seasons, ParticipantId participant_id)
    {
      return get_total_stat_for_participant(historic_seasons, participant_id, SeasonStatType.TOP_5S);
    }

    public static int GetTotalTop10s(IHistoricSeasons historic_seasons, ParticipantId participant_id)
    {
      return get_total_stat_for_participant(historic_seasons, participant_id, SeasonStatType.TOP_10S);
    }

    public static int GetTotalTop20s(IHistoricSeasons historic_seasons, ParticipantId participant_id)
    {
      return get_total_stat_for_participant(historic_seasons, participant_id, SeasonStatType.TOP_20S);
    }

    public static int GetTotalPoleQualifies(IHistoricSeasons historic_seasons, ParticipantId participant_id)
    {
      return get_total_stat_for_participant(historic_seasons, participant_id, SeasonStatType.POLE_QUALIFIES);
    }

    public static int GetTotalRaces(IHistoricSeasons historic_seasons, ParticipantId participant_id)
    {
      return get_total_stat_for_participant(historic_seasons, participant_id, SeasonStatType.RACES);
    }

    /// <summary>
    /// Counts matching entries rather than stopping at the first one, so two entries for the
    /// participant in one season add 2.
    /// </summary>
    public static int GetTotalSeasons
      (IHistoricSeasons         historic_seasons
      ,ParticipantId            participant_id)
    {
      int result = 0;

      for (int iter = 0; iter < historic_seasons.Count(); iter += 1)
      {
        var season = historic_seasons.GetPastSeason(iter);
        if (season == null)
        {
          continue;
        }

        var season_stats = season.participantSeasonStats;
        for (int stat_iter = 0;
             stat_iter < season_stats.Count;
             stat_iter += 1)
        {
          var stats = season_stats[stat_iter];
          if (stats.participantId == participant_id)
          {
            result += 1;
          }
        }
      }

      return result;
    }


    #endregion
  }
}
