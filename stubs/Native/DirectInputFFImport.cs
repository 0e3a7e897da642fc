// Stand-in for the DirectInput force-feedback wrapper of the PC build (the native DirectInput
// library behind it). The scan finds no device here, so every per-device call sees an unknown index.
using DORNEMEX.Platform.PC;

namespace DORNEMEX.Input
{
	public static class DirectInputFFImport
	{
		static bool s_initialized;

		public static void Init()
		{
		}

		public static bool Initialize()
		{
			s_initialized = true;
			return true;
		}

		public static void Destroy()
		{
			s_initialized = false;
		}

		/// <summary>Scans for devices; true when the scan ran (it finds none).</summary>
		public static bool FindDevices()
		{
			return s_initialized;
		}

		public static int GetNumDevices()
		{
			return 0;
		}

		public static void GetDeviceGUID(int idx, ref GUID guid)
		{
		}

		public static void GetProductGUID(int idx, ref GUID guid)
		{
		}

		public static string GetDeviceName(int idx)
		{
			return string.Empty;
		}

		public static DirectInputControllerType GetDeviceType(int idx)
		{
			return DirectInputControllerType.INVALID;
		}

		public static void ReleaseDevice(int idx)
		{
		}

		public static bool GetDeviceState(int idx, ref DORNEMEXJoyState state)
		{
			return false;
		}

		public static DeviceCaps GetCaps(int idx)
		{
			return DeviceCaps.NONE;
		}

		public static void SetForce(int idx, float force)
		{
		}

		public static void UpdateTelemetry(int idx, ref TelemetryData data)
		{
		}
	}
}
