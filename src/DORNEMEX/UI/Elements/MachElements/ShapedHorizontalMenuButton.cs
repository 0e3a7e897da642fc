/*
 * Drives a horizontal menu button like the image variant, but defers its animator changes to the
 * next Update. The state setters change font and color at once and raise m_should_update_visuals.
 * do_update runs every frame: it rewrites the label and sprite and, when the flag is raised, plays
 * the highlight or normal state once and lowers the flag. SetData runs do_update before choosing a
 * state, so the length check inside each setter measures the new label, and the matching animation
 * starts on the following frame. Unlike the image variant, it never changes the image's material.
 */
using DORNEMEX.UI.Elements;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace DORNEMEX.UI.Elements.MachElements {
    public class ShapedHorizontalMenuButton : AMachVisual, IMachListable<IMachMenuButtonDisplayable>, IMGIAnimatable {

        [SerializeField] TextMeshProUGUI m_label_text;

        [SerializeField] Image m_bg_image;
        [SerializeField] Image m_color_image;

        protected bool m_is_selected;

        const int MAX_NAME_SIZE = 12;

        protected IMachMenuButtonDisplayable m_data;

        /// <summary>
        /// Raised by every state setter and lowered by do_update after it has played the matching
        /// animator state.
        /// </summary>
        private bool m_should_update_visuals;

        [SerializeField] Animator m_anim;

        private int normal_anim = Animator.StringToHash("Button_Normal");
        private int highlighted_anim = Animator.StringToHash("Button_Highlighted");

        #region state sets
        protected virtual void set_state_to_regular() {
            m_label_text.font = MachStyleSupplier.TMProHorizontalMenuFont;
            m_label_text.color = MachStyleSupplier.horizontalMenuTextColor;

            if (m_label_text.text.Length > MAX_NAME_SIZE) {
                m_label_text.enableAutoSizing = true;
            }

            m_is_selected = false;

            m_should_update_visuals = true;
        }

        protected virtual void set_state_to_selected() {
            m_label_text.font = MachStyleSupplier.TMProHorizontalMenuSelectedFont;
            m_label_text.color = MachStyleSupplier.horizontalMenuSelectedTextColor;

            if (m_label_text.text.Length > MAX_NAME_SIZE) {
                m_label_text.enableAutoSizing = true;
            }

            m_is_selected = true;

            m_should_update_visuals = true;
        }

        protected virtual void set_state_to_disabled() {
            m_label_text.font = MachStyleSupplier.TMProHorizontalMenuDisabledFont;
            m_label_text.color = MachStyleSupplier.horizontalMenuDisabledTextColor;

            if (m_label_text.text.Length > MAX_NAME_SIZE) {
                m_label_text.enableAutoSizing = true;
            }

            m_should_update_visuals = true;
        }
        #endregion

        #region helper methods
        protected virtual void do_update() {
            if (m_data != null) {

                m_label_text.text = m_data.GetLabel().ToUpper();

                m_color_image.sprite = m_data.GetImage();
            } else {
                m_label_text.text = string.Empty;
            }

            // Selected and enabled plays the highlight. Every other case plays normal, disabled included.
            if (m_should_update_visuals) {
                // The null test comes first so IsEnabled is never called on missing data. The
                // else-if is reached with null data only when the button is not selected, and
                // there !m_is_selected short-circuits before m_data is read.
                if (m_is_selected && (m_data == null || m_data.IsEnabled())) {
                    m_anim.Play(highlighted_anim);
                } else if (!m_is_selected || !m_data.IsEnabled()) {
                    m_anim.Play(normal_anim);
                }

                // Lowered so the animator state is played once per state change, not on every
                // frame.
                m_should_update_visuals = false;
            }
        }

        #endregion

        #region Unity Methods
        void OnAwake() {
            set_state_to_regular();
        }

        void Update() {
            do_update();
        }

        #endregion Unity Methods


        #region IMachListable Implementations
        void IMachListable<IMachMenuButtonDisplayable>.SetData(IMachMenuButtonDisplayable data) {
            m_data = data;
            // The flag may still be raised from an earlier state change, and that change is
            // applied here against the new data. The new state's animation follows on the next
            // Update.
            do_update();

            // controls the logic for how the menu button should display itself
            if (m_data.IsEnabled()) {

                if (m_is_selected) {
                    set_state_to_selected();
                } else {

                    set_state_to_regular();
                }
            } else {
                set_state_to_disabled();
            }

            // An inactive object gets no Update calls, so a pending animation waits until the
            // button is shown again.
            gameObject.SetActive(m_data.IsVisible());
        }

        void IMachListable<IMachMenuButtonDisplayable>.OnSelected() {
            set_state_to_selected();
        }

        IEnumerator IMachListable<IMachMenuButtonDisplayable>.OnInteracted() { yield break; }

        void IMachListable<IMachMenuButtonDisplayable>.OnDeselected() {

            if (m_data.IsEnabled()) {
                set_state_to_regular();
            } else {
                set_state_to_disabled();
            }
        }

        bool IMachListable<IMachMenuButtonDisplayable>.IsEnabled() { return m_data.IsEnabled(); }

        bool IMachListable<IMachMenuButtonDisplayable>.IsSelectable() { return m_data.IsSelectable(); }

        bool IMachListable<IMachMenuButtonDisplayable>.IsVisible() { return m_data.IsVisible(); }

        #endregion
    }
}
