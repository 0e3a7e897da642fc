using DORNEMEX.UI.PaintKitTextureBuilder;

namespace DORNEMEX.UI.Elements.MachElements
{
	//######################################################################################
	// A non-ideal, but "more tamed control element, for MaskedVListController object to drive
	//    this is a BLANK entry, for when we need to pad an item menu list, to a certain number.
	public class MachVListBlank : MachVListSubDataElement
	{
		//===============================================================
		public MachVListBlank()
		{
			// Empty id and title, so every blank row has the same id.
			m_id = string.Empty;
			m_title = string.Empty;
			m_is_enabled = true;
			m_is_selectable = false;
			m_is_visible = true;
            m_is_blank_line = true;
		}

		//===============================================================
		public override bool Decrement()
		{
			// no-op
			return false;
		}

		//===============================================================
		public override bool Increment()
		{
			// no-op
			return false;
		}

		//===============================================================
		public override void SetSelectedById(string id)
		{
			// no-op
		}

		//===============================================================
		public override void SetTitle(string title)
		{
			// no-op
		}

		//===============================================================
		public override bool IsAtHighEdge()
		{
			// no-op, but so we don't automatically wrap around
			return true;
		}

		//===============================================================
		public override bool IsAtLowEdge()
		{
			// no-op, but so we don't automatically wrap around
			return true;
		}

		//===============================================================
		public override void SaveSnapshot()
		{
			// nop, because panel color doesn't change
		}

		//===============================================================
		public override bool ChangedFromSnapshot()
		{
			// nop, because panel is never changed
			return false;
		}

		//===============================================================
		public override string GetLabel()
		{
			// A padding row has no choice list, so it shows no label.
			return null;
		}

		//===============================================================
		public override void SetPayload<TPayload>(TPayload payload)
		{
			// no-op
		}

		//===============================================================
		public override TPayload GetPayload<TPayload>()
		{
			TPayload payload = (TPayload)m_payload;

			return payload;
		}

	}
}
