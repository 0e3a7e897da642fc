/*
 * Two implementations of ISeasonStandingState for the overlay. The fake one returns fixed values:
 * false, zero, null or empty, except 16 bracket drivers and 4 eliminations. The real one looks up
 * the season progress, its view model or the player view model on GSProxy.gameState on every call,
 * so answers follow the current game state. Apart from the two Has… checks, the real methods use
 * the progress without a null check, so callers need HasSeasonProgress to be true first. Bracket
 * queries map an event index to a bracket through seasonBracketIdx.
 */
using DORNEMEX;
using DORNEMEX.GameState;
using UnityEngine;

namespace Overlay {
  internal class DORNEMEXFakeSeasonStandingState : ISeasonStandingState {
    bool ISeasonStandingState.HasSeasonProgress() {
      return false;
    }

    bool ISeasonStandingState.HasSeasonStandings() {
      return false;
    }

    int ISeasonStandingState.GetPreviousEventIdx() {
      return 0;
    }
    
    bool ISeasonStandingState.IsSeasonFinished() {
      return false;
    }

    ParticipantId ISeasonStandingState.GetPlayerParticipantId() {
      return null;
    }

    ISeasonInfo ISeasonStandingState.GetSeasonInfo() {
      return null;
    }

    int ISeasonStandingState.SeasonGetCurrentBracketTotalDrivers() {
      return 16;
    }

    Sprite ISeasonStandingState.GetChaseGraphic(int event_idx) {
      return null;
    }

    SPParticipantStandingsDisplayRow[] ISeasonStandingState.GetPointsSortedStandings() {
      return null;
    }

    SPParticipantStandingsDisplayRow[] ISeasonStandingState.GetChaseSortedStandings() {
      return null;
    }

    int ISeasonStandingState.GetPlayerPointsPos() {
      return 0;
    }

    int ISeasonStandingState.GetPlayerBracketPos() {
      return 0;
    }

    bool ISeasonStandingState.IsPlayerInChase() {
      return false;
    }

    bool ISeasonStandingState.IsParticipantInPlayoffs(ParticipantId participant_id) {
      return false;
    }

    string ISeasonStandingState.GetCurrentBracketDisplayName() {
      return string.Empty;
    }

    SPParticipantStandingsDisplayRow ISeasonStandingState.GetPlayerPreraceStanding() {
      // Returns an all-default row instead of null, because the return type is a struct row.
      return default(SPParticipantStandingsDisplayRow);
    }

    int ISeasonStandingState.GetEliminationCount() {
      return 4;
    }
  }

  internal class DORNEMEXRealSeasonStandingState : ISeasonStandingState {
    /// <summary>
    /// Nothing is cached; each call goes back to gameState.
    /// </summary>
    ISeasonProgress get_season_progress() {
      ISeasonProgress prog = GSProxy.gameState.GetSeasonProgress();
      return prog;
    }

    ISeasonProgressViewModel get_season_progress_view_model() {
      ISeasonProgressViewModel vm = GSProxy.gameState.GetSeasonProgressViewModel();
      return vm;
    }

    ISeasonProgressPlayerViewModel get_season_progress_player_view_model() {
      ISeasonProgressPlayerViewModel vm = GSProxy.gameState.GetSeasonProgressPlayerViewModel();
      return vm;
    }

    /// <summary>
    /// After the season ends this is the last event; otherwise the one before the current. At the
    /// first event (index 0) it yields -1, which the indexers below clamp to 0.
    /// </summary>
    int get_previous_event_idx(ISeasonProgress season_progress) {
      // For example, a finished season with 10 events gives 9, and current event 4 gives 3.
      return season_progress.IsSeasonFinished() ?
        season_progress.GetSeasonInfo().seasonEventList.Count - 1 :
        season_progress.GetCurrentEventIdx() - 1;
    }

    bool ISeasonStandingState.HasSeasonProgress() {
      return GSProxy.gameState.GetSeasonProgress() != null;
    }

    /// <summary>
    /// Performs the same check as HasSeasonProgress.
    /// </summary>
    bool ISeasonStandingState.HasSeasonStandings() {
      ISeasonProgress sp = GSProxy.gameState.GetSeasonProgress();
      return sp != null;
    }

    bool ISeasonStandingState.IsSeasonFinished() {
      ISeasonProgress season_progress = get_season_progress();
      return season_progress.IsSeasonFinished();
    }

    int ISeasonStandingState.GetPreviousEventIdx() {
      ISeasonProgress season_progress = get_season_progress();
      // Returns the raw value, so at the first event this gives -1 without clamping.
      return get_previous_event_idx(season_progress);
    }

    ParticipantId ISeasonStandingState.GetPlayerParticipantId() {
      ISeasonProgress sp = get_season_progress();
      return sp.GetPlayerParticipantId();
    }

    ISeasonInfo ISeasonStandingState.GetSeasonInfo() {
      ISeasonProgress sp = get_season_progress();
      return sp.GetSeasonInfo();
    }

    int ISeasonStandingState.SeasonGetCurrentBracketTotalDrivers() {
      ISeasonProgress sp = get_season_progress();

      // Clamping keeps the first event, index 0, from indexing at -1.
      int prev_event_idx = Mathf.Max(0, get_previous_event_idx(sp));
      ISeasonInfo info = sp.GetSeasonInfo();

      SeasonEvent last_evt = info.seasonEventList[prev_event_idx];
      // For example, if the previous event belongs to bracket 2, this returns bracket 2's
      // numChaseDrivers.
      ISeasonBracket bracket = info.seasonBracketList[last_evt.seasonBracketIdx];
      return bracket.numChaseDrivers;
    }

    Sprite ISeasonStandingState.GetChaseGraphic(int event_idx) {
      ISeasonProgress sp = get_season_progress();
      ISeasonInfo info = sp.GetSeasonInfo();
      // event_idx is not clamped here and must be a valid index into seasonEventList.
      SeasonEvent evt = info.seasonEventList[event_idx];
      ISeasonBracket bracket = info.seasonBracketList[evt.seasonBracketIdx];
      return bracket.bracketSprite;
    }

    SPParticipantStandingsDisplayRow[] ISeasonStandingState.GetPointsSortedStandings() {
      ISeasonProgressViewModel vm = get_season_progress_view_model();
      return vm.GetPointsSortedStandings();
    }

    SPParticipantStandingsDisplayRow[] ISeasonStandingState.GetChaseSortedStandings() {
      ISeasonProgressViewModel sp = get_season_progress_view_model();
      return sp.GetChaseSortedStandings();
    }

    int ISeasonStandingState.GetPlayerPointsPos() {
      ISeasonProgressPlayerViewModel vm = get_season_progress_player_view_model();
      return vm.GetPointsPos();
    }

    int ISeasonStandingState.GetPlayerBracketPos() {
      ISeasonProgressPlayerViewModel vm = get_season_progress_player_view_model();
      return vm.GetBracketPos();
    }

    bool ISeasonStandingState.IsPlayerInChase() {
      ISeasonProgressPlayerViewModel vm = get_season_progress_player_view_model();
      return vm.IsInChase();
    }

    bool ISeasonStandingState.IsParticipantInPlayoffs(ParticipantId participant_id) {
      ISeasonProgressViewModel vm = get_season_progress_view_model();
      return vm.IsParticipantInPlayoffs(participant_id);
    }

    string ISeasonStandingState.GetCurrentBracketDisplayName() {
      ISeasonProgress sp = get_season_progress();
      ISeasonInfo info = sp.GetSeasonInfo();

      // Get bracket for the current event
      int current_event_idx = sp.GetCurrentEventIdx();
      // Uses the current event instead of the previous one, with no clamp.
      int current_bracket_idx = info.seasonEventList[current_event_idx].seasonBracketIdx;

      return info.seasonBracketList[current_bracket_idx].displayName;
    }

    SPParticipantStandingsDisplayRow ISeasonStandingState.GetPlayerPreraceStanding() {
      ISeasonProgressPlayerViewModel vm = get_season_progress_player_view_model();
      return vm.GetPreraceStanding();
    }

    int ISeasonStandingState.GetEliminationCount() {
      ISeasonProgress sp = get_season_progress();
      ISeasonInfo info = sp.GetSeasonInfo();

      int prev_event_idx = Mathf.Max(0, get_previous_event_idx(sp));

      ISeasonProgressViewModel vm = get_season_progress_view_model();
      // Converts the season-wide bracket index into one counted from the first chase bracket. For
      // example, bracket 3 with the first chase bracket at 1 gives playoff bracket 2.
      int bracket_idx = info.seasonEventList[prev_event_idx].seasonBracketIdx - vm.GetFirstChaseBracketIdx();
      BracketSnapshot snapshot = vm.GetPlayoffBracketStandings(bracket_idx);
      return snapshot.elimination_count;
    }
  }
}
