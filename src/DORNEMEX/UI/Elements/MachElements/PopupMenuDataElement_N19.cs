namespace DORNEMEX.UI.Elements.MachElements
{
	//######################################################################################
	// An N19 version of the PopupMenuDataElement.  Don't delete this, this is duplicate
	// code, but done on purpose.  When N19 goes away, so will this class.
	public class PopupMenuDataElement_N19 : AMachListDataElement
	{
		private string m_id;
		protected string m_label;

		//===============================================================
		public PopupMenuDataElement_N19(string label)
		{
			// With a single argument, the label also serves as the id.
			m_id = label;
			m_label = label;
		}

		//===============================================================
		public PopupMenuDataElement_N19(string id, string label)
		{
			m_id = id;
			m_label = label;
		}

		//===============================================================
		public override string GetId()
		{
			return m_id;
		}

		//===============================================================
		public override string GetLabel()
		{
			return m_label;
		}
	}
}
