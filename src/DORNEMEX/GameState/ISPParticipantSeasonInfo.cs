namespace DORNEMEX.GameState
{
    /// <summary>
    /// Season-long record for one participant, kept separately from per-race results and points
    /// standings.
    /// </summary>
    public interface ISPParticipantSeasonInfo
    {
        // participant_id
        ParticipantId participantId { get; }

        // --- player only. For ai this is just a slot and should be ignored ---
        // current proxy persona id
        PersonaId personaId { get; }

        // --- player only. ---
        // 0-N == Bracket Idx of the furthest bracket reached in Playoffs
        // can only be changed when QUALIFYING for a race.. not at event creation time.
        // CANNOT be unset once set
        int furthestBracketReachedIdx { get; }
    }
}
