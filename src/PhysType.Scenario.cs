using System.Runtime.InteropServices;

/// <summary>
/// The scenario event record of the native simulation's types (see PhysType.cs).
/// </summary>
namespace PhysType
{
	[StructLayout(LayoutKind.Sequential)]
	public struct ScenarioEvent
	{
		public DORNEMEXScenarioEvent.EventType type;
		public int car;
		public float action_time;
		public float data;
	}
}
