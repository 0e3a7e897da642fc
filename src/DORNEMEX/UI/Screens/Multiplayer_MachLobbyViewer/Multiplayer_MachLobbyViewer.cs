/*
 * Drives a multiplayer lobby screen that shows race settings, a horizontal track picker and a
 * vertical entry list of drivers, and is controlled entirely through named messages. mach_init
 * registers every handler with the message registry, sets kiosk and default visibility, and
 * prepares the list animator. Most handlers simply toggle GameObjects or set text and sprites. The
 * entry list is the stateful part: "SetMaxUsersCount" and "SetUsers" build one data element per
 * slot, and later "UpdateUsers" messages rewrite those same elements in place, re-sort them and
 * put the selection back on the previously selected driver. Filler slots beyond the real users
 * hold AI personas when AI is enabled and blank rows otherwise.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.GameState;
using Image = UnityEngine.UI.Image;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.ElementControllers;

using TMPro;
using TMP_Text = TMPro.TextMeshProUGUI;

using UnityEngine;
using Text = UnityEngine.UI.Text;
using DORNEMEX.UI.MachUI;
using DORNEMEX.Utility;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using System.Linq;

namespace DORNEMEX.UI.Screens.Multiplayer_MachLobbyViewer
{
    /// <summary>
    /// Screen controller whose behaviour is reached only through the handlers registered in
    /// mach_init; the serialized fields are wired in the inspector and are used without null
    /// checks.
    /// </summary>
    public class Multiplayer_MachLobbyViewer : AMachScreen
    {
        /// <summary>
        /// Text written by the "SetCountdownDisplay" handler.
        /// </summary>
        [SerializeField] TextMeshProUGUI m_countdown_text = null;
        [SerializeField] GameObject m_spectate_command_display = null;
        [SerializeField] GameObject m_pause_command_display = null;
        [SerializeField] GameObject m_unpause_command_display = null;
        [SerializeField] GameObject m_blank_display = null;
        [SerializeField] GameObject m_countdown_display = null;

        /// <summary>
        /// League and host header elements; the four flag displays below each show a single boolean
        /// setting.
        /// </summary>
        [SerializeField] Image m_league_logo = null;
        [SerializeField] TextMeshProUGUI m_category_text = null;
        [SerializeField] TextMeshProUGUI m_host_name = null;
        [SerializeField] GameObject m_advanced_display = null;
        [SerializeField] GameObject m_custom_display = null;
        [SerializeField] GameObject m_ai_display = null;
        [SerializeField] GameObject m_damage_display = null;
        /// <summary>
        /// Shown when the competition display is off and hidden when it is on, the inverse of
        /// m_competition_displays.
        /// </summary>
        [SerializeField] GameObject[] m_regular_settings_displays = null;

        /// <summary>
        /// Every image in each array gets the same sprite, so the layout can show one logo in
        /// several places.
        /// </summary>
        [SerializeField] Image[] m_event_logos = null;
        [SerializeField] Image[] m_track_logos = null;
        [SerializeField] TextMeshProUGUI m_daytime_display = null;
        [SerializeField] TextMeshProUGUI m_lap_display = null;
        /// <summary>
        /// Every label here receives the same track name.
        /// </summary>
        [SerializeField] TextMeshProUGUI[] m_track_text = null;
        [SerializeField] TextMeshProUGUI m_length_wear_text = null;
        [SerializeField] GameObject m_stages_activate_display = null;
        [SerializeField] GameObject m_flags_black_only_display = null;
        [SerializeField] GameObject m_flags_all_relaxed_display = null;
        [SerializeField] GameObject m_flags_all_strict_display = null;

        /// <summary>
        /// Shows "current / max", for example "7 / 12" when seven users fill a twelve-slot lobby.
        /// </summary>
        [SerializeField] TextMeshProUGUI m_player_count_text = null;

        // button primitives
        [SerializeField] SmallTrackHorizontalListController m_horizontal_track_controller = null;
        /// <summary>
        /// Toggled by "ShowQualifyRank" and "HideQualifyRank".
        /// </summary>
        [SerializeField] GameObject m_qualify_rank = null;

        // competition display
        [SerializeField] GameObject[] m_competition_displays = null;
        [SerializeField] TextMeshProUGUI m_round_title = null;
        /// <summary>
        /// Set to an empty string during init and afterwards only by "SetCompetitionCountdown".
        /// </summary>
        [SerializeField] TextMeshProUGUI m_competiton_countdown = null;
        [SerializeField] TextMeshProUGUI m_personal_best_time = null;
        [SerializeField] Image m_rs_class_image = null;
        [SerializeField] TextMeshProUGUI m_rank_text = null;
        /// <summary>
        /// Only made visible when the player has a non-negative rank and the bracket size is
        /// positive.
        /// </summary>
        [SerializeField] TournamentPositionDisplay m_tournament_position_display = null;

        /// <summary>
        /// Upper bound on how many row objects are instantiated; lobbies with more slots than this
        /// reuse the same rows as the list scrolls.
        /// </summary>
        const int MAX_DISPLAY = 10;
        /// <summary>
        /// Slot count of the lobby; zero until "SetMaxUsersCount" arrives, in which case
        /// initialize_users adopts the size of the first user list.
        /// </summary>
        int MAX_USERS;

        /// <summary>
        /// When true, slots after the real users are filled with AI personas taken in order from
        /// the connection.
        /// </summary>
        bool m_uses_ai = false;
        /// <summary>
        /// Only ever goes from false to true, through set_uses_ai or set_advanced_display.
        /// </summary>
        bool m_has_special_settings = false;

        // entry controller prefab and references
        [SerializeField] MultiplayerEntryListVerticalMenuController m_vertical_user_menu = null;
        [SerializeField] Transform m_entry_list_attach_point = null;
        /// <summary>
        /// Prefab cloned for each visual row and parented under m_entry_list_attach_point.
        /// </summary>
        [SerializeField] MultiplayerEntryListDriverRow m_entry_list_prefab = null;
        /// <summary>
        /// Shows "PTS" outside competitions and is blanked inside them, matching whether points are
        /// passed to the rows.
        /// </summary>
        [SerializeField] TextMeshProUGUI m_pts_header_text = null;

        /// <summary>
        /// Row objects created so far; the list only grows, up to min(MAX_USERS, MAX_DISPLAY), and
        /// is shared with the vertical menu at Initialize.
        /// </summary>
        List<MultiplayerEntryListDriverRow> m_entry_list_visual_elements = new List<MultiplayerEntryListDriverRow>();
        /// <summary>
        /// One data element per lobby slot, real users first; after each sort an element's id is
        /// its zero-padded position, which is how the menu addresses rows.
        /// </summary>
        List<DORNEMEX.UI.Elements.MachElements.MultiplayerEntryListDriverRowDataElement> m_data_list = new List<DORNEMEX.UI.Elements.MachElements.MultiplayerEntryListDriverRowDataElement>();

        /// <summary>
        /// All darkeners in each array are switched together by the race mode and entry mode
        /// messages.
        /// </summary>
        [SerializeField] GameObject[] m_race_mode_darkeners = null;
        [SerializeField] GameObject[] m_entries_mode_darkeners = null;
        /// <summary>
        /// Each background is tinted with the online mode colour once in init_mode_color.
        /// </summary>
        [SerializeField] Image[] m_accent_backgrounds = null;
        /// <summary>
        /// Button prompts are shown or hidden and retitled by the matching "Set...Button" messages;
        /// the Y prompt's visibility can be queried back.
        /// </summary>
        [SerializeField] MUI_ButtonPrompt m_accept_button = null;
        [SerializeField] MUI_ButtonPrompt m_user_accept_button = null;
        [SerializeField] MUI_ButtonPrompt m_cancel_button = null;
        [SerializeField] MUI_ButtonPrompt m_alt_1_button = null;
        [SerializeField] MUI_ButtonPrompt m_alternate_alt_1_button = null;
        [SerializeField] MUI_ButtonPrompt m_alt_2_button = null;
        [SerializeField] MUI_ButtonPrompt m_scroll_up_down_button = null;

        /// <summary>
        /// Toggled by both "SetSetupActive" and "SetSetupEnabled".
        /// </summary>
        [SerializeField] GameObject m_setup_display = null;
        [SerializeField] GameObject m_setup_display_recommended = null;
        [SerializeField] GameObject m_setup_display_custom_race = null;
        [SerializeField] GameObject m_setup_display_custom_qualify = null;
        /// <summary>
        /// Highlight, canvas group and label for each setup choice are changed together by the
        /// select_* setup methods.
        /// </summary>
        [SerializeField] Image m_setup_highlight_recommended = null;
        [SerializeField] Image m_setup_highlight_custom_race = null;
        [SerializeField] Image m_setup_highlight_custom_qualify = null;

        [SerializeField] CanvasGroup m_setup_canvasgroup_recommended = null;
        [SerializeField] CanvasGroup m_setup_canvasgroup_custom_race = null;
        [SerializeField] CanvasGroup m_setup_canvasgroup_custom_qualify = null;

        [SerializeField] TextMeshProUGUI m_setup_display_recommended_text = null;
        [SerializeField] TextMeshProUGUI m_setup_display_custom_race_text = null;
        [SerializeField] TextMeshProUGUI m_setup_display_custom_qualify_text = null;

        /// <summary>
        /// Receives the recommended setup value wrapped in a MachBasicFloatElement.
        /// </summary>
        [SerializeField] MachVerticalList_Slider m_setup_recommended_slider = null;

        /// <summary>
        /// Shown for LAN kiosk clients at init and afterwards toggled by
        /// "ActivateKioskAffirmationRequest".
        /// </summary>
        [SerializeField] UnityEngine.UI.Graphic m_kiosk_affirm_participation = null;

        [SerializeField] UnityEngine.UI.Graphic m_kiosk_background = null;

        [SerializeField] Image m_champions_logo = null;

        /// <summary>
        /// Starts true, so user rows get -1 points until "ActivateCompetitionDisplay" is sent with
        /// false; read every time rows are built or updated.
        /// </summary>
        bool m_is_tournament = true;

        /// <summary>
        /// Minimal list data element that carries one float so the slider can read it through
        /// GetFloatValue.
        /// </summary>
        public class MachBasicFloatElement : AMachListDataElement
        {
            float m_float;

            public MachBasicFloatElement(float f)
            {
                m_float = f;
            }

            /// <summary>
            /// The id is the float's string form, so two elements with the same value share an id.
            /// </summary>
            public override string GetId()
            {
                return m_float.ToString();
            }

            public override float GetFloatValue()
            {
                return m_float;
            }
        }

        /// <summary>
        /// Stores the slot count and immediately creates any missing row objects so the list can
        /// show up to MAX_DISPLAY of them.
        /// </summary>
        void set_max_users(int value)
        {
            MAX_USERS = value;
            check_visual_entry_size();
        }

        /// <summary>
        /// Also records AI use in m_has_special_settings, which stays true even if AI is later
        /// turned off; m_uses_ai affects only rows built or updated afterwards.
        /// </summary>
        void set_uses_ai(bool uses)
        {
            m_has_special_settings = m_has_special_settings || uses;
            m_ai_display.SetActive(uses);
            m_uses_ai = uses;
        }

        void set_has_damage(bool has_damage)
        {
            m_damage_display.SetActive(has_damage);
        }

        void select_up()
        {
            m_vertical_user_menu.SelectUp();
        }

        void select_down()
        {
            m_vertical_user_menu.SelectDown();
        }

        /// <summary>
        /// Moves the selection up by one visible page minus one row, then forward to the first
        /// selectable entry, and only moves if that lands above the current entry. Example: visible
        /// size 5 and selected index 8 give 8 - 4 = 4; if entry 4 is not selectable but 5 is,
        /// selection moves to 5.
        /// </summary>
        void page_up()
        {
            string selected_user = m_vertical_user_menu.GetCurrentSelectedID();
            // Looks up the selected row's position in m_data_list by matching ids, which are
            // zero-padded positions after each sort.
            int selected_index = m_data_list.FindIndex(x => x.GetId() == selected_user);            
            int valid_index = selected_index - (m_vertical_user_menu.GetVisibleListSize() - 1);
            if (valid_index < 0)
            {
                valid_index = 0;
            }

            // increment to the first instance of a selectable player
            while (!((DORNEMEX.UI.Elements.MachElements.IMachMenuButtonDisplayable)m_data_list[valid_index]).IsSelectable() && valid_index < m_data_list.Count)
            {
                valid_index++;
            }

            // Never moves the selection down, so when no selectable entry lies above, the
            // selection stays put.
            if (valid_index < selected_index)
            {
                m_vertical_user_menu.SetSelectedById(m_data_list[valid_index].GetId());
            }
        }

        /// <summary>
        /// Mirror of page_up: jumps down one page minus one, clamps to the last slot, then steps
        /// back to a selectable entry. Example: 20 slots, selected 17, visible 5 gives 21, clamped
        /// to 19; if 19 and 18 are filler rows that cannot be selected, it lands on 17 and nothing
        /// changes.
        /// </summary>
        void page_down()
        {
            string selected_user = m_vertical_user_menu.GetCurrentSelectedID();
            int selected_index = m_data_list.FindIndex(x => x.GetId() == selected_user);
            int valid_index = selected_index + (m_vertical_user_menu.GetVisibleListSize() - 1);
            if (valid_index >= m_data_list.Count)
            {
                valid_index = m_data_list.Count - 1;
            }

            // decrement to the first instance of a selectable player
            while (!((DORNEMEX.UI.Elements.MachElements.IMachMenuButtonDisplayable)m_data_list[valid_index]).IsSelectable() && valid_index > 0)
            {
                valid_index--;
            }

            // Only moves when the found entry lies below the current one.
            if (valid_index > selected_index)
            {
                m_vertical_user_menu.SetSelectedById(m_data_list[valid_index].GetId());
            }
        }

        void select_left()
        {
            m_horizontal_track_controller.SelectLeft();
        }

        void select_right()
        {
            m_horizontal_track_controller.SelectRight();
        }

        void show_qualify_rank()
        {
            m_qualify_rank.SetActive(true);
        }

        void hide_qualify_rank()
        {
            m_qualify_rank.SetActive(false);
        }

        /// <summary>
        /// Reads back the TrackId payload attached in make_data_element, so the answer follows the
        /// horizontal controller's current selection.
        /// </summary>
        TrackId get_selected_track()
        {
            return m_horizontal_track_controller.GetSelectedPayload<TrackId>();
        }

        /// <summary>
        /// The button id is the track id's string form, which is also what select_track passes to
        /// find the button again.
        /// </summary>
        MachBasicImageListDataElement make_data_element(TrackButtonInfo track_button_info)
        {
            MachBasicImageListDataElement new_element = new MachBasicImageListDataElement(track_button_info.trackLogo, track_button_info.trackId.ToString());
            new_element.SetPayload(track_button_info.trackId);
            return new_element;
        }

        /// <summary>
        /// Builds one image button per track and starts on the last entry flagged isSelected, or on
        /// the first if none is flagged.
        /// </summary>
        void initialize_track_buttons(List<TrackButtonInfo> list_of_track_infos)
        {
            List<MachBasicImageListDataElement> button_data = new List<MachBasicImageListDataElement>();            
            int selected_index = 0;
            for(int index = 0; index < list_of_track_infos.Count; index++)
            {
                button_data.Add(make_data_element(list_of_track_infos[index]));

                if(list_of_track_infos[index].isSelected)
                {
                    selected_index = index;
                }
            }

            // The animation system comes from the base screen and is shared with the entry list.
            m_horizontal_track_controller.Initialize(button_data, button_data[selected_index].GetId(), m_anim_system);
        }

        INetUser get_selected_payload()
        {
            // Returns the INetUser attached as payload to the selected row; filler rows built from
            // a persona or an id get no payload here.
            return m_vertical_user_menu.GetSelectedPayload<INetUser>();
        }

        void select_track(TrackId selected_track)
        {
            // Matches the id format used in make_data_element, the track id's ToString.
            m_horizontal_track_controller.SetSelectedById(selected_track.ToString());
        }

        /// <summary>
        /// Returns no sprite for a missing or invalid persona, so the row shows no car number.
        /// </summary>
        Sprite get_car_num_image(PersonaId p_id)
        {
            if (p_id == null || p_id == PersonaId.INVALID_PERSONA_ID)
            {
                return null;
            }

            return PersonaAssetWarehouse.GetCarNumberImageByPersonaId(p_id);
        }

        /// <summary>
        /// Builds the row for a real user; the start position is passed twice and also becomes the
        /// row id, for example position 3 gives "03". The user object is kept as payload for
        /// "GetSelectedUser".
        /// </summary>
        DORNEMEX.UI.Elements.MachElements.MultiplayerEntryListDriverRowDataElement make_data_element(INetUser user_info, int start_pos, int season_pts)
        {
            MultiplayerEntryListDriverRowDataElement new_element = new MultiplayerEntryListDriverRowDataElement(start_pos, 
                                                                                                                season_pts, 
                                                                                                                get_car_num_image(user_info.basePersonaId), 
                                                                                                                user_info.name,
                                                                                                                user_info.isVerifiedUser,
                                                                                                                user_info.bestLapTimeString,
                                                                                                                start_pos,
                                                                                                                user_info.mpIdx,
                                                                                                                convert_int_to_data_id(start_pos));
            new_element.SetPayload(user_info);
            return new_element;
        }

        /// <summary>
        /// Builds a filler row for the AI persona at persona_idx; without a live connection it
        /// falls back to a blank row for that position.
        /// </summary>
        DORNEMEX.UI.Elements.MachElements.MultiplayerEntryListDriverRowDataElement make_data_element(int persona_idx, int position)
        {
            INetGameConnection connection = get_connection();
            if (connection == null)
            {
                return make_data_element(convert_int_to_data_id(position));
            }

            IPersona persona = connection.GetAIPersona(persona_idx);
            return new DORNEMEX.UI.Elements.MachElements.MultiplayerEntryListDriverRowDataElement(position,
                                                                                             get_car_num_image(persona.id),
                                                                                             persona.driverName,
                                                                                             convert_int_to_data_id(position));
        }

        /// <summary>
        /// Builds a blank filler row whose only content is its id.
        /// </summary>
        DORNEMEX.UI.Elements.MachElements.MultiplayerEntryListDriverRowDataElement make_data_element(string id)
        {
            return new MultiplayerEntryListDriverRowDataElement(id, false, false, true);
        }

        /// <summary>
        /// First fill of the entry list: real users up to MAX_USERS, sorted, renumbered, then
        /// padded with AI or blank rows up to MAX_USERS, and handed to the vertical menu with the
        /// local user selected. It appends to m_data_list, which update_users relies on being empty
        /// before this first call.
        /// </summary>
        void initialize_users(IList<INetUser> list_of_users)
        {
            // A lobby whose size was never set takes its size from this first list, for example 6
            // users gives 6 slots with no filler.
            if (MAX_USERS <= 0)
                MAX_USERS = list_of_users.Count;

            int current_user_count = 0;
            int selected_user_index = -1;

            for (;
                (list_of_users != null) && (current_user_count < MAX_USERS && current_user_count < list_of_users.Count);
                current_user_count += 1)
            {
                // In competitions points are passed as -1, which also makes the points part of the
                // sort equal for every row.
                int rolling_points = (m_is_tournament) ? -1 : list_of_users[current_user_count].rollingPoints;
                m_data_list.Add(make_data_element(list_of_users[current_user_count], current_user_count, rolling_points));

                if(list_of_users[current_user_count].isLocalUser)
                {
                    // Remembers the local user's mpIdx, not its list index, because the rows are
                    // re-ordered by the sort below.
                    selected_user_index = list_of_users[current_user_count].mpIdx;
                }
            }

            set_player_count_display(current_user_count);

            // Sorts only the real users; filler rows are appended afterwards and so always stay at
            // the end here.
            m_data_list.Sort(sort_entry_list);

            for (int i = 0; i < m_data_list.Count; i++)
            {
                // Renumbers each element so its position and id match its sorted slot.
                m_data_list[i].SetPosition(i, convert_int_to_data_id(i));
            }

            string selected_id = null;
            for (int i = 0; i < m_data_list.Count; ++i)
            {
                // Finds the local user's row by comparing GetInt4 with the remembered mpIdx.
                if(selected_user_index > -1 && m_data_list[i].GetInt4() == selected_user_index)
                {
                    selected_id = m_data_list[i].GetId();
                }
            }

            int ai_list_counter = 0;

            // Pads from the user count to MAX_USERS; AI personas are numbered from 0 independently
            // of their slot, so slot 5 after five users gets persona 0.
            while (current_user_count < MAX_USERS)
            { 
                if (m_uses_ai)
                {
                    m_data_list.Add(make_data_element(ai_list_counter, current_user_count));
                    ai_list_counter += 1;
                }
                else
                {
                    m_data_list.Add(make_data_element(convert_int_to_data_id(current_user_count)));
                }

                current_user_count += 1;
            }

            // Makes sure enough row objects exist before the menu is initialized with them.
            check_visual_entry_size();

            // With no local user found, the first row is selected and forced selectable so the
            // menu always has a valid selection.
            if (String.IsNullOrEmpty(selected_id))
            {
                selected_id = m_data_list[0].GetId();
                ((DORNEMEX.UI.Elements.MachElements.IMachMenuButtonDisplayable)m_data_list[0]).SetIsSelectable(true);
            }

            m_vertical_user_menu.Initialize(m_data_list, m_entry_list_visual_elements, selected_id, m_anim_system);
        }

        /// <summary>
        /// Coroutine registered with RegisterAction; after the first call, which just builds the
        /// list, it rewrites the existing elements slot by slot from the new list, refreshes filler
        /// rows, re-sorts, renumbers and restores the selection.
        /// </summary>
        IEnumerator update_users(UserUpdateData uud)
        {
            //if our user list is empth, initialize said list
            if (m_data_list.Count < 1)
            {
                initialize_users(uud.userList);
                yield break;
            }

            //essentially save our currently selected user to make calculating where the 'new' user should
            //be located after data updates
            int previously_selected_id = m_vertical_user_menu.GetSelectedDataInt4();
            // Any negative value is mapped to -99 before it is compared with the elements' GetInt4
            // values.
            if (previously_selected_id < 0)
            {
                previously_selected_id = -99;
            }

            int previously_selected_index = 0;

            int current_user_count = 0;
            // Slot i is overwritten with user i regardless of which user it held before, so data
            // moves between elements and the sort then re-orders them.
            for (; (uud.userList != null) && (current_user_count < MAX_USERS && current_user_count < uud.userList.Count); current_user_count += 1)
            {
                //find the currently selected user
                if (m_data_list[current_user_count].GetInt4() == previously_selected_id)
                {
                    previously_selected_index = current_user_count;
                }

                //set the rolling points
                int rolling_points = (m_is_tournament) ? -1 : uud.userList[current_user_count].rollingPoints;
                m_data_list[current_user_count].UpdateData(current_user_count, rolling_points, get_car_num_image(uud.userList[current_user_count].basePersonaId),
                                                           uud.userList[current_user_count].name, uud.userList[current_user_count].isVerifiedUser,
                                                           uud.userList[current_user_count].bestLapTimeString,
                                                           current_user_count, uud.userList[current_user_count].mpIdx);
                m_data_list[current_user_count].SetPayload(uud.userList[current_user_count]);

                // Chat state is only written when the activity data is present and the activity
                // check passes; it is indexed by each user's mpIdx.
                if (uud.chatActivity != null && CryptoDLL.GetChatActivity(uud.chatActivity))
                {
                    //even when chat comes off, name doesn't update on lobby            
                    m_data_list[current_user_count].SetChat(uud.chatActivity.activity[uud.userList[current_user_count].mpIdx]==0 ? false : true);
                }
            }

            set_player_count_display(current_user_count);

            int ai_list_counter = 0;
            INetGameConnection connection = get_connection();
            // Slots past the real users are refreshed as AI personas only when AI is on and a
            // connection exists, otherwise as blank rows keyed by position.
            while (current_user_count < MAX_USERS)
            {
                //find the currently selected user
                if(m_data_list[current_user_count].GetInt4() == previously_selected_id)
                {
                    previously_selected_index = current_user_count;
                }

                if (m_uses_ai && connection != null)
                {                   
                    var persona = connection.GetAIPersona(ai_list_counter);
                    m_data_list[current_user_count].UpdateData(current_user_count, get_car_num_image(persona.id), persona.driverName);

                    ai_list_counter += 1;
                }
                else
                {                    
                    m_data_list[current_user_count].UpdateData(convert_int_to_data_id(current_user_count));
                }

                current_user_count += 1;
            }

            //the sort is less effective if were assigning the data to the visual element here
            m_data_list.Sort(sort_entry_list);

            // For each slot after the sort: renumber real rows, track where the previously
            // selected driver ended up, force that row selectable, and push the element to the
            // menu under its positional id.
            for (int index = 0; index < m_data_list.Count; index++)
            {
                //if this is a 'real' data element and not an 'AI' filler element
                if (m_data_list[index].GetTitle() != null)
                {
                    //find 'the new' previously selected user (post sort)
                    if (m_data_list[index].GetInt4() == previously_selected_id)
                    {
                        previously_selected_index = index;
                    }

                    //set the new id for this item
                    m_data_list[index].SetPosition(index, convert_int_to_data_id(index));
                }

                //end of heavy lifting, for the section of 'editing the currently selected user'
                if (previously_selected_index == index)
                {
                    //if this user is NOT selectable for some reason (disconnected or ai)
                    if (!((DORNEMEX.UI.Elements.MachElements.IMachMenuButtonDisplayable)m_data_list[index]).IsSelectable())
                    {
                        //make them selectable
                        ((DORNEMEX.UI.Elements.MachElements.IMachMenuButtonDisplayable)m_data_list[index]).SetIsSelectable(true);
                    }
                }

                // Rows are addressed by zero-padded position, so each sorted slot replaces
                // whatever the menu showed at that position.
                m_vertical_user_menu.UpdateDataElement(convert_int_to_data_id(index), m_data_list[index]);
            }

            // Lets the menu recompute its selectable range after selectability changed above.
            m_vertical_user_menu.UpdateControllerSelectableEdges();

            //find the last user (if they selected a generic or ai user)
            while (!((DORNEMEX.UI.Elements.MachElements.IMachMenuButtonDisplayable)m_data_list[previously_selected_index]).IsSelectable())
            {
                previously_selected_index -= 1;
            }

            //place the player's selection bar on a valid index
            m_vertical_user_menu.SetSelectedById(m_data_list[previously_selected_index].GetId()); 
        }

        /// <summary>
        /// Shows the countdown text exactly as supplied.
        /// </summary>
        void set_countdown_display(CountdownDisplayInfo display_info)
        {
            m_countdown_text.text = display_info.countdownText;
        }

        /// <summary>
        /// Uses the current MAX_USERS as the denominator.
        /// </summary>
        void set_player_count_display(int current_total)
        {
            m_player_count_text.text = string.Format("{0} / {1}", current_total, MAX_USERS);
        }

        void set_league_logo(Sprite logo)
        {
            m_league_logo.sprite = logo;
        }

        void set_track_category_display(string category_display_name)
        {
            m_category_text.text = category_display_name;
        }

        void activate_kiosk_affirmation_request(bool b)
        {
            m_kiosk_affirm_participation.gameObject.SetActive(b);
        }

        void set_host_name(VerifiedNameInfo host_name)
        {
            m_host_name.text = host_name.name;
        }

        /// <summary>
        /// Like set_uses_ai, turning this on also sets m_has_special_settings for good.
        /// </summary>
        void set_advanced_display(bool is_advanced)
        {
            m_has_special_settings = m_has_special_settings || is_advanced;
            m_advanced_display.SetActive(is_advanced);
        }

        void set_allows_custom_display(bool allow_custom)
        {
            m_custom_display.SetActive(allow_custom);
        }

        /// <summary>
        /// Looks the event up by id and fills time of day, lap count, track names, race length with
        /// wear multiplier, logos and the damage flag from it.
        /// </summary>
        void set_event_display(EventSettingsDisplayInfo event_display)
        {
            IEventInfo event_info = DORNEMEX.GameState.EventListUtil.GetEventInfo(event_display.eventId);
            m_daytime_display.text = event_info.timeOfDay.ToString();

            TrackSettingsConfig.RaceLengthInfo line_one_info = TrackSettingsConfig.GetRaceLengthInfo(event_display.raceLength);
            // Lap count depends on both the chosen race length and the event id, for example "25
            // Laps".
            m_lap_display.text = string.Format("{0} Laps", line_one_info.GetLapCountForEvent(event_info.id));

            foreach(TMP_Text track_text in m_track_text)
            {
                track_text.text = event_info.track.trackName;
            }

            TrackSettingsConfig.RaceLengthInfo line_two_info = TrackSettingsConfig.GetRaceLengthInfo(event_display.raceLength);
            // The wear enum is shown one-based, so an enum value of 0 displays as "1x" and 2 as
            // "3x".
            int wear_factor = (int)event_display.wearFactor + 1;
            m_length_wear_text.text = string.Format("{0} ({1}x)", line_two_info.displayText, wear_factor);

            foreach (Image logo in m_event_logos)
            {
                logo.sprite = event_info.eventLogo;
            }

            foreach (Image logo in m_track_logos)
            {
                logo.sprite = event_info.track.logoTexture;
            }

            set_has_damage(event_display.hasDamage);
        }

        void set_stage_display(bool is_active)
        {
            m_stages_activate_display.SetActive(is_active);
        }

        /// <summary>
        /// At most one of the three displays is on; a flag setting other than these three hides all
        /// of them.
        /// </summary>
        void set_flags_display(TrackSettingsConfig.FlagSettingsType flags)
        {
            m_flags_black_only_display.SetActive(TrackSettingsConfig.FlagSettingsType.BLACK_FLAGS == flags);
            m_flags_all_relaxed_display.SetActive(TrackSettingsConfig.FlagSettingsType.ALL_FLAGS == flags);
            m_flags_all_strict_display.SetActive(TrackSettingsConfig.FlagSettingsType.ALL_FLAGS_STRICT_YELLOWS == flags);
        }

        void set_recommended_setups_name(string name)
        {
            m_setup_display_recommended_text.text = name;
        }

        void set_custom_race_setup_name(string name)
        {
            m_setup_display_custom_race_text.text = name;
        }

        void set_custom_qualify_setup_name(string name)
        {
            m_setup_display_custom_qualify_text.text = name;
        }

        void set_recommended_setup(float percentage)
        {
            // Wraps the value in a new element each time so the slider reads it through
            // GetFloatValue.
            m_setup_recommended_slider.SetData(new MachBasicFloatElement(percentage));
        }

        void set_setup_active(bool is_active)
        {
            m_setup_display.SetActive(is_active);
        }

        void set_setup_enabled(bool is_active)
        {
            m_setup_display.SetActive(is_active);
        }

        /// <summary>
        /// Custom race and custom qualify setup choices are always shown or hidden together.
        /// </summary>
        void set_custom_setup_enabled(bool is_active)
        {
            m_setup_display_custom_race.SetActive(is_active);
            m_setup_display_custom_qualify.SetActive(is_active);
        }

        /// <summary>
        /// Selected choices are shown at full opacity with the highlight and selected text colour;
        /// deselected ones fade to 30% opacity.
        /// </summary>
        void select_recommended_setups(bool selected)
        {
            m_setup_highlight_recommended.gameObject.SetActive(selected);
            m_setup_canvasgroup_recommended.alpha = selected ? 1f : 0.3f;
            m_setup_display_recommended_text.color = selected ? MachStyleSupplier.multiplayerSetupTextSelected : MachStyleSupplier.multiplayerSetupTextDeselected;
        }

        void select_custom_race_setup(bool selected)
        {
            m_setup_highlight_custom_race.gameObject.SetActive(selected);
            m_setup_canvasgroup_custom_race.alpha = selected ? 1f : 0.3f;
            m_setup_display_custom_race_text.color = selected ? MachStyleSupplier.multiplayerSetupTextSelected : MachStyleSupplier.multiplayerSetupTextDeselected;
        }

        void select_custom_qualify_setup(bool selected)
        {
            m_setup_highlight_custom_qualify.gameObject.SetActive(selected);
            m_setup_canvasgroup_custom_qualify.alpha = selected ? 1f : 0.3f;
            m_setup_display_custom_qualify_text.color = selected ? MachStyleSupplier.multiplayerSetupTextSelected : MachStyleSupplier.multiplayerSetupTextDeselected;
        }

        void set_round_title(string title)
        {
            m_round_title.text = title;
        }

        void set_competition_countdown_text(string text)
        {
            m_competiton_countdown.text = text;
        }

        void set_competition_best_time(double time)
        {
            m_personal_best_time.text = VSUtil.FormatRaceTime(time);
        }

        void set_rs_class_image(TournamentClass t_class)
        {
            m_rs_class_image.sprite = MultiplayerUtil.RetrieveMultiplayerCompetitionClassLogo(t_class);
        }

        /// <summary>
        /// Expects at least two entries: a zero-based rank and a total. For {2, 40} it shows the
        /// ordinal of 3 followed by " / 40" in smaller, semi-transparent rich text.
        /// </summary>
        void set_competition_rank(List<int> rank_info)
        {
            m_rank_text.text = StringUtil.MakeOrdinalString(rank_info[0] + 1) + "<size=75%><alpha=#aa> / " + rank_info[1] + "</size>";
        }

        /// <summary>
        /// Hides the display whenever the rank is negative or the bracket is empty, and only fills
        /// it when it is shown.
        /// </summary>
        void set_competiton_position_display(CompetitionPositionDisplayInfo display_info)
        {
            m_tournament_position_display.gameObject.SetActive(display_info.playerRank >= 0 && display_info.bracketSize > 0);
            if (display_info.playerRank >= 0 && display_info.bracketSize > 0)
            {
                Sprite competition_class_logo = MultiplayerUtil.RetrieveMultiplayerCompetitionClassLogo(display_info.rsClass);
                m_tournament_position_display.SetDisplay(competition_class_logo, display_info.leaderRaceTime, display_info.lastRaceTime, display_info.playerRank, display_info.bracketSize);
            }
        }

        /// <summary>
        /// Each button setter applies both visibility and title from the same info, so a hidden
        /// prompt still has its title updated.
        /// </summary>
        void set_accept_button(ButtonDisplayInfo display_info)
        {
            m_accept_button.gameObject.SetActive(display_info.show);
            m_accept_button.SetButtonPromptText(display_info.title);
        }

        void set_user_accept_button(ButtonDisplayInfo display_info)
        {
            m_user_accept_button.gameObject.SetActive(display_info.show);
            m_user_accept_button.SetButtonPromptText(display_info.title);
        }

        void set_cancel_button(ButtonDisplayInfo display_info)
        {
            m_cancel_button.gameObject.SetActive(display_info.show);
            m_cancel_button.SetButtonPromptText(display_info.title);
        }

        void set_alt_1_button(ButtonDisplayInfo display_info)
        {
            m_alt_1_button.gameObject.SetActive(display_info.show);
            m_alt_1_button.SetButtonPromptText(display_info.title);
        }

        void set_alternate_alt_1_button(ButtonDisplayInfo display_info)
        {
            m_alternate_alt_1_button.gameObject.SetActive(display_info.show);
            m_alternate_alt_1_button.SetButtonPromptText(display_info.title);
        }

        void set_alt_2_button(ButtonDisplayInfo display_info)
        {
            m_alt_2_button.gameObject.SetActive(display_info.show);
            m_alt_2_button.SetButtonPromptText(display_info.title);
        }

        void set_up_down_button(ButtonDisplayInfo display_info)
        {
            m_scroll_up_down_button.gameObject.SetActive(display_info.show);
            m_scroll_up_down_button.SetButtonPromptText(display_info.title);
        }

        /// <summary>
        /// Reports the Y prompt's own active flag, not whether it is visible in the hierarchy.
        /// </summary>
        bool is_alt_2_visible()
        {
            return m_alt_2_button.gameObject.activeSelf;
        }

        void activate_entry_list(bool activate)
        {
            m_vertical_user_menu.SetEnabled(activate);
        }

        void activate_track_controller(bool activate)
        {
            m_horizontal_track_controller.SetEnabled(activate);            
        }

        void activate_spectate_display(bool activate)
        {
            m_spectate_command_display.SetActive(activate);
        }

        void activate_pause_display(bool activate)
        {
            m_pause_command_display.SetActive(activate);
        }

        void activate_unpause_display(bool activate)
        {
            m_unpause_command_display.SetActive(activate);
        }

        void activate_blank_display(bool activate)
        {
            m_blank_display.SetActive(activate);
        }

        void activate_race_mode_display(bool activate)
        {
            foreach (GameObject display in m_race_mode_darkeners)
            {
                display.SetActive(activate);
            }
        }

        void activate_entry_list_mode_display(bool activate)
        {
            foreach (GameObject display in m_entries_mode_darkeners)
            {
                display.SetActive(activate);
            }

            
        }

        /// <summary>
        /// Switches the screen between competition and regular layouts and sets m_is_tournament,
        /// which decides whether later row builds and updates carry points or -1.
        /// </summary>
        void activate_competition_display(bool activate)
        {
            m_is_tournament = activate;
            // Competition rows carry no points, so the header is blanked.
            m_pts_header_text.text = (m_is_tournament) ? string.Empty : "PTS";

            foreach (GameObject display in m_competition_displays)
            {
                display.SetActive(activate);
            }

            foreach(GameObject display in m_regular_settings_displays)
            {
                display.SetActive(!activate);
            }
        }

        /// <summary>
        /// Both transitions only animate the entry list menu.
        /// </summary>
        protected override IEnumerator mach_transition_on()
        {
            yield return m_vertical_user_menu.TransitionOn();
        }

        protected override IEnumerator mach_transition_off()
        {
            yield return m_vertical_user_menu.TransitionOff();
        }

        /// <summary>
        /// Shows kiosk-only elements when the command line marks this as a LAN kiosk client.
        /// </summary>
        void setup_kiosk_elements()
        {
            //make kiosk only elements
            bool is_kiosk = PlatformProxy.platformFeatures.GetCommandLineParams().IsLANKioskClient();
            m_kiosk_background.gameObject.SetActive(is_kiosk);
            m_kiosk_affirm_participation.gameObject.SetActive(is_kiosk);

            //make invisible on default
            ButtonDisplayInfo button = new ButtonDisplayInfo();
            // The same default-constructed info is applied to five prompts; the alternate alt-1
            // and up/down prompts are not touched here.
            set_accept_button(button);
            set_user_accept_button(button);
            set_cancel_button(button);
            set_alt_1_button(button);
            set_alt_2_button(button);
        }

        /// <summary>
        /// Registers all message handlers by name before any other set-up, then hides prompts, sets
        /// the initial visibility and colours, and prepares the list animator.
        /// </summary>
        protected override void mach_init()
        {
            m_msg_handler_registry.RegisterImmediateAction<ButtonDisplayInfo>("SetAcceptButton", new System.Action<ButtonDisplayInfo>(set_accept_button));
            m_msg_handler_registry.RegisterImmediateAction<ButtonDisplayInfo>("SetUserAcceptButton", new System.Action<ButtonDisplayInfo>(set_user_accept_button));
            m_msg_handler_registry.RegisterImmediateAction<ButtonDisplayInfo>("SetBackButton", new System.Action<ButtonDisplayInfo>(set_cancel_button));
            m_msg_handler_registry.RegisterImmediateAction<ButtonDisplayInfo>("SetXButton", new System.Action<ButtonDisplayInfo>(set_alt_1_button));
            m_msg_handler_registry.RegisterImmediateAction<ButtonDisplayInfo>("SetAlternateXButton", new System.Action<ButtonDisplayInfo>(set_alternate_alt_1_button));
            m_msg_handler_registry.RegisterImmediateAction<ButtonDisplayInfo>("SetYButton", new System.Action<ButtonDisplayInfo>(set_alt_2_button));
            m_msg_handler_registry.RegisterImmediateAction<ButtonDisplayInfo>("SetUpDownButton", new System.Action<ButtonDisplayInfo>(set_up_down_button));
            m_msg_handler_registry.RegisterImmediateAction<bool>("ActivateKioskAffirmationRequest", new System.Action<bool>(activate_kiosk_affirmation_request));
            m_msg_handler_registry.RegisterImmediateAction<bool>("ActivateSpectateCommandDisplay", new System.Action<bool>(activate_spectate_display));
            m_msg_handler_registry.RegisterImmediateAction<bool>("ActivatePauseTimerDisplay", new System.Action<bool>(activate_pause_display));
            m_msg_handler_registry.RegisterImmediateAction<bool>("ActivateUnpauseTimerDisplay", new System.Action<bool>(activate_unpause_display));
            m_msg_handler_registry.RegisterImmediateAction<bool>("ActivateBlankDisplay", new System.Action<bool>(activate_blank_display));
            m_msg_handler_registry.RegisterImmediateAction<bool>("ActivateRaceModeDisplay", new System.Action<bool>(activate_race_mode_display));
            m_msg_handler_registry.RegisterImmediateAction<bool>("ActivateEntryModeDisplay", new System.Action<bool>(activate_entry_list_mode_display));
            m_msg_handler_registry.RegisterImmediateAction<bool>("ActivateCompetitionDisplay", new System.Action<bool>(activate_competition_display));
            m_msg_handler_registry.RegisterImmediateAction<bool>("ActivateUserList", new System.Action<bool>(activate_entry_list));
            m_msg_handler_registry.RegisterImmediateAction<bool>("ActivateTrackList", new System.Action<bool>(activate_track_controller));
            m_msg_handler_registry.RegisterImmediateAction<CountdownDisplayInfo>("SetCountdownDisplay", new System.Action<CountdownDisplayInfo>(set_countdown_display));
            m_msg_handler_registry.RegisterImmediateAction<Sprite>("SetLeagueLogo", new System.Action<Sprite>(set_league_logo));
            m_msg_handler_registry.RegisterImmediateAction<string>("SetCategoryDisplay", new System.Action<string>(set_track_category_display));
            m_msg_handler_registry.RegisterImmediateAction<VerifiedNameInfo>("SetHostName", new System.Action<VerifiedNameInfo>(set_host_name));
            m_msg_handler_registry.RegisterImmediateAction<bool>("SetAdvancedDisplay", new System.Action<bool>(set_advanced_display));
            m_msg_handler_registry.RegisterImmediateAction<bool>("SetCustomDisplay", new System.Action<bool>(set_allows_custom_display));
            m_msg_handler_registry.RegisterImmediateAction<bool>("SetUsesAI", new System.Action<bool>(set_uses_ai));
            m_msg_handler_registry.RegisterImmediateAction<List<TrackButtonInfo>>("SetTrackButtons", new System.Action<List<TrackButtonInfo>>(initialize_track_buttons));
            m_msg_handler_registry.RegisterImmediateAction<TrackId>("SetSelectedTrack", new System.Action<TrackId>(select_track));
            m_msg_handler_registry.RegisterImmediateAction<int>("SetMaxUsersCount", new System.Action<int>(set_max_users));
            m_msg_handler_registry.RegisterImmediateAction<IList<INetUser>>("SetUsers", new System.Action<IList<INetUser>>(initialize_users));
            // UpdateUsers is the only handler registered as a coroutine; the rest run immediately.
            m_msg_handler_registry.RegisterAction<UserUpdateData>("UpdateUsers", update_users);
            m_msg_handler_registry.RegisterImmediateAction<EventSettingsDisplayInfo>("SetEventDisplay", new System.Action<EventSettingsDisplayInfo>(set_event_display));
            m_msg_handler_registry.RegisterImmediateAction<bool>("SetStageDisplay", new System.Action<bool>(set_stage_display));
            m_msg_handler_registry.RegisterImmediateAction<TrackSettingsConfig.FlagSettingsType>("SetFlagsDisplay", new System.Action<TrackSettingsConfig.FlagSettingsType>(set_flags_display));
            m_msg_handler_registry.RegisterImmediateAction<string>("SetModeTitle", new System.Action<string>(set_round_title));
            m_msg_handler_registry.RegisterImmediateAction<string>("SetCompetitionCountdown", new System.Action<string>(set_competition_countdown_text));
            m_msg_handler_registry.RegisterImmediateAction<double>("SetPersonalBest", new System.Action<double>(set_competition_best_time));
            m_msg_handler_registry.RegisterImmediateAction<TournamentClass>("SetRSClass", new System.Action<TournamentClass>(set_rs_class_image));
            m_msg_handler_registry.RegisterImmediateAction<List<int>>("SetCompetitionRank", new System.Action<List<int>>(set_competition_rank));
            m_msg_handler_registry.RegisterImmediateAction<CompetitionPositionDisplayInfo>("SetCompetitonPositionDisplay", new System.Action<CompetitionPositionDisplayInfo>(set_competiton_position_display));
            m_msg_handler_registry.RegisterImmediateAction<float>("SetRecommendedSetup", new System.Action<float>(set_recommended_setup));
            m_msg_handler_registry.RegisterImmediateAction<bool>("ShowRecommendedSetups", new System.Action<bool>(select_recommended_setups));
            m_msg_handler_registry.RegisterImmediateAction<bool>("ShowCustomRaceSetup", new System.Action<bool>(select_custom_race_setup));
            m_msg_handler_registry.RegisterImmediateAction<bool>("ShowCustomQualifySetup", new System.Action<bool>(select_custom_qualify_setup));
            m_msg_handler_registry.RegisterImmediateAction<string>("SetRecommendedSetupsName", new System.Action<string>(set_recommended_setups_name));
            m_msg_handler_registry.RegisterImmediateAction<string>("SetCustomRaceSetupName", new System.Action<string>(set_custom_race_setup_name));
            m_msg_handler_registry.RegisterImmediateAction<string>("SetCustomQualifySetupName", new System.Action<string>(set_custom_qualify_setup_name));
            m_msg_handler_registry.RegisterImmediateAction<bool>("SetSetupActive", new System.Action<bool>(set_setup_active));
            m_msg_handler_registry.RegisterImmediateAction<bool>("SetSetupEnabled", new System.Action<bool>(set_setup_enabled));
            m_msg_handler_registry.RegisterImmediateAction<bool>("SetCustomSetupEnabled", new System.Action<bool>(set_custom_setup_enabled));

            m_msg_handler_registry.RegisterImmediateAction("SelectDown", new System.Action(select_down));
            m_msg_handler_registry.RegisterImmediateAction("SelectUp", new System.Action(select_up));
            m_msg_handler_registry.RegisterImmediateAction("PageDown", new System.Action(page_down));
            m_msg_handler_registry.RegisterImmediateAction("PageUp", new System.Action(page_up));
            m_msg_handler_registry.RegisterImmediateAction("SelectLeft", new System.Action(select_left));
            m_msg_handler_registry.RegisterImmediateAction("SelectRight", new System.Action(select_right));
            m_msg_handler_registry.RegisterImmediateAction("ShowQualifyRank", new System.Action(show_qualify_rank));
            m_msg_handler_registry.RegisterImmediateAction("HideQualifyRank", new System.Action(hide_qualify_rank));
            // Requests return values to the sender: the selected track, the selected user payload
            // and the Y prompt visibility.
            m_msg_handler_registry.RegisterRequest<TrackId>("GetSelectedTrack", new System.Func<TrackId>(get_selected_track));
            m_msg_handler_registry.RegisterRequest<INetUser>("GetSelectedUser", new System.Func<INetUser>(get_selected_payload));
            m_msg_handler_registry.RegisterRequest<bool>("IsYButtonVisible", new System.Func<bool>(is_alt_2_visible));

            //misc. init
            setup_kiosk_elements();

            //misc init
            setup_init_state();

            //initialize artist's animations
            m_vertical_user_menu.InitializeAnimator(m_anim_system);

            // Runs last, after every other init step in this method.
            init_mode_color();
        }

        /// <summary>
        /// Tints every accent background with the online mode colour.
        /// </summary>
        void init_mode_color()
        {
            for (int i = 0; i < m_accent_backgrounds.Length; ++i)
            {
                m_accent_backgrounds[i].color = MachStyleSupplier.modeColorOnline;
            }
        }

        /// <summary>
        /// Clears the competition countdown and hides the command and setting badges so nothing
        /// shows before the first messages arrive.
        /// </summary>
        void setup_init_state()
        {
            set_competition_countdown_text(string.Empty);

            activate_spectate_display(false);
            activate_pause_display(false);
            activate_unpause_display(false);

            m_advanced_display.SetActive(false);
            m_custom_display.SetActive(false);
            m_ai_display.SetActive(false);
            m_damage_display.SetActive(false);
        }

        /// <summary>
        /// Clones the row prefab under the attach point and resets its local position and scale so
        /// layout starts from the parent.
        /// </summary>
        MultiplayerEntryListDriverRow instantiate_vertical_button()
        {
            MultiplayerEntryListDriverRow entry_row = Instantiate<MultiplayerEntryListDriverRow>(m_entry_list_prefab);
            entry_row.transform.SetParent(m_entry_list_attach_point);
            entry_row.transform.localPosition = Vector3.zero;
            entry_row.transform.localScale = Vector3.one;
            return entry_row;
        }


        /// <summary>
        /// Returns null when there is no net game model; callers fall back to blank rows in that
        /// case.
        /// </summary>
        static INetGameConnection get_connection()
        {
            INetGameModel gameModel = GSProxy.gameState.GetNetGameModel();
            if (gameModel == null) return null;

            return gameModel.Connection();
        }

        /// <summary>
        /// Grows the row pool to min(MAX_USERS, MAX_DISPLAY) and never shrinks it. Example: 16
        /// slots give 10 rows, 6 slots give 6 rows, and a later change from 16 to 6 keeps 10.
        /// </summary>
        void check_visual_entry_size()
        {
            if (MAX_USERS >= MAX_DISPLAY)
            {
                if (m_entry_list_visual_elements.Count < MAX_DISPLAY)
                {
                    add_more_entry_list_visuals(MAX_DISPLAY - m_entry_list_visual_elements.Count);
                }
            }
            else
            {
                if (m_entry_list_visual_elements.Count < MAX_USERS)
                {
                    add_more_entry_list_visuals(MAX_USERS - m_entry_list_visual_elements.Count);
                }
            }
        }

        /// <summary>
        /// Each new row is instantiated and appended, so existing rows keep their indices.
        /// </summary>
        void add_more_entry_list_visuals(int amount_to_add)
        {
            for (int new_index = 0; new_index < amount_to_add; new_index++)
            {
                m_entry_list_visual_elements.Add(instantiate_vertical_button());
            }
        }

        /// <summary>
        /// Zero-pads to two digits: 7 becomes "07" and 12 stays "12", which keeps ids of up to 100
        /// slots in positional string order.
        /// </summary>
        string convert_int_to_data_id(int i)
        {
            return i.ToString("00");
        }

        /// <summary>
        /// Comparison for List.Sort: higher GetInt2 first, then rows with a non-negative GetInt3
        /// ahead of those with a negative one and smaller values ahead of larger, then ids in
        /// string order.
        /// </summary>
        int sort_entry_list(MultiplayerEntryListDriverRowDataElement a, MultiplayerEntryListDriverRowDataElement b)
        {
            //sort by rolling points
            int rolling_points_sort = b.GetInt2() - a.GetInt2();
            if(rolling_points_sort != 0)
            {
                return rolling_points_sort;
            }

            //sort by last race position, if they placed
            if (a.GetInt3() != b.GetInt3() && (a.GetInt3() >= 0 || b.GetInt3() >= 0))
            {
                // When only one side is negative the sign pushes it later: a with -1 against b
                // with 2 returns 1, so b comes first; a with 2 against b with -1 returns -1, so a
                // comes first.
                if (a.GetInt3() < 0) return -a.GetInt3();
                if (b.GetInt3() < 0) return b.GetInt3();
                
                return a.GetInt3() - b.GetInt3();
            }

            //alphabetical order fallback
            return string.Compare(a.GetId(), b.GetId());
        }

        void log_report_users()
        {
            for(int entry_idx = 0; entry_idx < m_data_list.Count; entry_idx++)
            {
            }
        }
    }
}
