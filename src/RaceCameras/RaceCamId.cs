namespace RaceCameras
{
	/// <summary>
	/// Viewport indices as RaceCameraPackage takes them: VP1 is the first player's view.
	/// </summary>
	public static class RaceCamId
	{
		public const int VP1 = 0;
		public const int VP2 = 1;
	}
}
