/*
 * Shows a driver name, a league logo and a car-number image for a bound
 * IMachMenuButtonDisplayable. Update redraws these three widgets every frame instead of at bind
 * time, and before any data is bound it shows "--" with both sprites cleared. The selection state
 * methods only set m_is_selected and the disabled state does nothing, so selection never changes
 * how the row looks.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements.MachElements
{
	public class MultiplayerVehicleRow : AMachVisual, IMachListable<IMachMenuButtonDisplayable>, IMGIAnimatable
	{
		[SerializeField] private TextMeshProUGUI m_driver_name;
		[SerializeField] private Image m_driver_car_num_image;
		[SerializeField] private Image m_league_logo;

		private IMachMenuButtonDisplayable m_data;
		private bool m_is_selected;

		private void set_state_to_regular()
		{
			m_is_selected = false;
		}

		private void set_state_to_selected()
		{
			m_is_selected = true;
		}

		private void set_state_to_disabled()
		{
		}

		/// <summary>
		/// Update passes whether data is bound, so the placeholder shows until the first SetData
		/// call.
		/// </summary>
		private void set_visuals_from_data(bool is_data_valid)
		{
			if (is_data_valid)
			{
				// Rereads the title and both images every frame, so the row follows changes in the
				// bound data without being rebound.
				m_driver_name.text = m_data.GetTitle();
				m_league_logo.sprite = m_data.GetImage();
				m_driver_car_num_image.sprite = m_data.GetImage2();
			}
			else
			{
				m_driver_name.text = "--";
				m_league_logo.sprite = null;
				m_driver_car_num_image.sprite = null;
			}
		}

		private void OnAwake()
		{
			set_state_to_regular();
		}

		private void Update()
		{
			set_visuals_from_data(m_data != null);
		}

		void IMachListable<IMachMenuButtonDisplayable>.SetData(IMachMenuButtonDisplayable data)
		{
			m_data = data;

			if(m_data.IsEnabled())
			{
				// Both state methods only set the flag, so this branch leaves m_is_selected as it
				// was.
				if(m_is_selected)
				{
					set_state_to_selected();
				}
				else
				{
					set_state_to_regular();
				}
			}
			else
			{
				set_state_to_disabled();
			}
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
			// For disabled data set_state_to_disabled is empty, so m_is_selected stays true after
			// a deselect.
			if(m_data.IsEnabled())
			{
				set_state_to_regular();
			}
			else
			{
				set_state_to_disabled();
			}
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
	}
}
