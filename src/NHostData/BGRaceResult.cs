namespace NHostData {
	/// <summary>
	/// Result of a race run without full simulation.
	/// </summary>
	public struct BGRaceResult {
		//Time taken to complete the race in seconds
		public float racetime;
		//Number of laps down (negative number of lapped faster, limited to -1)
		public int laps_down;
	}
}
