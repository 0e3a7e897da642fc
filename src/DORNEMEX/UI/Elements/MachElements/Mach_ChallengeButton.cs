/*
 * Displays one challenge as a button. The count comes from the data's label, the title from its
 * third label, and a checkbox animator shows whether the challenge is passed. Highlighting is
 * handled by an OverlapingButtonAnimationSystem initialised in Start, and SetData reads its
 * selected flag back so a reused button keeps its highlight. PlayCheckMark runs the completion
 * transition through the base class's animation system, while the two checkbox methods jump
 * straight to the finished or unfinished pose. The enabled, selectable and visible queries forward
 * to the last data given to SetData.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class Mach_ChallengeButton : AMachVisual,
        IMachListable<IMachMenuButtonDisplayable>,
        IMGIAnimatable
    {
        [SerializeField] private TextMeshProUGUI m_challenge_title;
        [SerializeField] private TextMeshProUGUI m_challenge_count;
        [SerializeField] private OverlapingButtonAnimationSystem m_overlaping_button_anim_sys;
        [SerializeField] private Animator m_passed_animator;

        private IMachMenuButtonDisplayable m_data;

        void set_state_to_regular(bool instant)
        {
            m_overlaping_button_anim_sys.SetSelected(false, instant);
        }

        /// <summary>
        /// Looks the same as the regular state: both only deselect the animation system.
        /// </summary>
        void set_state_to_disabled(bool instant)
        {
            m_overlaping_button_anim_sys.SetSelected(false, instant);
        }

        void set_state_to_selected(bool instant)
        {
            m_overlaping_button_anim_sys.SetSelected(true, instant);
        }

        /// <summary>
        /// Used when the list deselects the button, so the change animates instead of snapping.
        /// </summary>
        void set_state_to_deselected()
        {
            if (!m_data.IsEnabled())
            {
                set_state_to_disabled(false);
            }
            else
            {
                set_state_to_regular(false);
            }
        }

        void Start()
        {
            m_overlaping_button_anim_sys.Init();
        }

        #region IMachListable
        void IMachListable<IMachMenuButtonDisplayable>.SetData(IMachMenuButtonDisplayable data)
        {
            m_data = data;

            if (m_data.IsEnabled())
            {
                m_challenge_count.text = m_data.GetLabel();
                m_challenge_title.text = m_data.GetLabel3();
                // GetBool marks a completed challenge. The checkbox jumps to its end pose without
                // playing the transition, so refreshed data shows the result at once.
                if (m_data.GetBool())
                {
                    DoCheckboxCompleteAnim();
                }
                else
                {
                    DoCheckboxNotCompletedAnim();
                }

                // Reading the animation system's flag keeps a highlighted button selected across
                // new data; otherwise it snaps to regular.
                if (m_overlaping_button_anim_sys.GetSelected())
                {
                    set_state_to_selected(false);
                }
                else
                {
                    set_state_to_regular(true);
                }
            }
            else
            {
                // Disabled data keeps the texts and checkbox pose from earlier data and only loses
                // the highlight at once.
                set_state_to_disabled(true);
            }

            gameObject.SetActive(m_data.IsVisible());
        }

        void IMachListable<IMachMenuButtonDisplayable>.OnSelected()
        {
            set_state_to_selected(false);
        }

        IEnumerator IMachListable<IMachMenuButtonDisplayable>.OnInteracted()
        {
            yield return m_overlaping_button_anim_sys.OnInteracted();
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
        
        /// <summary>
        /// Must be run as a coroutine. It plays the DisplayComplete state without looping and
        /// returns when that transition ends.
        /// </summary>
        public IEnumerator PlayCheckMark()
        {
            DORNEMEXAnimator transition_on = new DORNEMEXAnimator(m_passed_animator, "DisplayComplete", false);
            yield return m_anim_system.PlayTransition(transition_on, false);
        }

        /// <summary>
        /// Animator.Play switches to the named state immediately, with no cross-fade from the
        /// current one.
        /// </summary>
        public void DoCheckboxCompleteAnim()
        {
            m_passed_animator.Play("Completed");
        }
        
        public void DoCheckboxNotCompletedAnim()
        {
            m_passed_animator.Play("NotCompleted");
        }
    }
}
