namespace DORNEMEX
{
    /// <summary>
    /// Sets whether a message needs the event to be a hot seat, not a hot seat, or neither.
    /// </summary>
    public enum HotSeatMessageRequirement
    {
        DOESNT_MATTER,
        IS_A_HOT_SEAT,
        NOT_A_HOT_SEAT
    };
}
