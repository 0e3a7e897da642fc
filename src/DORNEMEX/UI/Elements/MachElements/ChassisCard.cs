/*
 * Renders a chassis as a selectable card with engine, aero and suspension stats. SetData takes
 * base stats from GetInt, GetInt2 and GetInt3 and adjustments from GetInt4, GetInt5 and GetInt6,
 * shows each sum, and for a negative adjustment reveals a "was" label holding the base value. It
 * then chooses an animator state from the selection flag it keeps and the display-only setting.
 * After that, the list drives selection changes through OnSelected and OnDeselected.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements.MachElements
{
	public class ChassisCard : AMachVisual,
										  IMachListable<IMachMenuButtonDisplayable>,
										  IMGIAnimatable
	{
		[SerializeField] private TMPro.TextMeshProUGUI m_type_name;

		[SerializeField] private Image m_engine_title_rect;
		[SerializeField] private TMPro.TextMeshProUGUI m_engine_title;
		[SerializeField] private TMPro.TextMeshProUGUI m_engine_stat;
		[SerializeField] private TMPro.TextMeshProUGUI m_engine_original_stat;

		[SerializeField] private Image m_aero_title_rect;
		[SerializeField] private TMPro.TextMeshProUGUI m_aero_title;
		[SerializeField] private TMPro.TextMeshProUGUI m_aero_stat;
		[SerializeField] private TMPro.TextMeshProUGUI m_aero_original_stat;
		
		[SerializeField] private Image m_suspension_title_rect;
		[SerializeField] private TMPro.TextMeshProUGUI m_suspension_title;
		[SerializeField] private TMPro.TextMeshProUGUI m_suspension_stat;
		[SerializeField] private TMPro.TextMeshProUGUI m_suspension_original_stat;

		[SerializeField] private Animator m_engine_animator;
		[SerializeField] private Animator m_aero_animator;
		[SerializeField] private Animator m_suspension_animator;

		[SerializeField] private Animator m_button_animator;

		/// <summary>
		/// When set, an enabled card that is not selected plays the display-only state in SetData
		/// instead of the deselected state.
		/// </summary>
		[SerializeField] private bool m_display_only = false;

		private bool m_is_selected = false;

		const bool IS_NOT_LOOPING = false;
		const bool IS_SKIPPABLE = true;
		const float PULSE_PAUSE = 0.25f;
		const float COUNT_PAUSE = 0.06f;

		int normal_anim = Animator.StringToHash("Button_Normal");
		int deselected_anim = Animator.StringToHash("Button_Deselected");
		int highlighted_anim = Animator.StringToHash("Button_Highlighted");
		int displayonly_anim = Animator.StringToHash("Button_DisplayOnly");

		IMachMenuButtonDisplayable m_data;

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
		/// Both branches play the deselected state, the same one set_state_to_disabled uses; what
		/// changes here is that m_is_selected is cleared. OnDeselected uses this, and so does
		/// SetData for cards that are not display-only.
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
				// The most negative of the three adjustments; e.g. adjustments -2, 0 and -5 give
				// -5. Nothing is appended unless at least one adjustment is below zero.
				int total_penalty = Math.Min(Math.Min(m_data.GetInt4(), m_data.GetInt5()), m_data.GetInt6());
				if(total_penalty < 0)
				{
					// The suffix is TextMeshPro rich text inside a colour tag; the number already
					// carries its own minus sign.
					m_type_name.text += "  <color=#D42A0DFF>( " + total_penalty.ToString() + " Mismatch Penalty)</color>";
				}

				m_engine_title_rect.color = MachStyleSupplier.chassisEngineColor;
				// Example: base 40 with adjustment -5 shows 35, and the original label reads "was
				// 40".
				int stat = m_data.GetInt() + m_data.GetInt4();
				m_engine_stat.text = stat.ToString();
				if (m_data.GetInt4() < 0)
				{
					m_engine_original_stat.color = MachStyleSupplier.loweredStatColor;
					m_engine_original_stat.gameObject.SetActive(true);
					m_engine_original_stat.text = "was " + m_data.GetInt();
					
				}
				else
				{
					// Stat and title colours are reset here, when the adjustment is zero or
					// positive.
					m_engine_stat.color = MachStyleSupplier.normalStatColor;
					m_engine_title.color = MachStyleSupplier.normalStatColor;
					m_engine_original_stat.gameObject.SetActive(false);
				}

				m_aero_title_rect.color = MachStyleSupplier.chassisAeroColor;
				stat = m_data.GetInt2() + m_data.GetInt5();
				m_aero_stat.text = stat.ToString();
				if (m_data.GetInt5() < 0)
				{
					m_aero_original_stat.color = MachStyleSupplier.loweredStatColor;
					m_aero_original_stat.gameObject.SetActive(true);
					m_aero_original_stat.text = "was " + m_data.GetInt2();

				}
				else
				{
					m_aero_stat.color = MachStyleSupplier.normalStatColor;
					m_aero_title.color = MachStyleSupplier.normalStatColor;
					m_aero_original_stat.gameObject.SetActive(false);
				}

				m_suspension_title_rect.color = MachStyleSupplier.chassisSuspensionColor;
				stat = m_data.GetInt3() + m_data.GetInt6();
				m_suspension_stat.text = stat.ToString();
				if (m_data.GetInt6() < 0)
				{
					m_suspension_original_stat.color = MachStyleSupplier.loweredStatColor;
					m_suspension_original_stat.gameObject.SetActive(true);
					m_suspension_original_stat.text = "was " + m_data.GetInt3();

				}
				else
				{
					m_suspension_stat.color = MachStyleSupplier.normalStatColor;
					m_suspension_title.color = MachStyleSupplier.normalStatColor;
					m_suspension_original_stat.gameObject.SetActive(false);
				}

				// m_is_selected persists when new data is bound, so a highlighted card stays
				// highlighted after its data changes.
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
				// A disabled card skips every text and stat update, so its fields keep whatever an
				// earlier SetData wrote.
				set_state_to_disabled();
			}
			// Visibility is applied last, for enabled and disabled data alike.
			gameObject.SetActive(m_data.IsVisible());
		}

		void IMachListable<IMachMenuButtonDisplayable>.OnSelected()
		{
			set_state_to_selected();
		}
		System.Collections.IEnumerator IMachListable<IMachMenuButtonDisplayable>.OnInteracted()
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
