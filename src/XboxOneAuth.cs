/*
 * Authenticates on Xbox One. MakeUserCreateRequest is a coroutine that first runs the multiplayer
 * privilege check to completion, yielding null on each step. It then sends the refreshed user's
 * xb1_uid as the auth token under platform "xb1". Chat is supported and uses the user's
 * xb1_user_id.
 */
using System.Collections.Generic;

using DORNEMEX;
using WebAPI;

using Newtonsoft.Json;


internal class XboxOneAuth : IPlatformAuth
{

	public XboxOneAuth() {
	}

	void IPlatformAuth.Dispose() {}

	IPlatformOnlineHook IPlatformAuth.OnlineHook() {
		return null;
	}

	IPlatformRoundHook IPlatformAuth.RoundHook() {
		return null;
	}

	int IPlatformAuth.GetChatUserID() {
		IPlatformUserFeatures puf = DORNEMEX.PlatformProxy.platformUserFeatures;
		// The user info is refreshed before the id is read.
		puf.UpdateUserInfo();

		return puf.GetUserInfo().xb1_user_id;
	}

	bool IPlatformAuth.IsChatSupported() {
		return true;
	}

	IEnumerator<IWWWResult> IPlatformAuth.MakeUserCreateRequest() {
		IPlatformPrivilegeChecker privcheck = DORNEMEX.PlatformProxy.platformUserFeatures.GetPrivilegeChecker();
		System.Collections.IEnumerator check = privcheck.CheckPrivilege(PlatformPrivilegeTypes.MULTIPLAYER);
		while(check.MoveNext())
			yield return null;
		// Without the multiplayer privilege, one error result that ends the application flow is
		// yielded and no request is built.
		if(privcheck.HasPrivilege() == false)
		{
			yield return new GenericErrorResult(0, "invisible", WebAPI.EErrorTermination.Application, WebAPI.EIsMultiplayerAllowed.No);
				yield break;
		}

		IPlatformUserFeatures puf = DORNEMEX.PlatformProxy.platformUserFeatures;
		// The user info is refreshed again here, so the uid is read after the privilege check has
		// finished.
		puf.UpdateUserInfo();

		AuthToken dornemex_authtok;
		dornemex_authtok.uid = puf.GetUserInfo().xb1_uid;

		var r = PlatAuth.ManufactureUserSessionCreateRequest(
			"xb1",
			JsonConvert.SerializeObject(dornemex_authtok));
		yield return new SuccessWWWResult(201, r);
	}

	// type definitions

	struct AuthToken
	{
		public string uid;
	}

}
