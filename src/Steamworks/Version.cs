/*
 * Fixed version strings, plus two integer size constants for the 32- and 64-bit native library.
 */
namespace Steamworks {
	public static class Version {
		public const string SteamworksNETVersion = "9.1.0";
		public const string SteamworksSDKVersion = "1.39";
		public const string SteamAPIDLLVersion = "03.75.32.07";
		public const int SteamAPIDLLSize = 219424;
		public const int SteamAPI64DLLSize = 242976;
	}
}
