/*
 * A two-option toggle row. The left and right texts come from the data's second and third labels,
 * and the first label names the current option. update_toggle_display sets visibility and then
 * picks a look. Enabled data gets selected or regular, which restyle both texts and play or snap
 * the toggle animation. Data that is selectable but not enabled gets the locked look, and anything
 * else hides the toggle. Increment and Decrement redraw with animation, the other entry points
 * without it. InitVisuals must run before any animated redraw, because that redraw uses the
 * animation system it stores.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class MachVerticalList_ToggleSwitch : AMachVListSwitchable 
    {
        // Inspector Fields
        [SerializeField]
        private TextMeshProUGUI			m_left_text;
        [SerializeField]
        private TextMeshProUGUI			m_right_text;
        [SerializeField]
        private Image					m_toggle_background;
        [SerializeField]
        private GameObject				m_toggle_container;
        [SerializeField]
        private GameObject				m_lock_icon;
        [SerializeField]
        private CanvasGroup				m_canvas_group;
        [SerializeField]
        private Animator				m_anim;

        private const string TOGGLE_OFF = "ToggleLeft";
        private const string TOGGLE_ON = "ToggleRight";
        /// <summary>
        /// Passed as the loop flag to DORNEMEXAnimator, so the toggle animations play once.
        /// </summary>
        private bool DOESNT_LOOP = false;

        protected DORNEMEXAnimationSystem m_anim_sys;
        protected bool							m_is_selected;

        /// <summary>
        /// Does not change the value itself. It redraws, with animation, from whatever label the
        /// data reports now.
        /// </summary>
        public override IEnumerator Increment(bool is_at_edge)
        {
            update_toggle_display(true);

            yield break;
        }
        public override IEnumerator Decrement(bool is_at_edge)
        {
            update_toggle_display(true);

            yield break;
        }

        public override void InitVisuals(bool is_at_low_edge, bool is_at_high_edge, DORNEMEXAnimationSystem anim_system)
        {
            // Set all shared anim system
            m_anim_sys = anim_system;
            m_toggle_background.color = MachStyleSupplier.verticalListToggleActiveBGColor;
        }

        public override void SetArrowStatus(bool is_at_low_edge, bool is_at_high_edge)
        { }

        /// <summary>
        /// An active text gets the active colour and the TOGGLE_ON animation. An inactive text gets
        /// the TOGGLE_OFF animation and a colour that depends on selection. With animated false,
        /// the animation jumps to its end instead of being handed to the animation system.
        /// </summary>
        private void update_button_style(bool active, TextMeshProUGUI text, bool animated)
        {

            if (active)
            {
                text.color = MachStyleSupplier.verticalListToggleActiveTextColor;
                DORNEMEXAnimator anim_on = new DORNEMEXAnimator(m_anim, TOGGLE_ON, DOESNT_LOOP);

                if (animated)
                {
                    m_anim_sys.PlayDecoration(anim_on);
                }
                else
                {
                    anim_on.SkipToEnd();
                }
            }
            else
            {
                // This colour depends on m_is_selected, so the flag must be set before
                // update_buttons runs, as both the selected and regular looks do.
                text.color = m_is_selected ?
                            MachStyleSupplier.verticalListToggleSelectedInactiveTextColor :
                            MachStyleSupplier.verticalListToggleDeselectedInactiveTextColor;
                DORNEMEXAnimator anim_off = new DORNEMEXAnimator(m_anim, TOGGLE_OFF, DOESNT_LOOP);

                if (animated)
                {
                    m_anim_sys.PlayDecoration(anim_off);
                }
                else
                {
                    anim_off.SkipToEnd();
                }
            }
        }

        /// <summary>
        /// The left option is active when the current label equals the left label under
        /// string.CompareTo. For example, label "Off" with left "Off" and right "On" makes the left
        /// text active and the right inactive. Any other label makes the right text active.
        /// </summary>
        private void update_buttons(bool animated)
        {
            string state_value = m_data.GetLabel();
            string left_value = m_data.GetLabel2();
            bool is_left = state_value.CompareTo(left_value) == 0;

            update_button_style(is_left, m_left_text, animated);
            update_button_style(!is_left, m_right_text, animated);
        }

        public override void SetEnabled(bool enable)
        {
            update_toggle_display(false);
        }

        private void set_state_to_selected(bool animated)
        {
            m_canvas_group.alpha = 1.0f;
            m_lock_icon.SetActive(false);
            m_is_selected = true;
            m_toggle_container.SetActive(true);
            update_buttons(animated);
        }

        /// <summary>
        /// Dims the row and shows the lock icon. It changes neither m_is_selected nor the toggle
        /// container's visibility.
        /// </summary>
        private void set_state_to_locked()
        {
            m_canvas_group.alpha = 0.8f;
            m_lock_icon.SetActive(true);
        }
        /// <summary>
        /// Only hides the toggle. Alpha, the lock icon and m_is_selected keep whatever earlier
        /// looks set.
        /// </summary>
        private void set_state_to_disabled()
        {
            m_toggle_container.SetActive(false);
        }
        private void set_state_to_regular(bool animated)
        {
            m_canvas_group.alpha = 1.0f;
            m_lock_icon.SetActive(false);
            m_is_selected = false;
            m_toggle_container.SetActive(true);
            update_buttons(animated);
        }

        /// <summary>
        /// When the data is not enabled, m_is_selected is left as it was, so it decides the look
        /// again once the data becomes enabled.
        /// </summary>
        private void update_toggle_display(bool animated)
        {
            gameObject.SetActive(m_data.IsVisible());

            if (m_data.IsEnabled())
            {
                if (m_is_selected)
                {
                    set_state_to_selected(animated);
                }
                else
                {
                    set_state_to_regular(animated);
                }
            }
            else if (m_data.IsSelectable())
            {
                set_state_to_locked();
            }
            else
            {
                set_state_to_disabled();
            }
        }

        public override void SetData(IMachMenuButtonDisplayable data)
        {
            m_data = data;
            update_toggle_display(false);
        }

        /// <summary>
        /// Unlike OnDeselected, this gives the locked look to any data that is not enabled, without
        /// checking IsSelectable.
        /// </summary>
        public override void OnSelected()
        {
            if (m_data.IsEnabled())
            {
                set_state_to_selected(false);
            }
            else
            {
                set_state_to_locked();
            }

        }

        public override void OnDeselected()
        {
            if (m_data.IsEnabled())
            {
                set_state_to_regular(false);
            }
            else if (m_data.IsSelectable())
            {
                set_state_to_locked();
            }
            else
            {
                set_state_to_disabled();
            }
        }

        /// <summary>
        /// Copies the option texts every frame. Which side is active is worked out only on redraws,
        /// not here.
        /// </summary>
        private void Update()
        {
            if (m_data != null)
            {
                m_left_text.text = m_data.GetLabel2();
                m_right_text.text = m_data.GetLabel3();
            }
            else
            {
                m_left_text.text = string.Empty;
                m_right_text.text = string.Empty;
            }
        }
    }
}
