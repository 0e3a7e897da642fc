// the string appended to the basic leaderboard names to let us know what the details of the entry are
public static class LeaderboardHelper
{
  /// <summary>
  /// Marker placed in the second dot-separated part of a leaderboard name to tell lap time boards
  /// from XP-style boards.
  /// </summary>
  const string LAPTIME_SENTINEL = "_LAPTIME_";
  const string XP_SENTINEL = "_XP_";

  /// <summary>
  /// The enum's MAX value stands for no league and is written as "none" in names.
  /// </summary>
  const DORNEMEX.LeagueType NO_LEAGUE = DORNEMEX.LeagueType.MAX;

  public enum Kind
  {
    Hourly = 0,
    Daily,
    Weekly,
    AllTime
  };

  public enum DrivingAidsMode
  {
    Unstated = 0,
    Permitted,
    Forbidden
  };

  /// <summary>
  /// A null track is written as "none". Otherwise the track id's text is base64 encoded.
  /// </summary>
  static string trackid_string( TrackId track_id )
  {
    if( track_id == null )
      return "none";
    else
      return DORNEMEX.NG.NGUtil.EncodeBase64(track_id.ToString());
  }

  static string league_string( DORNEMEX.LeagueType lt )
  {
    if( lt == NO_LEAGUE )
      return "none";
    else
      return lt.ToString();
  }

  /// <summary>
  /// Values outside the three named members produce "unk".
  /// </summary>
  static string driving_aids_string( DrivingAidsMode sim )
  {
    switch(sim)
    {
      case DrivingAidsMode.Unstated:
        return "none";
      case DrivingAidsMode.Permitted:
        return "aids-ok";
      case DrivingAidsMode.Forbidden:
        return "aids-none";
    }
    return "unk";
  }

  /// <summary>
  /// Builds "name.sentinel.track.league.aids". Example: GetWinsName yields
  /// "wins._XP_.none.none.none".
  /// </summary>
  static string make_generic_lb_name( string name, string sentinel, TrackId track_id, DORNEMEX.LeagueType lt, DrivingAidsMode driving_aids )
  {
    return string.Format("{0}.{1}.{2}.{3}.{4}", name, sentinel, trackid_string(track_id), league_string(lt), driving_aids_string(driving_aids) );
  }

  // truly leaderboard specific:
  public static string GetKindString(Kind k)
  {
    switch(k)
    {
      case Kind.Hourly:
        return "hourly";
      case Kind.Daily:
        return "daily";
      case Kind.Weekly:
        return "weekly";
      case Kind.AllTime:
        return "alltime";
    }
    return "Hourly";
  }

  /// <summary>
  /// Display text for a kind, as opposed to the lowercase key from GetKindString. Unknown values
  /// give "ERROR".
  /// </summary>
  public static string GetKindPublicString(Kind k)
  {
    switch(k)
    {
      case Kind.Hourly:
        return "Hourly";
      case Kind.Daily:
        return "Daily";
      case Kind.Weekly:
        return "Weekly";
      case Kind.AllTime:
        return "All Time";
    }
    return "ERROR";
  }
  

  /// <summary>
  /// The only name that depends on track, league and aids. Example: a null track, league MAX and
  /// Forbidden aids give "best_laptime._LAPTIME_.none.none.aids-none".
  /// </summary>
  public static string GetBestLapTimeName( TrackId track_id, DORNEMEX.LeagueType lt, DrivingAidsMode driving_aids )
  {
    return make_generic_lb_name( "best_laptime", LAPTIME_SENTINEL, track_id, lt, driving_aids );
  }

  public static string GetWinsName()
  {
    return make_generic_lb_name( "wins", XP_SENTINEL, null, NO_LEAGUE, DrivingAidsMode.Unstated );
  }

  public static string GetRacesCompletedName()
  {
    return make_generic_lb_name( "races_completed", XP_SENTINEL, null, NO_LEAGUE, DrivingAidsMode.Unstated );
  }
}
