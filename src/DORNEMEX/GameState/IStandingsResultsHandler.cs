using DORNEMEX.Game;

namespace DORNEMEX.GameState
{
    /// <summary>
    /// Results are staged when submitted, can be taken back, and only become permanent once
    /// committed.
    /// </summary>
    public interface IStandingsResultsHandler
    {
        // adds data to staged* and updates the current* (lol) that can get complicated (complicated data structures)
        // but now that there are more complicated events (like tire wars...)
        // Did not have to have championship and final position separated.
        // Can use an array instead of a wrapper if there is a need
        void SubmitRaceResults( ISPParticipantRaceResults[] race );

        // subtracts data from the staged* and calculates the current*
        void RemoveLastSubmittedRaceResults( IEventInfo e );

        // stores the staged* as permanent
        void CommitRaceResults( RaceResultsHandler race_results_handler );
    }
}
