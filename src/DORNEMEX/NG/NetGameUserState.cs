/*
 * A user's state in a game session; INVALID is 0, so a default value reads as INVALID.
 */
namespace DORNEMEX.NG
{
    public enum NetGameUserState
    {
        INVALID,
        LOBBY,
        LOADED_AND_SYNCED,
        FINISHED,
    }
}
