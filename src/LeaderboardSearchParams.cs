using DORNEMEX;

/// <summary>
/// Which online leaderboard to show: the board type, its time frame and the series (and, for
/// lap-time boards, the track).
/// </summary>
public class LeaderboardSearchParams
{
    public enum LeaderboardType
    {
        RACES,
        WINS,
        FASTESTLAP,
        MAX
    }

    private static readonly TrackSettingsConfig.EnumStringPair<LeaderboardType>[] s_type_infos =
    {
        new TrackSettingsConfig.EnumStringPair<LeaderboardType>(LeaderboardType.RACES, "Races"),
        new TrackSettingsConfig.EnumStringPair<LeaderboardType>(LeaderboardType.WINS, "Wins"),
        new TrackSettingsConfig.EnumStringPair<LeaderboardType>(LeaderboardType.FASTESTLAP, "Lap Time"),
    };

    private LeaderboardType m_type = LeaderboardType.RACES;
    private LeaderboardHelper.Kind m_time_frame = LeaderboardHelper.Kind.AllTime;
    private LeagueType m_series = LeagueType.CUP;
    private TrackId m_track_id;

    public void SetSearch(LeaderboardType type, LeaderboardHelper.Kind time_frame, LeagueType series, TrackId track_id = null)
    {
        m_type = type;
        m_time_frame = time_frame;
        m_series = series;
        m_track_id = track_id;
    }

    public LeaderboardType GetLeaderBoardType()
    {
        return m_type;
    }

    public LeaderboardHelper.Kind GetTimeFrame()
    {
        return m_time_frame;
    }

    public LeagueType GetSeries()
    {
        return m_series;
    }

    public TrackId GetTrackId()
    {
        return m_track_id;
    }

    /// <summary>
    /// The boards the leaderboard screen offers, in menu order; the first is its default.
    /// </summary>
    public static System.Collections.Generic.List<TrackSettingsConfig.EnumStringPair<LeaderboardType>> GetAvailableLeaderboardTypes()
    {
        return new System.Collections.Generic.List<TrackSettingsConfig.EnumStringPair<LeaderboardType>>(s_type_infos);
    }

    /// <summary>
    /// The board's menu entry; null for MAX.
    /// </summary>
    public static TrackSettingsConfig.EnumStringPair<LeaderboardType> GetLeaderboardTypeInfo(LeaderboardType type)
    {
        return System.Array.Find(s_type_infos, p => p.t == type);
    }
}
