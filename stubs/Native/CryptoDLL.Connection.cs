// Stand-in for the networking library's wrapper (see CryptoDLL.cs): the data a title connection
// is opened with. Apart because it names the join answer of the web API.
using WebAPI.Responses;

public static partial class CryptoDLL
{
	/// <summary>What the title connection is opened with: the join answer, the port and the chat choice.</summary>
	public class StaticConnectionData
	{
		public JoinResponse join;
		public uint port;
		public bool enable_chat;
		public int local_user_platform_id;

		public StaticConnectionData(JoinResponse join, uint port, bool enable_chat, int local_user_platform_id)
		{
			this.join = join;
			this.port = port;
			this.enable_chat = enable_chat;
			this.local_user_platform_id = local_user_platform_id;
		}
	}
}
