using DORNEMEX;

// This struct holds a name to use for the track type of a given track
// if that track will be used in racing at the specified league
[System.Serializable]
public struct TrackTypeNameLeagueOverride
{
    /// <summary>
    /// Unity serializes these fields by name, so renaming one drops previously saved values.
    /// </summary>
    public LeagueType league;
    public string name;
}
