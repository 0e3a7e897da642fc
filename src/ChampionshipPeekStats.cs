/// <summary>
/// What the championship selection screen shows of a season slot without loading it: progress,
/// the player's place and the season played.
/// </summary>
public struct ChampionshipPeekStats
{
	public int currentEvent;
	public int eventCount;
	public int currentPlace;
	public bool isSeasonFinished;
	public ISeasonInfo seasonInfo;
}
