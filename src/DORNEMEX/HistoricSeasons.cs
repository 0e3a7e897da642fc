/*
 * Records participant results for seasons already played. ParticipantSeasonStats holds one
 * participant's counts for one season, and HistoricSeasonData groups those counts into a season.
 * HistoricSeasons appends seasons in the order they are added, hands out its whole Data object for
 * saving, and replaces that object on load.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DORNEMEX
{
  [Serializable]
  public class ParticipantSeasonStats
  {
    public PersonaId personaId;
    public int finishPosition;
    public bool isPlayer;
    public ParticipantId participantId;

    public int races;
    public int lapsCompleted;
    public int lapsLed;
    public int wins;
    public int top5s;
    public int top10s;
    public int top20s;
    public int poleQualifies;

    public ParticipantSeasonStats(ParticipantId participant_id)
    {
      participantId = participant_id;

    }
    public ParticipantSeasonStats(){

    }
  }

  [Serializable]
  public class HistoricSeasonData
  {
    public List<ParticipantSeasonStats> participantSeasonStats;
    public HistoricSeasonData(ParticipantSeasonStats[] participant_season_stats)
    {
      // Copies the array's references into a new list, so the list can grow or shrink without
      // touching the caller's array.
      participantSeasonStats = new List<ParticipantSeasonStats>(participant_season_stats);
    }
    public HistoricSeasonData()
    {

    }
  }
  public class HistoricSeasons : IHistoricSeasons
  {
    [Serializable]
    public class Data
    {
      public List<HistoricSeasonData> pastSeasons = new List<HistoricSeasonData>();
    }

    Data m_data;
    public HistoricSeasons()
    {
      m_data = new Data();
    }
    void IHistoricSeasons.AddPastSeason(HistoricSeasonData season)
    {
      m_data.pastSeasons.Add(season);
    }
    int IHistoricSeasons.Count()
    {
      return m_data.pastSeasons.Count;
    }
    HistoricSeasonData IHistoricSeasons.GetPastSeason(int idx)
    {
      // List indexing throws ArgumentOutOfRangeException when idx is negative or not below Count.
      return m_data.pastSeasons[idx];
    }

    bool IHistoricSeasons.NotifyLoad(object data)
    {
      // For data of any other type the cast yields null, so m_data becomes null and the method
      // returns false.
      m_data = data as Data;
      return m_data != null;
    }
    object IHistoricSeasons.GetSaveData()
    {
      // Returns the live object rather than a snapshot, so seasons added after this call also
      // appear in what gets saved.
      return m_data;
    }
  }

}
