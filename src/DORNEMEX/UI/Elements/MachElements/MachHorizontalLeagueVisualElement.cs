/*
 * Draws one league in a horizontal list as a logo shown in both a selected and a deselected image,
 * plus a "not sanctioned" object driven by the data's GetBool2. Selection is animated by
 * OverlapingButtonAnimationSystem, which Start initialises. Logos are copied from m_data on every
 * Update, not in SetData, so new data shows on the next frame.
 */
using DORNEMEX;
using DORNEMEX.UI.Elements.MachElements;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class MachHorizontalLeagueVisualElement : AMachVisual, IMachListable<IMachMenuButtonDisplayable>, IMGIAnimatable
    {
        [SerializeField] private Image m_logo_selected_image;
        [SerializeField] private Image m_logo_deselected_image;
        [SerializeField] private GameObject m_not_sanctioned_text;

        [SerializeField] private OverlapingButtonAnimationSystem m_overlaping_button_anim_sys;

        private IMachMenuButtonDisplayable m_data;

        private void set_state_to_regular(bool instant)
        {
            m_overlaping_button_anim_sys.SetSelected(false, instant);
        }

        private void set_state_to_selected(bool instant)
        {
            m_overlaping_button_anim_sys.SetSelected(true, instant);
        }

        /// <summary>
        /// Empty, so a disabled entry keeps whatever animation state it already had.
        /// </summary>
        private void set_state_to_disabled()
        {
        }

        /// <summary>
        /// Invalid data clears both logo sprites to null instead of leaving the previous league's
        /// logo.
        /// </summary>
        private void set_visuals_from_data(bool is_data_valid)
        {
            if (is_data_valid)
            {
                m_logo_selected_image.sprite = m_data.GetImage();
                m_logo_deselected_image.sprite = m_data.GetImage();
            }
            else
            {
                m_logo_selected_image.sprite = null;
                m_logo_deselected_image.sprite = null;
            }
        }

        #region MonoBehaviour methods
        private void OnAwake()
        {
            set_state_to_regular(true);
        }

        private void Start()
        {
            m_overlaping_button_anim_sys.Init();
        }

        /// <summary>
        /// Redraws the logos every frame. Before SetData, m_data is null and the logos stay empty.
        /// </summary>
        private void Update()
        {
            set_visuals_from_data(m_data != null);
        }
        #endregion

        #region IMachListable<IMachMenuButtonDisplayable> methods
        /// <summary>
        /// An enabled entry that is already selected is re-selected with animation. Any other
        /// enabled entry snaps to regular. Disabled data leaves the animation untouched.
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
                set_state_to_disabled();
            }

            // The not-sanctioned object is shown when GetBool2 returns true and hidden otherwise.
            m_not_sanctioned_text.SetActive(m_data.GetBool2());

            gameObject.SetActive(m_data.IsVisible());
        }

        void IMachListable<IMachMenuButtonDisplayable>.OnSelected()
        {
            set_state_to_selected(false);
        }

        IEnumerator IMachListable<IMachMenuButtonDisplayable>.OnInteracted()
        {
            yield return m_overlaping_button_anim_sys.OnInteracted();
        }

        /// <summary>
        /// An enabled entry animates back to regular. A disabled one keeps its current look.
        /// </summary>
        void IMachListable<IMachMenuButtonDisplayable>.OnDeselected()
        {
            if (m_data.IsEnabled())
            {
                set_state_to_regular(false);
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
        #endregion
    }
}
