/*
 * Shows one row of a controller-mapping list, either a category header or a mapping line with a
 * title and device mappings, chosen by the entry's GetBool. SetData fills the text and applies the
 * selected or unselected colours without animation. OnSelected and OnDeselected apply the same
 * colours and also play the selection animators. InitVisuals must run before those animations can
 * play, because it builds both animators from the serialized Animator. Disabled entries get their
 * own colour and empty text.
 */
using System.Collections;
using DORNEMEX;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class ControllerMappingButton : AMachVisual, IMachListable<IMachMenuButtonDisplayable>, IMGIAnimatable
    {
        [SerializeField] GameObject m_category_display = null;
        [SerializeField] TextMeshProUGUI m_category_title = null;
        [SerializeField] GameObject m_button_display = null;
        [SerializeField] TextMeshProUGUI m_title = null;
        [SerializeField] TextMeshProUGUI m_device_mappings = null;
        [SerializeField] GameObject m_selected_background = null;

        private const bool DOESNT_LOOP = false;
        [SerializeField] private Animator m_anim = null;
        private DORNEMEXAnimator m_anim_selected;
        private DORNEMEXAnimator m_anim_deselected;

        /// <summary>
        /// These strings must match the Animator state names that DORNEMEXAnimator plays.
        /// </summary>
        private const string ON_SELECTED = "On_Selected", ON_DESELECTED = "On_Deselected";
        
        private bool m_is_selected = false;
        private IMachMenuButtonDisplayable m_data = null;

        /// <summary>
        /// Resets only the text colours to the unselected look. Unlike the state methods, it plays
        /// no animation and leaves the selection flag alone.
        /// </summary>
        public void set_deselected_style()
        {
            m_title.color = MachStyleSupplier.verticalControllerMappingUnselectedTextColor;
            m_device_mappings.color = MachStyleSupplier.verticalControllerMappingUnselectedTextColor;
        }

        private void set_state_to_regular(bool is_animated)
        {
            m_title.color = MachStyleSupplier.verticalControllerMappingUnselectedTextColor;
            m_device_mappings.color = MachStyleSupplier.verticalControllerMappingUnselectedTextColor;

            // Skips the animation when the Animator is missing or inactive; the colour change
            // above still applies.
            if (is_animated && m_anim != null && m_anim.isActiveAndEnabled)
            {
                m_anim_system.PlayDecoration(m_anim_deselected);
            }
        }

        private void set_state_to_disabled()
        {
            m_title.color = MachStyleSupplier.verticalControllerMappingDisabledTextColor;
            m_device_mappings.color = MachStyleSupplier.verticalControllerMappingDisabledTextColor;
        }

        private void set_state_to_selected(bool is_animated)
        {
            m_title.color = MachStyleSupplier.verticalControllerMappingSelectedTitleTextColor;
            m_device_mappings.color = MachStyleSupplier.verticalControllerMappingSelectedTextColor;

            if (is_animated && m_anim != null && m_anim.isActiveAndEnabled)
            {
                m_anim_system.PlayDecoration(m_anim_selected);
            }
            m_is_selected = true;
        }

        /// <summary>
        /// Disabled entries get the disabled colours instead of the regular look, and the selection
        /// flag is cleared in either case.
        /// </summary>
        private void set_state_to_deselected(bool animated)
        {
            if (m_data.IsEnabled() == false)
            {
                set_state_to_disabled();
            }
            else
            {
                set_state_to_regular(animated);
            }
            m_is_selected = false;
        }
        
        
        #region AMachVisual

        /// <summary>
        /// Turns the button display on while the two non-looping animators are created and off
        /// again afterwards; SetData sets it again for enabled entries. Without an Animator, both
        /// animators stay null.
        /// </summary>
        public void InitVisuals()
        {
            m_button_display.SetActive(true);
            if (m_anim != null)
            {
                m_anim_selected = new DORNEMEXAnimator(m_anim, ON_SELECTED, DOESNT_LOOP);
                m_anim_deselected = new DORNEMEXAnimator(m_anim, ON_DESELECTED, DOESNT_LOOP);
            }
            m_button_display.SetActive(false);
        }

        #endregion  // AMachVisual


        #region  IMachListable<IMachMenuButtonDisplayable>

        void IMachListable<IMachMenuButtonDisplayable>.SetData(IMachMenuButtonDisplayable data)
        {
            m_data = data;
            if (m_data.IsEnabled() == true)
            {
                // GetBool false shows the category header. True shows the mapping line and its
                // selected background, which stays on whatever the selection state.
                m_category_display.SetActive(!m_data.GetBool());
                m_button_display.SetActive(m_data.GetBool());
                m_selected_background.SetActive(m_data.GetBool());

                // Both title fields get the entry title, since only one of the two displays is
                // shown.
                m_category_title.text = m_data.GetTitle();
                m_title.text = m_data.GetTitle();
                m_device_mappings.text = m_data.GetSubHeading();
                
                // Data changes apply colours without animation, keeping a button that was already
                // selected in its selected colours.
                if (m_is_selected == true)
                {
                    set_state_to_selected(false);
                }
                else
                {
                    set_state_to_regular(false);
                }
            }
            else
            {
                // Disabled entries clear their text but leave the header and line displays as they
                // were.
                m_title.text = string.Empty;
                m_device_mappings.text = string.Empty;
                set_state_to_disabled();
            }
            
            gameObject.SetActive(m_data.IsVisible());
        }

        void IMachListable<IMachMenuButtonDisplayable>.OnSelected()
        {
            set_state_to_selected(true);
        }

        System.Collections.IEnumerator IMachListable<IMachMenuButtonDisplayable>.OnInteracted()
        {
            yield break;
        }

        void IMachListable<IMachMenuButtonDisplayable>.OnDeselected()
        {
            set_state_to_deselected(true);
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

        #endregion // IMachListable<IMachMenuButtonDisplayable>
    }
}
