/*
 * Shows one menu entry as a card with a logo sprite and a title, and is driven by its list through
 * the IMachListable calls. SetData copies the title and image only for enabled data, then
 * re-applies the remembered selection and finally shows or hides the whole object from the data's
 * visibility. OnSelected and OnDeselected update that remembered flag. The enabled, selectable and
 * visible queries are answered from the last data given to SetData, so SetData must run before any
 * of them.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class LogoCard : AMachVisual,
        IMachListable<IMachMenuButtonDisplayable>,
        IMGIAnimatable
    {
        [SerializeField] private Image       m_logo_image;
        [SerializeField] private TextMeshProUGUI m_title;
        [SerializeField] private Animator    m_button_animator;

        /// <summary>
        /// Kept across SetData calls, so a card reused for new data while highlighted is put back
        /// into the selected state.
        /// </summary>
        private bool                    m_is_selected;
        private IMachMenuButtonDisplayable m_data;

        private void set_state_to_regular()
        {
            

            
        }

        private void set_state_to_disabled()
        {
             
        }

        private void set_state_to_selected()
        {
            

            m_is_selected = true;
        }

        /// <summary>
        /// Reads the current data to choose between the disabled and regular states before clearing
        /// the flag.
        /// </summary>
        private void set_state_to_deselected()
        {
            

            if (!(m_data.IsEnabled()))
            {
                set_state_to_disabled();
            }
            else
            {
                set_state_to_regular();
            }

            m_is_selected = false;
        }

        #region IMachListable
        void IMachListable<IMachMenuButtonDisplayable>.SetData(IMachMenuButtonDisplayable data)
        {
            m_data = data;
            if (m_data.IsEnabled())
            {
                m_title.text = m_data.GetTitle();
                m_logo_image.sprite = m_data.GetImage();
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
                // Disabled data leaves the title and logo from any earlier data in place.
                set_state_to_disabled();
            }

            // Runs for enabled and disabled data alike, so a disabled but visible entry still
            // appears.
            gameObject.SetActive(m_data.IsVisible());
        }

        void IMachListable<IMachMenuButtonDisplayable>.OnSelected()
        {
            set_state_to_selected();
        }

        IEnumerator IMachListable<IMachMenuButtonDisplayable>.OnInteracted()
        {
            // Ends at once, so interacting with the card plays no animation.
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
