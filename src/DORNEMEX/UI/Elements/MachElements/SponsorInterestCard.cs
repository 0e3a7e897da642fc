/*
 * Fills a sponsor interest card from an IMachMenuButtonDisplayable in one SetData call: sponsor
 * and manufacturer images, two cash amounts, and a standings requirement and a reputation
 * requirement, each with its own visibility and coloring. Everything is written only when the data
 * is enabled, so disabled data leaves the previous card's values. There is no Update, so nothing
 * changes until SetData runs again. GetInt3 and GetInt4 control whether each requirement block is
 * shown and what its value text reads, while GetBool and GetBool2 choose the requirement colors.
 * The state setters only track m_is_selected.
 */
using DORNEMEX.UI.Elements;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DORNEMEX.Utility;

namespace DORNEMEX.UI.Elements.MachElements {
    public class SponsorInterestCard : AMachVisual, IMachListable<IMachMenuButtonDisplayable>, IMGIAnimatable {

        #region Public Properties 
        [SerializeField] Image m_sponsor_image;
        [SerializeField] GameObject m_manufacturer_display;
        [SerializeField] Image m_manufacturer_image;
        [SerializeField] TextMeshProUGUI m_per_race_value;
        [SerializeField] TextMeshProUGUI m_signing_bonus_value;
        [SerializeField] GameObject m_standings_display;
        [SerializeField] TextMeshProUGUI m_standings_requirement_text;
        [SerializeField] TextMeshProUGUI m_standings_requirement_value;
        [SerializeField] GameObject m_reputation_display;
        [SerializeField] TextMeshProUGUI m_reputation_requirements_text;
        [SerializeField] TextMeshProUGUI m_reputation_requirements_value;
        [SerializeField] Animator m_button_animator;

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
        /// Unlike the other cards, enabled data takes no path here beyond clearing m_is_selected.
        /// </summary>
        void set_state_to_deselected() {
            if (!m_data.IsEnabled()) {
                set_state_to_disabled();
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

                m_manufacturer_display.SetActive(m_data.GetImage2() != null);
                m_manufacturer_image.sprite = m_data.GetImage2();

                m_per_race_value.text = StringUtil.MakeCashString(m_data.GetInt());
                m_signing_bonus_value.text = StringUtil.MakeCashString(m_data.GetInt2());

                // A negative GetInt3 hides the standings block and writes "N/A". Otherwise the
                // value is shown as the ordinal of GetInt3 plus one, so 0 becomes the ordinal for
                // 1 and 4 the ordinal for 5.
                m_standings_display.SetActive(m_data.GetInt3() >= 0);
                m_standings_requirement_value.text = (m_data.GetInt3() < 0) ? "N/A" : StringUtil.MakeOrdinalString(m_data.GetInt3()+1);

                // The reputation block needs a value above zero: 0 or less hides it and writes
                // "--". So 0 counts as absent here, while GetInt3 counts 0 as shown.
                m_reputation_display.SetActive(m_data.GetInt4() > 0);
                m_reputation_requirements_value.text = (m_data.GetInt4() <= 0) ? "--" : m_data.GetInt4().ToString();


                // True gives the label the secondary color and the value the normal color; false
                // paints both in the max color. The reputation pair below follows GetBool2 the
                // same way.
                if (m_data.GetBool()) {
                    m_standings_requirement_text.color = MachStyleSupplier.secondaryStatColor;
                    m_standings_requirement_value.color = MachStyleSupplier.normalStatColor;
                } else {
                    m_standings_requirement_text.color = MachStyleSupplier.maxStatColor;
                    m_standings_requirement_value.color = MachStyleSupplier.maxStatColor;
                }

                if (m_data.GetBool2()) {
                    m_reputation_requirements_text.color = MachStyleSupplier.secondaryStatColor;
                    m_reputation_requirements_value.color = MachStyleSupplier.normalStatColor;
                } else {
                    m_reputation_requirements_text.color = MachStyleSupplier.maxStatColor;
                    m_reputation_requirements_value.color = MachStyleSupplier.maxStatColor;
                }


                // Same branch order as SponsorCard: an existing selection is kept, display-only
                // cards take the regular path, and others clear the flag.
                if (m_is_selected) {
                    set_state_to_selected();
                } else if (m_is_displayonly) {
                    set_state_to_regular();
                } else {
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
