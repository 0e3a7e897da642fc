namespace DORNEMEX
{
	/// <summary>
	/// Player numbers of the two seats whose controls the options can set up: the first player and
	/// the second (split screen) player.
	/// </summary>
	public interface IPlayer
	{
		const int LOCAL_PLAYER = 0;
		const int REMOTE_PLAYER = 1;
	}
}
