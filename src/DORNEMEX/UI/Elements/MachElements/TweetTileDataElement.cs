/*
 * Holds one social-feed post for a tile: author headshot, name, handle, message, a video flag,
 * whether a reply is still possible, the reply sent and a relation score. One constructor takes a
 * text message and the other builds a video post with a fixed message. UpdateReplySent and
 * UpdateRelationScore change the data in place, and the getters return the new values from then
 * on.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;


namespace DORNEMEX.UI.Elements.MachElements
{
	public class TweetTileDataElement : AMachListDataElement
	{
		private int m_id;
		private Sprite m_head_shot;
		private string m_driver_name;
		private string m_driver_handle;
		private string m_message;
		private bool m_has_video;
		private bool m_can_respond;
		/// <summary>
		/// Stays null until UpdateReplySent, so GetLabel2 returns null for a post with no reply
		/// yet.
		/// </summary>
		private string m_reply_sent;
		private int m_relation_score;

		public TweetTileDataElement(int id, Sprite head_shot, string driver_name, string driver_handle, int relation_score, string message, bool can_respond) : base()
		{
			m_id = id;
			m_head_shot = head_shot;
			m_driver_name = driver_name;
			m_driver_handle = driver_handle;
			m_message = message;
			m_has_video = false;
			m_can_respond = can_respond;
			m_relation_score = relation_score;
		}

		/// <summary>
		/// Video post: the message is fixed and the video flag is true.
		/// </summary>
		public TweetTileDataElement(int id, Sprite head_shot, string driver_name, string driver_handle, int relation_score, bool can_respond) : base()
		{
			m_id = id;
			m_head_shot = head_shot;
			m_driver_name = driver_name;
			m_driver_handle = driver_handle;
			m_message = "Check out this video!";
			m_has_video = true;
			m_can_respond = can_respond;
			m_relation_score = relation_score;
		}

		/// <summary>
		/// Recording a reply also turns off GetBool2, so the post cannot be answered twice.
		/// </summary>
		public void UpdateReplySent(string message)
		{
			m_reply_sent = message;
			m_can_respond = false;
		}

		public void UpdateRelationScore(int newScore)
		{
			m_relation_score = newScore;
		}

		/// <summary>
		/// The numeric id as text, so 12 gives "12".
		/// </summary>
		public override string GetId()
		{
			return m_id.ToString();
		}

		public override string GetTitle()
		{
			return m_driver_name;
		}

		public override Sprite GetImage()
		{
			return m_head_shot;
		}

		public override string GetSubHeading()
		{
			return m_driver_handle;
		}

		public override string GetLabel()
		{
			return m_message;
		}

		public override string GetLabel2()
		{
			return m_reply_sent;
		}

		public override bool GetBool()
		{
			return m_has_video;
		}

		public override bool GetBool2()
		{
			return m_can_respond;
		}

		public override int GetInt()
		{
			return m_relation_score;
		}
	}
}
