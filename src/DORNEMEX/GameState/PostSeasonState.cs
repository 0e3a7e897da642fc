/*
 * Lists the post-season steps in order. Three aliases reuse the team, training and complete
 * values.
 */
namespace DORNEMEX.GameState
{
    public enum PostSeasonState
    {
        PSS_TEAM,
        PSS_TRAINING,
        PSS_WORK,
        PSS_PAINT,
        PSS_COMPLETE,
        ENTERING_FROM_LEAGUE = PSS_TEAM,
        PSS_TEMPLATING = PSS_TRAINING,
        FINISHED_WITH_LEAGUE = PSS_COMPLETE,
    }
}
