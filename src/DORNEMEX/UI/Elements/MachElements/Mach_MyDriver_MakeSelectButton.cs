/*
 * Shows a logo on a button whose look switches between two Animator states: normal for regular and
 * disabled, and highlighted for selected. SetData loads the logo only for enabled data and
 * re-applies the remembered selection. The list's OnSelected and OnDeselected calls switch the
 * animator and update that flag. Interaction finishes immediately, and the state queries forward
 * to the last data given to SetData.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class Mach_MyDriver_MakeSelectButton : AMachVisual,
        IMachListable<IMachMenuButtonDisplayable>,
        IMGIAnimatable
    {
        [SerializeField] private Image   logoImage;
        [SerializeField] private Animator m_button_animator;

        /// <summary>
        /// The state names are hashed once per instance so Play can use the integer overload.
        /// </summary>
        private int normal_anim = Animator.StringToHash("Button_Normal");
        private int highlighted_anim = Animator.StringToHash("Button_Highlighted");

        private bool                    m_is_selected;
        private IMachMenuButtonDisplayable m_data;

        private void set_state_to_regular()
        {
            m_button_animator.Play(normal_anim);
        }

        private void set_state_to_disabled()
        {
             // Disabled uses the same normal state as regular.
             m_button_animator.Play(normal_anim);
        }

        private void set_state_to_selected()
        {
            m_button_animator.Play(highlighted_anim);

            m_is_selected = true;
        }

        /// <summary>
        /// Plays the normal state in both branches; the enabled check only picks which helper does
        /// it.
        /// </summary>
        private void set_state_to_deselected()
        {
            

            if (!(m_data.IsEnabled()))
            {
                set_state_to_disabled();
            }
            else
            {
                set_state_to_regular();
            }

            m_is_selected = false;
        }

        #region IMachListable
        void IMachListable<IMachMenuButtonDisplayable>.SetData(IMachMenuButtonDisplayable data)
        {
            m_data = data;
            if (m_data.IsEnabled())
            {
                logoImage.sprite = m_data.GetImage();
                // Kept from earlier calls, so a button reused while highlighted plays the
                // highlighted state again.
                if (m_is_selected)
                {
                    set_state_to_selected();
                }
                else
                {
                    // Calls the regular state directly, since the flag is already false in this
                    // branch.
                    set_state_to_regular();
                }
            }
            else
            {
                // Disabled data keeps any logo from earlier data.
                set_state_to_disabled();
            }

            gameObject.SetActive(m_data.IsVisible());
        }

        void IMachListable<IMachMenuButtonDisplayable>.OnSelected()
        {
            set_state_to_selected();
        }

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
        #endregion
    }
}
