/*
 * Shows an integer value between two arrow buttons and animates the arrows as the value steps up
 * or down. InitVisuals must run before anything else. It finds the "ArrowDown" and "ArrowUp"
 * children, builds each arrow's animation set, and stores the animation system that every later
 * call plays through. Two edge flags record whether the value sits at its low or high limit, and
 * an arrow at its limit plays its turn-off animation instead of its normal one. Arrows are visible
 * only while the control is selected. Update rewrites the number text every frame from the bound
 * data.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements.MachElements {
	public class HorizontalList_VerticalSwitch : AMachVListSwitchable {

		[SerializeField]
		private TextMeshProUGUI switch_text;
        
		[SerializeField]
		private bool m_dark_mode;
		protected DORNEMEXAnimationSystem m_anim_sys;
		private bool m_is_at_low_edge = false;
		private bool m_is_at_high_edge = false;
		private GameObject left_button;
		private GameObject right_button;
		private Animator m_decrement_arrow_anim;
		private Animator m_increment_arrow_anim;

		protected bool m_is_selected = false;

		/// <summary>
		/// Holds the four named Animator states for one arrow: normal, pressed, pressed then off,
		/// and off.
		/// </summary>
		private struct ArrowAnims {
			public DORNEMEXAnimator normal_anim;
			public DORNEMEXAnimator pressed_anim;
			public DORNEMEXAnimator pressed_and_turn_off_anim;
			public DORNEMEXAnimator turn_off_anim;

			public ArrowAnims(Animator init_animator)
			{
				normal_anim = new DORNEMEXAnimator(init_animator, "HorizArrowMachNormal", false);
				pressed_anim = new DORNEMEXAnimator(init_animator, "HorizArrowMachPressed", false);
				pressed_and_turn_off_anim = new DORNEMEXAnimator(init_animator, "HorizArrowMachPressAndTurnOff", false);
				turn_off_anim = new DORNEMEXAnimator(init_animator, "HorizArrowMachTurnOff", false);
			}
		}

		private ArrowAnims decrement_arrow;
		private ArrowAnims increment_arrow;

		/// <summary>
		/// Stores whether this step reached the top and clears the low flag, since a step up always
		/// leaves the bottom. The up arrow plays press-and-turn-off at the top and a plain press
		/// otherwise. The down arrow goes back to normal because it is usable again. The coroutine
		/// ends at once and does not wait for the animations.
		/// </summary>
		public override IEnumerator Increment(bool is_at_edge)
		{
			m_is_at_high_edge = is_at_edge;
			m_is_at_low_edge = false;

			m_anim_sys.PlayDecoration(
					is_at_edge ?  increment_arrow.pressed_and_turn_off_anim :
					increment_arrow.pressed_anim
			);

			m_anim_sys.PlayDecoration(decrement_arrow.normal_anim);

			yield break;
		}

		/// <summary>
		/// Mirrors Increment. It stores the low edge, clears the high flag, plays the down arrow's
		/// press or press-and-turn-off, and returns the up arrow to normal.
		/// </summary>
		public override IEnumerator Decrement(bool is_at_edge)
		{
			m_is_at_high_edge = false;
			m_is_at_low_edge = is_at_edge;

			m_anim_sys.PlayDecoration(
					is_at_edge ?  decrement_arrow.pressed_and_turn_off_anim :
					decrement_arrow.pressed_anim
			);

			m_anim_sys.PlayDecoration(increment_arrow.normal_anim);

			yield break;
		}

		/// <summary>
		/// Until this runs, m_anim_sys is unset and both ArrowAnims hold null animators, so every
		/// other method that plays animations depends on it. The arrows start hidden whatever the
		/// edge flags say.
		/// </summary>
		public override void InitVisuals(bool is_at_low_edge, bool is_at_high_edge, DORNEMEXAnimationSystem anim_system)
		{
			m_anim_sys = anim_system;
			m_is_at_low_edge = is_at_low_edge;
			m_is_at_high_edge = is_at_high_edge;

			// If either child is missing, transform.Find returns null and this line throws.
			left_button = transform.Find("ArrowDown").gameObject;
			right_button = transform.Find("ArrowUp").gameObject;
			m_decrement_arrow_anim = left_button.GetComponent<Animator>();
			m_increment_arrow_anim = right_button.GetComponent<Animator>();

			decrement_arrow = new ArrowAnims(m_decrement_arrow_anim);
			increment_arrow = new ArrowAnims(m_increment_arrow_anim);

			hide_arrows();
		}

		public override void SetArrowStatus(bool is_at_low_edge, bool is_at_high_edge)
		{
			m_is_at_low_edge = is_at_low_edge;
			m_is_at_high_edge = is_at_high_edge;
			// When the control is not selected, the new flags are only stored and take effect at
			// the next show_arrows.
			if (m_is_selected) {
				show_arrows();
			}
		}

		public override void SetEnabled(bool enable)
		{
			if (enable) {
				set_state_to_selected();
			} else {
				set_state_to_regular();
			}
		}

		private void show_arrows()
		{
			// Nothing plays while the object is inactive, so the arrows keep their last state
			// until a later call repeats this.
			if (gameObject.activeSelf) {
				m_anim_sys.PlayDecoration(
					m_is_at_low_edge ?  decrement_arrow.turn_off_anim :
					decrement_arrow.normal_anim);
				m_anim_sys.PlayDecoration(
					m_is_at_high_edge ?  increment_arrow.turn_off_anim :
					increment_arrow.normal_anim);
			}
		}

		private void hide_arrows(){
			if (gameObject.activeSelf) {
				m_anim_sys.PlayDecoration(
					decrement_arrow.turn_off_anim);
				m_anim_sys.PlayDecoration(
					increment_arrow.turn_off_anim);
			}
		}

		private void set_state_to_selected()
		{
			m_is_selected = true;
			show_arrows();
		}

		/// <summary>
		/// Unlike set_state_to_regular, this leaves m_is_selected unchanged, so a disabled control
		/// that was selected shows its arrows again once it is re-enabled.
		/// </summary>
		private void set_state_to_disabled()
		{
			hide_arrows();
		}

		private void set_state_to_regular()
		{
			m_is_selected = false;
			hide_arrows();
		}

        public override void SetData(IMachMenuButtonDisplayable data)
        {

            m_data = data;
            gameObject.SetActive(m_data.IsVisible());

            // Visibility is applied first, then the current selection is reapplied, so the arrows
            // match the new data.
            if (m_data.IsEnabled()) {
                if (m_is_selected) {
                    set_state_to_selected();
                } else {
                    set_state_to_regular();
                }
            } else {
                set_state_to_disabled();
            }
        }

		public override void OnSelected()
		{
			set_state_to_selected();
		}

		public override void OnDeselected()
		{
			if (m_data.IsEnabled()) {
				set_state_to_regular();
			} else {
				set_state_to_disabled();
			}
		}

		/// <summary>
		/// "N0" adds group separators and no decimals. For example, 12345 becomes "12,345" in a
		/// culture that groups with commas. With no data bound, the text is empty.
		/// </summary>
		private void Update()
		{
			if (m_data != null) {
                switch_text.text = m_data.GetInt().ToString("N0");
			} else {
                switch_text.text = string.Empty;
			}
		}
	}
}
