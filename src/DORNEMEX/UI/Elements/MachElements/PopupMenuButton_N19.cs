/*
 * Drives one popup menu button from an IMachMenuButtonDisplayable. SetData copies the label, picks
 * an animator state from the data's enabled flag and the remembered selection, shows or hides the
 * object by the data's visibility, and recolors the side tag. OnSelected and OnDeselected switch
 * between the highlighted and normal animator states. The query methods read straight from the
 * bound data, so SetData must run before any of them.
 */
using DORNEMEX.Utility;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace DORNEMEX.UI.Elements.MachElements{
    public class PopupMenuButton_N19 : AMachVisual, IMachListable<IMachMenuButtonDisplayable>, IMGIAnimatable
    {
        [SerializeField] private TextMeshProUGUI m_title;
        [SerializeField] private Animator m_button_animator;
        // The little tag to the left of the button
        [SerializeField] private Image m_little_tag_image;

        /// <summary>
        /// State hashes are computed once per instance so each Play call avoids hashing the state
        /// name again.
        /// </summary>
        private int normal_anim = Animator.StringToHash("Button_Normal");
        private int highlighted_anim = Animator.StringToHash("Button_Highlighted");

        /// <summary>
        /// Kept across SetData calls, so a button that is rebound while selected stays highlighted.
        /// </summary>
        private bool m_is_selected;
        private IMachMenuButtonDisplayable m_data;


        private void set_state_to_regular(bool instant)
        {
            if(instant)
            {
                // Layer 0 at normalized time 1 jumps straight to the end of the state, so no
                // transition is visible.
                m_button_animator.Play(normal_anim, 0, 1f);
            }
            else
            {
                m_button_animator.Play(normal_anim);
            }
        }

        /// <summary>
        /// Disabled plays the same normal state as regular.
        /// </summary>
        private void set_state_to_disabled(bool instant)
        {
            if (instant)
            {
                m_button_animator.Play(normal_anim, 0, 1f);
            }
            else
            {
                m_button_animator.Play(normal_anim);
            }
        }

        private void set_state_to_selected()
        {
            // Has no instant form, so the highlight always plays from the start of its state.
            m_button_animator.Play(highlighted_anim);
            m_is_selected = true;
        }

        private void set_state_to_deselected()
        {
            // Whether the button goes back to disabled or regular depends on the data bound at the
            // time it is deselected.
            if(!m_data.IsEnabled())
            {
                set_state_to_disabled(false);
            }
            else
            {
                set_state_to_regular(false);
            }

            m_is_selected = false;
        }

        void IMachListable<IMachMenuButtonDisplayable>.SetData(IMachMenuButtonDisplayable data)
        {
            m_data = data;

            m_title.text = m_data.GetLabel();
            if(m_data.IsEnabled())
            {
                // A rebind while selected replays the highlight; otherwise the button snaps to
                // normal with no animation.
                if(m_is_selected)
                {
                    set_state_to_selected();
                }
                else
                {
                    set_state_to_regular(true);
                }
            }
            else
            {
                set_state_to_disabled(true);
            }

            // Visibility is applied after the animator state is set, so a hidden button still
            // holds the right state when it is shown again.
            gameObject.SetActive(m_data.IsVisible());
            m_little_tag_image.color = MachStyleSupplier.PopupButtonTabColor;
        }

        void IMachListable<IMachMenuButtonDisplayable>.OnSelected()
        {
            set_state_to_selected();
        }

        /// <summary>
        /// Finishes at once, because interacting with the button changes nothing visible.
        /// </summary>
        IEnumerator IMachListable<IMachMenuButtonDisplayable>.OnInteracted()
        {
            yield break;
        }

        void IMachListable<IMachMenuButtonDisplayable>.OnDeselected()
        {
            set_state_to_deselected();
        }

        bool IMachListable<IMachMenuButtonDisplayable>.IsEnabled()
        {
            return m_data.IsEnabled();
        }

        bool IMachListable<IMachMenuButtonDisplayable>.IsSelectable()
        {
            return m_data.IsSelectable();
        }

        bool IMachListable<IMachMenuButtonDisplayable>.IsVisible()
        {
            return m_data.IsVisible();
        }
    }
}
