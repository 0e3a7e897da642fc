/*
 * Remembers which item was selected on each UI screen so focus can be restored as the user moves
 * between screens. Outside tab mode, entering a screen pushes a record on m_stack and leaving pops
 * it; only a screen entered on an empty stack uses a record kept in m_selection_storage, so just
 * that root level outlives its visit. In tab mode the stack is left alone, the selection id
 * becomes tab and item joined by a backslash, and the last item per tab is cached in
 * m_tab_select_live. The setters write to m_cur_screen, which only non-tab entry sets, so a screen
 * must have been entered that way first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DORNEMEX.UI.MachUI;

namespace DORNEMEX.UI
{

    public class UIScreenHistory : DORNEMEX.Types.Singleton<UIScreenHistory>
    {
        private const bool VERBOSE                  = false;
        private const bool VERBOSE_LOG_LISTS        = false;

        /// <summary>
        /// Selection record keyed by screen Type; selection_id starts null and holds an item id or,
        /// in tab mode, a tab id with an optional backslash and item.
        /// </summary>
        public class ScreenHistoryStruct
        {
            public Type                     handler;

            public string                   selection_id;

            public ScreenHistoryStruct(Type screen )
            {
                handler = screen;

                selection_id = null;
            }
        }


        /// <summary>
        /// Holds one previous tab id while a nested screen is shown in tab mode; LeavingScreen puts
        /// it back.
        /// </summary>
        string                                      saved_tab_name;
        string                                      current_tab_id;
        string                                      current_selection_name;

        public ScreenHistoryStruct                  m_cur_screen;

        public List<ScreenHistoryStruct>            m_selection_storage = new List<ScreenHistoryStruct>();

        public Stack<ScreenHistoryStruct>           m_stack = new Stack<ScreenHistoryStruct>();

        bool                                        m_tab_mode;
        /// <summary>
        /// Selection present when the current screen was entered; compared on leaving the root
        /// screen to see whether the choice changed.
        /// </summary>
        string                                      m_last_valid_choice_on_this_screen;

        /// <summary>
        /// While true, SetSelected, TabSetSelected and ClearSelected return without changing
        /// anything; entering a screen outside tab mode resets it to false.
        /// </summary>
        bool                                        m_ignore_input;

        /// <summary>
        /// Remembered item per tab; selected_item is null when only the tab is known.
        /// </summary>
        class tab_select
        {
            public string           tab;
            public string           selected_item;

            public tab_select( string tab_name, string selected_name )
            {
                tab = tab_name;
                selected_item = selected_name;
            }

            public tab_select( string tab_name )
            {
                tab = tab_name;
                selected_item = null;
            }
        }

        List<tab_select>                            m_tab_select_live = new List<tab_select>();

        private static bool IsVerbose()
        {
            return VERBOSE;
        }

        static bool ShouldShowLists()
        {
            return IsVerbose() && VERBOSE_LOG_LISTS;
        }

        /// <summary>
        /// Undoes the tab swap made on entry; only one previous tab is kept, so a second nested
        /// entry overwrites the first saved one.
        /// </summary>
        public void LeavingScreen()
        {
            if(m_tab_mode && saved_tab_name != null )
            {
                current_tab_id = saved_tab_name;
                saved_tab_name = null;
            }
        }

        public void SelectionStorageSetCurrentScreen( Type currentScreen, IMachScreenHandler handler )
        {
            if(m_tab_mode)
            {
                saved_tab_name = current_tab_id;
                current_tab_id = handler.GetScreenId();
            }
            else
            {
                //find in selection storage
                ScreenHistoryStruct cur_screen;
                // Only the root screen reuses a stored record, so its selection survives leaving
                // and re-entering; deeper screens get a fresh empty record each visit.
                if (m_stack.Count == 0)
                {
                    cur_screen = FindScreenInStorage(currentScreen);
                }
                else
                {
                    cur_screen = new ScreenHistoryStruct(currentScreen);
                }

                m_stack.Push(cur_screen);
                m_cur_screen = cur_screen;

                // Read after m_cur_screen is set so it reflects the selection restored for this
                // screen.
                m_last_valid_choice_on_this_screen = SelectionStorageGetSelected();

                m_ignore_input = false;

                if (IsVerbose())
                {
                    LogCurrentList();
                }
            }
        }

        public void SelectionStorageIgnoreInput( bool ignore_input )
        {
            m_ignore_input = ignore_input;
        }

        public bool GetSelectionStorageIgnoreInput()
        {
            return m_ignore_input;
        }

        public void SelectionStorageLeaveCurrentScreen()
        {
            if(m_tab_mode)
            {
                return;
            }

            //can't pop first selection and must change a screen from the original selection to trim the choices.
            if (m_stack.Count == 1 && m_last_valid_choice_on_this_screen != null)
            {
                string cur_sel = SelectionStorageGetSelected();
                // Leaving the root with a different choice than on entry removes the stored
                // records listed after this screen.
                if (cur_sel != null && m_last_valid_choice_on_this_screen != cur_sel)
                {
                    SelectionStorageClearChoicesAfterCurrent();
                }

            }

            // Pop throws InvalidOperationException if the stack is empty, so each call must follow
            // an entry outside tab mode.
            m_stack.Pop();
            if (m_stack.Count > 0)
            {
                m_cur_screen = m_stack.Peek();
            }
            else
            {
                m_cur_screen = null;
            }
        }

        public bool GetTabMode()
        {
            return m_tab_mode;
        }


        public void SetTabMode( bool tab_mode_on )
        {
            m_tab_mode = tab_mode_on;

            // Switching mode in either direction forgets all cached per-tab items.
            m_tab_select_live.Clear();
        }

        public void SelectionStorageTabSetSelected(string selection_id)
        {
            if (m_ignore_input)
            {
                return;
            }

            current_tab_id = selection_id;

            current_selection_name = null;

            // Do a lookup
            for (int t = 0; t < m_tab_select_live.Count; t++)
            {
                // First match wins, so an earlier entry for a tab hides later ones appended by
                // SelectionStorageGetSelected.
                if( m_tab_select_live[t].tab == current_tab_id )
                {
                    current_selection_name = m_tab_select_live[t].selected_item;
                    break;
                }
            }
            
            if( current_selection_name != null )
            {
                // Example: tab Gear with cached item Sword gives Gear\Sword; with no cached item
                // the id is just Gear.
                m_cur_screen.selection_id = current_tab_id + '\\' + current_selection_name;
            }
            else
            {
                m_cur_screen.selection_id = current_tab_id;
            }


            if (IsVerbose())
            {
                LogCurrentList();
            }
        }


        /// <summary>
        /// this flattens the selection for the storage top level to ignore any tab information.
        /// </summary>
        public string SelectionStorageTabGetSelected()
        {
            if (IsVerbose())
            {
                LogCurrentList();
            }


            if (m_cur_screen != null)
            {
                if (m_cur_screen.selection_id != null)
                {
                    // Returns only the tab part: Gear\Sword gives Gear; an id without a separator
                    // is returned whole.
                    string[] divided_id = m_cur_screen.selection_id.Split('\\');

                    return divided_id[0];
                }
                else
                {
                    return m_cur_screen.selection_id;
                }
            }

            return null;
        }



        public void SelectionStorageSetSelected(string selection_id)
        {
            if (m_ignore_input)
            {
                return;
            }

            if( m_tab_mode )
            {
                // Prefixes the active tab so the record holds both parts, e.g. tab Map and item
                // North give Map\North.
                m_cur_screen.selection_id = current_tab_id + '\\' + selection_id;
            }
            else
            {
                m_cur_screen.selection_id = selection_id;
            }


            if ( m_tab_mode )
            {
                bool already_cached = false;

                // Do a lookup
                for (int t = 0; t < m_tab_select_live.Count; t++)
                {
                    // Updates the first cached entry for this tab, or adds one, so coming back to
                    // the tab can restore its item.
                    if (m_tab_select_live[t].tab == current_tab_id)
                    {
                        m_tab_select_live[t].selected_item = selection_id;
                        already_cached = true;
                        break;
                    }
                }

                if (!already_cached)
                {
                    m_tab_select_live.Add(new tab_select(current_tab_id, selection_id));
                }
            }

            if (IsVerbose())
            {
                LogCurrentList();
            }
        }

        public void SelectionStorageClearSelected()
        {
            if (m_ignore_input)
            {
                return;
            }

            m_cur_screen.selection_id = null;

            if (IsVerbose())
            {
                LogCurrentList();
            }
        }

        public string SelectionStorageGetSelected()
        {
            if (IsVerbose())
            {
                LogCurrentList();
            }


            if (m_cur_screen != null)
            {
                if (m_cur_screen.selection_id != null)
                {
                    string[] divided_id = m_cur_screen.selection_id.Split('\\');

                    if( m_tab_mode )
                    {
                        // In tab mode each read also appends a cache entry for the tab, without
                        // checking for an existing one.
                        if( divided_id.Length > 1 )
                        {
                            m_tab_select_live.Add(
                                new tab_select(divided_id[0], divided_id[1]));
                        }
                        else
                        {
                            m_tab_select_live.Add(new tab_select(divided_id[0]));
                        }
                    }

                    // Returns the item part when present: Gear\Sword gives Sword and plain Gear
                    // gives Gear; text after a second separator is dropped.
                    if ( divided_id.Length > 1)
                    {
                        return divided_id[1];
                    }
                    else
                    {
                        return divided_id[0];
                    }
                }
                else
                {
                    return null;
                }
            }

            return null;
        }

        public ScreenHistoryStruct FindScreenInStorage(Type screen_to_find )
        {
            // Matches by exact Type; a missing screen gets a new empty record appended, so this
            // never returns null.
            ScreenHistoryStruct found_storage = m_selection_storage.Find(ds => ds.handler == screen_to_find);
            
            if (found_storage != null)
            {
                return found_storage;
            }
            else
            {
                ScreenHistoryStruct new_storage = new ScreenHistoryStruct(screen_to_find);
                m_selection_storage.Add(new_storage);
                return new_storage;
            }
        }


        //assumes you're the current screen
        public void SelectionStorageClearChoicesAfterCurrent()
        {
            if (IsVerbose())
            {
                LogCurrentList();
            }
            // Dereferences m_cur_screen, so a screen must be current. Example: storage [A, B, C]
            // with current B at index 1 removes 3 - 1 - 1 = 1 record, C; a screen not in storage
            // (index -1) removes nothing.
            int index_of_node = m_selection_storage.FindIndex(ds => ds.handler == m_cur_screen.handler);
            if( index_of_node >= 0 )
            {
                //count - indexOfHistoryObject - 1
                int num_to_clear = m_selection_storage.Count - index_of_node - 1;
                if (num_to_clear > 0)
                {
                    m_selection_storage.RemoveRange(index_of_node + 1, num_to_clear);
                }
            }
        }

        public void ClearAll()
        {
            // m_cur_screen, the tab fields, m_ignore_input and the tab cache are left unchanged.
            m_selection_storage.Clear();
            m_stack.Clear();
        }

        public void LogCurrentList( bool force_log=false )
        {
            if ( ShouldShowLists() || force_log )
            {
                for (int i = m_selection_storage.Count - 1; i >= 0; i--)
                {
                }
            }
        }
    }
}
