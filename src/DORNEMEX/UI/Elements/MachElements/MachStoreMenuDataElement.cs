/*
 * Wraps one store entry (id, title and picture) so a list can read it through GetId, GetTitle and
 * GetImage.
 */
using UnityEngine;
using DORNEMEX;

namespace DORNEMEX.UI.Elements.MachElements
{
	//######################################################################################
	public class MachStoreMenuDataElement : AMachListDataElement
	{
		private string m_id;
		protected string m_title;
		private Sprite m_store_pic;

		//===============================================================
		public MachStoreMenuDataElement(string title)
		{
			// The title-only constructor leaves id and picture null and uses the base class's
			// default flags.
			m_title = title;
		}

		//===============================================================
		public MachStoreMenuDataElement(string id, string title, Sprite store_pic, bool is_enabled, bool is_selectable, bool is_visible)
			: base(is_enabled, is_selectable, is_visible)
		{
			m_id = id;
			m_title = title;
			m_store_pic = store_pic;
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
		public override Sprite GetImage()
		{
			return m_store_pic;
		}
	}
}
