using System.Collections;

using DORNEMEX.Platform.PC;
using DORNEMEX.Types;

namespace DORNEMEX
{
	/// <summary>
	/// The running platform: which one, and whether it is a PC or an enhanced console.
	/// </summary>
	public class PlatformType
	{
		public enum Platform
		{
			WINDOWS,
			STEAM,
			PS4,
			XBOXONE,
		}

		public readonly Platform platform;
		public readonly bool isEnhanced;

		public PlatformType(Platform platform, bool is_enhanced)
		{
			this.platform = platform;
			this.isEnhanced = is_enhanced;
		}

		public bool isPC
		{
			get { return platform == Platform.WINDOWS || platform == Platform.STEAM; }
		}
	}

	/// <summary>
	/// Created once by AppManager. It picks this platform's feature set and hands it out; user
	/// features begin and end with the signed-in user.
	/// </summary>
	public class PlatformProxy : Singleton<PlatformProxy>
	{
		private IPlatformFeatures m_features;
		private IPlatformUserFeatures m_user_features;
		private bool m_user_has_begun;

		public PlatformProxy()
		{
			PCPlatformFeatures features = new PCPlatformFeatures();
			m_features = features;
			m_user_features = new PCPlatformUserFeatures(features);
		}

		public static IPlatformFeatures platformFeatures
		{
			get { return Instance.m_features; }
		}

		public static IPlatformUserFeatures platformUserFeatures
		{
			get { return Instance.m_user_features; }
		}

		public static bool hasUserBegun
		{
			get { return Instance.m_user_has_begun; }
		}

		public static IEnumerator PlatformInit()
		{
			yield return Instance.m_features.PlatformInit();
		}

		public static IEnumerator UserBegin()
		{
			yield return Instance.m_user_features.UserBegin();
			Instance.m_user_has_begun = true;
		}

		public static IEnumerator UserEnd()
		{
			Instance.m_user_has_begun = false;
			yield return Instance.m_user_features.UserEnd();
		}
	}
}
