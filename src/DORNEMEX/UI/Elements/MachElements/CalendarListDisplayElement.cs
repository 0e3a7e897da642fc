/*
 * Shows one calendar entry as a list button: SetData colours the dots and shows or hides the
 * next-event marker from the bound data, then picks an animator state, and the list later drives
 * OnSelected and OnDeselected. The selected flag survives SetData, so rebinding keeps an entry
 * highlighted. The enabled, selectable and visible queries all read straight from the bound data,
 * so SetData must run before any of them.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements.MachElements
{
	public class CalendarListDisplayElement : AMachVisual,
										  IMachListable<IMachMenuButtonDisplayable>,
										  IMGIAnimatable
	{
		[SerializeField] private GameObject m_next_event_display;
		[SerializeField] private Image m_normal_dot;
		/// <summary>
		/// SetData picks between these two for the normal dot from GetBool2: the playoff colour
		/// when it is true, the regular colour otherwise.
		/// </summary>
		[SerializeField] private Color m_regular_race_color;
		[SerializeField] private Color m_playoff_color;
		[SerializeField] private Image m_highlight_dot;

		[SerializeField] private Animator m_button_animator;

		/// <summary>
		/// Set by set_state_to_selected and cleared by set_state_to_deselected; SetData reads it to
		/// restore the highlight when new data is bound.
		/// </summary>
		private bool m_is_selected = false;

		int normal_anim = Animator.StringToHash("Button_Normal");
		int highlighted_anim = Animator.StringToHash("Button_Highlighted");

		private IMachMenuButtonDisplayable m_data;

		/// <summary>
		/// Passing true starts the state at normalized time 1.0, its end, so the button shows its
		/// settled look at once; false starts at 0.0 and lets the transition play.
		/// </summary>
		void set_state_to_regular(bool snap_to_end)
		{
			m_button_animator.Play(normal_anim, 0, snap_to_end?1.0f:0.0f);
		}

		void set_state_to_disabled(bool snap_to_end)
		{
			m_button_animator.Play(normal_anim, 0, snap_to_end ? 1.0f : 0.0f);
		}

		void set_state_to_selected(bool snap_to_end)
		{
			m_button_animator.Play(highlighted_anim, 0, snap_to_end ? 1.0f : 0.0f);
			m_is_selected = true;
		}

		void set_state_to_deselected(bool snap_to_end)
		{
			// Reads m_data without a null check, so SetData must have run first.
			if (!m_data.IsEnabled())
			{
				set_state_to_disabled(snap_to_end);
			}
			else
			{
				set_state_to_regular(snap_to_end);
			}
			m_is_selected = false;
		}
		#region IMachListable<IMachMenuButtonDisplayable>
		void IMachListable<IMachMenuButtonDisplayable>.SetData(IMachMenuButtonDisplayable data)
		{
			m_data = data;
			m_highlight_dot.color = DORNEMEX.GameState.GSProxy.IsCareerMode() ? MachStyleSupplier.modeColorCareer : MachStyleSupplier.modeColorLocal;
			m_next_event_display.SetActive(m_data.GetBool());
			m_normal_dot.color = m_data.GetBool2() ? m_playoff_color : m_regular_race_color;
			// Every state call in SetData passes true, so refreshing a row shows its final look
			// without replaying a transition.
			if (m_data.IsEnabled())
			{
				if (m_is_selected)
				{
					set_state_to_selected(true);
				}
				else
				{
					set_state_to_regular(true);
				}
			}
			else
			{
				set_state_to_disabled(true);
			}
			// Visibility is applied last, after the animator state has been chosen.
			gameObject.SetActive(m_data.IsVisible());
		}

		void IMachListable<IMachMenuButtonDisplayable>.OnSelected()
		{
			// A selection made by the list passes false, so the highlight plays from its start.
			set_state_to_selected(false);
		}
		IEnumerator IMachListable<IMachMenuButtonDisplayable>.OnInteracted()
		{
			yield break;
		}
		void IMachListable<IMachMenuButtonDisplayable>.OnDeselected()
		{
			set_state_to_deselected(false);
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
