namespace DORNEMEX.NG
{
    /// <summary>
    /// Sent when the session is created; INVALID means no type has been set.
    /// </summary>
    public enum NetGameSessionType
    {
        INVALID,

        // A host-client session.
        //
        // A plucky person gets their XBLA system acting like a dedicated
        // server through various hacks described on the internet.
        HOST,

        /// <summary>
        /// The standard session type.
        /// </summary>
        NORMAL,

        NO_RULES,

        // Two people and practice only.
        DUEL,
    }
}
