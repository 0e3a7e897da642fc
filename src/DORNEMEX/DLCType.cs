namespace DORNEMEX
{
	/// <summary>
	/// The kinds of DLC file; DLCManager tells them apart by file name prefix.
	/// </summary>
	public enum DLCType
	{
		CHALLENGES,
		SPOTTERS,
		UNLOCK,
	}
}
