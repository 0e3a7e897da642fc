/*
 * Names the network error kinds, including being booted from a game session.
 */
namespace DORNEMEX.GameState
{
    public enum NetErrorType
    {
        SomeKindOfError,
        UserGotBootedFromGameSession,
        Invisible,
    }
}
