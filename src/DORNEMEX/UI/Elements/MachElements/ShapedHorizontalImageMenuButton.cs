/*
 * Drives a horizontal menu button that shows an uppercase label and an image, and restyles both
 * for regular, selected and disabled states. Each state sets the label's font and color from
 * MachStyleSupplier and plays one of two animator states. Regular and disabled also put the
 * grayscale material on the image, while selected removes it. SetData picks the state from the
 * data's enabled flag and the remembered selection, toggles visibility, and then writes the label
 * and sprite; Update rewrites them every frame. The state setters and do_update are protected
 * virtual, so a derived class can replace any of them.
 */
using DORNEMEX.UI.Elements;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace DORNEMEX.UI.Elements.MachElements {
    public class ShapedHorizontalImageMenuButton : AMachVisual, IMachListable<IMachMenuButtonDisplayable>, IMGIAnimatable {

        [SerializeField] TextMeshProUGUI m_label_text;

        [SerializeField] Image m_bg_image;
        [SerializeField] Image m_color_image;

        protected bool m_is_selected;

        /// <summary>
        /// Labels longer than this many characters turn on TextMeshPro auto sizing: a 13-letter
        /// label does, a 12-letter one does not. No code here turns it back off.
        /// </summary>
        const int MAX_NAME_SIZE = 12;

        protected IMachMenuButtonDisplayable m_data;

        [SerializeField] Animator m_anim;

        private int normal_anim = Animator.StringToHash("Button_Normal");
        private int highlighted_anim = Animator.StringToHash("Button_Highlighted");

        #region state sets
        protected virtual void set_state_to_regular() {
            m_label_text.font = MachStyleSupplier.TMProHorizontalMenuFont;
            m_label_text.color = MachStyleSupplier.horizontalMenuTextColor;

            m_color_image.material = MachStyleSupplier.grayscaleUIMaterial;

            // Measures the text already in the label; when called from SetData this runs before
            // do_update, so it sees the label left by the previous data.
            if (m_label_text.text.Length > MAX_NAME_SIZE) {
                m_label_text.enableAutoSizing = true;
            }

            m_anim.Play(normal_anim);

            m_is_selected = false;
        }

        protected virtual void set_state_to_selected() {
            m_label_text.font = MachStyleSupplier.TMProHorizontalMenuSelectedFont;
            m_label_text.color = MachStyleSupplier.horizontalMenuSelectedTextColor;

            // A null material makes the image fall back to the default UI material, so the sprite
            // shows in its own colors instead of grayscale.
            m_color_image.material = null;

            if (m_label_text.text.Length > MAX_NAME_SIZE) {
                m_label_text.enableAutoSizing = true;
            }

            m_anim.Play(highlighted_anim);

            m_is_selected = true;
        }

        /// <summary>
        /// Leaves m_is_selected untouched, so if the data becomes enabled again while the flag is
        /// still set, SetData restores the selected look.
        /// </summary>
        protected virtual void set_state_to_disabled() {
            m_label_text.font = MachStyleSupplier.TMProHorizontalMenuDisabledFont;
            m_label_text.color = MachStyleSupplier.horizontalMenuDisabledTextColor;

            m_color_image.material = MachStyleSupplier.grayscaleUIMaterial;

            if (m_label_text.text.Length > MAX_NAME_SIZE) {
                m_label_text.enableAutoSizing = true;
            }

            m_anim.Play(normal_anim);
        }
        #endregion

        #region helper methods
        protected virtual void do_update() {
            if (m_data != null) {

                // GetLabel must return a string whenever data is set, since ToUpper is called on
                // it directly.
                m_label_text.text = m_data.GetLabel().ToUpper();

                m_color_image.sprite = m_data.GetImage();
            } else {
                // The sprite is left as it was when there is no data.
                m_label_text.text = string.Empty;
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

            gameObject.SetActive(m_data.IsVisible());
            do_update();
        }

        void IMachListable<IMachMenuButtonDisplayable>.OnSelected() {
            set_state_to_selected();
        }

        IEnumerator IMachListable<IMachMenuButtonDisplayable>.OnInteracted() { yield break; }

        /// <summary>
        /// Only the regular path clears m_is_selected; a button that turns out disabled keeps the
        /// flag.
        /// </summary>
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
