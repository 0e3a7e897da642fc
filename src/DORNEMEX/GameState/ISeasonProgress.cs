/*
 * Gives read access to a season's progress, including per-event results, standings snapshots, the
 * needs-points and needs-wins subsets, and participant season data. It also lets callers set the
 * player's car appearance. Season and player view models come only through BeginCaching's out
 * parameters, and each BeginCaching call pairs with EndCaching.
 */
using System.Collections.Generic;
using NMGIEngineCore;

namespace DORNEMEX.GameState
{
    public interface ISeasonProgress
    {
        ISeasonInfo GetSeasonInfo();
        bool IsSeasonFinished();
        int GetCurrentEventIdx();

        ParticipantId GetPlayerParticipantId();
        CarAppearanceId GetPlayerCarAppearanceId();
        void SetPlayerCarAppearanceId(CarAppearanceId id);

        ISPRaceResults GetRaceResults(int eventIdx);

        ISPParticipantStandingsInfo[] GetCurrentStandingsInfo();
        ISPParticipantStandingsInfo[] GetStandingsInfoThroughEvent(int eventIdx, GetStandingsInfoThroughEventOptions option);
        ISPParticipantStandingsInfo[] GetStandingsInfoForEvent(int eventIdx);
        /// <summary>
        /// Takes a standings array and a bracket index, and returns standings ordered for that
        /// bracket.
        /// </summary>
        ISPParticipantStandingsInfo[] SortStandingsInfoForBracket(ISPParticipantStandingsInfo[] standings, int bracketIdx);

        bool IsNeedsPointsOrWinsValid();
        ISPParticipantStandingsInfo[] GetSubsetOfParticipantsThatNeedWinsForCurrentBracket();
        ISPParticipantStandingsInfo[] GetSubsetOfParticipantsThatNeedPointsForCurrentBracket();

        ISPParticipantSeasonInfo[] GetAllParticipantSeasonInfo();
        ISPParticipantSeasonInfo GetParticipantSeasonInfo(ParticipantId id);

        List<CarEntry> MakeParticipantList();

        HistoricSeasonData GetCurrentSeasonHistoricData();

        /// <summary>
        /// The usage notes on the player view model interface describe the flow: call this when the
        /// season progress serial number changes, read the view models, then call EndCaching.
        /// </summary>
        void BeginCaching(out SeasonProgressViewModel season_progress_vm, out SeasonProgressPlayerViewModel season_progress_player_vm);
        void EndCaching();

        void DumpCurrentSeasonState();
    }
}
