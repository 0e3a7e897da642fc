// Stand-in for the Steamworks.NET wrapper (namespace Steamworks) around the Steam client library.
// There is no Steam client here: no session ticket is ever issued, so sign-in through Steam gets nothing.
// src/Steamworks holds two files of the real wrapper; this adds the members they and the game call.
using System;

namespace Steamworks
{
	[AttributeUsage(AttributeTargets.Struct, AllowMultiple = false)]
	public class CallbackIdentityAttribute : Attribute
	{
		public int Identity { get; set; }

		public CallbackIdentityAttribute(int callbackNum)
		{
			Identity = callbackNum;
		}
	}

	public enum EResult
	{
		k_EResultOK = 1,
		k_EResultFail = 2,
		k_EResultNoConnection = 3,
	}

	public struct CSteamID : IEquatable<CSteamID>
	{
		public static readonly CSteamID Nil = new CSteamID();
		public ulong m_SteamID;

		public CSteamID(ulong ulSteamID) { m_SteamID = ulSteamID; }

		public bool Equals(CSteamID other) { return m_SteamID == other.m_SteamID; }
		public override bool Equals(object other) { return other is CSteamID && Equals((CSteamID)other); }
		public override int GetHashCode() { return m_SteamID.GetHashCode(); }
		public override string ToString() { return m_SteamID.ToString(); }
	}

	public struct HAuthTicket : IEquatable<HAuthTicket>
	{
		public static readonly HAuthTicket Invalid = new HAuthTicket(0);
		public uint m_HAuthTicket;

		public HAuthTicket(uint value) { m_HAuthTicket = value; }

		public bool Equals(HAuthTicket other) { return m_HAuthTicket == other.m_HAuthTicket; }
		public override bool Equals(object other) { return other is HAuthTicket && Equals((HAuthTicket)other); }
		public override int GetHashCode() { return m_HAuthTicket.GetHashCode(); }
	}

	public static class SteamUser
	{
		/// <summary>No Steam client is running, so no ticket is written and the handle is invalid.</summary>
		public static HAuthTicket GetAuthSessionTicket(byte[] pTicket, int cbMaxTicket, out uint pcbTicket)
		{
			pcbTicket = 0;
			return HAuthTicket.Invalid;
		}

		public static void CancelAuthTicket(HAuthTicket hAuthTicket)
		{
		}
	}
}
