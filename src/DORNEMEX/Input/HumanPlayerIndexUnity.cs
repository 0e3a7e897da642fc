namespace DORNEMEX.Input
{
	/// <summary>
	/// Player index of the human who drives the front end (the first player).
	/// </summary>
	public static class HumanPlayerIndexUnity
	{
		public const int PLAYER_CHAR = 0;
	}
}
