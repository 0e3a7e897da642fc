using DORNEMEX;
using DORNEMEX.GameState;
using UnityEngine;

namespace Overlay {
  /// <summary>
  /// The season standings the race HUD shows: from the game state in the game, or a placeholder.
  /// </summary>
  public interface ISeasonStandingState {
    bool HasSeasonProgress();
    bool HasSeasonStandings();
    int GetPreviousEventIdx();
    bool IsSeasonFinished();
    ParticipantId GetPlayerParticipantId();
    ISeasonInfo GetSeasonInfo();
    int SeasonGetCurrentBracketTotalDrivers();
    Sprite GetChaseGraphic(int event_idx);
    SPParticipantStandingsDisplayRow[] GetPointsSortedStandings();
    SPParticipantStandingsDisplayRow[] GetChaseSortedStandings();
    int GetPlayerPointsPos();
    int GetPlayerBracketPos();
    bool IsPlayerInChase();
    bool IsParticipantInPlayoffs(ParticipantId participant_id);
    string GetCurrentBracketDisplayName();
    SPParticipantStandingsDisplayRow GetPlayerPreraceStanding();
    int GetEliminationCount();
  }
}
