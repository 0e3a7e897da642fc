/*
 * A list row that wraps a switchable child control together with a title, a department accent
 * color and a current-max number. Navigation, visual setup and arrow status are passed to the
 * child switch when one is assigned. The wrapper itself handles the title text, a highlight
 * animation and the selected, regular and disabled states. SetSwitchEnabled records a flag that
 * later selections respect, so the child can stay off even while the row is highlighted.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using TMPro;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class MachVerticalList_DepartmentUpgrade_Wrapper : AMachVerticalListBase
    {
        /// <summary>
        /// The forwarding methods skip this child when it is unassigned, but the state methods call
        /// it unchecked, so it must be set before SetData, OnSelected, OnDeselected or SetEnabled.
        /// </summary>
        [SerializeField] private AMachVListSwitchable m_switch;
        [SerializeField] private TextMeshProUGUI m_switch_text;
        [SerializeField] private TextMeshProUGUI m_label_text;

        [SerializeField] private TextMeshProUGUI m_current_max_text;
        [SerializeField] private Image m_dept_accent_color;
        [SerializeField] private GameObject m_attach_point;

        [SerializeField] private Animator m_anim;

        private bool m_is_selected;
        /// <summary>
        /// Animator state hashes computed once and passed to Animator.Play to switch between the
        /// normal and highlighted looks.
        /// </summary>
        private int normal_anim = Animator.StringToHash("Button_Normal");
        private int highlighted_anim = Animator.StringToHash("Button_Highlighted");

        /// <summary>
        /// Starts true; SetSwitchEnabled changes it, and set_state_to_selected reads it.
        /// </summary>
        private bool m_switch_enabled = true;

        private void set_state_to_selected()
        {
            m_switch_text.color = MachStyleSupplier.verticalListDepartmentUpgradeSelectedTextColor;
            // Evaluates to m_switch_enabled: selecting the row enables the child only if
            // SetSwitchEnabled has not turned it off.
            m_switch.SetEnabled(true && m_switch_enabled);
            m_is_selected = true;
            m_anim.Play(highlighted_anim);
        }

        private void set_state_to_disabled()
        {
            m_switch_text.color = MachStyleSupplier.verticalListDepartmentUpgradeSelectedTextColor;
            m_switch.SetEnabled(false);
            m_anim.Play(normal_anim);
        }

        private void set_state_to_regular()
        {
            m_switch_text.color = MachStyleSupplier.verticalListDepartmentUpgradeSelectedTextColor;
            m_switch.SetEnabled(false);
            m_is_selected = false;
            m_anim.Play(normal_anim);
        }

        /// <summary>
        /// Writes current_max as plain digits; for example, 12 shows as "12".
        /// </summary>
        public void SetDepartmentDisplay(Color bg_color, int current_max)
        {
            m_dept_accent_color.color = bg_color;
            m_current_max_text.text = current_max.ToString();
        }

        public override void SetData(IMachMenuButtonDisplayable data)
        {
            m_data = data;

            gameObject.SetActive(m_data.IsVisible());
            if (m_label_text != null)
            {
                m_label_text.text = m_data.GetTitle();
            }
            if (m_switch != null)
            {
                // The child is handed the same data object, so both show one source.
                m_switch.SetData(data);
            }

            // Disabled data takes priority over selection; enabled data reapplies the previous
            // selected or regular state.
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
        }

        public override void OnSelected()
        {
            set_state_to_selected();
        }

        public override void OnDeselected()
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

        public override IEnumerator OnInteracted()
        {
            if (m_switch != null)
            {
                m_switch.OnInteracted();
            }

            yield break;
        }

        /// <summary>
        /// Yields the child's coroutine, so a caller running this one steps through the child's
        /// animation. Without a child, it ends at once.
        /// </summary>
        public override IEnumerator Increment(bool is_at_edge)
        {
            if (m_switch != null)
            {
                yield return m_switch.Increment(is_at_edge);
            }
            else
            {
                yield break;
            }
        }

        public override IEnumerator Decrement(bool is_at_edge)
        {
            if (m_switch != null)
            {
                yield return m_switch.Decrement(is_at_edge);
            }
            else
            {
                yield break;
            }
        }

        public override void InitVisuals(bool is_at_low_edge, bool is_at_high_edge, DORNEMEXAnimationSystem anim_system)
        {
            if (m_switch != null)
            {
                m_switch.InitVisuals(is_at_low_edge, is_at_high_edge, anim_system);
            }
        }

        public override void SetArrowStatus(bool is_at_low_edge, bool is_at_high_edge)
        {
            if (m_switch != null)
            {
                m_switch.SetArrowStatus(is_at_low_edge, is_at_high_edge);
            }
        }

        /// <summary>
        /// Enabling selects the whole row, highlight included, not only the child switch.
        /// </summary>
        public override void SetEnabled(bool enable)
        {
            if (enable)
            {
                set_state_to_selected();
            }
            else
            {
                set_state_to_regular();
            }
        }

        public override void SetTitle(string title)
        {
            m_label_text.text = title;
        }

        public override GameObject GetAttachPoint()
        {
            return m_attach_point;
        }

        /// <summary>
        /// Does nothing without a child, which also leaves the stored flag unchanged.
        /// </summary>
        public void SetSwitchEnabled(bool enable)
        {
            if (m_switch != null)
            {
                m_switch.SetEnabled(enable);
                m_switch_enabled = enable;
            }
        }
    }
}
