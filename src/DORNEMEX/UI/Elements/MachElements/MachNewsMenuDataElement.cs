/*
 * Wraps one news item (id, title, author and picture) as a list data element, so a list can read
 * it through the base class's generic getters without knowing its type. The author is served as
 * the label.
 */
using UnityEngine;
using DORNEMEX;

namespace DORNEMEX.UI.Elements.MachElements
{
	//######################################################################################
	public class MachNewsMenuDataElement : AMachListDataElement
	{
		private string m_id;
		protected string m_title;
		protected string m_author;
		private Sprite m_news_pic;

		//===============================================================
		public MachNewsMenuDataElement(string title)
		{
			// The title-only constructor leaves id, author and picture null and takes the base
			// class's default constructor for its flags, so GetId, GetLabel and GetImage return
			// null for such an entry.
			m_title = title;
		}

		//===============================================================
		public MachNewsMenuDataElement(string id, string title, string author, Sprite news_pic, bool is_enabled, bool is_selectable, bool is_visible)
			: base(is_enabled, is_selectable, is_visible)
		{
			m_id = id;
			m_title = title;
			m_author = author;
			m_news_pic = news_pic;
		}

		//===============================================================
		public override string GetId()
		{
			return m_id;
		}

		//===============================================================
		public override string GetTitle()
		{
			return m_title;
		}

		//===============================================================
		public override string GetLabel()
		{
			return m_author;
		}

		//===============================================================
		public override Sprite GetImage()
		{
			return m_news_pic;
		}
	}
}
