namespace DORNEMEX.GameState
{
    /// <summary>
    /// Points snapshot for one participant; the playoff fields carry meaning only once that
    /// participant is in a playoff.
    /// </summary>
    public interface ISPParticipantStandingsInfo
    {
        // participant_id
        ParticipantId participantId { get; }

        // for points racing 
        int championshipPoints { get; }

        // for playoff racing (only valid and populated with data once in a playoff)
        int playoffPoints { get; }

        // only valid and populated with data once in a playoff
        int unappliedPlayoffPoints { get; }

        /// <summary>
        /// Counts wins across the whole season, while winsInCurrentBracket counts only the active
        /// bracket.
        /// </summary>
        int totalWins { get; }

        // only valid and populated with data once in a playoff
        int winsInCurrentBracket { get; }
    }
}
