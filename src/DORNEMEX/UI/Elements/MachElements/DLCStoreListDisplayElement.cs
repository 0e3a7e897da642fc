/*
 * Drives one selectable menu-list row from an IMachMenuButtonDisplayable. SetData stores the data
 * and picks a selected, regular or disabled state on the OverlapingButtonAnimationSystem. It then
 * shows or hides the GameObject and redraws at once. From then on, Update redraws every frame,
 * copying the title and background sprites from the data and blending the title color by the
 * animation system's zoom amount. Start must initialise the animation system before it is used.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace DORNEMEX.UI.Elements.MachElements
{
	public class DLCStoreListDisplayElement : AMachVisual, IMachListable<IMachMenuButtonDisplayable>, IMGIAnimatable
	{
		///////////////////////////////////
		// inspector
		///////////////////////////////////

		[SerializeField]
		TextMeshProUGUI m_title_text;

		[SerializeField]
		Image m_selected_background;

		[SerializeField]
		Image m_deselected_background;

		/// <summary>
		/// Fallback sprites for the two backgrounds, used whenever the data supplies no image.
		/// </summary>
		[SerializeField]
		Sprite erase_selected_background_image;
		
		[SerializeField]
		Sprite erase_deselected_background_image;

		[SerializeField]
		OverlapingButtonAnimationSystem m_overlaping_button_anim_sys;

		///////////////////////////////////
		// privates
		///////////////////////////////////

		IMachMenuButtonDisplayable m_data;

		///////////////////////////////////
		// methods
		///////////////////////////////////

		public DLCStoreListDisplayElement()
		{
			// nothing
		}

		void set_state_to_regular(bool instant)
		{
			m_overlaping_button_anim_sys.SetSelected(false, instant);
		}

		/// <summary>
		/// Passes false to SetSelected exactly as the regular state does, so this class gives a
		/// disabled row no look of its own.
		/// </summary>
		void set_state_to_disabled(bool instant)
		{
			m_overlaping_button_anim_sys.SetSelected(false, instant);
		}

		void set_state_to_selected(bool instant)
		{
			m_overlaping_button_anim_sys.SetSelected(true, instant);
		}

		/// <summary>
		/// Leaves selection with animation (instant is false). Disabled data takes the disabled
		/// path and enabled data the regular one.
		/// </summary>
		void set_state_to_deselected()
		{
			if (!m_data.IsEnabled())
			{
				set_state_to_disabled(false);
			}
			else
			{
				set_state_to_regular(false);
			}
		}

		/// <summary>
		/// A non-null image goes onto both backgrounds. A null image restores the erase sprites, so
		/// a reused row does not keep an earlier sprite. Only the deselected background is given
		/// the grayscale material; the selected one keeps its own.
		/// </summary>
		void update_helper(string title, Sprite background_image)
		{
			if (title != string.Empty)
			{
				m_title_text.text = title;
			}
			else
			{
				m_title_text.text = string.Empty;
			}

            if (background_image != null)
            {
                m_selected_background.sprite = background_image;
                m_deselected_background.sprite = background_image;
            }
            else
            {
                m_selected_background.sprite = erase_selected_background_image;
                m_deselected_background.sprite = erase_deselected_background_image;
            }

            m_deselected_background.material = MachStyleSupplier.grayscaleUIMaterial;
		}

		/// <summary>
		/// Also runs before any SetData call: with null data the title is emptied and the erase
		/// sprites are shown. Color.Lerp clamps the zoom amount to 0..1, so 0 gives
		/// gridTileTextColor, 1 gives gridTileSelectedTextColor and 0.5 gives the midpoint.
		/// </summary>
		void do_update()
		{
			if (m_data != null)
			{
				update_helper(m_data.GetTitle (), m_data.GetImage());
			}
			else
			{
				update_helper(string.Empty, null);
			}

			m_title_text.color = Color.Lerp(MachStyleSupplier.gridTileTextColor, MachStyleSupplier.gridTileSelectedTextColor, m_overlaping_button_anim_sys.GetZoomAmt());
		}

		void Start()
		{
			m_overlaping_button_anim_sys.Init();
		}

		/// <summary>
		/// Redraws every frame because the title color follows the zoom amount while it animates.
		/// </summary>
		void Update()
		{
			do_update();
		}

		/// <summary>
		/// Data must not be null, since IsEnabled is called on it first. A row the animation system
		/// already reports as selected re-enters selection with animation. Regular and disabled
		/// states are applied with instant set to true, so they snap into place.
		/// </summary>
		void IMachListable<IMachMenuButtonDisplayable>.SetData(IMachMenuButtonDisplayable data)
		{
			m_data = data;

			if (m_data.IsEnabled())
			{
				if (m_overlaping_button_anim_sys.GetSelected())
				{
					set_state_to_selected(false);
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

			// let's not forget to set ourselves according to visibility.
			gameObject.SetActive(m_data.IsVisible());

			do_update();
		}

		void IMachListable<IMachMenuButtonDisplayable>.OnSelected()
		{
			set_state_to_selected(false);
		}
		/// <summary>
		/// Yields the animation system's interaction result as the only item of this enumerator.
		/// </summary>
		System.Collections.IEnumerator IMachListable<IMachMenuButtonDisplayable>.OnInteracted()
		{
			yield return m_overlaping_button_anim_sys.OnInteracted();
		}
		void IMachListable<IMachMenuButtonDisplayable>.OnDeselected()
		{
			set_state_to_deselected();
		}
		/// <summary>
		/// These queries read m_data directly, so SetData must have run first.
		/// </summary>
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
