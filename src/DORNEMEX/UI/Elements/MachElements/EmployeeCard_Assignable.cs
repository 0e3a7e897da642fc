/*
 * Binds an employee's data to a card used for assigning people to departments. It shows the
 * headshot, a border colored by one department, a "+bonus" stat colored by another, and an
 * assigned badge colored by a third department index. Department indices arrive as ints and are
 * cast to TeamDepartmentType, and any unlisted value falls back to white. Disabled data hides the
 * card's parts through enable_display and drops any selection.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements.MachElements {
    public class EmployeeCard_Assignable : AMachVisual, IMachListable<IMachMenuButtonDisplayable>, IMGIAnimatable {
        [SerializeField]
        Image m_headshot_image;
        [SerializeField]
        Image m_headshot_border;
        [SerializeField]
        TextMeshProUGUI m_name;
        [SerializeField]
        TextMeshProUGUI m_stat;

        [SerializeField]
        GameObject m_assigned_display;
        [SerializeField]
        Image m_assigned_back;
        [SerializeField]
        TextMeshProUGUI m_assigned_text;

        [SerializeField]
        Animator m_button_animator;

        bool m_is_selected = false;
        IMachMenuButtonDisplayable m_data;

        public EmployeeCard_Assignable() {
            // nothing!
        }

        void set_state_to_regular() {
        }

        /// <summary>
        /// Hides the card's parts and leaves the selection flag false.
        /// </summary>
        void set_state_to_disabled() {
            enable_display(false);
            if (m_is_selected) {
                m_is_selected = false;
            }
        }

        void set_state_to_selected() {
            m_is_selected = true;
        }

        /// <summary>
        /// Always clears the selection flag, after taking the disabled path for disabled data.
        /// </summary>
        void set_state_to_deselected() {
            if (!m_data.IsEnabled()) {
                set_state_to_disabled();
            }

            m_is_selected = false;
        }

        /// <summary>
        /// Data must not be null, since IsEnabled is called on it first.
        /// </summary>
        void IMachListable<IMachMenuButtonDisplayable>.SetData(IMachMenuButtonDisplayable data) {
            m_data = data;

            if (m_data.IsEnabled()) {
                enable_display(true);
                m_name.text = m_data.GetTitle();
                // Set even when null, unlike EmployeeCard, which keeps its old sprite.
                m_headshot_image.sprite = m_data.GetImage();
                m_headshot_border.color = get_department_color(m_data.GetInt3());

                // assigned bonus
                m_stat.text = "+" + m_data.GetInt().ToString();
                // The bonus number gets "+" in front, so GetInt 3 reads "+3", colored by the
                // GetInt2 department.
                m_stat.color = get_department_color(m_data.GetInt2());

                // whether or not driver is assigned to an opposite department
                if (m_data.GetInt4() >= 0) {
                    // This branch must follow enable_display(true), which turns the badge on
                    // unconditionally. A GetInt4 below zero then hides it again.
                    m_assigned_display.SetActive(true);
                    var color = get_department_color(m_data.GetInt4());
                    m_assigned_back.color = color;
                } else {
                    m_assigned_display.SetActive(false);
                }

                // A selected card stays selected across refreshes; otherwise the flag is cleared.
                if (m_is_selected) {
                    set_state_to_selected();
                } else {
                    set_state_to_deselected();
                }
            } else {
                set_state_to_disabled();
            }

            // let's not forget to set ourselves according to visibility.
            gameObject.SetActive(m_data.IsVisible());
        }

        void IMachListable<IMachMenuButtonDisplayable>.OnSelected() {
            set_state_to_selected();
        }

        /// <summary>
        /// Ends at once without yielding any item.
        /// </summary>
        System.Collections.IEnumerator IMachListable<IMachMenuButtonDisplayable>.OnInteracted() {
            yield break;
        }
        void IMachListable<IMachMenuButtonDisplayable>.OnDeselected() {
            set_state_to_deselected();
        }
        /// <summary>
        /// These queries read m_data directly, so SetData must have run first.
        /// </summary>
        bool IMachListable<IMachMenuButtonDisplayable>.IsEnabled() {
            return m_data.IsEnabled();
        }
        bool IMachListable<IMachMenuButtonDisplayable>.IsSelectable() {
            return m_data.IsSelectable();
        }
        bool IMachListable<IMachMenuButtonDisplayable>.IsVisible() {
            return m_data.IsVisible();
        }

        /// <summary>
        /// Any int matching none of the three cases, such as -1, gives white.
        /// </summary>
        Color get_department_color(int dept_idx) {
            switch ((DORNEMEX.GameState.TeamDepartmentType) dept_idx) {
                case DORNEMEX.GameState.TeamDepartmentType.TDT_ENGINE:
                    return MachStyleSupplier.chassisEngineColor;
                case DORNEMEX.GameState.TeamDepartmentType.TDT_AERODYNAMICS:
                    return MachStyleSupplier.chassisAeroColor;
                case DORNEMEX.GameState.TeamDepartmentType.TDT_SUSPENSION:
                    return MachStyleSupplier.chassisSuspensionColor;
                default:
                    return Color.white;
            }
        }

        /// <summary>
        /// The headshot image is not in this set, so it stays visible when the rest is hidden.
        /// </summary>
        void enable_display(bool show) {
            m_headshot_border.gameObject.SetActive(show);
            m_assigned_display.SetActive(show);
            m_name.gameObject.SetActive(show);
            m_stat.gameObject.SetActive(show);
        }
    }

}
