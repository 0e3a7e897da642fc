/*
 * Defines a stepper-style list control. Each choice is a MachVListBasicControlNode (id, label,
 * payload), and MachVListSubDataElement keeps the list of choices with a selected index. Increment
 * and Decrement move that index within 0 to m_max_count-1 and never wrap. Getters read the
 * selected node's label, or cast its payload to a colour, sprite chooser data or list element
 * depending on the getter. SaveSnapshot and ChangedFromSnapshot work as a pair to report whether
 * the choice changed since the save, comparing by whichever kind of payload is selected. The
 * toggle class reads its two captions from the first two nodes.
 */
using System.Collections.Generic;
using UnityEngine;
using DORNEMEX.UI.PaintKitTextureBuilder;
using DORNEMEX.UI.Screens.Common_PaintKit;

namespace DORNEMEX.UI.Elements.MachElements
{
	//######################################################################################
	public struct MachVListBasicControlNode
	{
		/// <summary>
		/// The id is what set_selected_by_id matches, the label is what GetLabel shows, and the
		/// payload's runtime type decides which typed getters can be used on the node.
		/// </summary>
		public string 	id;
		public string	label;
		public object   payload;

		//===============================================================
		public MachVListBasicControlNode( string _id, string _label, object _payload )
		{
			id 		= _id;
			label	= _label;
			payload = _payload;
		}
	}

	//######################################################################################
	// a non-ideal, but "more tamed control element, for MaskedVListController object to drive
	public class MachVListSubDataElement : AMachListDataElement, IMachVListControllable
	{
		//===============================================================
		protected	string						m_id;
		protected	string						m_title;
		protected	int							m_int_value;
		/// <summary>
		/// Index into m_values of the current choice; every getter that reads a node uses it.
		/// </summary>
		private 	int							m_selected_idx;
		/// <summary>
		/// Starts as m_values.Count, but SetNumberOfChoices can set it to any value, so it may
		/// differ from the list's real length.
		/// </summary>
		private		int							m_max_count;

		//===============================================================
		private PaintKitCarTextureBuilder.SpriteFinderData 	m_snapshot_sfd;
		/// <summary>
		/// SaveSnapshot writes only one of the four snapshot fields, chosen by the selected
		/// payload's kind, and the others keep older values.
		/// </summary>
		private Color							m_snapshot_color;
		private string							m_snapshot_text;
		private int								m_snapshot_selected_idx;

		//===============================================================
		private List<MachVListBasicControlNode> 	m_values;

		//===============================================================
		public MachVListSubDataElement()
		{
			// nop
		}

		//===============================================================
		public MachVListSubDataElement( string id, string title, List<MachVListBasicControlNode> values, string selected_id )
		{
			// -1 stands for "no int value given"; GetInt returns it as is.
			init( id, title, -1, values, true, true, true, selected_id );
		}

		//===============================================================
		public MachVListSubDataElement( string id, string title, int int_value, List<MachVListBasicControlNode> values
		                              , string selected_id )
		{
			init( id, title, int_value, values, true, true, true, selected_id );
		}

		//===============================================================
		public MachVListSubDataElement( string id, string title, List<MachVListBasicControlNode> values
		                              , bool is_enabled, bool is_selectable, bool is_visible, string selected_id )
		{
			init( id, title, -1, values, is_enabled, is_selectable, is_visible, selected_id );
		}

		//===============================================================
		private void set_selected_by_id( string id )
		{
			// Linear scan up to m_max_count where the first matching id wins. For ids "a", "b",
			// "c", looking up "b" selects 1. With no match the index keeps its previous value,
			// which during construction is the field default 0.
			for( int i = 0; i < m_max_count; ++i )
			{
				if( m_values[i].id == id )
				{
					m_selected_idx = i;
					break;
				}
			}
		}

		//===============================================================
		private void init( string id, string title, int int_value, List<MachVListBasicControlNode> values
		                 , bool is_enabled, bool is_selectable, bool is_visible, string selected_id )
		{
			m_id 	   		= id;
			m_title 		= title;
			m_int_value		= int_value;
			// The caller's list reference is kept, not copied. m_max_count is captured once below,
			// so nodes added to the list later cannot be reached until SetNumberOfChoices raises
			// the count.
			m_values   		= values;
			m_is_enabled	= is_enabled;
			m_is_selectable	= is_selectable;
			m_is_visible	= is_visible;
			// A null values list throws here, so every constructor that calls init needs a
			// non-null list.
			m_max_count  	= m_values.Count;

			// A null selected_id selects the first choice; an id that matches nothing also leaves
			// the first choice selected at construction.
			if( selected_id != null )
			{
				set_selected_by_id( selected_id );
			}
			else
			{
				m_selected_idx = 0;
			}
		}

		//===============================================================
		public virtual bool Decrement()
		{
			bool b_did_change = false;

			// Stops at the first choice instead of wrapping and returns false there, so the caller
			// can tell the press had no effect.
			if( m_selected_idx > 0 )
			{
				--m_selected_idx;
				b_did_change = true;
			}

			return b_did_change;
		}

		//===============================================================
		public virtual bool Increment()
		{
			bool b_did_change = false;

			// With three choices and index 2, the test 2 < 2 fails, so the index stays and false
			// is returned.
			if( m_selected_idx < (m_max_count-1) )
			{
				++m_selected_idx;
				b_did_change = true;
			}

			return b_did_change;
		}

		//===============================================================
		public virtual void SetTitle( string title )
		{
			m_title = title;
		}

		//===============================================================
		public virtual void SetSelectedById( string id )
		{
			set_selected_by_id( id );
		}

		//===============================================================
		public virtual bool IsAtHighEdge()
		{
			// With zero choices, m_max_count-1 is -1, so this reports false while IsAtLowEdge
			// reports true for index 0.
			return m_selected_idx == (m_max_count-1);
		}

		//===============================================================
		public virtual bool IsAtLowEdge()
		{
			return m_selected_idx == 0;
		}

		//===============================================================
		public virtual void SetNumberOfChoices( int max_choices )
		{
			// Pulls the index down when the count shrinks below it, for example index 4 with a new
			// count of 3 becomes 2. A count of 0 sets the index to -1.
			m_max_count = max_choices;

			if( m_selected_idx > (m_max_count-1) )
			{
				m_selected_idx = (m_max_count-1);
			}
		}

		//===============================================================
		public virtual int GetCurrentNumberOfChoices()
		{
			return m_max_count;
		}

		//===============================================================
		public virtual void SaveSnapshot()
		{
			// Checks run in order colour, string, sprite chooser. A null payload fails every 'is'
			// test and falls to the index branch.
			if( m_values[m_selected_idx].payload != null
			&& m_values[m_selected_idx].payload is IMGIColor )
			{
				m_snapshot_color = GetColor();
			} else if ( m_values[m_selected_idx].payload is string )
			{
				m_snapshot_text = GetLabel();
			} else if( m_values[m_selected_idx].payload is PaintKitSpriteChooserData )
			{
				// Builds a new SpriteFinderData from the payload's sfd instead of keeping the live
				// reference, so ChangedFromSnapshot's IsEqual compares against the saved one. A
				// null sfd is kept as null.
				m_snapshot_sfd = ( ( this.GetPayload<PaintKitSpriteChooserData>().sfd == null )
				                 ? null
				                 : new PaintKitCarTextureBuilder.SpriteFinderData( this.GetPayload<PaintKitSpriteChooserData>().sfd ) );
			} else
			{
				m_snapshot_selected_idx = m_selected_idx;
			}
		}

		//===============================================================
		public virtual bool ChangedFromSnapshot()
		{
			// Branches on the kind of the currently selected payload. If the selection moved to a
			// node of another kind since the save, it compares against a snapshot field that the
			// save may not have written.
			if( m_values[m_selected_idx].payload is IMGIColor )
			{
				return m_snapshot_color != GetColor();
			} else if ( m_values[m_selected_idx].payload is string )
			{
				return m_snapshot_text != GetLabel();
			} else if( m_values[m_selected_idx].payload is PaintKitSpriteChooserData )
			{
				// Null cases: both null means unchanged; only one side null means changed; both
				// present defers to IsEqual.
				if( m_snapshot_sfd == null )
				{
					return ( this.GetPayload<PaintKitSpriteChooserData>().sfd != null );
				} else
				{
					if( this.GetPayload<PaintKitSpriteChooserData>().sfd == null )
					{
						return true;
					} else
					{
						return !m_snapshot_sfd.IsEqual( this.GetPayload<PaintKitSpriteChooserData>().sfd );
					}
				}
			} else
			{
				// Payloads that are not colour, string or sprite chooser data count as changed
				// only when the selected index moved.
				return (m_snapshot_selected_idx != m_selected_idx);
			}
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
			return m_values[m_selected_idx].label;
		}

		//===============================================================
		// will crash, if showing a sprite only
		public override string GetLabel2()
		{
			// Casts the selected payload to PaintKitSpriteChooserData. Any other payload type
			// throws an invalid cast, and a null payload throws on the GetLabel call.
			return ((PaintKitSpriteChooserData)m_values[m_selected_idx].payload).GetLabel();
		}

		//===============================================================
		public override float GetFloatValue()
		{
			// Maps the index to 0..1. For example, index 1 of 5 choices gives 1/4 = 0.25. With a
			// single choice the float division is 0/0 and yields NaN.
			return ((float)m_selected_idx / (float)(m_max_count-1));
		}

		//===============================================================
		// will crash, if showing a sprite only
		public override Color GetColor()
		{
			// The selected payload must implement IMGIColor; SaveSnapshot and ChangedFromSnapshot
			// call this only for such payloads.
			return ((IMGIColor)m_values[m_selected_idx].payload).GetColorDisplay();
		}

		//===============================================================
		// will crash, if showing a color only
		public override Sprite GetImage()
		{
			// The payload must itself be an AMachListDataElement; this forwards to that element's
			// GetImage. GetImage2 below works the same way.
			return ((AMachListDataElement)m_values[m_selected_idx].payload).GetImage();
		}

		//===============================================================
		// will crash, if showing a color only
		public override Sprite GetImage2()
		{
			return ((AMachListDataElement)m_values[m_selected_idx].payload).GetImage2();
		}

		//===============================================================
		public override int GetInt()
		{
			// Returns the int given to the constructor, or -1 from constructors that take none.
			return m_int_value;
		}

		//===============================================================
		public override void SetPayload<TPayload>(TPayload payload)
		{
			// no-op
		}

		//===============================================================
		public override TPayload GetPayload<TPayload>()
		{
			// Unboxes or casts the selected payload to TPayload. A mismatched type throws, and a
			// null payload read as a value type throws. SetPayload ignores its input, so payloads
			// only come from the list given at construction.
			TPayload payload = (TPayload)m_values[m_selected_idx].payload;

			return payload;
		}

	}

	//######################################################################################
	public class MachVListSubToggleDataElement : AMachVListSubDataElement
	{
		//===============================================================
		public MachVListSubToggleDataElement()
		{
			// nop
		}

		//===============================================================
		public MachVListSubToggleDataElement( string id, string title, List<MachVListBasicControlNode> values, string selected_id )
			:base( id, title, values, selected_id )
		{
			// nop
		}

		//===============================================================
		public MachVListSubToggleDataElement( string id, string title, int int_value, List<MachVListBasicControlNode> values
		                                    , string selected_id )
			:base( id, title, int_value, values, selected_id )
		{
			// nop
		}

		//===============================================================
		public MachVListSubToggleDataElement( string id, string title, List<MachVListBasicControlNode> values
		                                    , bool is_enabled, bool is_selectable, bool is_visible, string selected_id )
			:base( id, title, values, is_enabled, is_selectable, is_visible, selected_id )
		{
			// nop
		}

		//===============================================================
		public override string GetLabel2()
		{
			// The two toggle captions come from the first and second nodes whatever is selected,
			// so the list needs at least two nodes or the List indexer throws.
			return m_values[0].label;
		}

		//===============================================================
		public override string GetLabel3()
		{
			// The second node's label is the other side's caption.
			return m_values[1].label;
		}

		//===============================================================
		public override void SetPayload<TPayload>(TPayload payload)
		{
			// no-op
		}

		//===============================================================
		public override TPayload GetPayload<TPayload>()
		{
			TPayload payload = (TPayload)m_values[m_selected_idx].payload;

			return payload;
		}
	}
}
