// Stand-in for the wrapper of the native networking library (chat, LAN discovery, live status).
// There is no network service here: discovery never starts, no chat activity is reported and
// nothing is sent.
public static partial class CryptoDLL
{
	/// <summary>One slot per multiplayer index (a race has at most 64 cars).</summary>
	public const int MAX_CHAT_USERS = 64;

	public class ChatActivity
	{
		public byte[] activity = new byte[MAX_CHAT_USERS];
	}

	public class ChatEnvironment
	{
		public int channel;

		public ChatEnvironment(int channel)
		{
			this.channel = channel;
		}
	}

	public class Service
	{
		public bool is_valid;
		public string endpoint_address;
	}

	static ChatEnvironment s_chat_environment = new ChatEnvironment(0xFF);

	public static ChatEnvironment CurrentChatEnvironment { get { return s_chat_environment; } }

	/// <summary>False: no chat session, so the activity is left as it is.</summary>
	public static bool GetChatActivity(ChatActivity activity)
	{
		return false;
	}

	public static void UpdateChatEnvironment(ChatEnvironment env)
	{
		s_chat_environment = env;
	}

	/// <summary>No connection: the packet is dropped.</summary>
	public static void LiveStatusSendPacket(FrameworkNetPacket packet)
	{
	}

	public static bool DiscoveryBegin(int port, string key)
	{
		return false;
	}

	public static void DiscoveryPoll(Service s)
	{
		s.is_valid = false;
	}

	public static void DiscoveryShutdown()
	{
	}
}
