/*
 * Builds the PC implementations of the platform services and hands them out through the platform
 * interfaces. PCPlatformFeatures decides at construction whether this is a Steam build, which
 * fixes both the reported platform and the command line parser. Its controller manager exists only
 * after PlatformInit has run, so GetPCControllerManager returns null before that.
 * PCPlatformUserFeatures reads the username override through the feature object's command line
 * parameters. Every other service is created once with its object, and each getter returns that
 * same instance on every call.
 */
using System.Collections;

using UnityEngine;

namespace DORNEMEX.Platform.PC
{
	/// <summary>
	/// The PC feature set. Steam builds read the Steam command line and report the STEAM platform.
	/// </summary>
	public class PCPlatformFeatures : IPlatformFeatures, IPCPlatformFeatures
	{
		private PlatformType m_type;
		private IPlatMoviePlayer m_movie_player;
		private IPlatformNetworkConnectionManager m_network = new PCNetworkConnectionManager();
		private IPlatformDLCLoader m_dlc_loader = new PCPlatformDLCLoader();
		private IPlatformCommandLineParams m_command_line;
		private IPlatformTemporaryStorage m_temp_storage = new UnityPlatformTemporaryStorage();
		private IPlatformRenderer m_renderer = new PCPlatformRenderer();
		private IPlatformState m_state = new PCPlatformState();
		private IPlatformStreamingInstall m_streaming_install = new PCPlatformStreamingInstall();
		private IPlatformMessageDialog m_message_dialog = new PCPlatformMessageDialog();
		private IPlatformVsyncPolicy m_vsync_policy = new PCVsyncPolicy();
		private PCControllerManager m_controller_manager;

		public PCPlatformFeatures()
		{
			bool steam = Policy.IsSteamBuild();
			m_type = new PlatformType(steam ? PlatformType.Platform.STEAM : PlatformType.Platform.WINDOWS, false);
			// The cast gives the conditional a common type, so it can choose between the two
			// parser classes through their shared interface.
			m_command_line = steam ? (IPlatformCommandLineParams)new SteamPlatformCommandLineParams() : new PCPlatformCommandLineParams();
			m_movie_player = new UnityPlatformMoviePlayer();
		}

		PlatformType IPlatformFeatures.GetPlatformType() { return m_type; }

		IEnumerator IPlatformFeatures.PlatformInit()
		{
			// Devices are polled from MessageRelay's update; Begin hands the virtual controllers to InputSys.
			m_controller_manager = new PCControllerManager();
			// Begin runs before the coroutine finishes. Once a caller sees PlatformInit complete,
			// GetPCControllerManager returns a manager that has already begun.
			m_controller_manager.Begin();
			yield break;
		}

		IPlatMoviePlayer IPlatformFeatures.GetMoviePlayer() { return m_movie_player; }
		IPlatformState IPlatformFeatures.GetPlatformState() { return m_state; }
		IPlatformNetworkConnectionManager IPlatformFeatures.GetNetworkConnectionManager() { return m_network; }
		IPlatformDLCLoader IPlatformFeatures.GetDLCLoader() { return m_dlc_loader; }
		IPlatformCommandLineParams IPlatformFeatures.GetCommandLineParams() { return m_command_line; }
		IPlatformTemporaryStorage IPlatformFeatures.GetTemporaryStorage() { return m_temp_storage; }
		IPlatformStreamingInstall IPlatformFeatures.GetStreamingInstall() { return m_streaming_install; }
		IPlatformMessageDialog IPlatformFeatures.GetMessageDialog() { return m_message_dialog; }
		IPlatformVsyncPolicy IPlatformFeatures.GetVsyncPolicy() { return m_vsync_policy; }
		IPlatformRenderer IPlatformFeatures.GetRenderer() { return m_renderer; }

		PCControllerManager IPCPlatformFeatures.GetPCControllerManager() { return m_controller_manager; }
	}

	/// <summary>
	/// The PC user: saves in the user folder, the platform store's entitlements, and the test
	/// marketplace and invites, which release builds keep switched off.
	/// </summary>
	public class PCPlatformUserFeatures : IPlatformUserFeatures
	{
		private PCPlatformFeatures m_features;
		private PlatformUserInfo m_user_info;
		private IMemCardTransport m_memcard = new PCMemCardTransport();
		private IPlatformInviteManager m_invites = new PCTestInviteManager();
		private IDisconnectedControllerMonitor m_controller_monitor = new DisconnectedControllerMonitor();
		private IPlatformMarketplace m_marketplace = new PCTestMarketplace();
		private IPlatformKeyboard m_keyboard = new PCPlatformKeyboard();
		private IPlatformEntitlements m_entitlements = new PCPlatformEntitlements();
		private IPlatAchievements m_achievements = new PCPlatAchievements();
		private IPlatformStats m_stats = new PCPlatformStats();
		private IPlatformPresenceFeatures m_presence = new PCPlatformPresenceFeatures();
		private IPlatformPlayerTools m_player_tools = new PCPlatformPlayerTools();
		private IPlatformPrivilegeChecker m_privileges = new PCPlatformPrivilegeChecker();
		private IPlatformAgeGate m_age_gate = new PCPlatformAgeGate();
		private IPlatformControllerAudio m_controller_audio = new PCPlatformControllerAudio();

		public PCPlatformUserFeatures(PCPlatformFeatures features)
		{
			// Keeps the feature object so UpdateUserInfo can read its command line parameters on
			// each call.
			m_features = features;
		}

		IEnumerator IPlatformUserFeatures.UserBegin()
		{
			((IPlatformUserFeatures)this).UpdateUserInfo();
			// User info is filled before the entitlement refresh starts. The yield return runs
			// UpdateEntitlements as a nested coroutine, so UserBegin ends only after it does.
			yield return m_entitlements.UpdateEntitlements();
		}

		IEnumerator IPlatformUserFeatures.UserEnd()
		{
			yield break;
		}

		void IPlatformUserFeatures.UpdateUserInfo()
		{
			// A non-empty username override from the command line wins. A null or empty one falls
			// back to the operating system account name.
			string name = ((IPlatformFeatures)m_features).GetCommandLineParams().GetUsernameOverride();
			m_user_info.name = string.IsNullOrEmpty(name) ? System.Environment.UserName : name;
		}

		PlatformUserInfo IPlatformUserFeatures.GetUserInfo() { return m_user_info; }
		IMemCardTransport IPlatformUserFeatures.GetMemCardTransport() { return m_memcard; }
		IPlatAchievements IPlatformUserFeatures.GetAchievements() { return m_achievements; }
		IPlatformStats IPlatformUserFeatures.GetStats() { return m_stats; }
		IPlatformPresenceFeatures IPlatformUserFeatures.GetPresenceFeatures() { return m_presence; }
		IPlatformInviteManager IPlatformUserFeatures.GetInviteManager() { return m_invites; }
		IPlatformPlayerTools IPlatformUserFeatures.GetPlayerTools() { return m_player_tools; }
		IPlatformPrivilegeChecker IPlatformUserFeatures.GetPrivilegeChecker() { return m_privileges; }
		IDisconnectedControllerMonitor IPlatformUserFeatures.GetDisconnectedControllerMonitor() { return m_controller_monitor; }
		IPlatformAgeGate IPlatformUserFeatures.GetAgeGate() { return m_age_gate; }
		IPlatformMarketplace IPlatformUserFeatures.GetMarketplace() { return m_marketplace; }
		IPlatformControllerAudio IPlatformUserFeatures.GetControllerAudio() { return m_controller_audio; }
		IPlatformKeyboard IPlatformUserFeatures.GetKeyboard() { return m_keyboard; }
		IPlatformEntitlements IPlatformUserFeatures.GetEntitlements() { return m_entitlements; }
	}
}
