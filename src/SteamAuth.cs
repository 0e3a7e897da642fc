/*
 * Authenticates with Steam. The constructor asks Steamworks for an auth session ticket and, if the
 * handle is valid, keeps a copy of the ticket bytes. MakeUserCreateRequest sends that copy as JSON
 * under platform "stm". Dispose cancels the ticket and clears the token, after which requests
 * fail.
 */
using System;

using System.Collections.Generic;

using WebAPI;
using Newtonsoft.Json;

internal class SteamAuth : IPlatformAuth
{
	private class Token
	{
		public byte[] auth_session_ticket;
	}

	public SteamAuth() {

		byte[] secure_buf = new byte[4096];
		uint size;

		// Steamworks fills the 4096-byte buffer only up to size, so create_token copies just the
		// first size bytes.
		m_auth_ticket = Steamworks.SteamUser.GetAuthSessionTicket(secure_buf, 4096, out size);

		if (is_valid(m_auth_ticket)) {
			m_token = create_token(secure_buf, size);
		}
	}

	private static bool is_valid(Steamworks.HAuthTicket t) {
		return !t.Equals(Steamworks.HAuthTicket.Invalid);
	}

	private static SteamAuth.Token create_token(byte[] raw,
	                                      uint    size)
	{
		byte[] my_buf = new byte[size];

		System.Array.Copy(raw, my_buf, size);

		return new Token {
			auth_session_ticket = my_buf,
		};
	}

	void IPlatformAuth.Dispose() {
		if (is_valid(m_auth_ticket)) {
			Steamworks.SteamUser.CancelAuthTicket(m_auth_ticket);
			m_auth_ticket = Steamworks.HAuthTicket.Invalid;
		}
		m_token = null;
	}

	IPlatformOnlineHook IPlatformAuth.OnlineHook() {
		return null;
	}

	IPlatformRoundHook IPlatformAuth.RoundHook() {
		return null;
	}

	int IPlatformAuth.GetChatUserID() {
		return 0;
	}

	bool IPlatformAuth.IsChatSupported() {
		return false;
	}

	IEnumerator<IWWWResult> IPlatformAuth.MakeUserCreateRequest() {
		// A null token means the ticket was invalid or Dispose already ran, so one error result is
		// yielded and the enumeration stops.
		if(m_token == null)
		{
			yield return new GenericErrorResult(418, "Failed to authenticate", EErrorTermination.User, EIsMultiplayerAllowed.No);
			yield break;
		}

		var r = PlatAuth.ManufactureUserSessionCreateRequest(
			"stm",
			JsonConvert.SerializeObject(m_token));
		yield return new SuccessWWWResult(201, r);
	}

	Steamworks.HAuthTicket m_auth_ticket;
	Token m_token;

}
