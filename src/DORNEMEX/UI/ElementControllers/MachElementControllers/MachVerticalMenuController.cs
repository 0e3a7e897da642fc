/*
 * Runs a generic vertical menu whose navigation is gated by m_is_enabled. Up, down and window
 * shifts pass to the base controller and play a select sound with the result. When disabled, those
 * calls do nothing and the wrap checks return false. Transitions animate the buttons cascaded or
 * in parallel together with the controller's own Animator state. After TransitionOn, the selected
 * button's highlight animation is started on its own. StartOffScreen places the menu at its
 * off-screen state before it slides on.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using DORNEMEX.Utility.Coroutines;

using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.MachUI;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers {
	public class MachVerticalMenuController<TElement, TVisualElement> : AMachListController<TElement, TVisualElement> 
		where TElement : AMachDataElement, IMachMenuButtonDisplayable
		where TVisualElement : Component, IMachListable<IMachMenuButtonDisplayable> {

		[SerializeField]
		protected bool m_cascades_on;
		[SerializeField]
		protected float m_cascades_on_delay = 0.05f;

		[SerializeField]
		protected bool m_cascades_off;
		[SerializeField]
		protected float m_cascades_off_delay = 0.05f;

		/// <summary>
		/// Never changed in this class; the subclass set_enabled overrides shown here write it.
		/// </summary>
		protected bool m_is_enabled = true;

		//transition items:
		private const string ANIM_STATE_TRANSITION_ON = "VerticalMenuMoveOn";
		private const string ANIM_STATE_TRANSITION_OFF = "VerticalMenuMoveOff";
		private const string ANIM_STATE_START_OFFSCREEN = "StartOffScreen";

		private IEnumerator do_controller_transition_on() {
			// Needs an Animator on the same GameObject, since the state name is played on it
			// directly.
			Animator animator = this.GetComponent<Animator>();
			DORNEMEXAnimator transition_on = new DORNEMEXAnimator( animator, MachVerticalMenuController<TElement, TVisualElement>.ANIM_STATE_TRANSITION_ON );
			yield return this.m_anim_sys.PlayTransition( transition_on );
		}

		private IEnumerator do_controller_transition_off() {
			Animator animator = this.GetComponent<Animator>();
			DORNEMEXAnimator transition_off = new DORNEMEXAnimator( animator, MachVerticalMenuController<TElement, TVisualElement>.ANIM_STATE_TRANSITION_OFF );
			yield return this.m_anim_sys.PlayTransition( transition_off );
		}

		public virtual void SelectUp() {
			if( this.m_is_enabled ) {
				this.play_select_sounds( this.decrement_selected() );
			}
		}

		public virtual void SelectDown() {
			if( this.m_is_enabled ) {
				this.play_select_sounds( this.increment_selected() );
			}
		}
		/// <summary>
		/// Tells callers whether pressing up at the current selection would wrap, so they can act
		/// before moving.
		/// </summary>
		public virtual bool WillWrapOnUpAtThisValue() {
			if( this.m_is_enabled ) {
				return this.will_wrap_on_up_at_value( this.m_selected_data_idx );
			}
			return false;
		}

		public virtual bool WillWrapOnDownAtThisValue() {
			if( this.m_is_enabled ) {
				return this.will_wrap_on_down_at_value( this.m_selected_data_idx );
			}
			return false;
		}

		/// <summary>
		/// Passes through the base count of selectable elements.
		/// </summary>
		public virtual int GetSelectableElementCount() {
			return this.get_selectable_elements();
		}
		/// <summary>
		/// Moves the visible window rather than the selection.
		/// </summary>
		public void ShiftWindowUp() {
			if( this.m_is_enabled ) {
				this.play_select_sounds( this.decrement_window() );
			}
		}

		public void ShiftWindowDown() {
			if( this.m_is_enabled ) {
				this.play_select_sounds( this.increment_window() );
			}
		}

		public int GetSelectedDataInt4() {
			return this.m_data_els[this.m_selected_data_idx].GetInt4();
		}

		/// <summary>
		/// A null data list means Initialize has not run yet, so the caller gets default(T) instead
		/// of a lookup.
		/// </summary>
		public override T GetSelectedPayload<T>() {
			if( this.m_data_els == null ) {
				return default( T );
			}
			return base.GetSelectedPayload<T>();
		}

		public override IEnumerator TransitionOn() {
			if( this.m_cascades_on ) {
				yield return AnimationHelper.CascadeTransition<TVisualElement>( this.m_anim_sys, this.m_display_btns, this.do_controller_transition_on, "VisualTransitionOn", this.m_cascades_on_delay );
			}
			else {
				yield return AnimationHelper.ParallelTransition<TVisualElement>( this.m_anim_sys, this.m_display_btns, this.do_controller_transition_on, "VisualTransitionOn" );
			}
			// A negative display index means no selected button is on screen. The highlight
			// coroutine is started without waiting, so TransitionOn finishes first.
			if( this.m_selected_display_idx >= 0 ) {
				DORNEMEXCoroutine.StartCoroutine( AnimationHelper.MaybePlayAnimation( this.m_anim_sys, this.m_display_btns[this.m_selected_display_idx], "VisualOnSelected" ) );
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

		//put it just off screen for our 'on' transition...
		public void StartOffScreen() {
			Animator animator = this.GetComponent<Animator>();
			DORNEMEXAnimator request = new DORNEMEXAnimator( animator, MachVerticalMenuController<TElement, TVisualElement>.ANIM_STATE_START_OFFSCREEN );
			// Played as a decoration and not awaited, so the jump happens without blocking the
			// caller.
			this.m_anim_sys.PlayDecoration( request );
		}
	}
}
