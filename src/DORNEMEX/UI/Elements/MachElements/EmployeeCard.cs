/*
 * Binds an employee's data to a list card showing headshot, name, unassigned tag and three
 * department stats. Each stat reads "value" or "value/cap", and each department panel is either
 * fully shown or faded to 0.08 alpha by a flag. SetData writes these fields only for enabled data,
 * then restores the remembered selection. Selection exists only as the m_is_selected flag; the
 * regular and disabled states change nothing here.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements.MachElements {
    public class EmployeeCard : AMachVisual, IMachListable<IMachMenuButtonDisplayable>, IMGIAnimatable {
        [SerializeField]
        Image m_headshot_image;
        [SerializeField]
        GameObject m_unassigned_tag;
        [SerializeField]
        TextMeshProUGUI m_name;

        [SerializeField]
        CanvasGroup m_engine_display;
        [SerializeField]
        CanvasGroup m_aero_display;
        [SerializeField]
        CanvasGroup m_suspension_display;

        [SerializeField]
        TextMeshProUGUI m_engine_stat;
        [SerializeField]
        TextMeshProUGUI m_aero_stat;
        [SerializeField]
        TextMeshProUGUI m_suspension_stat;

        [SerializeField]
        Image m_engine_color_rect;
        [SerializeField]
        Image m_aero_color_rect;
        [SerializeField]
        Image m_suspension_color_rect;

        [SerializeField]
        Animator m_button_animator;

        /// <summary>
        /// When true, SetData applies the regular state and leaves the stored selection alone.
        /// </summary>
        [SerializeField]
        bool display_only = false;

        bool m_is_selected = false;
        IMachMenuButtonDisplayable m_data;

        public EmployeeCard() {
            // nothing!
        }

        void set_state_to_regular() {
        }

        void set_state_to_disabled() {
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
        /// Data must not be null, since IsEnabled is called on it first. Disabled data leaves every
        /// field as it was last written.
        /// </summary>
        void IMachListable<IMachMenuButtonDisplayable>.SetData(IMachMenuButtonDisplayable data) {
            m_data = data;

            if (m_data.IsEnabled()) {
                m_name.text = m_data.GetTitle();
                // The unassigned tag shows the data's unassigned flag (GetBool).
                m_unassigned_tag.SetActive(m_data.GetBool());

                // A null image keeps the sprite the Image already had.
                if (m_data.GetImage() != null) {
                    m_headshot_image.sprite = m_data.GetImage();
                }

                // A cap below zero means no cap is shown: GetInt 7 with GetInt5 10 gives "7/10",
                // and with GetInt5 -1 gives "7". Aero and suspension repeat this with
                // GetInt2/GetInt6 and GetInt3/GetInt7.
                string stat_text = m_data.GetInt().ToString();
                if (m_data.GetInt5() >= 0) {
                    stat_text += "/" + m_data.GetInt5().ToString();
                }
                m_engine_stat.text = stat_text;

                stat_text = m_data.GetInt2().ToString();
                if (m_data.GetInt6() >= 0) {
                    stat_text += "/" + m_data.GetInt6().ToString();
                }
                m_aero_stat.text = stat_text;

                stat_text = m_data.GetInt3().ToString();
                if (m_data.GetInt7() >= 0) {
                    stat_text += "/" + m_data.GetInt7().ToString();
                }
                m_suspension_stat.text = stat_text;

                m_engine_color_rect.color = MachStyleSupplier.chassisEngineColor;
                m_aero_color_rect.color = MachStyleSupplier.chassisAeroColor;
                m_suspension_color_rect.color = MachStyleSupplier.chassisSuspensionColor;

                // A department flagged false stays visible but is faded to 8% opacity instead of
                // hidden.
                m_engine_display.alpha = m_data.GetBool2() ? 1.0f : 0.08f;
                m_aero_display.alpha = m_data.GetBool3() ? 1.0f : 0.08f;
                m_suspension_display.alpha = m_data.GetBool4() ? 1.0f : 0.08f;

                // A stored selection survives a data refresh: a selected card is selected again,
                // and any other card has its flag cleared.
                if (display_only) {
                    set_state_to_regular();
                } else if (m_is_selected) {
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
    }
}
