namespace DORNEMEX.NG
{
    // In sequence of proper execution. Yes, we want the
    // "explicit" number
    public enum SyncPointType
    {
        /// <summary>
        /// The explicit values fix the order that the points run in.
        /// </summary>
        RaceStart = 0,
        SYF             = 1,
    }
}
