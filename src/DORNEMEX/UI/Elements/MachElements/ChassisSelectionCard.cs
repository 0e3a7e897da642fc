/*
 * Renders a chassis as a selection card showing the car number, title, a match or mismatch
 * subtitle, and engine, aero and suspension stats computed as base plus adjustment. When an
 * adjustment is negative, the base value and an arrow appear beside the stat. A repair marker
 * shows when the data is not selectable. The animator state depends on the selection flag and on
 * whether the chassis matches the track; SetData reads the match from GetBool into m_is_match, and
 * the state methods use it.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements.MachElements
{
	public class ChassisSelectionCard : AMachVisual,
										  IMachListable<IMachMenuButtonDisplayable>,
										  IMGIAnimatable
	{
		[SerializeField] private TMPro.TextMeshProUGUI m_type_name;
		[SerializeField] private TMPro.TextMeshProUGUI m_subtitle;
		[SerializeField] private TMPro.TextMeshProUGUI[] m_carnumber_text;

		[SerializeField] private TMPro.TextMeshProUGUI m_engine_stat;
		[SerializeField] private TMPro.TextMeshProUGUI m_engine_original_stat;
		[SerializeField] private Image m_engine_arrow;

		[SerializeField] private TMPro.TextMeshProUGUI m_aero_stat;
		[SerializeField] private TMPro.TextMeshProUGUI m_aero_original_stat;
		[SerializeField] private Image m_aero_arrow;

		[SerializeField] private TMPro.TextMeshProUGUI m_suspension_stat;
		[SerializeField] private TMPro.TextMeshProUGUI m_suspension_original_stat;
		[SerializeField] private Image m_suspension_arrow;

		[SerializeField] private GameObject m_needs_repair_display;

		[SerializeField] private Animator m_button_animator;

		private bool m_is_selected = false;

		const bool IS_NOT_LOOPING = false;
		const bool IS_SKIPPABLE = true;
		const float PULSE_PAUSE = 0.25f;
		const float COUNT_PAUSE = 0.06f;

		int normal_anim = Animator.StringToHash("Button_Normal");
		int highlighted_anim = Animator.StringToHash("Button_Highlighted");
		int normal_mismatch_anim = Animator.StringToHash("Button_Normal_Mismatch");
		int highlighted_mismatch_anim = Animator.StringToHash("Button_Highlighted_Mismatch");
		int disabled_anim = Animator.StringToHash("Button_Disabled");

		/// <summary>
		/// Chooses the mismatch variants in set_state_to_regular and set_state_to_selected. SetData
		/// updates it only for enabled data, so it stays true until the first enabled data arrives.
		/// </summary>
		private bool m_is_match = true;
		private IMachMenuButtonDisplayable m_data;

		void set_state_to_disabled()
		{
			m_needs_repair_display.SetActive(false);
			m_button_animator.Play(disabled_anim);
		}

		void set_state_to_regular()
		{
			m_button_animator.Play(m_is_match ? normal_anim: normal_mismatch_anim);
		}

		void set_state_to_selected()
		{
			// If the card is already selected, the highlight restarts at normalized time 0.5
			// rather than 0, so a repeat selection, as from SetData on a selected card, resumes
			// midway instead of from the start.
			m_button_animator.Play(m_is_match ? highlighted_anim : highlighted_mismatch_anim,
				0,
				m_is_selected? 0.5f: 0.0f);
			m_is_selected = true;
		}

		/// <summary>
		/// A disabled card plays nothing here and keeps its disabled state; only the flag is
		/// cleared.
		/// </summary>
		void set_state_to_deselected()
		{
			if (m_data.IsEnabled())
			{
				set_state_to_regular();
			}
			m_is_selected = false;
		}


		#region IMachListable<IMachMenuButtonDisplayable>
		void IMachListable<IMachMenuButtonDisplayable>.SetData(IMachMenuButtonDisplayable data)
		{
			m_data = data;
			// The car number is written before the enabled check, so disabled cards get it too.
			foreach ( TMPro.TextMeshProUGUI value in m_carnumber_text)
			{
				value.text = string.Format("CAR {0}", m_data.GetInt7());
			}
			if (m_data.IsEnabled())
			{
				m_type_name.text = m_data.GetTitle();
				m_is_match = m_data.GetBool();
				int penalty = get_smallest_penalty();
				// Example: a mismatch whose smallest adjustment is -3 reads "-3 MISMATCH"; when
				// the smallest is 0 it reads just "MISMATCH".
				m_subtitle.text = m_is_match ? "TRACK MATCH" : (penalty == 0 ? string.Empty : string.Format(penalty.ToString()) + " ") + "MISMATCH";
				m_subtitle.color = m_is_match ? MachStyleSupplier.chassisSubtitleMatchTextColor :MachStyleSupplier.chassisSubtitileMismatchTextColor;
				m_engine_original_stat.color = MachStyleSupplier.chassisSubtitileMismatchTextColor;
				m_engine_arrow.color = MachStyleSupplier.chassisSubtitileMismatchTextColor;
				m_aero_original_stat.color = MachStyleSupplier.chassisSubtitileMismatchTextColor;
				m_aero_arrow.color = MachStyleSupplier.chassisSubtitileMismatchTextColor;
				m_suspension_original_stat.color = MachStyleSupplier.chassisSubtitileMismatchTextColor;
				m_suspension_arrow.color = MachStyleSupplier.chassisSubtitileMismatchTextColor;

				// Example: base 50 with adjustment -4 shows 46, and the original label shows 50
				// beside the arrow.
				int stat = m_data.GetInt() + m_data.GetInt4();
				m_engine_stat.text = stat.ToString();
				m_engine_original_stat.gameObject.SetActive(m_data.GetInt4() < 0);
				m_engine_arrow.gameObject.SetActive(m_data.GetInt4() < 0);
				if (m_data.GetInt4() < 0)
				{
					m_engine_original_stat.text = string.Format("{0}", m_data.GetInt());
				}

				stat = m_data.GetInt2() + m_data.GetInt5();
				m_aero_stat.text = stat.ToString();
				m_aero_original_stat.gameObject.SetActive(m_data.GetInt5() < 0);
				m_aero_arrow.gameObject.SetActive(m_data.GetInt5() < 0);
				if (m_data.GetInt5() < 0)
				{
					m_aero_original_stat.text = string.Format("{0}", m_data.GetInt2());
				}

				stat = m_data.GetInt3() + m_data.GetInt6();
				m_suspension_stat.text = stat.ToString();
				m_suspension_original_stat.gameObject.SetActive(m_data.GetInt6() < 0);
				m_suspension_arrow.gameObject.SetActive(m_data.GetInt6() < 0);
				if (m_data.GetInt6() < 0)
				{
					m_suspension_original_stat.text = string.Format("{0}", m_data.GetInt3());

				}

				// Shown when the data is not selectable; set_state_to_disabled hides it for
				// disabled cards.
				m_needs_repair_display.SetActive(!m_data.IsSelectable());
				if (m_is_selected)
				{
					set_state_to_selected();
				}
				else
				{
					set_state_to_deselected();
				}
			}
			else
			{
				set_state_to_disabled();
			}
			gameObject.SetActive(m_data.IsVisible());
			// Runs on every SetData, enabled or not, and needs an Image component on the repair
			// display object.
			m_needs_repair_display.GetComponent<Image>().color = MachStyleSupplier.loweredStatColor;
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

		/// <summary>
		/// Smallest of the three adjustments; e.g. (-2, 0, -5) gives -5. SetData prints it in the
		/// mismatch subtitle.
		/// </summary>
		private int get_smallest_penalty()
		{
			return Math.Min(Math.Min(m_data.GetInt4(), m_data.GetInt5()), m_data.GetInt6());
		}
	}
}
