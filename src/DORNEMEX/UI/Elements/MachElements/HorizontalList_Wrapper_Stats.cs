/*
 * A list row for a stat, tinted by department and able to show a "maxed" indicator, that forwards
 * switch calls to an optional child switch. The indicator is shown when the data's third integer
 * has reached its second. This is checked in InitVisuals and SetArrowStatus, and after each
 * finished increment. A decrement always hides it. Selection and enable handling follow the same
 * pattern as the department wrapper, forwarding to m_switch when it is assigned.
 */
using DORNEMEX.Utility;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX.GameState;

namespace DORNEMEX.UI.Elements.MachElements {

	public class HorizontalList_Wrapper_Stats : AMachVerticalListBase
	{

		[SerializeField]
		private Transform m_main_transform;

		[SerializeField]
		private AMachVListSwitchable m_switch;

		[SerializeField]
		private TextMeshProUGUI m_label_text;   

		[SerializeField]
		private GameObject m_maxed_display;

		[SerializeField]
		private Image m_maxed_background;

		[SerializeField]
		private Image m_background;

		[SerializeField]
		private Image m_accent;        

		[SerializeField]
		private GameObject m_attach_point;

		private bool m_is_selected = false;
		private bool m_is_at_high_edge = false;

		private void set_state_to_selected()
		{
			m_is_selected = true;
			if (m_switch != null) {
				m_switch.OnSelected();
			}
		}

		private void set_state_to_disabled()
		{

		}

		private void set_state_to_regular()
		{
			m_is_selected = false;
			if (m_switch != null) {
				m_switch.OnDeselected();
			}
		}

        public override void SetData(IMachMenuButtonDisplayable data)
        {

            m_data = data;
            gameObject.SetActive(m_data.IsVisible());

			if (m_label_text != null) {
				m_label_text.text = m_data.GetTitle();
			}

			// The integer is cast to TeamDepartmentType. A value that matches none of the three
			// cases leaves the indicator background and the accent at their current colours.
			if(m_data.GetInt() > -1){
				TeamDepartmentType dept_type = (TeamDepartmentType)m_data.GetInt();
				switch (dept_type) {
				case TeamDepartmentType.TDT_ENGINE:
					m_maxed_background.color = MachStyleSupplier.chassisEngineColor;
					m_accent.color = MachStyleSupplier.chassisEngineColor;
					break;
				case TeamDepartmentType.TDT_AERODYNAMICS:
					m_maxed_background.color = MachStyleSupplier.chassisAeroColor;
					m_accent.color = MachStyleSupplier.chassisAeroColor;
					break;
				case TeamDepartmentType.TDT_SUSPENSION:
					m_maxed_background.color = MachStyleSupplier.chassisSuspensionColor;
					m_accent.color = MachStyleSupplier.chassisSuspensionColor;						
					break;
				default:
					break;
				}
			}
          
			// The data reaches the switch before the selection state is reapplied below.
			if (m_switch != null) {
                m_switch.SetData(data);
			}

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

		public override IEnumerator OnInteracted()
		{           
			if (m_switch != null) {
				m_switch.OnInteracted();
			}
			yield break;
		}

		/// <summary>
		/// The indicator is updated only after the switch's coroutine finishes. When there is no
		/// switch, neither the edge flag nor the indicator changes.
		/// </summary>
		public override IEnumerator Increment(bool is_at_edge)
		{
			if (m_switch != null) {
				yield return m_switch.Increment(is_at_edge);

				m_is_at_high_edge = is_at_edge;
				m_maxed_display.SetActive( show_max_display() );
			} else {
				yield break;
			}
		}

		public override IEnumerator Decrement(bool is_at_edge)
		{
			if (m_switch != null) {
				// A step down can never leave the value at its maximum, so the indicator is hidden
				// without checking the data.
				yield return m_switch.Decrement(is_at_edge);

				m_is_at_high_edge = false;
				m_maxed_display.SetActive(m_is_at_high_edge);
			} else {
				yield break;
			}
		}

		/// <summary>
		/// The indicator is set from the bound data even when no switch is assigned.
		/// </summary>
		public override void InitVisuals(bool is_at_low_edge, bool is_at_high_edge, DORNEMEXAnimationSystem anim_system)
		{
			m_is_at_high_edge = is_at_high_edge;
			if (m_switch != null) {
				m_switch.InitVisuals(is_at_low_edge, is_at_high_edge, anim_system);
			}

			m_maxed_display.SetActive( show_max_display() );
		}

		public override void SetArrowStatus(bool is_at_low_edge, bool is_at_high_edge)
		{
			if (m_switch != null) {
				m_switch.SetArrowStatus(is_at_low_edge, is_at_high_edge);
			}

			m_maxed_display.SetActive( show_max_display() );
		}

		public override void SetEnabled(bool enable)
		{            
			if (enable) {               
				set_state_to_selected();
				if (m_switch != null) {
					m_switch.SetEnabled(enable);
				}
			} else {
				set_state_to_regular();
				if (m_switch != null) {
					m_switch.SetEnabled(enable);
				}
			}
		}

		public override void SetTitle(string title)
		{
			m_label_text.text = title;
		}

		public override GameObject GetAttachPoint()
		{
			return m_attach_point;
		}

		/// <summary>
		/// For example, a third integer of 5 against a second integer of 5 shows the indicator,
		/// while 4 against 5 hides it. Without data the indicator stays hidden.
		/// </summary>
		private bool show_max_display()
		{
			if (m_data == null) {
				return false;
			}

			return m_data.GetInt3() >= m_data.GetInt2();
		}
	}
}
