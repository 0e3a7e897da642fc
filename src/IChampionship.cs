/*
 * Manages championships kept in numbered season save slots, checking, activating, beginning,
 * selecting, peeking at and deleting them. The slower steps return IEnumerator, so a caller can
 * run them over several frames as coroutines.
 */
using DORNEMEX;
using System.Collections;

public interface IChampionship
{
    void NotifyEnteringChampionshipMode();

    bool SaveContainsDataForChampionship(int season_slot_idx);
    bool ChampionshipNeedsActivation(int season_slot_idx);
    IEnumerator ActivateChampionship(int season_slot_idx);
    ChampionshipPeekStats PeekAtChampionshipStats(int season_slot_idx);
    IEnumerator BeginChampionship(int season_slot_idx, SeasonId season_id,
        PersonaId player, CarAppearanceId appearance_id);
    IEnumerator SetCurrentChampionship(int season_slot_idx);

    void UpdateHeader();

    DORNEMEX.GameState.ChampionshipState GetCurrentChampionshipState();
    void ClearCurrentChampionship();
    void DeleteChampionship(int season_slot_idx);
}
