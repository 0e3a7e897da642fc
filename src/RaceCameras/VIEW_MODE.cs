namespace RaceCameras
{
	/// <summary>
	/// How the race cameras are laid out: one full-screen viewport, split screen, or replay.
	/// </summary>
	public enum VIEW_MODE
	{
		SINGLE,
		SPLIT,
		REPLAY,
	}
}
