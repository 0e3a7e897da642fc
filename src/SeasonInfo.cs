/*
 * Describes one season as a Unity asset, holding identity, display data, trophy, league type, and
 * ordered lists of brackets and events. Events are laid out bracket by bracket, so event positions
 * come from running sums of each bracket's numRaces. OnEnable gives each event its bracket index,
 * and GetEventIndicesForBracketIdx returns the event positions for a bracket. The playoff lookups
 * check brackets flagged isChase and return -1 when none fits, while SortBySeasonOrder orders
 * seasons by sortOrder.
 */
using System.Collections.Generic;
using UnityEngine;
using DORNEMEX;
using DORNEMEX.GameState;

[System.Serializable]
public class SeasonInfo : ScriptableObject
                        , ISeasonInfo
                        , IIdResourceType<SeasonId>
{
  #region Fields

  [SerializeField]
  private SeasonId                    _seasonId;
  [SerializeField]
  private string                      _seasonName;
  [SerializeField]
  private Sprite                      _seasonLogo;
  [SerializeField]
  private bool                        _hasPlayoffs;
  [SerializeField]
  private int                         _sortOrder;
  [SerializeField]
  private int                         _targetFinishPosition;
  [SerializeField]
  private int                         _numberOfTargetFinishes;
  [SerializeField]
  private TrophyInfo                  _trophy;
  [SerializeField]
  private LeagueType                  _leagueType;
  [SerializeField]
  private List<SeasonBracket>         _seasonBracketList;
  [SerializeField]
  private List<SeasonEvent>           _seasonEventList;

  #endregion

  #region ISeasonInfo

  public SeasonId         id                    { get { return _seasonId; } } 
  public string           seasonName            { get { return _seasonName; } } 
  public Sprite           seasonLogo            { get { return _seasonLogo; } }
  /// <summary>
  /// Exposes the _hasPlayoffs field, which FindPlayoffBracketIdxByParticipants also checks.
  /// </summary>
  public bool             hasChase              { get { return _hasPlayoffs; } } 
  public int              sortOrder             { get { return _sortOrder; } } 
  public int              targetFinishPosition  { get { return _targetFinishPosition; } } 
  public int              numberOfTargetFinishes { get { return _numberOfTargetFinishes; } }
  public ITrophyInfo      trophy                { get { return _trophy; } }

  /// <summary>
  /// Returns the half-open range that starts at the sum of the earlier brackets' numRaces and ends
  /// at that sum plus this bracket's. For example, numRaces 10, 4, 4 with bracket_idx 1 give start
  /// 10 and end 14, so indices 10 to 13. A negative index, or one equal to the bracket count,
  /// leaves end at 0 and returns an empty array.
  /// </summary>
  int[] ISeasonInfo.GetEventIndicesForBracketIdx(int bracket_idx)
  {
    int start_idx = 0;
    int end_idx = 0;
    if (bracket_idx > 0)
    {
      for (int prev_iter = 0; prev_iter < bracket_idx; prev_iter += 1)
      {
        start_idx += seasonBracketList[prev_iter].numRaces;
      }
    }
    if (bracket_idx < seasonBracketList.Count)
    {
      for (int to_iter = 0; to_iter <= bracket_idx; to_iter += 1)
      {
        end_idx += seasonBracketList[to_iter].numRaces;
      }
    }

    List<int> event_indices = new List<int>();
    for (int iter = start_idx; iter < end_idx; iter += 1)
    {
      event_indices.Add(iter);
    }

    return event_indices.ToArray();
  }

  /// <summary>
  /// Unity calls this when the asset loads, so seasonBracketIdx is filled before events are used.
  /// If there are no brackets, every event keeps its current index.
  /// </summary>
  private void OnEnable()
  {
    if (_seasonBracketList.Count > 0)
    {
      for (int iter = 0; iter < _seasonEventList.Count; iter += 1)
      {
        if (seasonEventList[iter] == null)
        {
          continue;
        }
        _seasonEventList[iter].seasonBracketIdx = get_bracket_for_event(iter);
      }
    }
  }

  /// <summary>
  /// Adds each bracket's numRaces until the total passes eventIdx. With numRaces 10, 4, 4, event 12
  /// passes 10, then falls under 14, and gets bracket 1. Null brackets are skipped, and events
  /// beyond the total fall back to 0.
  /// </summary>
  private int get_bracket_for_event(int eventIdx)
  {
    int counter = 0;
    for (int idx = 0; idx < _seasonBracketList.Count; ++idx)
    {
      if (seasonBracketList[idx] == null)
      {
        continue;
      }
      counter += _seasonBracketList[idx].numRaces;
      if (eventIdx < counter)
      {
        return idx;
      }
    }
    // Default return to first bracket
    return 0;
  }

  /// <summary>
  /// Builds a new list on every read, so adding or removing entries on the result leaves the
  /// asset's own list unchanged.
  /// </summary>
  public List<ISeasonBracket> seasonBracketList 
  {
    get { return new List<ISeasonBracket>(_seasonBracketList.ToArray()); }
  }

  public List<SeasonEvent>    seasonEventList { get { return _seasonEventList; } }

  int ISeasonInfo.FindFirstPlayoffBracketIdx()
  {
    for (int iter = 0; iter < _seasonBracketList.Count; iter += 1)
    {
      if (_seasonBracketList[iter].isChase)
      {
        return iter;
      }
    }
    return -1;
  }

  /// <summary>
  /// Checks only the final bracket, returning its index if it is a playoff bracket and -1
  /// otherwise.
  /// </summary>
  int ISeasonInfo.FindLastPlayoffBracketIdx()
  {
    int last_idx = _seasonBracketList.Count-1;
    return _seasonBracketList[last_idx].isChase ? last_idx : -1;
  }

  /// <summary>
  /// Returns the first playoff bracket whose numChaseDrivers equals num_participants exactly. It
  /// returns -1 if the season has no playoffs or no bracket matches.
  /// </summary>
  int ISeasonInfo.FindPlayoffBracketIdxByParticipants(int num_participants)
  {
    if (!_hasPlayoffs)
    {
      return -1;
    }

    for (int iter = 0; iter < seasonBracketList.Count; iter += 1)
    {
      ISeasonBracket bracket_info = _seasonBracketList[iter];
      if (!bracket_info.isChase)
      {
        continue;
      }

      if (bracket_info.numChaseDrivers == num_participants)
      {
        return iter;
      }
    }

    return -1;
  }

  public LeagueType leagueType { get { return _leagueType; } }

  #endregion

  /// <summary>
  /// Comparison for sorting seasons in ascending sortOrder.
  /// </summary>
  public static int SortBySeasonOrder(ISeasonInfo a, ISeasonInfo b)
  {
    return (a.sortOrder - b.sortOrder);
  }
}
