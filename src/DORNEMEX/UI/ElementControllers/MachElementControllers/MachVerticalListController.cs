/*
 * Runs a vertical list of rows that each hold a sub-control whose value steps left or right. It
 * keeps its own references to the data list and the visual list, matched by index, so data row i
 * drives visual row i. Up and down move the selection through the base controller. Left and right
 * change the selected row's value, animate that row and play a sound. Scrolling shifts the wrapper
 * by one bar height for each visible row above the window. Snapshots let callers detect edits, and
 * the transitions play either cascaded or in parallel.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using TMPro;

using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.MachUI;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers {
	public class MachVerticalListController<TDataElement, TVisualElement> : AMachListController<TDataElement, TVisualElement>
		where TDataElement : AMachDataElement, IMachMenuButtonDisplayable, IMachVListControllable
		where TVisualElement : Component, IMachVListControlDisplayable, IMachListable<IMachMenuButtonDisplayable> {

		[SerializeField]
		private TextMeshProUGUI m_title_text;

		[SerializeField]
		private Transform m_wrapper_attach_point;

		/// <summary>
		/// When true, TransitionOn staggers the buttons by m_cascades_on_delay instead of starting
		/// them together.
		/// </summary>
		[SerializeField]
		protected bool m_cascades_on;
		[SerializeField]
		protected float m_cascades_on_delay = 0.08f;

		/// <summary>
		/// When true, TransitionOff staggers the buttons by m_cascades_off_delay instead of
		/// starting them together.
		/// </summary>
		[SerializeField]
		protected bool m_cascades_off;
		[SerializeField]
		protected float m_cascades_off_delay = 0.08f;

		/// <summary>
		/// Cached during init and moved on every scroll-window update.
		/// </summary>
		private RectTransform m_wrapper_attach_rect_transform;

		/// <summary>
		/// Index i here must match index i of m_visual_controls; init reads one data entry per
		/// display button, so this list needs at least as many entries.
		/// </summary>
		private List<TDataElement> m_data_controls;
		private List<TVisualElement> m_visual_controls;

		/// <summary>
		/// Height of one row; it sizes the scroll area and sets the scroll offset. Zero skips the
		/// sizing step.
		/// </summary>
		[SerializeField]
		private float m_height_of_bars;

		//transition items:
		private const string ANIM_STATE_TRANSITION_ON = "TransitionOn";
		private const string ANIM_STATE_TRANSITION_OFF = "TransitionOff";

		/// <summary>
		/// Takes one element from each direct child of the wrapper, in sibling order; a child
		/// without the component adds a null entry.
		/// </summary>
		protected List<TVisualElement> get_display_elements() {
			List<TVisualElement> display_elements = new List<TVisualElement>();
			for( int i = 0; i < this.m_wrapper_attach_point.childCount; i++ ) {
				Transform button_transform = this.m_wrapper_attach_point.GetChild( i );
				TVisualElement button = button_transform.GetComponent<TVisualElement>();
				display_elements.Add( button );
			}
			return display_elements;
		}

		protected override void init_list_controller( List<TDataElement> data_els, List<TVisualElement> display_btns, string starting_id, DORNEMEXAnimationSystem anim_system ) {
			this.m_data_controls = data_els;  // data_els is our Datas corresponding to our wrappers...
			this.m_visual_controls = display_btns;  // display_btns is our actual "wrappers"...

			//set up the wrapper items..
			this.m_wrapper_attach_rect_transform = this.m_wrapper_attach_point.gameObject.GetComponent<RectTransform>();
			for( int i = 0; i < display_btns.Count; i++ ) {
				TVisualElement button = this.m_visual_controls[i];
				// Each row starts with its arrows matching whether its value is already at the low
				// or high edge.
				button.InitVisuals( this.m_data_controls[i].IsAtLowEdge(), this.m_data_controls[i].IsAtHighEdge(), anim_system );
			}

			// Fixes the scroll area to the window height, for example a bar height of 40 and a
			// window of 5 rows gives a minimum height of 200.
			if( this.is_scrolling_canvas() && this.m_height_of_bars > 0.0f ) {
				LayoutElement ele = this.m_wrapper_attach_point.transform.parent.GetComponent<LayoutElement>();
				ele.minHeight = this.m_height_of_bars * this.m_window_size;
			}
			base.init_list_controller( data_els, display_btns, starting_id, anim_system );
		}

		/// <summary>
		/// Counts the visible data rows from index 0 through idx and subtracts one. With rows 0 to
		/// 3 and row 1 hidden, idx 3 gives 3 - 1 = 2, which is the number of visible rows above it.
		/// If none of them are visible, the result is -1.
		/// </summary>
		private int find_count_from_top( int idx ) {
			int count = 0;
			for( int i = idx; i >= 0; i-- ) {
				if( this.m_data_els[i].IsVisible() ) {
					count++;
				}
			}
			return count - 1;
		}

		protected override bool update_scroll_window( int display_low_idx, int display_high_idx ) {
			bool did_update_window = base.update_scroll_window( display_low_idx, display_high_idx );
			// Offsets the wrapper by one bar height per visible row above the window, for example
			// 2 rows at 40 each gives y = 80.
			this.m_wrapper_attach_rect_transform.anchoredPosition = new Vector3( 0, this.m_height_of_bars * this.find_count_from_top( display_low_idx ), 0 );
			return did_update_window;
		}

		protected override void set_enabled( bool enabled ) {
			// Only the currently selected visual row is told about the change.
			this.m_visual_controls[this.m_selected_display_idx].SetEnabled( enabled );
			base.set_enabled( enabled );
		}

		private IEnumerator do_controller_transition_on() {
			// The Animator is optional here; without one, only the buttons animate.
			Animator animator = this.GetComponent<Animator>();
			if( animator != null ) {
				DORNEMEXAnimator transition_on = new DORNEMEXAnimator( animator, MachVerticalListController<TDataElement, TVisualElement>.ANIM_STATE_TRANSITION_ON );
				yield return this.m_anim_sys.PlayTransition( transition_on );
			}
			yield break;
		}

		private IEnumerator do_controller_transition_off() {
			Animator animator = this.GetComponent<Animator>();
			if( animator != null ) {
				DORNEMEXAnimator transition_off = new DORNEMEXAnimator( animator, MachVerticalListController<TDataElement, TVisualElement>.ANIM_STATE_TRANSITION_OFF );
				yield return this.m_anim_sys.PlayTransition( transition_off );
			}
			yield break;
		}

		public void SetTitle( string title ) {
			this.m_title_text.text = title;
		}

		public void SelectUp() {
			// Whether the selection moved decides which select sound plays.
			this.play_select_sounds( this.decrement_selected() );
		}

		public void SelectDown() {
			this.play_select_sounds( this.increment_selected() );
		}

		public IEnumerator SelectLeft() {
			// The data changes first; the row animates only if the step succeeded, using the new
			// edge state to update its arrow. The sound plays either way, with the result.
			bool success = this.m_data_controls[this.m_selected_data_idx].Decrement();
			if( success ) {
				TVisualElement btn = this.m_visual_controls[this.m_selected_display_idx];
				yield return btn.Decrement( this.m_data_controls[this.m_selected_data_idx].IsAtLowEdge() );
			}
			this.play_select_sounds( success );
			yield break;
		}

		public IEnumerator SelectRight() {
			// Same as SelectLeft but upward, checking the high edge.
			bool success = this.m_data_controls[this.m_selected_data_idx].Increment();
			if( success ) {
				TVisualElement btn = this.m_visual_controls[this.m_selected_display_idx];
				yield return btn.Increment( this.m_data_controls[this.m_selected_data_idx].IsAtHighEdge() );
			}
			this.play_select_sounds( success );
			yield break;
		}

		public override IEnumerator TransitionOn() {
			if( this.m_cascades_on ) {
				yield return AnimationHelper.CascadeTransition<TVisualElement>( this.m_anim_sys, this.m_display_btns, this.do_controller_transition_on, "VisualTransitionOn", this.m_cascades_on_delay );
			}
			else {
				yield return AnimationHelper.ParallelTransition<TVisualElement>( this.m_anim_sys, this.m_display_btns, this.do_controller_transition_on, "VisualTransitionOn" );
			}
		}

		public override IEnumerator TransitionOff() {
			if( this.m_cascades_off ) {
				yield return AnimationHelper.CascadeTransition<TVisualElement>( this.m_anim_sys, this.m_display_btns, this.do_controller_transition_off, "VisualTransitionOff", this.m_cascades_off_delay );
			}
			else {
				yield return AnimationHelper.ParallelTransition<TVisualElement>( this.m_anim_sys, this.m_display_btns, this.do_controller_transition_off, "VisualTransitionOff" );
			}
		}

		public override T GetSelectedPayload<T>() {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Linear search of the base data list by id that returns the first match; an unknown id
		/// throws.
		/// </summary>
		public T GetPayloadById<T>( string id ) {
			for( int i = 0; i < this.m_data_els.Count; i++ ) {
				if( this.m_data_els[i].GetId() == id ) {
					return this.m_data_els[i].GetPayload<T>();
				}
			}
			throw new NotImplementedException();
		}
		public void SetSubControlSelectedById( string wrapper_id, string control_id ) {
			// The id maps to one index that is used for both the data list and the visual list.
			int wrapper_idx = this.get_idx_of( wrapper_id );
			this.m_data_controls[wrapper_idx].SetSelectedById( control_id );
			IMachVListControlDisplayable display_item = this.m_visual_controls[wrapper_idx];
			// After the selection changes, the arrows are refreshed so each one shows only when a
			// further step is possible.
			display_item.SetArrowStatus( this.m_data_controls[wrapper_idx].IsAtLowEdge(), this.m_data_controls[wrapper_idx].IsAtHighEdge() );
		}

		public int GetSubControlNumberOfChoices( string wrapper_id ) {
			int wrapper_idx = this.get_idx_of( wrapper_id );
			return this.m_data_controls[wrapper_idx].GetCurrentNumberOfChoices();
		}

		public void SetSubControlNumberOfChoices( string wrapper_id, int max_choices ) {
			int wrapper_idx = this.get_idx_of( wrapper_id );
			// The count is rewritten only when it differs, but the arrows are refreshed in every
			// case.
			if( this.m_data_controls[wrapper_idx].GetCurrentNumberOfChoices() != max_choices ) {
				this.m_data_controls[wrapper_idx].SetNumberOfChoices( max_choices );
			}
			IMachVListControlDisplayable display_item = this.m_visual_controls[wrapper_idx];
			display_item.SetArrowStatus( this.m_data_controls[wrapper_idx].IsAtLowEdge(), this.m_data_controls[wrapper_idx].IsAtHighEdge() );
		}

		public bool IsVisible( string wrapper_id ) {
			int wrapper_idx = this.get_idx_of( wrapper_id );
			return this.m_data_controls[wrapper_idx].IsVisible();
		}

		public void SetTitle( string wrapper_id, string title ) {
			int wrapper_idx = this.get_idx_of( wrapper_id );
			// Both the data and the visual row get the title, so they stay in step.
			this.m_data_controls[wrapper_idx].SetTitle( title );
			this.m_visual_controls[wrapper_idx].SetTitle( title );
		}

		/// <summary>
		/// Each sub-control records its current value, which ChangedFromSnapshot compares against
		/// later.
		/// </summary>
		public void SaveSnapshot() {
			for( int i = 0; i < this.m_data_controls.Count; i++ ) {
				this.m_data_controls[i].SaveSnapshot();
			}
		}

		/// <summary>
		/// Stops at the first sub-control that reports a change; returns false when the list is
		/// empty.
		/// </summary>
		public bool ChangedFromSnapshot() {
			for( int i = 0; i < this.m_data_controls.Count; i++ ) {
				if( this.m_data_controls[i].ChangedFromSnapshot() ) {
					return true;
				}
			}
			return false;
		}
		public Vector3 GetSelectVisualPosition() {
			// World position of the parent of the selected row's attach point.
			return this.m_visual_controls[this.m_selected_display_idx].GetAttachPoint().transform.parent.position;
		}
	}
}
