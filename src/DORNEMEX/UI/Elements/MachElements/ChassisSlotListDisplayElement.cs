/*
 * Shows one chassis department slot: the department title and accent colour, its cap, the assigned
 * employee's card, and either the base-plus-bonus math or a work-complete marker. Unlike the other
 * cards, Update refreshes the stat display from the bound data every frame through do_update, and
 * SetData calls do_update once so the display is filled at once. The animator switches only
 * between selected and deselected states, and m_is_selected records which one is showing.
 */
using DORNEMEX.GameState;
using DORNEMEX.Utility;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements.MachElements
{
	public class ChassisSlotListDisplayElement : AMachVisual,
										  IMachListable<IMachMenuButtonDisplayable>,
										  IMGIAnimatable
	{
		[SerializeField] private TMPro.TextMeshProUGUI m_title_text;
		[SerializeField] private TMPro.TextMeshProUGUI m_title_cap_text;
		[SerializeField] private Image m_title_accent_color;
		[SerializeField] private Image m_math_accent_color;

		[SerializeField] private EmployeeCard m_employee_card;
		[SerializeField] private GameObject m_math_display;
		[SerializeField] private TMPro.TextMeshProUGUI m_base_stat_text;
		[SerializeField] private TMPro.TextMeshProUGUI m_work_stat_text;
		[SerializeField] private TMPro.TextMeshProUGUI[] m_final_stat_text;
		[SerializeField] private TMPro.TextMeshProUGUI m_employee_bonus_subtitle;
		[SerializeField] private GameObject m_max_stat_label;
		[SerializeField] private GameObject m_work_complete_display;
		[SerializeField] private GameObject m_no_employee;
		[SerializeField] private GameObject m_darkener;
		[SerializeField] private Animator m_button_animator;

		private bool m_is_selected = false;

		int deselected_anim = Animator.StringToHash("Button_Deselected");
		int selected_anim = Animator.StringToHash("Button_Selected");

		private IMachMenuButtonDisplayable m_data;

		void set_state_to_regular()
		{
			m_button_animator.Play(deselected_anim);
		}

		void set_state_to_disabled()
		{
			m_button_animator.Play(deselected_anim);
		}

		void set_state_to_selected()
		{
			m_button_animator.Play(selected_anim);
			m_is_selected = true;
		}

		void set_state_to_deselected()
		{
			if (!m_data.IsEnabled())
			{
				set_state_to_disabled();
			}
			else
			{
				set_state_to_regular();
			}
			m_is_selected = false;
		}

		/// <summary>
		/// Builds card data from the employee's three skills, sets a flag for the skill that
		/// matches this slot's department, and binds the data to the embedded employee card. It
		/// also re-shows the card, which update_helper hides when no employee is assigned.
		/// </summary>
		private void employee_helper( EmployeeDisplay employee_info, TeamDepartmentType slot_type)
		{
			m_employee_card.gameObject.SetActive(true);
			EmployeeCardDataElement employee_data = new EmployeeCardDataElement(employee_info.name
							   , employee_info.photo
							   , false
							   , employee_info.engineSkill
							   , -1
							   , employee_info.aerodynamicsSkill
							   , -1
							   , employee_info.suspensionSkill
							   , -1
							   , slot_type == TeamDepartmentType.TDT_ENGINE
							   , slot_type == TeamDepartmentType.TDT_AERODYNAMICS
							   , slot_type == TeamDepartmentType.TDT_SUSPENSION);
			((IMachListable<IMachMenuButtonDisplayable>)m_employee_card).SetData( employee_data );
		}

		/// <summary>
		/// Arguments come from do_update: max_limit is shown as the cap, base_amount in the math
		/// row, final_amount in every final-stat text, is_at_max toggles the max label, and a null
		/// employee_display switches to the no-employee view.
		/// </summary>
		private void update_helper( TeamDepartmentType slot_type, int max_limit, int base_amount, int final_amount, bool is_at_max, EmployeeDisplay employee_display)
		{
			// For a slot type outside the three cases, white stays the accent and the title text
			// is left as it was.
			Color accent_color = new Color(1, 1, 1, 1);
			switch ( slot_type )
			{
				case TeamDepartmentType.TDT_ENGINE:
					accent_color = MachStyleSupplier.chassisEngineColor;
					m_title_text.text = "ENGINE";
					break;
				case TeamDepartmentType.TDT_AERODYNAMICS:
					accent_color = MachStyleSupplier.chassisAeroColor;
					m_title_text.text = "AERODYNAMICS";
					break;
				case TeamDepartmentType.TDT_SUSPENSION:
					accent_color = MachStyleSupplier.chassisSuspensionColor;
					m_title_text.text = "SUSPENSION";
					break;
			}
			m_math_accent_color.color = accent_color;
			m_title_accent_color.color = accent_color;
			m_work_stat_text.color = accent_color;
			m_employee_bonus_subtitle.color = accent_color;

			m_title_cap_text.text = max_limit.ToString();

			// Runs every frame through Update, so assigning or releasing an employee flips between
			// these two views on the next frame.
			if (employee_display != null)
			{
				employee_helper(employee_display,  slot_type);

				m_no_employee.SetActive(false);
				foreach ( TMPro.TextMeshProUGUI text in m_final_stat_text )
				{
					text.text = final_amount.ToString();
				}

				if (employee_display.workComplete)
				{
					m_math_display.SetActive(false);
					m_work_complete_display.SetActive(true);
				}
				else
				{
					m_math_display.SetActive(true);
					m_work_complete_display.SetActive(false);
					m_base_stat_text.text = base_amount.ToString();
					// The bonus is the employee's skill for this slot's department; e.g. an engine
					// slot with base 85 and engineSkill 12 shows 85 and +12. An unknown slot type
					// shows +-99.
					int bonus_amount;
					switch ( slot_type )
					{
						case TeamDepartmentType.TDT_ENGINE:
							bonus_amount = employee_display.engineSkill;
							break;
						case TeamDepartmentType.TDT_AERODYNAMICS:
							bonus_amount = employee_display.aerodynamicsSkill;
							break;
						case TeamDepartmentType.TDT_SUSPENSION:
							bonus_amount = employee_display.suspensionSkill;
							break;
						default:
							bonus_amount = -99;
							break;
					}
					m_work_stat_text.text = "+" + bonus_amount.ToString();
					m_max_stat_label.SetActive(is_at_max);
					// The max label takes the slot's accent colour.
					if (is_at_max)
					{
						m_max_stat_label.GetComponent<Image>().color = accent_color;
					}
				}
			}
			else
			{
				// With no employee, the math and work-complete rows are hidden and only the
				// no-employee marker shows.
				m_employee_card.gameObject.SetActive(false);
				m_math_display.SetActive(false);
				m_work_complete_display.SetActive(false);
				m_no_employee.SetActive(true);
			}
		}

		private void do_update()
		{
			// this function actually takes some enum values and a few others that
			// would traditionally be passed through the SetData function.
			// however because these numbers and values are subject to change
			// (for example when you assign or release an employee) and we cannot control
			// that with a callback, so we are doing this update manually
			if ( m_data != null )
			{
				TeamDepartmentType slot_type;
				// The slot type is stored as GetInt and cast to TeamDepartmentType; GetInt2 is the
				// cap, GetInt3 the base, GetInt4 the final value and GetBool the at-max flag.
				var type_as_int = m_data.GetInt();
				slot_type = (TeamDepartmentType)type_as_int;
				update_helper( slot_type, m_data.GetInt2(), m_data.GetInt3(), m_data.GetInt4(), m_data.GetBool(), m_data.GetEmployeeDisplay());
			}
			else
			{
				// this is just used when testing the scene directly from the unity editor, it won't happen
				// during normal gameplay.
				update_helper(TeamDepartmentType.TDT_ENGINE, 100, 85, 85, false, null );
			}
		}
		/// <summary>
		/// Runs every frame while the object is active, so the display follows employee changes
		/// without a callback; the null branch in do_update covers frames before SetData.
		/// </summary>
		private void Update()
		{
			do_update();
		}
		#region IMachListable<IMachMenuButtonDisplayable>
		/// <summary>
		/// Unlike do_update, this reads m_data without a null check, so the data passed in must not
		/// be null.
		/// </summary>
		void IMachListable<IMachMenuButtonDisplayable>.SetData(IMachMenuButtonDisplayable data)
		{
			m_data = data;
			if (m_data.IsEnabled())
			{
				if (m_is_selected)
				{
					set_state_to_selected();
				}
				else
				{
					// Enabled, unselected and disabled slots all play the same deselected state.
					set_state_to_regular();
				}
			}
			else
			{
				set_state_to_disabled();
			}
			gameObject.SetActive(m_data.IsVisible());
			// Refreshes the stats at once instead of waiting for the next Update.
			do_update();
		}

		void IMachListable<IMachMenuButtonDisplayable>.OnSelected()
		{
			set_state_to_selected();
		}
		IEnumerator IMachListable<IMachMenuButtonDisplayable>.OnInteracted()
		{
			yield break;
		}
		void IMachListable<IMachMenuButtonDisplayable>.OnDeselected()
		{
			set_state_to_deselected();
		}
		bool IMachListable<IMachMenuButtonDisplayable>.IsEnabled()
		{
			return m_data.IsEnabled();
		}
		bool IMachListable<IMachMenuButtonDisplayable>.IsSelectable()
		{
			return m_data.IsSelectable();
		}
		bool IMachListable<IMachMenuButtonDisplayable>.IsVisible()
		{
			return m_data.IsVisible();
		}
		#endregion
	}
}
