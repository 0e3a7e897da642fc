/*
 * Builds the user-session-create request shared by the platform auth classes, stamping the API and
 * client versions, and picks the platform auth implementation to use.
 */
using WebAPI;
using DORNEMEX.GameState;
using Newtonsoft.Json;


internal static class PlatAuth
{
	public static string APIVersion() { return "v7"; }
	public static WebAPI.Request.UserSessionCreateRequest ManufactureUserSessionCreateRequest(
		string platform_id,
		string token)
	{
		return new WebAPI.Request.UserSessionCreateRequest
		{
			platform = platform_id,
			auth_token = token,
            version = APIVersion(),
            client_version = "c19"
		};
	}
	public static IPlatformAuth Create()
	{
		return new TestPlatAuth();
	}
}
