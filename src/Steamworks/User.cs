using System.Runtime.InteropServices;

namespace Steamworks {
	/// <summary>
	/// Explicit offsets mirror the native struct layout; reordering fields breaks callback
	/// marshalling.
	/// </summary>
	[StructLayout(LayoutKind.Explicit, Pack = 8)]
	[CallbackIdentity(1101)]
	public struct UserStatsReceived_t {
		/// <summary>
		/// Must equal the CallbackIdentity value above.
		/// </summary>
		public const int k_iCallback = 1101;
		[FieldOffset(0)]
		public ulong m_nGameID; // Game these stats are for
		[FieldOffset(8)]
		public EResult m_eResult; // Success / error fetching the stats
		[FieldOffset(12)]
		public CSteamID m_steamIDUser; // The user for whom the stats are retrieved for
	}
}
