/*
 * Shows one list entry as a team-logo button. SetData stores the entry, picks the normal or
 * highlighted animator state from the entry's enabled flag and the button's own selection flag,
 * shows or hides the game object by the entry's visibility, and copies the entry's image into the
 * logo. OnSelected and OnDeselected then switch states as focus moves. The enabled, selectable and
 * visible queries read the stored entry, so SetData must run first.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class ContractSlotButton : AMachVisual, IMachListable<IMachMenuButtonDisplayable>, IMGIAnimatable
    {
        [SerializeField] private Image m_team_logo = null;
        [SerializeField] private Animator m_button_animator = null;
        
        /// <summary>
        /// Each instance computes the state hashes once and passes them to Animator.Play.
        /// </summary>
        private int normal_anim = Animator.StringToHash("Button_Normal");
        private int highlighted_anim = Animator.StringToHash("Button_Highlighted");

        private bool m_is_selected = false;
        private IMachMenuButtonDisplayable m_data = null;
        
        
        private void set_state_to_regular()
        {
            m_button_animator.Play(normal_anim);
        }

        private void set_state_to_disabled()
        {
            // Plays the same normal state as regular, so disabled and enabled unselected buttons
            // look alike here.
            m_button_animator.Play(normal_anim);
        }

        private void set_state_to_selected()
        {
            m_button_animator.Play(highlighted_anim);
            m_is_selected = true;
        }

        /// <summary>
        /// Uses the stored entry's enabled flag to choose between the two unselected looks.
        /// </summary>
        private void set_state_to_deselected()
        {
            if (m_data.IsEnabled() == false)
            {
                set_state_to_disabled();
            }
            else
            {
                set_state_to_regular();
            }
            m_is_selected = false;
        }

        private void update_helper(Sprite team_image)
        {
            m_team_logo.sprite = team_image;
        }


        #region MVC ViewNode

        private void do_update()
        {
            if (m_data != null)
            {
                update_helper(m_data.GetImage());
            }
            else
            {
                update_helper(null);
            }
        }

        #endregion  // MVC ViewNode


        #region  IMachListable<IMachMenuButtonDisplayable>

        /// <summary>
        /// The selection flag survives a data change, so a button that was selected when it gets a
        /// new entry is highlighted again if that entry is enabled.
        /// </summary>
        void IMachListable<IMachMenuButtonDisplayable>.SetData(IMachMenuButtonDisplayable data)
        {
            m_data = data;
            if (m_data.IsEnabled() == true)
            {
                if (m_is_selected == true)
                {
                    set_state_to_selected();
                }
                else
                {
                    set_state_to_regular();
                }
            }
            else
            {
                set_state_to_disabled();
            }
            
            gameObject.SetActive(m_data.IsVisible());
            do_update();
        }

        void IMachListable<IMachMenuButtonDisplayable>.OnSelected()
        {
            set_state_to_selected();
        }

        /// <summary>
        /// Interaction does nothing and finishes at once.
        /// </summary>
        System.Collections.IEnumerator IMachListable<IMachMenuButtonDisplayable>.OnInteracted()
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

        #endregion // IMachListable<IMachMenuButtonDisplayable>
    }
}
