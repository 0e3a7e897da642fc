/*
 * Drives a Unity menu list. It maps a list of data elements onto a fixed set of visual buttons and
 * moves a selection index through the entries that are selectable. init_list_controller must run
 * before anything else: it stores both lists, finds the first and last selectable and visible data
 * indices, picks the starting selection (from an id, then optionally from the shared screen
 * history), places the scroll window and binds the buttons. Selection moves go through
 * update_selected, which repositions the scroll window and rebinds buttons through
 * update_data_to_display_connections. The arrow decorations are picked from the same edge indices,
 * and Update gates wrap-around moves on the directional inputs being released.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using DORNEMEX.Input;

using DORNEMEX.Utility;
using DORNEMEX.Utility.Coroutines;

using DORNEMEX.AudioSystem;

using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.MachUI;

using DORNEMEX.Types;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers {
    /// <summary>
    /// Generic over the data type, which carries id, visibility, selectability and payload, and
    /// over the button component that displays it. Subclasses supply the transitions and call the
    /// protected increment, decrement and window methods.
    /// </summary>
    public abstract class AMachListController<
        TDataElement, TVisualElement
    > : MonoBehaviour
        where TDataElement : AMachDataElement, IMachMenuButtonDisplayable
        where TVisualElement : Component , IMachListable<IMachMenuButtonDisplayable>
    {
        
        #region Member variables
        /// <summary>
        /// Lets the selection wrap from one selectable edge to the other. init_list_controller
        /// clears it when there are two or fewer data elements, and it stays cleared on later inits
        /// because the old value is ANDed in.
        /// </summary>
        [SerializeField] protected bool m_list_loops = true;
        /// <summary>
        /// When set, the selected entry is kept on the middle button, and the increment and
        /// decrement paths skip the scroll-window logic.
        /// </summary>
        [SerializeField] protected bool m_list_keeps_selected_centered;
        /// <summary>
        /// When false, the scroll window never moves and buttons are bound from data index 0
        /// onward.
        /// </summary>
        [SerializeField] protected bool m_list_scrolls;
        /// <summary>
        /// Takes effect only together with m_list_scrolls (see is_scrolling_canvas). In that case
        /// each data index has its own button at the same index.
        /// </summary>
        [SerializeField] protected bool m_scrolls_canvas;
        [SerializeField] protected bool m_plays_sound = true;
        /// <summary>
        /// When set, OnSelected and OnDeselected are not driven. The arrows then reflect whether
        /// the window can move, not where the selection is.
        /// </summary>
        [SerializeField] protected bool m_selected_is_unmarked;
        /// <summary>
        /// When set, the selection is neither restored from nor written to UIScreenHistory.
        /// </summary>
        [SerializeField] protected bool m_does_not_listen_to_screen_history;
        /// <summary>
        /// Cleared by every accepted increment or decrement attempt. While it is cleared, a move
        /// that would wrap from an edge is refused, until Update sets it again.
        /// </summary>
        bool m_scroll_unlocked = true;
        /// <summary>
        /// Number of visible rows the scroll window spans, counted in visible data elements.
        /// </summary>
        [SerializeField] protected int m_window_size;
        /// <summary>
        /// Combined with has_elements_to_select in is_enabled. Only its initializer writes it here;
        /// SetEnabled routes through the set_enabled hook instead.
        /// </summary>
        protected bool m_enabled = true;

        /// <summary>
        /// Index into m_data_els of the current selection. It is -1 when the controller is disabled
        /// at init or the starting id is not found.
        /// </summary>
        protected int m_selected_data_idx;
        /// <summary>
        /// Index into m_display_btns of the highlighted button. update_selected_immediate first
        /// sets it equal to the data index, and the windowed scroll path then rewrites it relative
        /// to the window.
        /// </summary>
        protected int m_selected_display_idx;
        /// <summary>
        /// Inclusive data-index range currently shown while scrolling. Both ends are -1 for a plain
        /// list that neither scrolls nor centers.
        /// </summary>
        protected int m_display_low_idx;
        protected int m_display_high_idx;
        /// <summary>
        /// Visible rows between the selection and the window's low end, minus one, as returned by
        /// find_offset_to_visible.
        /// </summary>
        protected int m_selected_offset_from_low_idx;

        /// <summary>
        /// First and last data indices that are selectable. Each is -1 when no element qualifies,
        /// which makes is_enabled false.
        /// </summary>
        protected int m_low_selectable_edge_idx;
        protected int m_high_selectable_edge_idx;
        /// <summary>
        /// First and last data indices that are visible, with the same -1 convention.
        /// Non-selectable visible rows such as headers sit between these and the selectable edges.
        /// </summary>
        protected int m_low_visible_edge_idx;
        protected int m_high_visible_edge_idx;

        /// <summary>
        /// Stored by reference from init_list_controller, so by-id updates change the caller's
        /// list.
        /// </summary>
        protected List<TDataElement> m_data_els;
        protected List<TVisualElement> m_display_btns;
        
        // animation stuff
        protected DORNEMEXAnimationSystem m_anim_sys;

        /// <summary>
        /// Optional arrow animators. A null one simply gets no arrow animations.
        /// </summary>
        [SerializeField] protected Animator m_decrement_arrow_anim;
        [SerializeField] protected Animator m_increment_arrow_anim;

        /// <summary>
        /// Holds the four named states played on one arrow animator. The names are passed to
        /// DORNEMEXAnimator as given.
        /// </summary>
        struct ArrowAnims {
            public DORNEMEXAnimator normal_anim;
            public DORNEMEXAnimator pressed_anim;
            public DORNEMEXAnimator pressed_and_turn_off_anim;
            public DORNEMEXAnimator turn_off_anim;

            public ArrowAnims(Animator init_animator) {
                normal_anim = new DORNEMEXAnimator(init_animator, "HorizArrowMachNormal", false);
                pressed_anim = new DORNEMEXAnimator(init_animator, "HorizArrowMachPressed", false);
                pressed_and_turn_off_anim = new DORNEMEXAnimator(init_animator, "HorizArrowMachPressAndTurnOff", false);
                turn_off_anim = new DORNEMEXAnimator(init_animator, "HorizArrowMachTurnOff", false);
            }
        }

        /// <summary>
        /// Built only when the matching animator is assigned. Otherwise the struct keeps its
        /// default, with null animators.
        /// </summary>
        ArrowAnims decrement_arrow;
        ArrowAnims increment_arrow;

        /// <summary>
        /// Set on a frame with no directional input and consumed on the following Update, so
        /// unlocking lags the release by one frame.
        /// </summary>
        bool m_unlock_next_update = false;
        #endregion

        /// <summary>
        /// Screen-level entry and exit coroutines supplied by each concrete list.
        /// </summary>
        abstract public IEnumerator TransitionOn(); 
        abstract public IEnumerator TransitionOff(); 

        #region Unity methods

        /// <summary>
        /// Polls player 0's controls every frame to re-arm wrapping and the bonk sound.
        /// </summary>
        void Update() {
            IPlayerControls local = InputSys.Global().GetPlayerControls(0);

            // Uses the previous frame's flag. Holding any direction keeps wrapping locked, so a
            // held key stops at the edge instead of cycling.
            if(m_unlock_next_update) {
                m_scroll_unlocked = true;
            }
            if(!local.ButtonDown(GameDigitalControlType.UI_UP)
                    && !local.ButtonDown(GameDigitalControlType.UI_DOWN)
                    && !local.ButtonDown(GameDigitalControlType.UI_LEFT)
                    && !local.ButtonDown(GameDigitalControlType.UI_RIGHT)
            ) {
                // Re-arms the bonk sound, so the next failed move plays it again.
                m_unlock_next_update = true;
                bonked = false;
            }
            else {
                m_unlock_next_update = false;
            }
        }

        #endregion

        #region Helper functions

        /// <summary>
        /// Counts visible elements from the last selectable index down to the first visible one.
        /// Returns true when that count exceeds the window, e.g. 8 visible with a window of 5 gives
        /// true.
        /// </summary>
        bool has_enough_items_to_scroll() {
            // Before init there is no list, so callers treat the list as unscrollable and turn the
            // arrows off.
            if (m_data_els == null) return false;

            int selectable_count = 0;
            for(int i = m_high_selectable_edge_idx; i >= m_low_visible_edge_idx; --i) {
                if (m_data_els[i].IsVisible()) {
                    ++selectable_count;
                }
            }

            if(selectable_count > m_window_size) {
                // should show arrows
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Scans forward for the first selectable and the first visible element. Returns false if
        /// either is absent.
        /// </summary>
        protected bool init_low_edge() {
            // low end
            m_low_selectable_edge_idx = 0;
            while(m_low_selectable_edge_idx <= (m_data_els.Count - 1)) {
                if(m_data_els[m_low_selectable_edge_idx].IsSelectable())
                    break;
                ++m_low_selectable_edge_idx;
            }

            m_low_visible_edge_idx = 0;
            while(m_low_visible_edge_idx <= (m_data_els.Count - 1)) {
                if(m_data_els[m_low_visible_edge_idx].IsVisible())
                    break;
                ++m_low_visible_edge_idx;
            }

            // Turns running past the end into the -1 sentinel that has_elements_to_select checks.
            if(m_low_selectable_edge_idx >= m_data_els.Count) {
                m_low_selectable_edge_idx = -1;
            }
            if(m_low_visible_edge_idx >= m_data_els.Count) {
                m_low_visible_edge_idx = -1;
            }

            if(m_low_visible_edge_idx == -1 || m_low_selectable_edge_idx == -1) return false;
            
            return true;
        }

        /// <summary>
        /// Scans backward for the last selectable and last visible element. The loops stop at -1 by
        /// themselves when nothing matches.
        /// </summary>
        protected bool init_high_edge() {
            // high end
            m_high_selectable_edge_idx = m_data_els.Count - 1;
            while(m_high_selectable_edge_idx >= 0) {
                if(m_data_els[m_high_selectable_edge_idx].IsSelectable())
                    break;
                --m_high_selectable_edge_idx;
            }

            m_high_visible_edge_idx = m_data_els.Count - 1;
            while(m_high_visible_edge_idx >= 0) {
                if(m_data_els[m_high_visible_edge_idx].IsVisible())
                    break;
                --m_high_visible_edge_idx;
            }

            if(m_high_visible_edge_idx == -1 || m_high_selectable_edge_idx == -1) return false;
            return true;
        }

        /// <summary>
        /// All four edges must exist for the list to have anything to select.
        /// </summary>
        protected bool has_elements_to_select() {
            if (m_high_selectable_edge_idx == -1
                    || m_high_visible_edge_idx == -1
                    || m_low_selectable_edge_idx == -1
                    || m_low_visible_edge_idx == -1) {
                    return false;
            }
            return true;
        }

        protected bool is_enabled() {
            if(m_enabled && has_elements_to_select() ) {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Walks down from start_idx, counting start_idx itself when visible, and returns the index
        /// of the offset_count-th visible element. Example: start 7, count 3, visible 7, 5 and 4
        /// gives 4. Falls back to the first visible index.
        /// </summary>
        protected int find_visible_index_low(int start_idx, int offset_count) {
            int visible_counter = 0;
            for(int i = start_idx; i >= 0; --i) {
                if(m_data_els[i].IsVisible()) {
                    ++visible_counter;
                    if(visible_counter == offset_count) {
                        return i;
                    }
                }
            }
            return m_low_visible_edge_idx;
        }

        /// <summary>
        /// Walks up from start_idx, counting visible non-blank elements including start_idx, and
        /// returns the offset_count-th. Example: start 2, count 3, rows 2, 3 and 4 all qualify
        /// gives 4. If too few are found it returns the number found minus one, and callers clamp
        /// with iMin.
        /// </summary>
        protected int find_visible_index_high(int start_idx, int offset_count) {
            int visible_counter = 0;
            for(int i = start_idx; i < m_data_els.Count; ++i) {
                if(m_data_els[i].IsVisible()) {
                    if (!m_data_els[i].IsBlankLine()) {
                        ++visible_counter;

                        if(visible_counter == offset_count) {
                            return i;
                        }
                    }
                }
            }
            return visible_counter -1;
        }

        /// <summary>
        /// Maps any raw index into the selectable range [low edge, high edge] when looping is on;
        /// otherwise it returns the index unchanged. Example: edges 2..6 give size 5, raw 1 becomes
        /// 6 and raw 7 becomes 2.
        /// </summary>
        protected int loop_index(int raw_idx) {
            if(!m_list_loops) return raw_idx;

            int size = m_high_selectable_edge_idx - m_low_selectable_edge_idx + 1;
            // A single selectable slot always maps to itself.
            if(size == 1) {
                return m_low_selectable_edge_idx;
            }
            int zeroed_idx = raw_idx - m_low_selectable_edge_idx;

            if(zeroed_idx < 0) {
                // Handles negatives without C#'s sign-keeping %. Raw 1 gives zeroed -1, so 5 - 1 -
                // (0 % 5) = 4, which is index 6.
                zeroed_idx = size - 1 - ((-zeroed_idx - 1) % size);
            }
            else {
                zeroed_idx = zeroed_idx % size;
            }
            return m_low_selectable_edge_idx + zeroed_idx;
        }

        protected bool is_scrolling_canvas() {
            return m_list_scrolls && m_scrolls_canvas;
        }

        /// <summary>
        /// Reports whether the window's low end would move if asked to go to display_low_idx after
        /// clamping at 0. Without scrolling it is always false. Example: low 0, request -1 clamps
        /// to 0, so false.
        /// </summary>
        protected virtual bool can_scroll_window_low_idx(int display_low_idx) {
            int new_display_low_idx = m_display_low_idx;
            int new_display_high_idx = m_display_low_idx;
            if(m_list_scrolls) {
                new_display_high_idx = DORNEMEXMath.iMax(0, display_low_idx);
            }
            bool result = new_display_low_idx != new_display_high_idx;
            return result;
        }

        /// <summary>
        /// Mirror of the low check, clamping at the last data index. For 10 elements, high 9 with a
        /// request of 10 gives false.
        /// </summary>
        protected virtual bool can_scroll_window_high_idx(int display_high_idx) {
            int new_display_low_idx = m_display_high_idx;
            int new_display_high_idx = m_display_high_idx;
            if(m_list_scrolls) {
                new_display_high_idx = DORNEMEXMath.iMin(m_data_els.Count - 1, display_high_idx);
            }
            bool result = new_display_low_idx != new_display_high_idx;
            return result;
        }

        /// <summary>
        /// Clamps both ends and keeps the new window only if both ends changed. A one-step shift
        /// that hits an end is therefore reverted. Example: 10 elements, window 5..9, request 6..10
        /// clamps the high end to 9, so the window reverts and the method returns false.
        /// </summary>
        protected virtual bool update_scroll_window(int display_low_idx, int display_high_idx) {
            int prior_display_low_idx = m_display_low_idx;
            int prior_display_high_idx = m_display_high_idx;
            if(m_list_scrolls) {
                m_display_low_idx = DORNEMEXMath.iMax(0, display_low_idx);
                m_display_high_idx = DORNEMEXMath.iMin(m_data_els.Count - 1, display_high_idx);

                if(m_display_low_idx != prior_display_low_idx && m_display_high_idx != prior_display_high_idx) {
                    // Buttons are rebound only when the window actually moved.
                    update_data_to_display_connections();
                }
                else {
                    m_display_low_idx = prior_display_low_idx;
                    m_display_high_idx = prior_display_high_idx;
                }
            }
            bool data_changed = prior_display_low_idx != m_display_low_idx || prior_display_high_idx != m_display_high_idx;
            return data_changed;
        }
        /// <summary>
        /// Counts visible elements walking from start to end inclusive, in whichever direction end
        /// lies, and returns the count minus one. Example: start 7, end 4, all visible counts 4 and
        /// returns 3. Equal indices return 0.
        /// </summary>
        protected int find_offset_to_visible(int start_idx, int end_idx) {
            int stop_idx = end_idx;
            int visible_counter = 0;
            if(start_idx == end_idx) return 0;
            if(start_idx > end_idx) {
                for(var i = start_idx; i >= 0; --i) {
                    if(m_data_els[i].IsVisible()) ++visible_counter;
                    if(i == stop_idx) break;
                }
            }
            else if(start_idx < end_idx) {
                for(var i = start_idx; i < m_data_els.Count; ++i) {
                    if(m_data_els[i].IsVisible()) ++visible_counter;
                    if(i == stop_idx) break;
                }
            }
            return visible_counter - 1;
        }

        /// <summary>
        /// Steps away from starting one slot at a time through loop_index (up means decreasing
        /// index) and returns the offset-th selectable slot, not counting starting itself. Returns
        /// -1 if none is found within Count steps.
        /// </summary>
        int find_data_idx_offset(int starting, int offset, bool up_this_list) {
            int checking = loop_index(starting + (up_this_list ? -1 : 1));
            int visible_encountered_count = 0;
            for(int i = 0; i < m_data_els.Count; ++i) { // just a catch to make sure loop termination
                if(m_data_els[checking].IsSelectable()) {
                    ++visible_encountered_count;

                    if(visible_encountered_count == offset) {
                        return checking;
                    }
                }
                checking = loop_index(checking + (up_this_list ? -1 : 1));
            }
            return -1;
        }
        /// <summary>
        /// Centers the selection. With 5 buttons, 2 sit above it, so the selected button is index
        /// 2. The first button gets the selectable entry two steps above, and each later button
        /// gets the next selectable entry below, wrapping through loop_index when looping.
        /// </summary>
        protected void update_list_with_selected_as_center() {
            if(is_enabled()) {
                int elements_to_show = m_display_btns.Count;
                int num_above = elements_to_show / 2;
                m_selected_display_idx = num_above;

                int starting_idx = find_data_idx_offset(m_selected_data_idx, num_above, true);
                m_display_btns.ForEach((d) => {
                    d.SetData(m_data_els[starting_idx]);
                    starting_idx = find_data_idx_offset(starting_idx, 1, false);
                });
            }
             
        }

        /// <summary>
        /// Used to cap the window's top end when the selection reaches the last selectable entry.
        /// </summary>
        int total_non_blank_data_elements() {
            int total_non_blank_data_elements = 0;
            for(int i = 0; i < m_data_els.Count; ++i) {
                if(!m_data_els[i].IsBlankLine()) {
                    ++total_non_blank_data_elements;
                }
            }
            return total_non_blank_data_elements;
        }

        /// <summary>
        /// Repositions the window around a new selection: shift toward it if it left the window,
        /// then snap to the list ends at the edges. Each update_scroll_window call may be refused
        /// if only one end would change.
        /// </summary>
        protected void update_scroll_window_by_selected() {
            if(m_list_scrolls && is_enabled()) {
                // Selection above the window: the window starts at the selection and extends
                // window_size-1 visible rows down.
                if(m_selected_data_idx < m_display_low_idx) {
                    update_scroll_window(m_selected_data_idx, get_next_visible_high_idx(m_selected_data_idx, m_window_size - 1));
                }
                // Selection below the window: the window ends at the selection and extends
                // window_size-1 visible rows up.
                if(m_selected_data_idx > m_display_high_idx) {
                    update_scroll_window(get_next_visible_low_idx(m_selected_data_idx, m_window_size - 1), m_selected_data_idx);
                }

                // At the first selectable entry the window starts at the first visible one, so
                // non-selectable rows above it are shown.
                if(m_selected_data_idx == m_low_selectable_edge_idx) {
                    int top_idx = DORNEMEXMath.iMin(m_data_els.Count - 1, find_visible_index_high(m_low_visible_edge_idx, m_window_size));
                    update_scroll_window(m_low_visible_edge_idx, top_idx);
                }
                // At the last selectable entry, the top candidate is capped at the non-blank count
                // minus one. The bottom is then found window_size visible rows back from it.
                if(m_selected_data_idx == m_high_selectable_edge_idx) {
                    int top_idx = DORNEMEXMath.iMin(total_non_blank_data_elements() - 1, find_visible_index_high(m_high_selectable_edge_idx, m_window_size) + m_high_selectable_edge_idx);
                    int bottom_idx = find_visible_index_low(top_idx, m_window_size);
                    update_scroll_window(bottom_idx, top_idx);
                }

                // Stored so ResetScrollWindow can restore the same visual offset.
                m_selected_offset_from_low_idx = find_offset_to_visible(m_selected_data_idx, m_display_low_idx);
                // Canvas mode keeps the button index equal to the data index. Otherwise the button
                // is the selection's position in the window, e.g. data 7 with low end 4 gives
                // button 3.
                if(!is_scrolling_canvas()) {
                    m_selected_display_idx = m_selected_data_idx - m_display_low_idx;
                }
            }
        }
        /// <summary>
        /// Searches downward starting one slot below start through loop_index, so a looping list at
        /// the top edge starts from the high edge. Returns the offset_count-th selectable index, or
        /// -1 on reaching the low selectable edge without a match.
        /// </summary>
        protected int get_next_selectable_low_idx(int start_search_idx, int offset_count) {
            int selectable_counter = 0;
            for(int i = loop_index(start_search_idx - 1); i >= m_low_selectable_edge_idx; --i) {
                if(m_data_els[i].IsSelectable()) {
                    ++selectable_counter;
                    if(selectable_counter == offset_count) {
                        return i;
                    }
                }
            }
            // default, no available selection
            return -1;
        }
        /// <summary>
        /// Upward mirror: starts one slot above, stops at the high selectable edge, returns -1 when
        /// nothing matches.
        /// </summary>
        protected int get_next_selectable_high_idx(int start_search_idx, int offset_count) {
            int selectable_counter = 0;
            for(int i = loop_index(start_search_idx + 1); i <= m_high_selectable_edge_idx; ++i) {
                if(m_data_els[i].IsSelectable()) {
                    ++selectable_counter;
                    if(selectable_counter == offset_count) {
                        return i;
                    }
                }
            }
            // default, no available selection
            return -1;
        }

        /// <summary>
        /// An offset of 0 returns start_search_idx unchanged. Otherwise it counts visible elements
        /// downward and falls back to the first visible index.
        /// </summary>
        protected int get_next_visible_low_idx(int start_search_idx, int offset_count) {
            int visible_counter = 0;
            if(offset_count == 0) {
                return start_search_idx;
            }
            for(int i = loop_index(start_search_idx - 1); i >= m_low_visible_edge_idx; --i) {
                if(m_data_els[i].IsVisible()) {
                    ++visible_counter;
                    if(visible_counter == offset_count) {
                        return i;
                    }
                }
            }
            return m_low_visible_edge_idx;
        }

        /// <summary>
        /// Upward visible search. Unlike the low version it falls back to -1.
        /// </summary>
        protected int get_next_visible_high_idx(int start_search_idx, int offset_count) {
            int visible_counter = 0;
            if(offset_count == 0) {
                return start_search_idx;
            }
            for(int i = loop_index(start_search_idx + 1); i <= m_high_visible_edge_idx; ++i) {
                if(m_data_els[i].IsVisible()) {
                    ++visible_counter;
                    if(visible_counter == offset_count) {
                        return i;
                    }
                }
            }
            // default, no available selection
            return -1;
        }

        /// <summary>
        /// Overridable hook awaited by the animated increment and decrement coroutines with the
        /// target index and direction.
        /// </summary>
        protected virtual IEnumerator update_animated_selected(int new_idx, int direction) {
            yield return update_animated_selected(new_idx, direction);
        }

        /// <summary>
        /// Direction is 1 for a move up (decrement) and -1 for a move down (increment).
        /// SetSelectedById passes the raw index difference instead.
        /// </summary>
        protected virtual void update_selected(int new_idx, int direction) {
            update_selected_immediate(new_idx, direction);
        }

        /// <summary>
        /// Reads the stored selection id from the UIScreenHistory singleton. It is virtual so
        /// storage can be redirected.
        /// </summary>
        virtual protected string screen_history_get_selection()
        {
            return BaseSingleton<UIScreenHistory>.Instance.SelectionStorageGetSelected();
        }

        virtual protected void screen_history_set_selection(string selection)
        {
            BaseSingleton<UIScreenHistory>.Instance.SelectionStorageSetSelected(selection);
        }

        /// <summary>
        /// Commits a selection change and moves the highlight when the selected button changes.
        /// Does nothing while disabled.
        /// </summary>
        virtual protected void update_selected_immediate(int new_idx, int direction) {
            if(!is_enabled()) return;
            int prior_selected_display_idx = m_selected_display_idx;
            m_selected_data_idx = new_idx;

            // Right for plain lists and canvas mode. Windowed scrolling rewrites it in the next
            // call.
            m_selected_display_idx = new_idx;

            update_scroll_window_by_selected();

            // The button index can stay the same while the data changes, e.g. in the centered
            // layout; then no highlight animation plays.
            if(prior_selected_display_idx != m_selected_display_idx && !m_selected_is_unmarked) {
                m_display_btns[prior_selected_display_idx].OnDeselected();
                StartCoroutine(AnimationHelper.MaybePlayAnimation(m_anim_sys, m_display_btns[prior_selected_display_idx], "VisualOnDeselected"));
                

                m_display_btns[m_selected_display_idx].OnSelected();
                StartCoroutine(AnimationHelper.MaybePlayAnimation(m_anim_sys, m_display_btns[m_selected_display_idx], "VisualOnSelected"));
            }

            // Persists the id so a later init_selected_from_history can restore this selection.
            if(!m_does_not_listen_to_screen_history) {
                screen_history_set_selection(m_data_els[m_selected_data_idx].GetId());
            }
        }
        /// <summary>
        /// Binds buttons to data elements according to the layout mode. Requires at least as many
        /// data elements from the start index as there are buttons.
        /// </summary>
        protected virtual void update_data_to_display_connections() {
                
            if(m_list_keeps_selected_centered) {
                update_list_with_selected_as_center();
            }
            else if(is_scrolling_canvas()) {
                // Canvas mode: button i always shows data element i.
                int data_idx = 0;
                m_display_btns.ForEach((d) => {
                    d.SetData(m_data_els[data_idx++]);
                });
            }
            else {
                // Windowed mode starts at the window's low end; a non-scrolling list starts at 0.
                int data_idx = m_list_scrolls ? m_display_low_idx : 0;
                m_display_btns.ForEach((d) => {
                    d.SetData(m_data_els[data_idx++]);
                });
            }
        }
        /// <summary>
        /// Shows arrows based on the selection only when more rows are visible than the window
        /// holds. Otherwise both arrows turn off. Only animators active in the hierarchy are
        /// driven.
        /// </summary>
        protected void show_or_hide_arrows() {
            if(has_enough_items_to_scroll()) {
                if(m_decrement_arrow_anim != null && m_decrement_arrow_anim.isActiveAndEnabled) {
                    determine_decrement_arrow_visibility();
                }
                if(m_increment_arrow_anim != null && m_increment_arrow_anim.isActiveAndEnabled) {
                    determine_increment_arrow_visibility();
                }
            }
            else {
                // turn off arrows
                if(m_decrement_arrow_anim != null && m_decrement_arrow_anim != null && m_decrement_arrow_anim.isActiveAndEnabled) {
                    m_anim_sys.PlayDecoration(decrement_arrow.turn_off_anim);
                }
                if(m_increment_arrow_anim != null && m_increment_arrow_anim != null && m_increment_arrow_anim.isActiveAndEnabled) {
                    m_anim_sys.PlayDecoration(increment_arrow.turn_off_anim);
                }
            }
        }

        /// <summary>
        /// Called at the end of init_list_controller, so the arrow states exist before
        /// show_or_hide_arrows plays them.
        /// </summary>
        protected void create_arrow_animations() {
            if(m_decrement_arrow_anim != null) {
                decrement_arrow = new ArrowAnims(m_decrement_arrow_anim);
            }
            if(m_increment_arrow_anim != null) {
                increment_arrow = new ArrowAnims(m_increment_arrow_anim);
            }
            show_or_hide_arrows();
        }

        /// <summary>
        /// The decrement arrow turns off when the controller is disabled or the selection is at or
        /// above the first selectable entry. In unmarked mode it depends on whether the window can
        /// move up one row.
        /// </summary>
        void determine_decrement_arrow_visibility() {
            bool selectable_min = !is_enabled() || at_lowest_value(m_selected_data_idx);
            if(m_selected_is_unmarked) {
                selectable_min = !can_scroll_window_low_idx(m_display_low_idx - 1);
            }

            if(m_decrement_arrow_anim != null && m_decrement_arrow_anim.isActiveAndEnabled) {
                m_anim_sys.PlayDecoration(selectable_min ? decrement_arrow.turn_off_anim : decrement_arrow.normal_anim);
            }
        }

        /// <summary>
        /// Mirror for the increment arrow, using the last selectable entry or whether the window
        /// can move down one row.
        /// </summary>
        void determine_increment_arrow_visibility() {
            bool selectable_max = !is_enabled() || at_highest_value(m_selected_data_idx);
            if(m_selected_is_unmarked) {
                selectable_max = !can_scroll_window_high_idx(m_display_high_idx + 1);
            }

            if(m_increment_arrow_anim != null && m_increment_arrow_anim.isActiveAndEnabled) {
                m_anim_sys.PlayDecoration(selectable_max ? increment_arrow.turn_off_anim : increment_arrow.normal_anim);
            }
        }

        /// <summary>
        /// Rebinds only the button currently showing data_idx, after a by-id change to that
        /// element.
        /// </summary>
        void update_visual_element(int data_idx) {
            // only update visible
            if(m_list_scrolls) {
                // Canvas mode maps buttons one-to-one, so the data index is the button index.
                if(m_scrolls_canvas) {
                    m_display_btns[data_idx].SetData(m_data_els[data_idx]);
                }
                else {
                    // The high end is recomputed first because a visibility change can shift which
                    // rows fit.
                    m_display_high_idx = DORNEMEXMath.iMin(m_data_els.Count - 1, find_visible_index_high(m_display_low_idx, m_window_size));

                    bool visible_on_screen = data_idx >= m_display_low_idx && !(data_idx > m_display_high_idx);
                    // Blank lines are skipped by find_visible_index_high, so a blank row within
                    // window_size slots of the low end is still rebound.
                    bool blank_line_on_screen = data_idx >= m_display_low_idx && data_idx < m_display_low_idx + m_window_size
                        && m_data_els[data_idx].IsBlankLine();
                    if(visible_on_screen || blank_line_on_screen) {
                        m_display_btns[data_idx - m_display_low_idx].SetData(m_data_els[data_idx]);
                    }
                }
            }
            else {

                // Plain list: the button is found by offset from the selection. Example: selection
                // data 3 on button 3 puts data 5 on button 5.
                int data_idx_offset = data_idx - m_selected_data_idx;
                int display_idx = m_selected_display_idx + data_idx_offset;
                m_display_btns[display_idx].SetData(m_data_els[data_idx]);
            }
        }

        /// <summary>
        /// Overrides the starting selection with the stored id's index when found. A null, empty or
        /// unknown id leaves it unchanged. The display index set here is corrected later by the
        /// scroll update.
        /// </summary>
        protected void init_selected_from_history() {
            string init_selection = screen_history_get_selection();
            if(init_selection == null) return;
            if(init_selection == string.Empty) return;
            
            for(int i = 0; i < m_data_els.Count; ++i) {
                if(m_data_els[i].GetId() == init_selection) {
                    m_selected_data_idx = i;
                    m_selected_display_idx = i;
                    break;
                }
            }
        }
        /// <summary>
        /// Sets up the controller from new lists. It may be called again, so highlight changes are
        /// computed against the previous state.
        /// </summary>
        protected virtual void init_list_controller(
            List<TDataElement> data_els,
            List<TVisualElement> display_btns,
            string starting_id,
            DORNEMEXAnimationSystem anim_system
        ){
            // Captured before any reset so the button highlighted by an earlier init can be
            // deselected.
            int prior_anim_selected_display_idx = m_selected_display_idx;
            m_anim_sys = anim_system;
            m_scroll_unlocked = true;
            for(int i = 0; i < display_btns.Count; ++i) {
                display_btns[i].SetAnimSystem(anim_system);
            }

            m_data_els = data_els;
            m_display_btns = display_btns;
            m_list_loops = m_list_loops && (data_els.Count > 2);

            // Edges must be set before is_enabled, which depends on them.
            init_low_edge();
            init_high_edge();

            // A disabled controller or an unknown starting id leaves the selection at -1.
            var sel_data_idx = is_enabled() ? get_idx_of(starting_id) : -1;

            m_selected_data_idx = sel_data_idx;
            m_selected_display_idx = sel_data_idx;
            if(!m_does_not_listen_to_screen_history) {
                init_selected_from_history();
            }

            // The centered layout has no window; its binding happens in
            // update_data_to_display_connections.
            if(m_list_keeps_selected_centered) {
            }
            else if (m_list_scrolls) {
                // Start with the window ending at the first selectable entry, e.g. edge 7 with a
                // window of 5 gives low 3, clamped at 0. Then move it to include the selection.
                m_display_low_idx = DORNEMEXMath.iMax(m_low_selectable_edge_idx - m_window_size + 1, 0);
                m_display_high_idx = DORNEMEXMath.iMin(m_data_els.Count - 1, find_visible_index_high(m_display_low_idx, m_window_size));
                update_scroll_window_by_selected();
            }
            else {
                // The -1 pair marks that no window is used.
                m_display_low_idx = -1;
                m_display_high_idx = -1;
            }

            update_data_to_display_connections();

            if(!m_selected_is_unmarked && is_enabled()) {

                // Bounds checks are needed because the prior index may be -1 or from a different
                // button list.
                if(prior_anim_selected_display_idx != m_selected_display_idx
                        && prior_anim_selected_display_idx >= 0
                        && prior_anim_selected_display_idx < m_display_btns.Count) {
                    StartCoroutine(AnimationHelper.MaybePlayAnimation(m_anim_sys, m_display_btns[prior_anim_selected_display_idx], "VisualOnDeselected"));
                    m_display_btns[prior_anim_selected_display_idx].OnDeselected();
                }
                if(m_selected_display_idx >= 0 && m_selected_display_idx < m_display_btns.Count) {
                    StartCoroutine(AnimationHelper.MaybePlayAnimation(m_anim_sys, m_display_btns[m_selected_display_idx], "VisualOnSelected"));
                    m_display_btns[m_selected_display_idx].OnSelected();
                }
            }
            create_arrow_animations();
        }

        /// <summary>
        /// Plays the pressed state on the decrement arrow, or pressed-and-off when the target
        /// reaches the top. Example: edge 2, selection 3, target 2 gives pressed-and-off. The
        /// increment arrow is refreshed from the same target. When the list cannot scroll or is
        /// disabled, both arrows turn off.
        /// </summary>
        protected void play_decrement_arrow_anim() {
            if(has_enough_items_to_scroll() && is_enabled()) {
                if(m_decrement_arrow_anim != null) {
                    bool selectable_min = at_lowest_value(get_next_selectable_low_idx(m_selected_data_idx, 1));
                    if(m_selected_is_unmarked) {
                        selectable_min = !can_scroll_window_low_idx(m_display_low_idx - 1);
                    }
                    m_anim_sys.PlayDecoration(
                        selectable_min ?
                        decrement_arrow.pressed_and_turn_off_anim :
                        decrement_arrow.pressed_anim
                    );
                }
                if(m_increment_arrow_anim != null) {
                    m_anim_sys.PlayDecoration(
                        at_highest_value(
                            get_next_selectable_low_idx(m_selected_data_idx, 1)) ?
                            increment_arrow.turn_off_anim :
                            increment_arrow.normal_anim);
                }
            }
            else {
                if(m_decrement_arrow_anim != null) {
                    m_anim_sys.PlayDecoration(decrement_arrow.turn_off_anim);
                }

                if(m_increment_arrow_anim != null) {
                    m_anim_sys.PlayDecoration(increment_arrow.turn_off_anim);
                }
            }
        }

        /// <summary>
        /// Mirror for moving down: pressed or pressed-and-off on the increment arrow, and the
        /// decrement arrow refreshed from the downward target.
        /// </summary>
        protected void play_increment_arrow_anim() {
            if(has_enough_items_to_scroll() && is_enabled()) {
                if(m_increment_arrow_anim != null) {

                    bool selectable_max = at_highest_value(get_next_selectable_high_idx(m_selected_data_idx, 1));
                    if(m_selected_is_unmarked) {
                        selectable_max = !can_scroll_window_high_idx(m_display_high_idx + 1);
                    }
                    m_anim_sys.PlayDecoration(
                        selectable_max ?
                        increment_arrow.pressed_and_turn_off_anim:
                        increment_arrow.pressed_anim
                    );
                }
                if(m_decrement_arrow_anim != null) {
                    m_anim_sys.PlayDecoration(
                        at_lowest_value(
                            get_next_selectable_high_idx(m_selected_data_idx, 1)) ?
                            decrement_arrow.turn_off_anim :
                            decrement_arrow.normal_anim);
                }
            }
            else {
                if(m_decrement_arrow_anim != null) {
                    m_anim_sys.PlayDecoration(decrement_arrow.turn_off_anim);
                }

                if(m_increment_arrow_anim != null) {
                    m_anim_sys.PlayDecoration(increment_arrow.turn_off_anim);
                }
            }
        }


        /// <summary>
        /// A move that would wrap from the top edge is allowed only while scrolling is unlocked,
        /// i.e. the first press after all directions were released. Returns false when refused.
        /// </summary>
        protected bool do_decrement_selected() {
            bool at_wrap = will_wrap_on_up_at_value(m_selected_data_idx);

            if(!at_wrap || m_scroll_unlocked) {

                // Every accepted attempt locks, so a held key cannot wrap around repeatedly.
                m_scroll_unlocked = false;

                bool success = false;
                // Centered mode moves the selection and rebinds directly, without update_selected.
                if(m_list_keeps_selected_centered) {
                    play_decrement_arrow_anim();
                    int next_low_idx = get_next_selectable_low_idx(m_selected_data_idx, 1);
                    if(next_low_idx > -1) {
                        m_selected_data_idx = next_low_idx;
                        update_list_with_selected_as_center();
                    }
                }
                else if(m_selected_data_idx > m_low_selectable_edge_idx || m_list_loops) {
                    play_decrement_arrow_anim();
                    update_selected(get_next_selectable_low_idx(m_selected_data_idx, 1), 1);
                    success = true;
                }


                return success;
            }
            else {
                return false;
            }

        }

        /// <summary>
        /// Downward mirror: wrapping from the last selectable entry needs the unlocked state. The
        /// -1 marks a downward move.
        /// </summary>
        protected bool do_increment_selected() {
            bool at_wrap = will_wrap_on_down_at_value(m_selected_data_idx);
            if(!at_wrap || m_scroll_unlocked) {
                m_scroll_unlocked = false;

                bool success = false;
                if(m_list_keeps_selected_centered) {
                    play_increment_arrow_anim();
                    int next_high_idx = get_next_selectable_high_idx(m_selected_data_idx, 1);
                    if(next_high_idx > -1) {
                        m_selected_data_idx = next_high_idx;
                        update_list_with_selected_as_center();
                    }
                }
                else if(m_selected_data_idx < m_high_selectable_edge_idx || m_list_loops) {
                    play_increment_arrow_anim();
                    update_selected(get_next_selectable_high_idx(m_selected_data_idx, 1), -1);
                    success = true;
                }

                return success;
            }
            else {
                return false;
            }
        }
        /// <summary>
        /// Coroutine variant with no wrap lock. It yields the success flag last, for
        /// DORNEMEXCoroutine&lt;bool&gt; to report.
        /// </summary>
        protected IEnumerator do_animated_decrement_selected() {

            bool success = false;

            if(m_selected_data_idx > m_low_selectable_edge_idx || m_list_loops) {
                play_decrement_arrow_anim();
                yield return update_animated_selected(get_next_selectable_low_idx(m_selected_data_idx, 1), 1);
                success = true;

            }

            yield return success;
        }

        protected IEnumerator do_animated_increment_selected() {

            bool success = false;
            if(m_selected_data_idx < m_high_selectable_edge_idx || m_list_loops) {
                play_increment_arrow_anim();
                yield return update_animated_selected(get_next_selectable_high_idx(m_selected_data_idx, 1), -1);
                success = true;
            }

            yield return success;

        }

        /// <summary>
        /// Virtual wrappers so subclasses can replace the move behaviour while keeping
        /// do_increment_selected available.
        /// </summary>
        protected virtual bool increment_selected() {
            return do_increment_selected();
        }
        protected virtual bool decrement_selected() {
            return do_decrement_selected();
        }

        /// <summary>
        /// Wraps the animated move so callers can await it and read its bool result.
        /// </summary>
        protected DORNEMEXCoroutine<bool> increment_animated_selected() {
            return DORNEMEXCoroutine<bool>.Start("IncrementSelected", do_animated_increment_selected());
        }
        protected DORNEMEXCoroutine<bool> decrement_animated_selected() {
            return DORNEMEXCoroutine<bool>.Start("DecrementSelected", do_animated_decrement_selected());
        }

        /// <summary>
        /// Clamps the selection into the window after a shift, e.g. window 4..8 with selection 3
        /// gives 4.
        /// </summary>
        protected void update_selected_within_window(int direction) {
            int raw_update_idx = DORNEMEXMath.iMin(m_display_high_idx, m_selected_data_idx);
            raw_update_idx = DORNEMEXMath.iMax(m_display_low_idx, raw_update_idx);

            update_selected(raw_update_idx, direction);
        }
        /// <summary>
        /// Shifts the window up one row. If update_scroll_window refuses, no arrow or selection
        /// change happens.
        /// </summary>
        protected bool do_decrement_window() {
            bool success = false;

            success = update_scroll_window(m_display_low_idx - 1, m_display_high_idx - 1);

            if(success) {
                play_decrement_arrow_anim();
                update_selected_within_window(1);
            }

            return success;
        }
        /// <summary>
        /// Shifts the window down one row, then pulls the selection back inside it.
        /// </summary>
        protected bool do_increment_window() {
            bool success = false;
            success = update_scroll_window(m_display_low_idx + 1, m_display_high_idx + 1);

            if(success) {
                play_increment_arrow_anim();
                update_selected_within_window(-1);
            }

            return success;
        }

        protected bool increment_window() {
            return do_increment_window();
        }
        protected bool decrement_window() {
            return do_decrement_window();
        }

        /// <summary>
        /// True at or before the first selectable index, which includes the -1 returned by failed
        /// searches.
        /// </summary>
        protected bool at_lowest_value(int idx_to_check) {
            if(idx_to_check > m_low_selectable_edge_idx) {
                return false;
            }
            return true;
        }
        /// <summary>
        /// True at or past the last selectable index.
        /// </summary>
        protected bool at_highest_value(int idx_to_check) {
            if(idx_to_check < m_high_selectable_edge_idx) {
                return false;
            }
            return true;
        }
        /// <summary>
        /// A wrap can only happen when looping is on and the index sits exactly on the edge.
        /// </summary>
        protected bool will_wrap_on_up_at_value(int idx_to_check) {
            if(m_list_loops && idx_to_check == m_low_selectable_edge_idx) {
                return true;
            }
            return false;
        }
        protected bool will_wrap_on_down_at_value(int idx_to_check) {
            if(m_list_loops && idx_to_check == m_high_selectable_edge_idx) {
                return true;
            }
            return false;
        }
        #endregion

        #region Data element functions
        protected int get_selectable_elements() {
            int selectable_counter = 0;
            for(int i = 0; i < m_data_els.Count; ++i) {
                if(m_data_els[i].IsSelectable()) ++selectable_counter;
            }
            return selectable_counter;
        }
        /// <summary>
        /// Returns the first element whose id matches, or -1. The public by-id methods index with
        /// the result directly, so the id must exist.
        /// </summary>
        protected int get_idx_of(string id) {
            for(int i = 0; i < m_data_els.Count; ++i) {
                if(m_data_els[i].GetId() == id) {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns the payload of the next selectable entry below the selection. At the last
        /// selectable entry it uses data index 0. Disabled controllers return default.
        /// </summary>
        virtual protected TPayload get_next_high_payload<TPayload>() {
            bool enabled = is_enabled();
            if(!enabled) return default(TPayload);
            
            int do_not_loop_end_id = m_selected_data_idx < m_high_selectable_edge_idx ? get_next_selectable_high_idx(m_selected_data_idx, 1) : 0;
            return m_data_els[do_not_loop_end_id].GetPayload<TPayload>();
        }

        /// <summary>
        /// Returns the payload above the selection. At the first selectable entry it uses the last
        /// data element.
        /// </summary>
        virtual protected TPayload get_next_low_payload<TPayload>() {
            bool enabled = is_enabled();
            if(!enabled) return default(TPayload);
            
            int do_not_loop_start_id = m_selected_data_idx > m_low_selectable_edge_idx ? get_next_selectable_low_idx(m_selected_data_idx, 1) : m_data_els.Count - 1;
            return m_data_els[do_not_loop_start_id].GetPayload<TPayload>();
        }

        /// <summary>
        /// Empty here. SetEnabled calls it before refreshing arrows and highlights.
        /// </summary>
        virtual protected void set_enabled(bool enabled){}
        #endregion

        #region sounds 
        /// <summary>
        /// Limits the bonk sound to once per run of failed moves. A successful move or releasing
        /// all directions clears it.
        /// </summary>
        bool bonked = false;
        protected void play_select_sounds(bool select_succeeded) {
            if(m_plays_sound) {
                if(select_succeeded) {
                    DORNEMEXAudio.PlayUISound(UISound.Select);
                    bonked = false;
                }
                else {
                    if(!bonked) {
                        DORNEMEXAudio.PlayUISound(UISound.Bonk);
                    }
                    bonked = true;
                }
            }
        }
        #endregion


        #region External functions

        /// <summary>
        /// Direction is old minus new, e.g. moving from 5 to 2 gives 3, positive for upward. Does
        /// nothing when the id is already selected.
        /// </summary>
        public void SetSelectedById(string id) {
            if(!is_enabled()) return;
            int new_idx = get_idx_of(id);
            if(new_idx != m_selected_data_idx) {
                int direction = m_selected_data_idx - new_idx;
                update_selected(new_idx, direction);
            }
        }

        /// <summary>
        /// Selects the first selectable entry at or after idx. Does nothing if there is none.
        /// </summary>
        public void SetSelectedByIdx(int idx) {
            if(!is_enabled()) return;
            int count = m_data_els.Count;
            for(int i = idx; i < count; ++i) {
                if(m_data_els[i].IsSelectable()) {
                    int direction = m_selected_data_idx - i;
                    update_selected(i, direction);
                    return;
                }
            }
        }

        /// <summary>
        /// Recomputes the edges and rebuilds the window so the selection keeps its visible offset
        /// from the window's top.
        /// </summary>
        public void ResetScrollWindow() {
            if(!is_enabled()) return;
            init_low_edge();
            init_high_edge();
            m_display_low_idx = DORNEMEXMath.iMax(m_low_selectable_edge_idx - m_window_size + 1, 0);
            m_display_high_idx = DORNEMEXMath.iMin(m_data_els.Count - 1, find_visible_index_high(m_display_low_idx, m_window_size));
            // The offset is measured against the default window that ends at the first selectable
            // entry.
            m_selected_offset_from_low_idx = find_offset_to_visible(m_selected_data_idx, m_display_low_idx);

            m_display_low_idx = m_selected_data_idx;
            if(m_selected_offset_from_low_idx > 0) {
                m_display_low_idx = get_next_visible_low_idx(m_selected_data_idx, m_selected_offset_from_low_idx);
            }
            // At the first selectable entry, leading non-selectable rows are shown.
            if(m_selected_data_idx == m_low_selectable_edge_idx) {
                m_display_low_idx = m_low_visible_edge_idx;
            }
            m_display_high_idx = DORNEMEXMath.iMin(m_data_els.Count - 1, find_visible_index_high(m_display_low_idx, m_window_size));

            update_scroll_window(m_display_low_idx, m_display_high_idx);

            // Edges are recomputed again and the arrows refreshed for the new window.
            UpdateControllerSelectableEdges();
        }

        /// <summary>
        /// Runs the interact animation and the button's OnInteracted together through
        /// ParallelCoroutine on the selected button.
        /// </summary>
        public virtual IEnumerator Interact()
        {
            List<IEnumerator> animations = new List<IEnumerator>();
            animations.Add(AnimationHelper.MaybePlayAnimation(m_anim_sys, m_display_btns[m_selected_display_idx], "VisualOnInteract"));
            animations.Add(m_display_btns[m_selected_display_idx].OnInteracted());
            
			yield return ParallelCoroutine.StartCoroutine(animations);
        }

        public virtual T GetSelectedPayload<T>() {
            return m_data_els[m_selected_data_idx].GetPayload<T>();
        }

        /// <summary>
        /// Changes only the enabled flag; rebinding the button shows the new state.
        /// </summary>
        public void SetIsEnabledById(string id, bool enabled) {
            int idx = get_idx_of(id);
            m_data_els[idx].SetIsEnabled(enabled);
            update_visual_element(idx);
        }
        /// <summary>
        /// Selects the id, forces it selectable, recomputes the edges, then returns the window to
        /// the top of the visible list.
        /// </summary>
        public void ResetListsPosition(string id) {
            int idx = get_idx_of(id);
            update_selected_immediate(idx, -1);
            m_data_els[idx].SetIsSelectable(true);
            update_visual_element(idx);

            init_low_edge();
            init_high_edge();

            int top_idx = DORNEMEXMath.iMin(m_data_els.Count - 1, find_visible_index_high(m_low_visible_edge_idx, m_window_size));
            update_scroll_window(m_low_visible_edge_idx, top_idx);

            m_selected_offset_from_low_idx = find_offset_to_visible(m_selected_data_idx, m_display_low_idx);


        }
        /// <summary>
        /// If the selected entry becomes unselectable, the selection first moves to the nearest
        /// selectable entry above, else below. Looping is off during this search so it cannot jump
        /// to the far end.
        /// </summary>
        public void SetIsSelectableById(string id, bool is_selectable) {
            if(!is_enabled()) return;

            bool prior_loops = m_list_loops;
            m_list_loops = false;
            int idx = get_idx_of(id);
            if(!is_selectable && idx == m_selected_data_idx) {

                int next_selectable_down_idx = get_next_selectable_low_idx(m_selected_data_idx, 1);
                if(next_selectable_down_idx > -1) {
                    update_selected_immediate(next_selectable_down_idx, -1);
                }
                else {
                    next_selectable_down_idx = get_next_selectable_high_idx(m_selected_data_idx, 1);
                    if(next_selectable_down_idx > -1) {
                        update_selected_immediate(next_selectable_down_idx, 1);
                    }
                }
            }
            m_list_loops = prior_loops;

            // The flag is applied after the move so the searches, which skip the current index,
            // are unaffected.
            m_data_els[idx].SetIsSelectable(is_selectable);
            update_visual_element(idx);

            init_low_edge();
            init_high_edge();
        }
        /// <summary>
        /// For batch changes. The edges, and with them looping, arrows and enablement, stay stale
        /// until UpdateControllerSelectableEdges runs.
        /// </summary>
        public void SetIsSelectableByIdWithoutRedoingBounds(string id, bool is_selectable) {
            if(!is_enabled()) return;

            int idx = get_idx_of(id);
            m_data_els[idx].SetIsSelectable(is_selectable);
            update_visual_element(idx);
        }
        /// <summary>
        /// Visibility changes do not recompute the edges or the window.
        /// </summary>
        public void SetIsVisibleById(string id, bool is_visible) {
            int idx = get_idx_of(id);
            m_data_els[idx].SetIsVisible(is_visible);
            update_visual_element(idx);
        }

        public bool GetIsEnabledById(string id) {
            int idx = get_idx_of(id);
            return m_data_els[idx].IsEnabled();
        }

        public bool GetIsSelectableById(string id) {
            int idx = get_idx_of(id);
            return m_data_els[idx].IsSelectable();
        }

        public bool GetIsVisibleById(string id) {
            int idx = get_idx_of(id);
            return m_data_els[idx].IsVisible();
        }

        /// <summary>
        /// Calls the hook, refreshes the arrows, then highlights or unhighlights the selected
        /// button. It does not write m_enabled.
        /// </summary>
        public void SetEnabled(bool enabled) {

            set_enabled(enabled);

            if(has_enough_items_to_scroll()) {
                if(m_increment_arrow_anim != null) {
                    determine_increment_arrow_visibility();
                }
                if(m_decrement_arrow_anim != null) {
                    determine_decrement_arrow_visibility();
                }
            }
            else {
                // turn off arrows
                if(m_decrement_arrow_anim != null && m_decrement_arrow_anim.isActiveAndEnabled) {
                    m_anim_sys.PlayDecoration(decrement_arrow.turn_off_anim);
                }
                if(m_increment_arrow_anim != null && m_increment_arrow_anim.isActiveAndEnabled) {
                    m_anim_sys.PlayDecoration(increment_arrow.turn_off_anim);
                }
            }

            if(m_display_btns != null && m_display_btns.Count > 0 && m_selected_display_idx > -1) {
                if(enabled) {
                    m_display_btns[m_selected_display_idx].OnSelected();
                }
                else {
                    m_display_btns[m_selected_display_idx].OnDeselected();
                }
            }

        }
        public int GetVisibleListSize() {
            return m_window_size;
        }
        /// <summary>
        /// Stored only. The window is not rebuilt until a later reset or reinit.
        /// </summary>
        public void SetVisibleListSize(int size) {
            m_window_size = size;
        }
        
        public TDataElement GetDataElement(string id) {
            int idx = get_idx_of(id);
            return m_data_els[idx];
        }
        /// <summary>
        /// Replaces the element in place and rebinds its button. The edges are not recomputed.
        /// </summary>
        public void UpdateDataElement(string id, TDataElement data) {
            int idx = get_idx_of(id);
            m_data_els[idx] = data;
            update_visual_element(idx);
        }

        public void UpdateControllerSelectableEdges() {
            init_low_edge();
            init_high_edge();
            show_or_hide_arrows();
        }

        /// <summary>
        /// Returns an empty string while disabled, because the selection index may be -1.
        /// </summary>
        public string GetCurrentSelectedID() {
            bool enabled = is_enabled();
            if(!enabled) return string.Empty;
            return m_data_els[m_selected_data_idx].GetId();
        }

        public bool IsEnabled() {
            return is_enabled();
        }
        #endregion
    }
}
