/*
 * Fills a sponsor card with two images and two cash amounts from an IMachMenuButtonDisplayable in
 * a single SetData call. There is no Update, so nothing changes afterwards until SetData runs
 * again. The images and amounts are written only when the data is enabled, so disabled data leaves
 * whatever the previous data showed. The state setters only track m_is_selected and draw nothing.
 */
using DORNEMEX.UI.Elements;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DORNEMEX.Utility;

namespace DORNEMEX.UI.Elements.MachElements {
    public class SponsorCard : AMachVisual, IMachListable<IMachMenuButtonDisplayable>, IMGIAnimatable {

        #region Public Properties 
        [SerializeField] Image m_sponsor_image;
        [SerializeField] Image m_manufacturer_image;
        [SerializeField] GameObject m_manufacturer_display;
        [SerializeField] TextMeshProUGUI m_per_race_value;
        [SerializeField] TextMeshProUGUI m_signing_bonus_value;
        [SerializeField] Animator m_button_animator;

        /// <summary>
        /// When set and the card is not selected, SetData takes the regular path instead of going
        /// through set_state_to_deselected.
        /// </summary>
        [SerializeField] bool m_is_displayonly;
        #endregion
        private bool m_is_selected;
        private IMachMenuButtonDisplayable m_data;

        void set_state_to_regular() { }

        void set_state_to_disabled() { }

        void set_state_to_selected() {
            m_is_selected = true;
        }

        /// <summary>
        /// Reads m_data, so it needs SetData to have run; it clears the selection flag on both
        /// paths.
        /// </summary>
        void set_state_to_deselected() {
            if (!m_data.IsEnabled()) {
                set_state_to_disabled();
            } else {
                set_state_to_regular();
            }
            m_is_selected = false;
        }


        #region IMachListable Implementations
        // data is IMachMenuButtonDisplayable
        void IMachListable<IMachMenuButtonDisplayable>.SetData(IMachMenuButtonDisplayable data) {
            m_data = data;

            // controls the logic for how the menu button should display itself
            if (m_data.IsEnabled()) {
                m_sponsor_image.sprite = m_data.GetImage();
                m_manufacturer_image.sprite = m_data.GetImage2();

                // The manufacturer block is hidden when the data has no second image.
                m_manufacturer_display.SetActive(m_data.GetImage2() != null);

                // GetInt feeds the per-race amount and GetInt2 the signing bonus, both formatted
                // by StringUtil.MakeCashString.
                m_per_race_value.text = StringUtil.MakeCashString(m_data.GetInt());
                m_signing_bonus_value.text = StringUtil.MakeCashString(m_data.GetInt2());

                if (m_is_selected) {
                    set_state_to_selected();
                } else if (m_is_displayonly) {
                    set_state_to_regular();
                } else {
                    // Reached only with enabled data, so it takes the regular branch and clears
                    // m_is_selected.
                    set_state_to_deselected();
                }
            } else {
                set_state_to_disabled();
            }

            gameObject.SetActive(m_data.IsVisible());
        }

        void IMachListable<IMachMenuButtonDisplayable>.OnSelected() { set_state_to_selected(); }

        IEnumerator IMachListable<IMachMenuButtonDisplayable>.OnInteracted() { yield break; }

        void IMachListable<IMachMenuButtonDisplayable>.OnDeselected() { set_state_to_deselected(); }

        bool IMachListable<IMachMenuButtonDisplayable>.IsEnabled() { return m_data.IsEnabled(); }

        bool IMachListable<IMachMenuButtonDisplayable>.IsSelectable() { return m_data.IsSelectable(); }

        bool IMachListable<IMachMenuButtonDisplayable>.IsVisible() { return m_data.IsVisible(); }
        #endregion
    }
}
