/*
 * Shows a title and an image taken from an IMachMenuButtonDisplayable, and switches one animator
 * between a selected state and a deselected state as the owning list moves its cursor. SetData
 * stores the data, chooses the animator state from the data's enabled flag and the remembered
 * selection, shows or hides the object by IsVisible, and then writes the title and image. Update
 * rewrites the title and image every frame, so changes inside the data object appear without
 * another SetData. The IsEnabled, IsSelectable and IsVisible queries read the stored data, so
 * SetData must run before them.
 */
using DORNEMEX.UI.Elements;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace DORNEMEX.UI.Elements.MachElements {
    public class SeriesTeamExperienceListDisplayElement : AMachVisual, IMachListable<IMachMenuButtonDisplayable>, IMGIAnimatable {

        [SerializeField] TextMeshProUGUI m_title_text;
        [SerializeField] Image m_image;

        [SerializeField] Animator m_button_animator;
        private bool m_is_selected;

        private IMachMenuButtonDisplayable m_data;


        /// <summary>
        /// Hashed once per instance, so each Play call passes an int instead of hashing the state
        /// name again.
        /// </summary>
        private int normal_anim = Animator.StringToHash("VisualOnDeselected");
        private int highlighted_anim = Animator.StringToHash("VisualOnSelected");

        void set_state_to_regular() {
            m_button_animator.Play(normal_anim);
        }

        /// <summary>
        /// Plays the same deselected state as set_state_to_regular, so an enabled entry and a
        /// disabled entry look alike through the animator.
        /// </summary>
        void set_state_to_disabled() {
            m_button_animator.Play(normal_anim);
        }

        void set_state_to_selected() {
            m_button_animator.Play(highlighted_anim);
            m_is_selected = true;
        }

        /// <summary>
        /// Reads m_data, so SetData must have run first; the selection flag is cleared on both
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

        #region helper methods
        void update_helper(string title, Sprite image) {

            m_title_text.text = title;

            m_image.sprite = image;
        }

        /// <summary>
        /// With no data the title is blanked and the sprite cleared, rather than keeping the
        /// previous entry's content.
        /// </summary>
        void do_update() {
            if (m_data != null) {
                update_helper(
                    m_data.GetTitle(),
                    m_data.GetImage());
            } else {
                update_helper(string.Empty, null);
            }
        }
        #endregion

        #region Unity Methods
        void Update() {
            do_update();
        }

        #endregion Unity Methods


        #region IMachListable Implementations
        /// <summary>
        /// m_is_selected is kept across calls, so an entry that is selected when it receives new
        /// enabled data plays the highlight again; disabled data plays the deselected state but
        /// leaves the flag as it was.
        /// </summary>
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

        /// <summary>
        /// Completes at once; this entry does nothing when interacted with.
        /// </summary>
        IEnumerator IMachListable<IMachMenuButtonDisplayable>.OnInteracted() { yield break; }

        void IMachListable<IMachMenuButtonDisplayable>.OnDeselected() {
            set_state_to_deselected();
        }

        bool IMachListable<IMachMenuButtonDisplayable>.IsEnabled() { return m_data.IsEnabled(); }

        bool IMachListable<IMachMenuButtonDisplayable>.IsSelectable() { return m_data.IsSelectable(); }

        bool IMachListable<IMachMenuButtonDisplayable>.IsVisible() { return m_data.IsVisible(); }

        #endregion
    }
}
