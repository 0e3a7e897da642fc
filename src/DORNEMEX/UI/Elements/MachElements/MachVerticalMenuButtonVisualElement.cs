/*
 * A text-only vertical menu button that implements the list item interface explicitly. Its list
 * methods are therefore reachable only through an IMachListable<IMachMenuButtonDisplayable>
 * reference. Binding data picks selected, regular or disabled styling, each of which sets font,
 * colour and scale together, and then shows or hides the button from the data's visibility. Update
 * copies the label every frame. The visibility, enabled and selectable queries read the bound data
 * directly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class MachVerticalMenuButtonVisualElement : AMachVisual, IMachListable<IMachMenuButtonDisplayable>, IMGIAnimatable
    {
        // Inspector Fields
        [SerializeField]
        private TextMeshProUGUI			m_label_text;
        [SerializeField]
        private float					m_anim_speed;

        // Programmer Fields
        private IMachMenuButtonDisplayable						m_data;
        /// <summary>
        /// Set by the selected and regular looks. The disabled look leaves it alone, so a selected
        /// button bound to disabled data and then to enabled data is shown selected again.
        /// </summary>
        private bool											m_is_selected;

        private void set_state_to_regular()
        {
            m_label_text.font = MachStyleSupplier.TMProVerticalMenuFont;
            m_label_text.color = MachStyleSupplier.verticalMenuTextColor;
            m_label_text.transform.localScale = MachStyleSupplier.verticalMenuTextScale;
            m_is_selected = false;
        }

        private void set_state_to_selected()
        {
            m_label_text.font = MachStyleSupplier.TMProVerticalMenuSelectedFont;
            m_label_text.color = MachStyleSupplier.verticalMenuSelectedTextColor;
            m_label_text.transform.localScale = MachStyleSupplier.verticalMenuSelectedTextScale;
            m_is_selected = true;
        }

        private void set_state_to_disabled()
        {
            m_label_text.font = MachStyleSupplier.TMProVerticalMenuDisabledFont;
            m_label_text.color = MachStyleSupplier.verticalMenuDisabledTextColor;
            m_label_text.transform.localScale = MachStyleSupplier.verticalMenuDisabledTextScale;
        }

        public bool get_is_visible()
		{
			return m_data.IsVisible();
		}

        private void OnAwake()
        {
            set_state_to_regular();
        }

        /// <summary>
        /// Clears the text when no data is bound, so an unbound button shows nothing.
        /// </summary>
        private void Update()
        {
            if (m_data != null) 
			{
				m_label_text.text = m_data.GetLabel();
			}
			else
			{
				m_label_text.text = string.Empty;
			}
        }

        #region IMachListable<IMachMenuButtonDisplayable>

        /// <summary>
        /// Style is set before visibility, so a hidden button already has its correct look when it
        /// becomes visible.
        /// </summary>
        void IMachListable<IMachMenuButtonDisplayable>.SetData( IMachMenuButtonDisplayable data)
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
                    set_state_to_regular();
                }
            }
            else
            {
                set_state_to_disabled();
            }
            
            gameObject.SetActive(m_data.IsVisible());
        }

        /// <summary>
        /// Applies the selected look even when the data is disabled. Only deselection consults the
        /// data.
        /// </summary>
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
            if (m_data.IsEnabled())
            {
                set_state_to_regular();
            } 
            else 
            {
                set_state_to_disabled();
            }
        }

        /// <summary>
        /// These queries read m_data directly, so data must be bound before they are called.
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
        #endregion
    }
}
