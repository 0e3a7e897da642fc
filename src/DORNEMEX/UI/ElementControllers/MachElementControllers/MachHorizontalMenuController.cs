/*
 * Generic horizontal menu with a regular row and a highlighted row of buttons. When the selection
 * moves, the rows slide by one button width and then snap back while their data is rebound. The
 * six-argument init_list_controller stores the data, both rows and the animation system, resolves
 * the starting index (optionally from screen history) and binds data to buttons. SelectLeft/Right
 * wait on the base's animated step and play a bonk sound when it reports false.
 * update_animated_selected records each new selection with UIScreenHistory.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.MachUI;
using DORNEMEX.Utility.Coroutines;
using DORNEMEX.Types;
using DORNEMEX.AudioSystem;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{

    public class MachHorizontalMenuController<TElement, TVisualElement> : AMachListController<TElement, TVisualElement>
        where TElement : AMachDataElement, IMachMenuButtonDisplayable
        where TVisualElement : Component, IMachListable<IMachMenuButtonDisplayable>
    {
        /// <summary>
        /// With UseHistory, a stored selection from screen history can replace the starting id's
        /// index during setup.
        /// </summary>
        protected enum HistoryPreference
        {
            UseHistory,
            DontUseHistory
        }

        /// <summary>
        /// Second row under m_highlight_buttons_attach_point; every entry is put in its selected
        /// state on each rebind.
        /// </summary>
        private List<TVisualElement> m_highlighted_display_btns;

        [SerializeField] protected Transform m_buttons_attach_point = null;
        [SerializeField] protected Transform m_highlight_buttons_attach_point = null;
        /// <summary>
        /// Spacing between buttons and the distance one slide moves both rows.
        /// </summary>
        [SerializeField] protected float m_button_width;
        [SerializeField] protected bool m_cascades_on = false;
        [SerializeField] protected bool m_cascades_off = false;
        /// <summary>
        /// Length of one slide in seconds, timed with Time.deltaTime.
        /// </summary>
        private const float SLIDE_TIME = 0.15f;
        [SerializeField] protected float m_cascades_on_delay = 0.05f;
        [SerializeField] protected float m_cascades_off_delay = 0.05f;

        /// <summary>
        /// Both attach points move by direction × m_button_width over SLIDE_TIME, then return to
        /// where they began. The data is rebound right after, so the buttons look shifted by one
        /// entry. With width 200 and direction -1, both rows move 200 units toward negative x over
        /// 0.15 s.
        /// </summary>
        private IEnumerator slide_buttons_to_new_selected_idx(int direction)
        {
            Vector3 new_btns_pos = m_buttons_attach_point.transform.localPosition;
            Vector3 new_highlight_btns_pos = m_highlight_buttons_attach_point.transform.localPosition;
            float init_btns_pos = new_btns_pos.x;
            float init_highlight_btn_pos = new_highlight_btns_pos.x;
            float pos_delta = direction * m_button_width;
            float end_btns_pos = init_btns_pos + pos_delta;
            float end_highlight_btn_pos = init_highlight_btn_pos + pos_delta;
            float btns_pos = init_btns_pos;
            float highlight_btns_pos = init_btns_pos;

            float slide_time = 0.0f;
            while (btns_pos != end_btns_pos || highlight_btns_pos != end_highlight_btn_pos)
            {
                // Waits a frame before each step so the movement spreads across frames.
                yield return null;
                slide_time += Time.deltaTime;
                // t stops at 1, so once SLIDE_TIME has passed the positions stay at their end
                // values.
                float t = DORNEMEXMath.Min(slide_time / SLIDE_TIME, 1.0f);
                btns_pos = Mathf.Lerp(init_btns_pos, end_btns_pos, t);
                highlight_btns_pos = Mathf.Lerp(init_highlight_btn_pos, end_highlight_btn_pos, t);
                new_btns_pos.x = btns_pos;
                new_highlight_btns_pos.x = highlight_btns_pos;
                m_buttons_attach_point.transform.localPosition = new_btns_pos;
                m_highlight_buttons_attach_point.transform.localPosition = new_highlight_btns_pos;
            }
            // Restores the start positions; the new selection is shown by rebinding, not by
            // leaving the rows moved.
            new_btns_pos.x = init_btns_pos;
            new_highlight_btns_pos.x = init_highlight_btn_pos;
            m_buttons_attach_point.transform.localPosition = new_btns_pos;
            m_highlight_buttons_attach_point.transform.localPosition = new_highlight_btns_pos;
        }

        protected override IEnumerator update_animated_selected(int new_idx, int direction)
        {
            // The sound plays before the slide, and the index changes only after it, so the rows
            // slide while still showing the old data.
            DORNEMEXAudio.PlayUISound(UISound.Select);
            yield return slide_buttons_to_new_selected_idx(direction);

            m_selected_data_idx = new_idx;

            update_data_to_display_connections();

            UIScreenHistory.Instance.SelectionStorageSetSelected(m_data_els[m_selected_data_idx].GetId());
        }

        protected override void init_list_controller(List<TElement> data_els, List<TVisualElement> display_btns, string starting_id, DORNEMEXAnimationSystem anim_system)
        {
        }

        /// <summary>
        /// Controller-level step for the transition helpers; it ends at once, so only the
        /// per-button animations play.
        /// </summary>
        private IEnumerator do_controller_transition_on()
        {
            yield break;
        }

        private IEnumerator do_controller_transition_off()
        {
            yield break;
        }

        /// <summary>
        /// History, when used, runs after the starting id's index is set and so can replace it.
        /// Data is bound last, once every field is in place.
        /// </summary>
        protected void init_list_controller(List<TElement> data_els, List<TVisualElement> display_btns, List<TVisualElement> highlighted_display_btns, string starting_id, DORNEMEXAnimationSystem anim_system, HistoryPreference hp)
        {
            m_anim_sys = anim_system;
            m_data_els = data_els;
            m_display_btns = display_btns;
            m_highlighted_display_btns = highlighted_display_btns;
            init_high_edge();
            init_low_edge();
            int start_idx = get_idx_of(starting_id);
            m_selected_data_idx = start_idx;
            m_selected_display_idx = -1;

            if (hp == HistoryPreference.UseHistory)
            {
                init_selected_from_history();
            }

            create_arrow_animations();
            update_data_to_display_connections();
        }

        protected override void update_data_to_display_connections()
        {
            int offset = (m_display_btns.Count - 1);
            int window_size = (m_window_size <= 0 ? 5 : m_window_size);
            for (int i = 0; i < m_display_btns.Count; i++)
            {
                // Regular button i shows entry selected - (count - 1) + i + window size, passed
                // through loop_index. With 6 buttons and a window of 5 this is selected + i, so
                // selected 3 shows entries 3 to 8.
                int db_idx = loop_index((m_selected_data_idx - offset) + i + window_size);
                m_display_btns[i].SetData(m_data_els[db_idx]);
            }

            int highlight_offset = (m_highlighted_display_btns.Count - 1);
            for (int i = 0; i < m_highlighted_display_btns.Count; i++)
            {
                // Highlighted button i shows selected + 1 - (count - 1) + i. With 3 buttons that
                // is selected - 1, selected and selected + 1.
                int incr_amt = 1;
                int incr_idx = m_selected_data_idx + incr_amt;
                int idx = loop_index((incr_idx) - highlight_offset + i);
                m_highlighted_display_btns[i].SetData(m_data_els[idx]);
                m_highlighted_display_btns[i].OnSelected();
            }
        }

        /// <summary>
        /// Waits for the base's animated step; a false result adds the bonk sound.
        /// </summary>
        public IEnumerator SelectRight()
        {
            DORNEMEXCoroutine<bool> select_right_cort = increment_animated_selected();
            yield return select_right_cort.theCoroutine;
            if (!select_right_cort.returnValue)
            {
                DORNEMEXAudio.PlayUISound(UISound.Bonk);
            }
        }

        public IEnumerator SelectLeft()
        {
            DORNEMEXCoroutine<bool> select_left_cort = decrement_animated_selected();
            yield return select_left_cort.theCoroutine;
            if (!select_left_cort.returnValue)
            {
                DORNEMEXAudio.PlayUISound(UISound.Bonk);
            }
        }

        /// <summary>
        /// Delegates to get_next_high_payload; MachDriverIdHorizontalMenuController reads it before
        /// calling SelectRight.
        /// </summary>
        public TPayload GetRightPayload<TPayload>()
        {
            return get_next_high_payload<TPayload>();
        }

        public TPayload GetLeftPayload<TPayload>()
        {
            return get_next_low_payload<TPayload>();
        }

        public override IEnumerator TransitionOn()
        {
            // Each row is skipped while null, as it is before setup.
            if(m_display_btns != null)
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

            if(m_highlighted_display_btns != null)
            {
                for (int visual_button_index = 0; visual_button_index < m_highlighted_display_btns.Count; ++visual_button_index)
                {
                    // Started without waiting, so TransitionOn can finish before the highlighted
                    // buttons' VisualOnSelected animations do.
                    DORNEMEXCoroutine.StartCoroutine(AnimationHelper.MaybePlayAnimation(m_anim_sys, m_highlighted_display_btns[visual_button_index], "VisualOnSelected"));
                }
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
    }
}
