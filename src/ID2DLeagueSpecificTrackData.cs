/// <summary>
/// One track's data for one league: the stock garage setups (see ID2DConvertedTrackData).
/// </summary>
public interface ID2DLeagueSpecificTrackData : ID2DCarSetups
{
}
