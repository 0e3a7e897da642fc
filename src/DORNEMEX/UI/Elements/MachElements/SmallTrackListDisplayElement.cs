/*
 * Shows a single image from an IMachMenuButtonDisplayable in a list and follows the IMachListable
 * selection calls without changing any visuals for them. The regular and disabled setters do
 * nothing, so selection only updates m_is_selected, which SetData reads to choose a path. Update
 * rewrites the sprite every frame, so changes in the data appear without another SetData. The
 * interface queries read the stored data and need SetData first.
 */
using DORNEMEX.UI.Elements;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace DORNEMEX.UI.Elements.MachElements {
    public class SmallTrackListDisplayElement : AMachVisual, IMachListable<IMachMenuButtonDisplayable>, IMGIAnimatable {

        [SerializeField] Image m_image;

        /// <summary>
        /// Kept across SetData calls; set only by set_state_to_selected and cleared only by
        /// set_state_to_deselected.
        /// </summary>
        private bool m_is_selected;

        private IMachMenuButtonDisplayable m_data;

        void set_state_to_regular() { }

        void set_state_to_disabled() { }

        void set_state_to_selected() {
            m_is_selected = true;
        }

        void set_state_to_deselected() {
            if (!m_data.IsEnabled()) {
                set_state_to_disabled();
            } else {
                set_state_to_regular();
            }
            m_is_selected = false;
        }

        #region helper methods
        void update_helper(Sprite image) {

            m_image.sprite = image;
        }

        /// <summary>
        /// With no data the sprite is cleared.
        /// </summary>
        void do_update() {
            if (m_data != null) {
                update_helper(
                    m_data.GetImage());
            } else {
                update_helper(null);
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
        /// The state calls here matter only for m_is_selected, which stays as it was. The object is
        /// shown or hidden by IsVisible before the sprite is written.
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
