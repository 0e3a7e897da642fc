namespace DORNEMEX.GameState
{
    /// <summary>
    /// Per-participant results for one race; several stage and lap fields are totals summed across
    /// the participant's entries.
    /// </summary>
    public interface ISPParticipantRaceResults
    {
        // participant_id
        ParticipantId participantId { get; }

        // They could... be in multiple proxy personas in one season. We should consider this. If they are broken into multiple for some reason crazy reason
        // aggregate up the results
        PersonaId proxyPersonaId { get; }

        // aggregated up
        int stagePointsAccumulated { get; }

        // aggregated up
        int stagesWon { get; }

        // aggregated up
        int lapsLed { get; }

        // aggregated up
        int lapsCompleted { get; }

        // final position - primary metric
        int finishPosition { get; }

        // final qual - tie breaking metric
        int qualifyPosition { get; }

        // average between race and qual
        float fastestLap { get; }

        // average between race and qual
        int speedRating { get; }
    }
}
