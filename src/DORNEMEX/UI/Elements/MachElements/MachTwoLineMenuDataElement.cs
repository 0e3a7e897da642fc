/*
 * Extends the basic menu element with a second label. Both labels form the id, so two entries with
 * the same first label can still be told apart.
 */
namespace DORNEMEX.UI.Elements.MachElements
{
	//######################################################################################
	public class MachTwoLineMenuDataElement : MachBasicMenuDataElement
	{
		private string m_label2;

		//===============================================================
		public MachTwoLineMenuDataElement(string label, string label2)
			: base( label )
		{
			m_label2 = label2;
		}

		//===============================================================
		public MachTwoLineMenuDataElement(string label, string label2, bool is_enabled, bool is_selectable, bool is_visible )
			: base( label, is_enabled, is_selectable, is_visible )
		{
			m_label2 = label2;
		}

		//===============================================================
		public override string GetId()
		{
			// m_label comes from the base class. Labels "Easy" and "On" give "Easy.On", and a null
			// second label gives "Easy." because String.Format renders null as empty.
			return string.Format( "{0}.{1}", m_label, m_label2 );
		}

		//===============================================================
		public override string GetLabel2()
		{
			return m_label2;
		}
	}
}
