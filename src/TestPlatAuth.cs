/*
 * Builds a test-platform login. The constructor gathers the local player name, a hashed device id
 * and an esport user id from the command line into an AuthToken. MakeUserCreateRequest serializes
 * that token to JSON as the request's auth token.
 */
using System.Collections.Generic;
using DORNEMEX.GameState;
using WindowsDevice = UnityEngine.SystemInfo;
using WebAPI;
using Newtonsoft.Json;

internal class TestPlatAuth : IPlatformAuth
{
	public TestPlatAuth() {
		string name = GSProxy.GetPlayerName(0);
		m_auth.username = name;
		// Folds the device identifier into an unsigned 32-bit hash (h*31+c, wrapping on overflow)
		// and formats it as eight uppercase hex digits; for example "ab" gives (0*31+97)*31+98 =
		// 3105, which is "00000C21".
		m_auth.device_uid = System.Linq.Enumerable.Aggregate(WindowsDevice.deviceUniqueIdentifier, 0u, (h, c) => h * 31 + c).ToString("X8");
	    m_auth.esport_platform_uid = DORNEMEX.PlatformProxy.platformFeatures.GetCommandLineParams().EsportTestPlatformUserID();
	}

	static bool should_produce_test_errors() {
		return false;
	}

	void IPlatformAuth.Dispose() {}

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
		if (should_produce_test_errors()) {
			yield return new GenericErrorResult(0, "Test Platform example error.", WebAPI.EErrorTermination.User, WebAPI.EIsMultiplayerAllowed.LoginAgain);
			yield break;
		}

		// We're the only platform that gets browse access
		string platform_id = "test";
		// The platform id changes from "test" to "spec" when the command line allows browsing all
		// multiplayer game sessions.
		if(DORNEMEX.PlatformProxy.platformFeatures.GetCommandLineParams().CanBrowseAllMultiplayerGameSessions() )
			platform_id = "spec";

		var r = PlatAuth.ManufactureUserSessionCreateRequest(
			platform_id,
			JsonConvert.SerializeObject(m_auth));
		yield return new SuccessWWWResult(201, r);
	}

	// type definitions

	struct AuthToken
	{

		public string username;
		public string device_uid;
	    public string esport_platform_uid;
	}
	AuthToken m_auth;

}
