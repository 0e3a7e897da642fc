/*
 * Shows only a chassis title as a list button. For enabled data, SetData writes the title and
 * picks a state: highlighted if the kept selection flag is set, otherwise display-only or
 * deselected depending on m_display_only. Disabled data plays the deselected state and leaves the
 * title alone. The enabled, selectable and visible queries read from the bound data.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements.MachElements
{
	public class ChassisSimpleCard : AMachVisual,
										  IMachListable<IMachMenuButtonDisplayable>,
										  IMGIAnimatable
	{
		[SerializeField] private TMPro.TextMeshProUGUI m_type_name;
		[SerializeField] private Animator m_button_animator;
		/// <summary>
		/// When set, an enabled, unselected card shows the display-only state in SetData.
		/// </summary>
		[SerializeField] private bool m_display_only = false;

		private bool m_is_selected = false;

		int normal_anim = Animator.StringToHash("Button_Normal");
		int deselected_anim = Animator.StringToHash("Button_Deselected");
		int highlighted_anim = Animator.StringToHash("Button_Highlighted");
		int displayonly_anim = Animator.StringToHash("Button_DisplayOnly");

		private IMachMenuButtonDisplayable m_data;

		void set_state_to_displayonly()
		{
			m_button_animator.Play(displayonly_anim);
		}

		void set_state_to_regular()
		{
			m_button_animator.Play(normal_anim);
		}

		void set_state_to_disabled()
		{
			m_button_animator.Play(deselected_anim);
		}

		void set_state_to_selected()
		{
			m_button_animator.Play(highlighted_anim);
			m_is_selected = true;
		}

		/// <summary>
		/// Both branches play the deselected state; beyond that, this only clears m_is_selected.
		/// </summary>
		void set_state_to_deselected()
		{
			if (!m_data.IsEnabled())
			{
				set_state_to_disabled();
			}
			else
			{
				m_button_animator.Play(deselected_anim);
			}
			m_is_selected = false;
		}
		#region IMachListable<IMachMenuButtonDisplayable>
		void IMachListable<IMachMenuButtonDisplayable>.SetData(IMachMenuButtonDisplayable data)
		{
			m_data = data;
			if (m_data.IsEnabled())
			{
				m_type_name.text = m_data.GetTitle();
				// m_is_selected persists across SetData calls, so rebinding a selected card keeps
				// its highlight.
				if (m_is_selected)
				{
					set_state_to_selected();
				}
				else
				{
					if (m_display_only)
					{
						set_state_to_displayonly();
					}
					else
					{
						set_state_to_deselected();
					}
				}
			}
			else
			{
				// The title is left unchanged for disabled data.
				set_state_to_disabled();
			}
			// Visibility is applied after the animator state, whatever the enabled state.
			gameObject.SetActive(m_data.IsVisible());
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
