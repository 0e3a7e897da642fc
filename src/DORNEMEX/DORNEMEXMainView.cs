using RaceCameras;

namespace DORNEMEX
{
	/// <summary>
	/// The main race views, one per viewport of RaceCameraPackage.
	/// </summary>
	public static class DORNEMEXMainView
	{
		public enum Enum
		{
			VP1 = RaceCamId.VP1,
			VP2 = RaceCamId.VP2,
		}

		public const int Count = 2; // RaceCameraPackage.VIEWPORT_MAX
	}
}
