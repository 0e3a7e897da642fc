/*
 * Generic horizontal list that binds TDataElement entries to TVisualElement components and moves
 * the selection or the visible window on request. Moves go through the base's increment and
 * decrement methods. Their result goes to play_select_sounds unless a silent variant is used.
 * m_is_enabled gates every move and makes GetSelectedPayload return default while cleared.
 * Transitions play VisualTransitionOn/Off on each button, either staggered or together, plus a
 * state on this object's own Animator if there is one. Initialize builds the visual list from a
 * GameObject array or from the children of m_button_attach_point.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.MachUI;


namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{

    public class MachHorizontalListController<TDataElement, TVisualElement> : AMachListController<TDataElement, TVisualElement>
        where TDataElement : AMachDataElement, IMachMenuButtonDisplayable
        where TVisualElement : Component, IMachListable<IMachMenuButtonDisplayable>
    {
        /// <summary>
        /// State names played on this object's own Animator during transitions, if it has one.
        /// </summary>
        private const string ANIM_STATE_TRANSITION_ON = "HorizontalMenuMoveOn";
        private const string ANIM_STATE_TRANSITION_OFF = "HorizontalMenuMoveOff";

        [SerializeField] protected Transform m_button_attach_point = null;
        [SerializeField] protected TextMeshProUGUI m_title_text = null;
        /// <summary>
        /// When true, buttons start their transition one after another, separated by
        /// m_cascades_on_delay; otherwise they all start together.
        /// </summary>
        [SerializeField] protected bool m_cascades_on = false;
        [SerializeField] protected bool m_cascades_off = false;
        /// <summary>
        /// When cleared, every selection and window move is ignored and GetSelectedPayload returns
        /// default.
        /// </summary>
        protected bool m_is_enabled = true;
        [SerializeField] protected float m_cascades_on_delay = 0.08f;
        [SerializeField] protected float m_cascades_off_delay = 0.08f;

        private IEnumerator do_controller_transition_on()
        {
            // Without an Animator here, the controller step finishes at once and only the
            // per-button animations play.
            Animator animator = GetComponent<Animator>();
            if (animator != null)
            {
                DORNEMEXAnimator transition_on = new DORNEMEXAnimator(animator, ANIM_STATE_TRANSITION_ON);
                yield return m_anim_sys.PlayTransition(transition_on);
            }
        }

        private IEnumerator do_controller_transition_off()
        {
            Animator animator = GetComponent<Animator>();
            if (animator != null)
            {
                DORNEMEXAnimator transition_off = new DORNEMEXAnimator(animator, ANIM_STATE_TRANSITION_OFF);
                yield return m_anim_sys.PlayTransition(transition_off);
            }
        }

        public void SetTitle(string title)
        {
            m_title_text.text = title;
        }

        public void SelectLeft()
        {
            if (m_is_enabled)
            {
                // The base step's result is handed to play_select_sounds; SelectLeftSilently
                // discards it.
                play_select_sounds(decrement_selected());
            }
        }

        public void SelectLeftSilently()
        {
            if (m_is_enabled)
            {
                decrement_selected();
            }
        }

        public void SelectRight()
        {
            if (m_is_enabled)
            {
                play_select_sounds(increment_selected());
            }
        }

        public void SelectRightSilently()
        {
            if (m_is_enabled)
            {
                increment_selected();
            }
        }

        public void ShiftWindowLeft()
        {
            if (m_is_enabled)
            {
                play_select_sounds(decrement_window());
            }
        }

        public void ShiftWindowRight()
        {
            if (m_is_enabled)
            {
                play_select_sounds(increment_window());
            }
        }

        public override T GetSelectedPayload<T>()
        {
            if(m_is_enabled)
            {
                return base.GetSelectedPayload<T>();
            }
            // A disabled list reports no selection: null for reference types, the zero value
            // otherwise.
            return default(T);
        }

        public override IEnumerator TransitionOn()
        {
            if (m_cascades_on == true)
            {
                yield return AnimationHelper.CascadeTransition<TVisualElement>(m_anim_sys, m_display_btns, do_controller_transition_on, "VisualTransitionOn", m_cascades_on_delay);
            }
            else
            {
                yield return AnimationHelper.ParallelTransition<TVisualElement>(m_anim_sys, m_display_btns, do_controller_transition_on, "VisualTransitionOn");
            }
        }

        public override IEnumerator TransitionOff()
        {
            if (m_cascades_off == true)
            {
                yield return AnimationHelper.CascadeTransition<TVisualElement>(m_anim_sys, m_display_btns, do_controller_transition_off, "VisualTransitionOff", m_cascades_off_delay);
            }
            else
            {
                yield return AnimationHelper.ParallelTransition<TVisualElement>(m_anim_sys, m_display_btns, do_controller_transition_off, "VisualTransitionOff");
            }
        }

        public virtual void Initialize(List<TDataElement> data_els, GameObject[] visual_els, string starting_id, DORNEMEXAnimationSystem anim_system)
        {
            List<TVisualElement> visuals = new List<TVisualElement>();
            // Stops at the shorter of the two counts: 7 objects with 4 data elements give 4
            // visuals, and 3 objects with 5 data elements give 3.
            for (int i = 0; i < visual_els.Length && i < data_els.Count; i++)
            {
                TVisualElement el = visual_els[i].GetComponent<TVisualElement>();
                visuals.Add(el);
            }
            init_list_controller(data_els, visuals, starting_id, anim_system);
        }

        public virtual void Initialize(List<TDataElement> data_els, string starting_id, DORNEMEXAnimationSystem anim_system)
        {
            List<TVisualElement> visuals = new List<TVisualElement>();
            // Same limit as the array overload, using the attach point's children in hierarchy
            // order.
            for (int i = 0; i < m_button_attach_point.childCount && i < data_els.Count; i++)
            {
                Transform attach_xform = m_button_attach_point.GetChild(i);
                TVisualElement el = attach_xform.GetComponent<TVisualElement>();
                visuals.Add(el);
            }
            init_list_controller(data_els, visuals, starting_id, anim_system);
        }
    }
}
