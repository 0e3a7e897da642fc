/*
 * A list row that shows a department's title, icon and colour, and passes its switch-related calls
 * on to an optional child switch. SetData binds the data and picks the sprite and colour from the
 * data's integer. It then hands the same data to the switch and reapplies the selected, regular or
 * disabled state. The selection, increment, decrement, arrow, visuals and enable calls each
 * forward to m_switch when it is assigned, and skip it otherwise. m_is_selected is the row's own
 * record of selection and survives later SetData calls.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX.GameState;

namespace DORNEMEX.UI.Elements.MachElements {

	public class HorizontalList_Wrapper_Dept : AMachVerticalListBase
	{
		[SerializeField]
		private Transform m_main_transform;

		[SerializeField]
		private AMachVListSwitchable m_switch;

		[SerializeField]
		private TextMeshProUGUI m_label_text;

		[SerializeField]
		private Image m_highlight_bar;

		[SerializeField]
		private Image m_dept_image;

		[SerializeField]
		private Image m_background;        

		[SerializeField]
		private GameObject m_attach_point;                	

		private bool m_is_selected = false;

		private void set_state_to_selected()
		{
			m_is_selected = true;
			if (m_switch != null) {
				m_switch.OnSelected();
			}
		}

		private void set_state_to_disabled()
		{
			// The "VisualOnDisabled" state plays once, without looping, and only when this object
			// has an Animator. The selection flag is left as it was.
			Animator anim = GetComponent<Animator>();
			if (anim != null) {
				bool IS_NOT_LOOPING = false;
				DORNEMEXAnimator on_disabled_switch = new DORNEMEXAnimator(anim, "VisualOnDisabled", IS_NOT_LOOPING);
				m_anim_system.PlayTransition(on_disabled_switch, false);
			}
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

			// A value of -1 or below means no department. In that case the icon, its colour and
			// the highlight bar keep whatever they showed before.
			if(m_data.GetInt() > -1){
				int dept_index = m_data.GetInt();
				Sprite switch_sprite = new Sprite();
				Color button_color = new Color();
				// Values up to 2 are cast to TeamDepartmentType and matched against three
				// departments. A value that matches none of them keeps the new Sprite and default
				// Color created above. Any value above 2, such as 3 or 9, gets the pit-crew sprite
				// and colour.
				if (dept_index <= 2) {
					TeamDepartmentType dept_type = (TeamDepartmentType)dept_index;
					switch (dept_type) {
					case TeamDepartmentType.TDT_ENGINE:
						switch_sprite = MachStyleSupplier.chassisEngineSprite;
						button_color = MachStyleSupplier.chassisEngineColor;
						break;
					case TeamDepartmentType.TDT_AERODYNAMICS:
						switch_sprite = MachStyleSupplier.chassisAeroSprite;
						button_color = MachStyleSupplier.chassisAeroColor;
						break;
					case TeamDepartmentType.TDT_SUSPENSION:
						switch_sprite = MachStyleSupplier.chassisSuspensionSprite;
						button_color = MachStyleSupplier.chassisSuspensionColor;
						break;
					default:

					break;
					}
				} else {
					switch_sprite = MachStyleSupplier.pitCrewDepartmentSprite;
					button_color = MachStyleSupplier.pitCrewDepartmentColor;
				}

				m_dept_image.sprite = switch_sprite;
				// A disabled entry still gets its department sprite, but both the icon and the
				// highlight bar use the inactive colour.
				m_dept_image.color = m_data.IsEnabled() ? button_color : MachStyleSupplier.inactiveDepartmentColor;
				m_highlight_bar.color = m_data.IsEnabled() ? button_color : MachStyleSupplier.inactiveDepartmentColor;
			}
          
			// The switch receives the data before this row reapplies its state, so the switch's
			// own SetData has already run when OnSelected or OnDeselected reaches it.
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
		/// Yielding the switch's coroutine makes the caller wait until the switch's step finishes.
		/// </summary>
		public override IEnumerator Increment(bool is_at_edge)
		{
			if (m_switch != null) {
				yield return m_switch.Increment(is_at_edge);
			} else {
				yield break;
			}
		}

		public override IEnumerator Decrement(bool is_at_edge)
		{
			if (m_switch != null) {
				yield return m_switch.Decrement(is_at_edge);
			} else {
				yield break;
			}
		}

		public override void InitVisuals(bool is_at_low_edge, bool is_at_high_edge, DORNEMEXAnimationSystem anim_system)
		{
			if (m_switch != null) {
				m_switch.InitVisuals(is_at_low_edge, is_at_high_edge, anim_system);
			}
		}

		public override void SetArrowStatus(bool is_at_low_edge, bool is_at_high_edge)
		{
			if (m_switch != null) {
				m_switch.SetArrowStatus(is_at_low_edge, is_at_high_edge);
			}
		}

		/// <summary>
		/// Enabling first selects the row, which calls the switch's OnSelected, and then also calls
		/// the switch's SetEnabled. So the switch receives both calls.
		/// </summary>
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
			// Unlike SetData, this does not check for null, so m_label_text must be assigned.
			m_label_text.text = title;
		}

		public override GameObject GetAttachPoint()
		{
			return m_attach_point;
		}
	}
}
