/*
 * Input or system message passed to overlays, tagged with the controller that produced it, where
 * -1 marks a system message. A control message can be consumed in place, which turns it into None
 * so later receivers of the same object ignore it. System messages, including the shared None,
 * Activate and Deactivate instances, are left unchanged.
 */
namespace Overlay
{
	public class OverlayMessage
	{
		public OverlayMessage()
		{
		}

		private static OverlayMessage MakeSystemMessage(Message m)
		{
			return new OverlayMessage
			{
				msg = m,
				controller_idx = -1
			};
		}

		public static OverlayMessage MakeControlMessage(Message m, int controller_idx)
		{
			return new OverlayMessage
			{
				msg = m,
				controller_idx = (sbyte)controller_idx
			};
		}

		/// <summary>
		/// A player index of -1 accepts everything. A message from controller 1 reaching player 0
		/// is neither system, any-player nor same-player, so it is filtered to None.
		/// </summary>
		private static bool is_interesting_to_player(OverlayMessage m, int player_idx)
		{
			bool is_system = m.controller_idx == -1;
			bool is_any_player = player_idx == -1;
			bool is_same_player = m.controller_idx == player_idx;
			return is_any_player || is_system || is_same_player;
		}

		private void init_as_message_none()
		{
			this.msg = Message.None;
			this.controller_idx = -1;
		}

		public bool IsControlMessage()
		{
			return this.controller_idx != -1;
		}

		public void Consume()
		{
			if (this.IsControlMessage())
			{
				this.init_as_message_none();
			}
		}

		public static OverlayMessage FilterForPlayer(OverlayMessage m, int player_idx)
		{
			if (!OverlayMessage.is_interesting_to_player(m, player_idx))
			{
				return OverlayMessage.None;
			}
			return m;
		}

		public static readonly OverlayMessage None = OverlayMessage.MakeSystemMessage(Message.None);

		public static readonly OverlayMessage Activate = OverlayMessage.MakeSystemMessage(Message.Activate);

		public static readonly OverlayMessage Deactivate = OverlayMessage.MakeSystemMessage(Message.Deactivate);

		public Message msg;

		public sbyte controller_idx;
	}
}
