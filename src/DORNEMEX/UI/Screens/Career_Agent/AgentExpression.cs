/*
 * Agent character expressions, with AE_INVALID as the last member.
 */
namespace DORNEMEX.UI.Screens.Career_Agent {
    public enum AgentExpression {
        AE_THUMBS_UP,
        AE_HUG,
        AE_EMPHASIZING,
        AE_NEUTRAL,
        AE_PENSIVE,
        AE_SKEPTICAL,
        AE_INVALID
    };
}
