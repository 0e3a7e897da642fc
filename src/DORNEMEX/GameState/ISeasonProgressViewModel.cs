namespace DORNEMEX.GameState
{
    /// <summary>
    /// Ideally this view model(s) should only updated when a signal has occurred
    /// such as race complete, event created, brackets generated.
    /// </summary>
    public interface ISeasonProgressViewModel
    {
        /// <summary>
        /// Each call returns rows from the view model's snapshot of the season, not live state.
        /// </summary>
        SPParticipantStandingsDisplayRow[] GetPointsSortedStandings();
        SPParticipantStandingsDisplayRow[] GetChaseSortedStandings();
        /// <summary>
        /// The index is a playoff bracket index; see GetFirstChaseBracketIdx for where the chase
        /// brackets begin.
        /// </summary>
        BracketSnapshot GetPlayoffBracketStandings(int playoff_bracket_idx);

        SPParticipantCriteriaNeededDisplayRow[] GetCurrentNeedPointsList();

        SPParticipantCriteriaNeededDisplayRow[] GetCurrentNeedWinsList();

        // results per event. must be sorted by finish position
        SPParticipantResultDisplayRow[] GetEventResults(int event_idx);
        /// <summary>
        /// Looks up a single row by finish position in the sorted results of the event.
        /// </summary>
        SPParticipantResultDisplayRow GetResultsForEventAtPosition(int event_idx, int position);

        // Getting general information about the current bracket and it's settings
        int GetNumChaseBrackets();
        int GetFirstChaseBracketIdx();
        bool IsChaseActive();
        // Just so people don't have to loop through all standings to find an participant in prerace standings
        bool IsParticipantInPlayoffs(ParticipantId participant_id);

        /// <summary>
        /// Settings for the bracket currently in play.
        /// </summary>
        ISeasonBracket GetCurrentBracketInfo();
    }
}
