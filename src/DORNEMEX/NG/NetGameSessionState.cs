namespace DORNEMEX.NG
{
    /// <summary>
    /// Server-side session phases, in the order they happen.
    /// </summary>
    public enum NetGameSessionState
    {
        INVALID,

        // Game is in lobby and accepting players
        LOBBY,

        // Game has closed the lobby and is waiting for all
        // clients to load the track.
        LOAD_AND_SYNC,

        // Game has closed the session and at least one
        // client is racing.
        RACING,

        // Game has began tearing down the session and disconnecting clients.
        POSTRACE,
    }
}
