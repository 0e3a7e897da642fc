using DORNEMEX.UI.PaintKitTextureBuilder;

namespace DORNEMEX.UI.Elements.MachElements
{
	//######################################################################################
	// A non-ideal, but "more tamed control element, for MaskedVListController object to drive
	//    this is a category element, for showing users the header in the masked v-list.
	public class MachVListCategory : MachVListSubDataElement
	{

		//===============================================================
		public MachVListCategory( string id, string title )
		{
			init( id, title, true, false, true );
		}

		//===============================================================
		public MachVListCategory( string id, string title, bool is_enabled, bool is_selectable, bool is_visible )
		{
			init( id, title, is_enabled, is_selectable, is_visible );
		}
		
		//===============================================================
		private void init( string id, string title, bool is_enabled, bool is_selectable, bool is_visible )
		{
			m_id = id;
			m_title = title;
			m_is_enabled = is_enabled;
			m_is_selectable = is_selectable;
			m_is_visible = is_visible;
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
