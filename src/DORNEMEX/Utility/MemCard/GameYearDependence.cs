namespace DORNEMEX.Utility.MemCard {
    /// <summary>
    /// MAX is a count and not a category.
    /// </summary>
    public enum GameYearDependence
    {
        AGNOSTIC, // e.g. settings
        DEPENDENT, // e.g. careers, multiplayer leagues, etc
        MAX,
        COUNT = MAX
    }
}
