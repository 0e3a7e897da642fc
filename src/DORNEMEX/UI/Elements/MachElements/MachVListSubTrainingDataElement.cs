/*
 * Defines a stepper control whose choices are MachVListIntControlNode entries, each carrying an
 * int value. It moves within 0 to m_max_count-1 the same way as MachVListSubDataElement and never
 * wraps. Alongside the selected node's value it exposes two fixed ints given to the constructor.
 * Its snapshot records only the selected index, so ChangedFromSnapshot reports whether the choice
 * moved since SaveSnapshot.
 */
using System.Collections.Generic;
using UnityEngine;
using DORNEMEX.UI.PaintKitTextureBuilder;
using DORNEMEX.UI.Screens.Common_PaintKit;

namespace DORNEMEX.UI.Elements.MachElements
{
	//######################################################################################
	public struct MachVListIntControlNode
	{
		/// <summary>
		/// The id is matched by set_selected_by_id, and the value is what GetInt3 returns for the
		/// selected node.
		/// </summary>
		public string 	id;
		public int		value;
		public object   payload;

		//===============================================================
		public MachVListIntControlNode( string _id, int _value, object _payload )
		{
			id 		= _id;
			value	= _value;
			payload = _payload;
		}
	}

	//######################################################################################
	// a non-ideal, but "more tamed control element, for MaskedVListController object to drive
	//    This is a non-changing, training numeric element.

	public class MachVListSubTrainingDataElement : AMachListDataElement, IMachVListControllable
	{
		//===============================================================
		// members
		protected	string						m_id;
		protected	string						m_title;
		/// <summary>
		/// Fixed value given to the constructor and returned by GetInt; stepping never changes it.
		/// </summary>
		protected	int							m_int_value;
		/// <summary>
		/// Second fixed value, returned by GetInt2.
		/// </summary>
		protected	int							m_int_2_value;
		private 	int							m_selected_idx;
		/// <summary>
		/// Starts at the list length and can then be changed by SetNumberOfChoices.
		/// </summary>
		private		int							m_max_count;

		//===============================================================
		// internal snapshot
		private int								m_snapshot_selected_idx;

		//===============================================================
		private List<MachVListIntControlNode> 	m_values;

		//===============================================================
		public MachVListSubTrainingDataElement( string id, string title, int int_value, int int_value_2
		                                      , List<MachVListIntControlNode> values, string selected_id )
		{
			// This constructor makes the element enabled, selectable and visible.
			init( id, title, int_value, int_value_2, values, true, true, true, selected_id );
		}

		//===============================================================
		public MachVListSubTrainingDataElement( string id, string title, int int_value, int int_value_2
		                                      , List<MachVListIntControlNode> values
		                                      , bool is_enabled, bool is_selectable, bool is_visible, string selected_id )
		{
			init( id, title, int_value, int_value_2, values, is_enabled, is_selectable, is_visible, selected_id );
		}

		//===============================================================
		private void set_selected_by_id( string id )
		{
			// The first matching id wins. If nothing matches, the index is unchanged, which is 0
			// during construction.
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
		private void init( string id, string title, int int_value, int int_vlaue_2, List<MachVListIntControlNode> values
		                 , bool is_enabled, bool is_selectable, bool is_visible, string selected_id )
		{
			m_id 	   		= id;
			m_title 		= title;
			m_int_value		= int_value;
			m_int_2_value	= int_vlaue_2;
			// The list reference is kept, not copied; m_max_count below is taken once from its
			// current count.
			m_values   		= values;
			m_is_enabled	= is_enabled;
			m_is_selectable	= is_selectable;
			m_is_visible	= is_visible;
			// A null values list throws here.
			m_max_count  	= m_values.Count;

			// A null selected_id picks the first choice.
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

			// Returns false at the first choice, leaving the index as is.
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

			// For 4 choices, index 3 fails 3 < 3, so nothing changes and false is returned.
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
			// With zero choices this compares against -1 and returns false.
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
			m_max_count = max_choices;

			// Clamps the index when the count shrinks. For example, index 5 with a new count of 2
			// becomes 1, and a count of 0 makes it -1.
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
			// Only the index is recorded, so a change to a node's value inside the shared list is
			// not detected as a change.
			m_snapshot_selected_idx = m_selected_idx;
		}

		//===============================================================
		public virtual bool ChangedFromSnapshot()
		{
			return (m_snapshot_selected_idx != m_selected_idx);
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
		public override int GetInt()
		{
			return m_int_value;
		}

		//===============================================================
		public override int GetInt2()
		{
			return m_int_2_value;
		}

		//===============================================================
		public override int GetInt3()
		{
			// For node values 10, 20, 30 with index 1 selected, this returns 20.
			return m_values[m_selected_idx].value;
		}

		//===============================================================
		public override void SetPayload<TPayload>(TPayload payload)
		{
			// no-op
		}

		//===============================================================
		public override TPayload GetPayload<TPayload>()
		{
			// The selected payload is cast to TPayload, so a mismatched type throws. SetPayload
			// ignores its input.
			TPayload payload = (TPayload)m_values[m_selected_idx].payload;

			return payload;
		}
	}
}
