/*
 * Builds and drives the settings list of the multiplayer create-lobby screen: a vertical list of
 * labelled rows in a lobby group and a race group, each row a set of choices that carry typed
 * payloads. Other code drives it through named messages registered in mach_init.
 * "InitializeButtons" comes first, because it fills m_settings_controller from an
 * NGMSessionCreateParams, and every later Set, Get, visibility or refresh message addresses rows
 * by their label string. Setters pick a choice by rebuilding the same id string that the row was
 * created with. Getters read back the selected choice's payload cast to the requested type. The
 * track category, includes and track rows can be rebuilt in place, and the show/hide transitions
 * and button prompt bar run as coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.ElementControllers;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.GameState;
using DORNEMEX.NG;
using DORNEMEX.Utility;
using DORNEMEX.EventData;
using DORNEMEX.Types;

using IEventDataInfo = DORNEMEX.IDataList<IEventInfo, EventId>;

namespace DORNEMEX.UI.Screens.Multiplayer_MachCreateLobby
{
    /// <summary>
    /// m_msg_handler_registry and m_anim_system used below are inherited from AMachScreen;
    /// mach_init and mach_transition_off override its hooks.
    /// </summary>
    public class Multiplayer_MachCreateLobby : AMachScreen
    {
        /// <summary>
        /// Rows are addressed by the same label strings passed to MakeVListSubDataElement, so
        /// renaming a label means renaming it in every setter and getter here and in any caller
        /// that sends that id.
        /// </summary>
        [SerializeField] private MachBasicVerticalListController m_settings_controller;
        /// <summary>
        /// Dialog panels hidden by switch_to_create_lobby_state; null slots are allowed and
        /// skipped.
        /// </summary>
        [SerializeField] private GameObject[] m_dialog_roots;
        /// <summary>
        /// Shown by switch_to_create_lobby_state after the dialogs are hidden; it is not
        /// null-checked, so it must be assigned.
        /// </summary>
        [SerializeField] private GameObject m_creating_root;
        /// <summary>
        /// Animated by the ShowPopOutBar and OnInteract messages.
        /// </summary>
        [SerializeField] private ButtonPromptPopOutBar m_button_prompt_pop_out_bar;

        private bool   m_allows_qualify_sessions;
        /// <summary>
        /// Starts true so a transition off still runs before any HideMenu; hide_menu clears it so
        /// the mach_transition_off override skips a second slide-out, and show_menu sets it again.
        /// </summary>
        private bool   m_needs_to_transition_out = true;

        /// <summary>
        /// Passed to CreateBoolControlNodes to choose how a two-label array pairs with false and
        /// true; every bool row uses this value except Allow Driving Aids.
        /// </summary>
        bool TRUE_AND_FALSE_NOT_FLIPPED = false;
        /// <summary>
        /// Used by just one row, Allow Driving Aids, whose default comes from forceSimPhysics.
        /// </summary>
        bool TRUE_AND_FALSE_FLIPPED = true;

        /// <summary>
        /// Index 0 and index 1 labels for a bool row; which one stands for true is decided by the
        /// flipped flag passed with it.
        /// </summary>
        string[] YESNO_LABELS = new string[]
        {
            "No",
            "Yes"
        };

        string[] ENABLED_LABELS = new string[]
        {
            "Disabled",
            "Enabled"
        };

        /// <summary>
        /// Indexed by an enum member's position in Enum.GetValues inside
        /// create_session_type_control_nodes, so entries must follow NetGameSessionType's value
        /// order and there must be at least as many entries as enum members.
        /// </summary>
        string[] SESSION_TYPE_LABELS = new string[]
        {
            "INVALID",
            "Hosted",
            "Normal",
            "No Rules", // NetGameSessionType.NO_RULES
            "Duel"      // NetGameSessionType.DUEL
        };

        /// <summary>
        /// Label pair for the Privacy Setting row, whose default comes from isPrivate.
        /// </summary>
        string[] PRIVACY_SETTINGS = new string[]
        {
            "Public",
            "Private"
        };
        /// <summary>
        /// Label pair for the Regular/World Challenge row, whose default comes from
        /// is_tournament_session.
        /// </summary>
        string[] COMPETITION_SETTINGS = new string[]
        {
            "Regular",
            "World Challenge",
        };

        /// <summary>
        /// Empty; setup happens in mach_init and on the InitializeButtons message.
        /// </summary>
        public Multiplayer_MachCreateLobby()
        {
        }

        #region ACTIONS
        /// <summary>
        /// Moves the row cursor; these two run synchronously, unlike the left and right handlers
        /// below.
        /// </summary>
        void select_up()
        {
            m_settings_controller.SelectUp();
        }

        void select_down()
        {
            m_settings_controller.SelectDown();
        }

        /// <summary>
        /// Changing a row's choice is a coroutine: yielding the controller's enumerator keeps the
        /// SelectLeft or SelectRight message running until that coroutine finishes.
        /// </summary>
        IEnumerator select_left()
        {
            yield return m_settings_controller.SelectLeft();
        }

        IEnumerator select_right()
        {
            yield return m_settings_controller.SelectRight();
        }

        /// <summary>
        /// Reads the payload stored in the selected choice of the row named id, cast to the
        /// requested type; the type must match what that row's nodes carry, e.g. Series holds
        /// LeagueType, Track Category holds EventSetId and Select holds EventId.
        /// </summary>
        int get_payload_by_id(string id)
        {
            return m_settings_controller.GetPayloadById<int>(id);
        }
        bool get_bool_payload_by_id(string id)
        {
            return m_settings_controller.GetPayloadById<bool>(id);
        }
        LeagueType get_league_type(string id)
        {
            return m_settings_controller.GetPayloadById<LeagueType>(id);
        }
        /// <summary>
        /// Lobby Type payloads are boxed NetGameSessionType values made by Enum.ToObject, so this
        /// cast matches them.
        /// </summary>
        NetGameSessionType get_lobby_type(string id)
        {
            return m_settings_controller.GetPayloadById<NetGameSessionType>(id);
        }
        EventSetId get_track_category(string id)
        {
            return m_settings_controller.GetPayloadById<EventSetId>(id);
        }
        EventId get_event(string id)
        {
            return m_settings_controller.GetPayloadById<EventId>(id);
        }
        TrackSettingsConfig.RaceLengthType get_race_length(string id)
        {
            return m_settings_controller.GetPayloadById<TrackSettingsConfig.RaceLengthType>(id);
        }
        TrackSettingsConfig.WearFactorType get_tire_wear(string id)
        {
            return m_settings_controller.GetPayloadById<TrackSettingsConfig.WearFactorType>(id);
        }
        TrackSettingsConfig.FlagSettingsType get_flag_setting(string id)
        {
            return m_settings_controller.GetPayloadById<TrackSettingsConfig.FlagSettingsType>(id);
        }

        /// <summary>
        /// Builds all rows in display order from the lobby defaults and hands them to the
        /// controller. Each row is a list of choice nodes plus the id of the choice to start on, so
        /// every default is converted into the same string form a node's id uses, usually the
        /// enum's or bool's ToString().
        /// </summary>
        void init_settings_controller(NGMSessionCreateParams default_lobby)
        {
            string default_id;

            // The order of this list is the order on screen; index 0 is the LOBBY SETTINGS header,
            // which default_id relies on.
            List<MachVListSubDataElement> sub_lists = new List<MachVListSubDataElement>();

            // add lobby settings category
            sub_lists.Add((MachVListSubDataElement)MachDataElementUtil.MakeVListCategory("LOBBY SETTINGS"));

            // get Lobby default settings
            bool is_private = default_lobby.isPrivate;
            // The default id is "True" or "False", the same form set_privacy uses later.
            sub_lists.Add(MachDataElementUtil.MakeVListSubDataElement("Privacy Setting", MachDataElementUtil.CreateBoolControlNodes(PRIVACY_SETTINGS, TRUE_AND_FALSE_NOT_FLIPPED), is_private.ToString()));

            bool is_tournament = default_lobby.is_tournament_session;
            sub_lists.Add(MachDataElementUtil.MakeVListSubDataElement("Regular/World Challenge", MachDataElementUtil.CreateBoolControlNodes(COMPETITION_SETTINGS, TRUE_AND_FALSE_NOT_FLIPPED), is_tournament.ToString()));

            // create league control nodes
            List<MachVListBasicControlNode> league_nodes = new List<MachVListBasicControlNode>();
            // Casts 0 to 3 to LeagueType, giving four Series choices; a default league outside
            // that range gets an id that matches none of them.
            for (int i = 0; i < 4; ++i)
            {
                league_nodes.Add(make_control_node((LeagueType)i));
            }
            // Built only for its id, league.ToString(), which equals the id of the matching node
            // in league_nodes.
            MachVListBasicControlNode league_default = make_control_node(default_lobby.league);
            sub_lists.Add(MachDataElementUtil.MakeVListSubDataElement("Series", league_nodes, league_default.id));

            // lobby type controller
            sub_lists.Add(MachDataElementUtil.MakeVListSubDataElement("Lobby Type", create_session_type_control_nodes(), default_lobby.session_type.ToString()));

            {
                // track category - name and value
                EventSet[] event_sets = GameDataManager.GetLeagueData().multiplayerEventSets;
                List<MachVListBasicControlNode> event_set_nodes = new List<MachVListBasicControlNode>();
                for (int i = 0; i < event_sets.Length; ++i)
                {
                    event_set_nodes.Add(make_control_node(event_sets[i]));
                }
                // The default id is eventSetId.ToString(), matching make_control_node(EventSet),
                // which uses event_set.id.ToString() for each node.
                sub_lists.Add(MachDataElementUtil.MakeVListSubDataElement("Track Category", event_set_nodes, default_lobby.eventSetId.ToString()));
                // Looked up separately to fill the Includes and Select rows for the default
                // category.
                IEventSet selected_set = MultiplayerUtil.FindEventSetGivenId(default_lobby.eventSetId);

                // category sub_display
                string sub_text = selected_set.ShouldLockToSingleEvent() ? " " : selected_set.description;
                // Both choices carry the same text, so the row reads the same whichever is
                // selected; a set locked to a single event shows a blank space instead of its
                // description.
                string[] sub_strings = new string[2] { sub_text, sub_text };
                // Starts on "True"; the row is made unselectable and disabled after Initialize
                // below.
                sub_lists.Add(MachDataElementUtil.MakeVListSubDataElement("    Includes:", MachDataElementUtil.CreateBoolControlNodes(sub_strings, TRUE_AND_FALSE_NOT_FLIPPED), true.ToString()));

                // allowable tracks
                IEventList allowable_tracks = selected_set.eventList;
                List<MachVListBasicControlNode> track_names = new List<MachVListBasicControlNode>();
                List<IEventInfo> sorted_allowable_tracks = new List<IEventInfo>();
                // Only unlocked events become choices; the cast to IEventDataInfo lets the event
                // list be enumerated as IEventInfo.
                foreach (IEventInfo info in (IEventDataInfo)allowable_tracks)
                {
                    if (EventUtil.IsEventUnlocked(info.id))
                    {
                        sorted_allowable_tracks.Add(info);
                    }
                }

                // Sorts by track name, then by sortValue, so events on the same track sit next to
                // each other and the duplicate check below only has to look at the previous entry.
                sorted_allowable_tracks.Sort(compare_event_info);

                // Needs at least one unlocked event, since an empty list throws here. prev_track
                // starts null so the first entry never gets a suffix.
                TimeOfDay prev_time = sorted_allowable_tracks[0].timeOfDay;
                TrackId prev_track = null;
                for (int i = 0; i < sorted_allowable_tracks.Count; ++i)
                {
                    string display = sorted_allowable_tracks[i].track.trackName + " - ";
                    // Any time of day other than DAY is labelled Night.
                    display += ((int)sorted_allowable_tracks[i].timeOfDay == (int)TimeOfDay.DAY) ? "Day" : "Night";

                    // The same track and time as the previous entry adds " 2": two consecutive
                    // "Oval - Day" events become "Oval - Day" and "Oval - Day 2", and a third
                    // would also read " 2".
                    if(prev_time == sorted_allowable_tracks[i].timeOfDay && prev_track == sorted_allowable_tracks[i].track.id)
                    {
                        display += " 2";
                    }

                    // The id is the event id string and the payload is the EventId itself, which
                    // get_event reads back.
                    track_names.Add(new MachVListBasicControlNode(sorted_allowable_tracks[i].id.ToString(), display, sorted_allowable_tracks[i].id));
                    prev_time = sorted_allowable_tracks[i].timeOfDay;
                    prev_track = sorted_allowable_tracks[i].track.id;
                }
                
                // Starts on the first sorted track, not on an event taken from default_lobby.
                sub_lists.Add(MachDataElementUtil.MakeVListSubDataElement("    Select:", track_names, sorted_allowable_tracks[0].id.ToString()));
            }


            // add race settings category
            sub_lists.Add((MachVListSubDataElement)MachDataElementUtil.MakeVListCategory("RACE SETTINGS"));


            // Race length choices come from the config's available list. The default goes through
            // GetRaceLengthInfo, so its id is the enum name, the same id make_control_node gives
            // each listed info.
            IList<TrackSettingsConfig.RaceLengthInfo> race_length_infos = TrackSettingsConfig.GetAvailableRaceLengths();
            List<MachVListBasicControlNode> race_length_nodes = new List<MachVListBasicControlNode>();
            for (int i = 0; i < race_length_infos.Count; ++i)
            {
                race_length_nodes.Add(make_control_node(race_length_infos[i]));
            }

            MachVListBasicControlNode race_default = make_control_node(default_lobby.initial_cfg.raceLength);
            sub_lists.Add(MachDataElementUtil.MakeVListSubDataElement("Race Length", race_length_nodes, race_default.id));


            // Same pattern as race length, with the default built from wearFactor via
            // GetWearFactorInfo.
            IList<TrackSettingsConfig.WearFactorInfo> wear_factor_infos = TrackSettingsConfig.GetAvailableWearFactors();
            List<MachVListBasicControlNode> wear_factor_nodes = new List<MachVListBasicControlNode>();
            for (int i = 0; i < wear_factor_infos.Count; ++i)
            {
                wear_factor_nodes.Add(make_control_node(wear_factor_infos[i]));
            }

            MachVListBasicControlNode wear_default = make_control_node(default_lobby.initial_cfg.wearFactor);
            sub_lists.Add(MachDataElementUtil.MakeVListSubDataElement("Tire Wear / Fuel Consumption", wear_factor_nodes, wear_default.id));


            List<int> player_nums = new List<int>();
            // Choices run from 2 to 40 inclusive, 39 in all; the default id is
            // maxPlayers.ToString(), so a value outside 2 to 40 matches none of them.
            for (int i = 2; i <= 40; ++i)
                player_nums.Add(i);
            sub_lists.Add(MachDataElementUtil.MakeVListSubDataElement("Max. Players", MachDataElementUtil.CreateControlNodes(player_nums.ToArray()), default_lobby.maxPlayers.ToString()));


            bool enable_voice = default_lobby.enableChat;
            sub_lists.Add(MachDataElementUtil.MakeVListSubDataElement("Voice (Max. 8 Players)", MachDataElementUtil.CreateBoolControlNodes(ENABLED_LABELS, TRUE_AND_FALSE_NOT_FLIPPED), enable_voice.ToString()));


            bool enable_ai = default_lobby.enableAI;
            sub_lists.Add(MachDataElementUtil.MakeVListSubDataElement("AI Cars", MachDataElementUtil.CreateBoolControlNodes(ENABLED_LABELS, TRUE_AND_FALSE_NOT_FLIPPED), enable_ai.ToString()));


            // Flag choices come from the config list, but unlike race length and wear, the default
            // below does not come from default_lobby.
            IList<TrackSettingsConfig.FlagSettingsInfo> flag_settings_infos = TrackSettingsConfig.GetAvailableFlagSettings();
            List<MachVListBasicControlNode> flag_settings_nodes = new List<MachVListBasicControlNode>();
            for (int i = 0; i < flag_settings_infos.Count; ++i)
            {
                flag_settings_nodes.Add(make_control_node(flag_settings_infos[i]));
            }

            // Flags always start on ALL_FLAGS.
            MachVListBasicControlNode flags_default = make_control_node(TrackSettingsConfig.FlagSettingsType.ALL_FLAGS);
            sub_lists.Add(MachDataElementUtil.MakeVListSubDataElement("Flags", flag_settings_nodes, flags_default.id));


            // Stages start enabled when the config has one or more stages; the count itself is not
            // offered as a choice.
            bool has_stages = default_lobby.initial_cfg.stageCfg.stage_cnt > 0;
            sub_lists.Add(MachDataElementUtil.MakeVListSubDataElement("Stages", MachDataElementUtil.CreateBoolControlNodes(ENABLED_LABELS, TRUE_AND_FALSE_NOT_FLIPPED), has_stages.ToString()));


            bool allow_driving_aids = default_lobby.forceSimPhysics;
            // Passes the flipped flag, so the Yes/No labels pair with bools the opposite way from
            // Allow Custom Setups below, while the stored default is forceSimPhysics.
            sub_lists.Add(MachDataElementUtil.MakeVListSubDataElement("Allow Driving Aids", MachDataElementUtil.CreateBoolControlNodes(YESNO_LABELS, TRUE_AND_FALSE_FLIPPED), allow_driving_aids.ToString()));


            bool allow_customs = default_lobby.allowCustomSetups;
            sub_lists.Add(MachDataElementUtil.MakeVListSubDataElement("Allow Custom Setups", MachDataElementUtil.CreateBoolControlNodes(YESNO_LABELS, TRUE_AND_FALSE_NOT_FLIPPED), allow_customs.ToString()));


            bool normal_damage = MultiplayerUtil.IsDamageEnabled(default_lobby.initial_cfg.damageMode);
            // Shows MultiplayerUtil.DAMAGE_LABELS, and its bool comes from IsDamageEnabled on the
            // config's damageMode.
            sub_lists.Add(MachDataElementUtil.MakeVListSubDataElement("Damage", MachDataElementUtil.CreateBoolControlNodes(MultiplayerUtil.DAMAGE_LABELS, TRUE_AND_FALSE_NOT_FLIPPED), normal_damage.ToString()));

            // Index 1 is the Privacy Setting row, the first real row after the LOBBY SETTINGS
            // header, so the cursor starts there.
            default_id = sub_lists[1].GetId();

            //Initialize the menu with the BasicVerticalListController
            m_settings_controller.Initialize(sub_lists, default_id, m_anim_system);

            // THIS HAS TO COME AFTER THE INITIALIZE
            // SET UP TRACK CATEGORY SUB_DISPLAY
            m_settings_controller.SetIsSelectableById("    Includes:", false);
            m_settings_controller.SetIsEnabledById("    Includes:", false);
        }

        /// <summary>
        /// Swaps the dialog panels for the creating view; each non-null dialog root is deactivated
        /// before the creating root is shown.
        /// </summary>
        void switch_to_create_lobby_state()
        {
            for (int i = 0; i < m_dialog_roots.Length; ++i)
            {
                if(m_dialog_roots[i] != null)
                {
                    m_dialog_roots[i].SetActive(false);
                }
            }

            m_creating_root.SetActive(true);
        }

        /// <summary>
        /// Each setter selects a choice by the same id string the row was built with, here "True"
        /// or "False".
        /// </summary>
        void set_privacy(bool is_private)
        {
            m_settings_controller.SetSubControlSelectedById("Privacy Setting", is_private.ToString());
        }

        void set_competition(bool is_tournament)
        {
            m_settings_controller.SetSubControlSelectedById("Regular/World Challenge", is_tournament.ToString());
        }

        /// <summary>
        /// Builds a node only to get its id, the same one init used for that league.
        /// </summary>
        void set_league(LeagueType league_type)
        {
            MachVListBasicControlNode default_node = make_control_node(league_type);
            m_settings_controller.SetSubControlSelectedById("Series", default_node.id);
        }

        void set_lobby_type(NetGameSessionType lobby_type)
        {
            m_settings_controller.SetSubControlSelectedById("Lobby Type", lobby_type.ToString());
        }

        /// <summary>
        /// The IEventSet result is cast to EventSet to reuse make_control_node, so the lookup must
        /// return that concrete type or the cast throws.
        /// </summary>
        void set_track_category(EventSetId track_category_id)
        {
            IEventSet target_set = MultiplayerUtil.FindEventSetGivenId(track_category_id);
            MachVListBasicControlNode default_node = make_control_node((EventSet)target_set);
            m_settings_controller.SetSubControlSelectedById("Track Category", default_node.id);
        }

        /// <summary>
        /// Rebuilds the Track Category row from the current league data's multiplayer event sets.
        /// It keeps the current choice if its id is still listed and otherwise falls back to the
        /// first set; with an empty set array, event_sets[0] throws.
        /// </summary>
        void refresh_track_categories()
        {
            // Read before the row is replaced, so the choice can be carried over.
            EventSetId sub_category = get_track_category("Track Category");
            // track category - name and value
            EventSet[] event_sets = GameDataManager.GetLeagueData().multiplayerEventSets;
            List<MachVListBasicControlNode> event_set_nodes = new List<MachVListBasicControlNode>();
            bool found_pair = false;
            for (int i = 0; i < event_sets.Length; ++i)
            {
                event_set_nodes.Add(make_control_node(event_sets[i]));

                if(event_sets[i].id == sub_category)
                {
                    found_pair = true;
                }
            }
            string selected = found_pair ? sub_category.ToString() : event_sets[0].id.ToString();
            MachVListSubDataElement track_category = MachDataElementUtil.MakeVListSubDataElement("Track Category", event_set_nodes, selected);
            m_settings_controller.UpdateDataElement("Track Category", track_category);
        }

        /// <summary>
        /// Replaces the Includes row with the given text on both choices, then locks the
        /// replacement again, as init does after Initialize.
        /// </summary>
        void set_category_sub(string description)
        {
            // category sub_display
            string[] sub_strings = new string[2] { description, description };
            MachVListSubDataElement sub_data = MachDataElementUtil.MakeVListSubDataElement("    Includes:", MachDataElementUtil.CreateBoolControlNodes(sub_strings, TRUE_AND_FALSE_NOT_FLIPPED), true.ToString());
            m_settings_controller.UpdateDataElement(sub_data.GetId(), sub_data);
            m_settings_controller.SetIsSelectableById("    Includes:", false);
            m_settings_controller.SetIsEnabledById("    Includes:", false);
        }

        /// <summary>
        /// Uses the same filtering, sorting and " 2" labelling as the Select row in
        /// init_settings_controller, but keeps the current event if it is still in the new list and
        /// otherwise picks the first; an event list with no unlocked entries throws at
        /// sorted_list[0].
        /// </summary>
        void set_track_selection(IEventList event_list)
        {
            // set the track list
            List<IEventInfo> sorted_list = new List<IEventInfo>();
            foreach (IEventInfo info in (IEventDataInfo)event_list)
            {
                if(EventUtil.IsEventUnlocked(info.id))
                {
                    sorted_list.Add(info);
                }
            }

            sorted_list.Sort(compare_event_info);

            // Read from the old row before it is replaced.
            EventId prev_selection = get_event("    Select:");
            List<MachVListBasicControlNode> track_names = new List<MachVListBasicControlNode>();
            bool found_pair = false;

            TimeOfDay prev_time = sorted_list[0].timeOfDay;
            TrackId prev_track = null;
            for (int i = 0; i < sorted_list.Count; ++i)
            {
                string display = sorted_list[i].track.trackName + " - ";
                display += ((int)sorted_list[i].timeOfDay == (int)TimeOfDay.DAY) ? "Day" : "Night";

                if(prev_time == sorted_list[i].timeOfDay && prev_track == sorted_list[i].track.id)
                {
                    display += " 2";
                }

                track_names.Add(new MachVListBasicControlNode(sorted_list[i].id.ToString(), display, sorted_list[i].id));
                if(sorted_list[i].id == prev_selection)
                {
                    found_pair = true;
                }

                prev_time = sorted_list[i].timeOfDay;
                prev_track = sorted_list[i].track.id;
            }

            string selected = found_pair ? prev_selection.ToString() : sorted_list[0].id.ToString();
            MachVListSubDataElement track_select = MachDataElementUtil.MakeVListSubDataElement("    Select:", track_names, selected);
            m_settings_controller.UpdateDataElement(track_select.GetId(), track_select);
        }

        /// <summary>
        /// Selects by EventId string, so the event must be among the choices built by the last
        /// track list.
        /// </summary>
        void set_event_selection(EventId desired_event)
        {
            m_settings_controller.SetSubControlSelectedById("    Select:", desired_event.ToString());
        }

        /// <summary>
        /// Goes through GetWearFactorInfo and make_control_node so the id equals the one the row
        /// was built with.
        /// </summary>
        void set_tire_wear(TrackSettingsConfig.WearFactorType tire_wear)
        {
            MachVListBasicControlNode default_node = make_control_node(TrackSettingsConfig.GetWearFactorInfo(tire_wear));
            m_settings_controller.SetSubControlSelectedById("Tire Wear / Fuel Consumption", default_node.id);
        }

        void set_race_length(TrackSettingsConfig.RaceLengthType race_length)
        {
            MachVListBasicControlNode default_node = make_control_node(TrackSettingsConfig.GetRaceLengthInfo(race_length));
            m_settings_controller.SetSubControlSelectedById("Race Length", default_node.id);
        }

        /// <summary>
        /// The id is the number as a string, e.g. 8 selects "8".
        /// </summary>
        void set_player_count(int player_count)
        {
            m_settings_controller.SetSubControlSelectedById("Max. Players", player_count.ToString());
        }

        /// <summary>
        /// The choices start at 2, so keeping max_count - 1 of them ends at max_count: 8 gives 7
        /// choices, 2 to 8.
        /// </summary>
        void adjust_player_count_max(int max_count)
        {
            m_settings_controller.SetSubControlNumberOfChoices("Max. Players", max_count - 1);
        }

        void set_chat(bool has_chat)
        {
            m_settings_controller.SetSubControlSelectedById("Voice (Max. 8 Players)", has_chat.ToString());
        }

        void set_ai(bool has_ai)
        {
            m_settings_controller.SetSubControlSelectedById("AI Cars", has_ai.ToString());
        }

        void set_flags(TrackSettingsConfig.FlagSettingsType flag_setting)
        {
            MachVListBasicControlNode default_node = make_control_node(TrackSettingsConfig.GetFlagSettingsInfo(flag_setting));
            m_settings_controller.SetSubControlSelectedById("Flags", default_node.id);
        }

        void set_stages(bool has_stages)
        {
            m_settings_controller.SetSubControlSelectedById("Stages", has_stages.ToString());
        }

        void set_allow_driving_aids(bool allow_driving_aids)
        {
            m_settings_controller.SetSubControlSelectedById("Allow Driving Aids", allow_driving_aids.ToString());
        }

        void set_customs_allowed(bool allows_customs)
        {
            m_settings_controller.SetSubControlSelectedById("Allow Custom Setups", allows_customs.ToString());
        }

        void set_damage(bool enable_damage)
        {
            m_settings_controller.SetSubControlSelectedById("Damage", enable_damage.ToString());
        }

        bool is_option_selectable(string id)
        {
            return m_settings_controller.GetIsSelectableById(id);
        }

        bool is_option_visible(string id)
        {
            return m_settings_controller.GetIsVisibleById(id);
        }

        /// <summary>
        /// Enabled and selectable are always set together here, so both flags end up equal.
        /// </summary>
        void set_as_disabled(string id)
        {
            m_settings_controller.SetIsEnabledById(id, false);
            m_settings_controller.SetIsSelectableById(id, false);
        }

        void set_as_enabled(string id)
        {
            m_settings_controller.SetIsEnabledById(id, true);
            m_settings_controller.SetIsSelectableById(id, true);
        }

        /// <summary>
        /// Showing also re-enables the row, even one disabled earlier by SetOptionAsDisabled.
        /// </summary>
        void set_as_visible(string id)
        {
            m_settings_controller.SetIsVisibleById(id, true);
            set_as_enabled(id);
        }

        /// <summary>
        /// Disables first, then hides, so a hidden row stays unselectable until it is enabled or
        /// shown again.
        /// </summary>
        void set_as_hidden(string id)
        {
            set_as_disabled(id);
            m_settings_controller.SetIsVisibleById(id, false);
        }
        #endregion ACTIONS

        /// <summary>
        /// Picks the show or hide animation of the button prompt bar and yields it, so the message
        /// waits for that animation.
        /// </summary>
        IEnumerator show_button_pop_out_bar(bool show)
        {
            if(show)
            {
                yield return m_button_prompt_pop_out_bar.Anim_ShowButtonPromptBar();
            }
            else
            {
                yield return m_button_prompt_pop_out_bar.Anim_HideButtonPromptBar();
            }
        }

        /// <summary>
        /// Registers every message this screen answers: immediate actions for synchronous setters,
        /// actions for coroutines, and requests that return a value for a string row id.
        /// InitializeButtons must arrive before the row messages, since those all go through
        /// m_settings_controller's rows.
        /// </summary>
        protected override void mach_init()
        {
            m_msg_handler_registry.RegisterImmediateAction<NGMSessionCreateParams>(
                "InitializeButtons", init_settings_controller);

            m_msg_handler_registry.RegisterImmediateAction(
                "SelectUp", select_up);

            m_msg_handler_registry.RegisterImmediateAction(
                "SelectDown", select_down);

            m_msg_handler_registry.RegisterAction(
                "SelectLeft", select_left);

            m_msg_handler_registry.RegisterAction(
                "SelectRight", select_right);

            m_msg_handler_registry.RegisterAction(
                "ShowMenu", show_menu);

            m_msg_handler_registry.RegisterAction(
                "HideMenu", hide_menu);

            m_msg_handler_registry.RegisterAction<bool>(
                "ShowPopOutBar", show_button_pop_out_bar);

            m_msg_handler_registry.RegisterAction(
                "OnInteract", on_interact);

            m_msg_handler_registry.RegisterImmediateAction(
                "SwitchToCreateLobbyState", switch_to_create_lobby_state);

            m_msg_handler_registry.RegisterImmediateAction<bool>(
                "SetPrivacy", set_privacy);

            m_msg_handler_registry.RegisterImmediateAction<bool>(
                "SetCompetition", set_competition);

            m_msg_handler_registry.RegisterImmediateAction<LeagueType>(
                "SetLeague", set_league);

            m_msg_handler_registry.RegisterImmediateAction<NetGameSessionType>(
                "SetLobbyType", set_lobby_type);

            m_msg_handler_registry.RegisterImmediateAction<EventSetId>(
                "SetTrackCategory", set_track_category);

            m_msg_handler_registry.RegisterImmediateAction(
                "RefreshTrackCategories", refresh_track_categories);

            m_msg_handler_registry.RegisterImmediateAction<string>(
                "SetCategorySubDisplay", set_category_sub);

            m_msg_handler_registry.RegisterImmediateAction<IEventList>(
                "SetTrackSelection", set_track_selection);

            m_msg_handler_registry.RegisterImmediateAction<EventId>(
                "SetEvent", set_event_selection);

            m_msg_handler_registry.RegisterImmediateAction<TrackSettingsConfig.WearFactorType>(
                "SetTireWear", set_tire_wear);

            m_msg_handler_registry.RegisterImmediateAction<TrackSettingsConfig.RaceLengthType>(
                "SetRaceLength", set_race_length);

            m_msg_handler_registry.RegisterImmediateAction<int>(
                "SetPlayerCount", set_player_count);

            m_msg_handler_registry.RegisterImmediateAction<int>(
                "AdjustMaxPlayerCount", adjust_player_count_max);

            m_msg_handler_registry.RegisterImmediateAction<bool>(
                "SetVoiceChat", set_chat);

            m_msg_handler_registry.RegisterImmediateAction<bool>(
                "SetAI", set_ai);

            m_msg_handler_registry.RegisterImmediateAction<TrackSettingsConfig.FlagSettingsType>(
                "SetFlags", set_flags);

            m_msg_handler_registry.RegisterImmediateAction<bool>(
                "SetStages", set_stages);

            m_msg_handler_registry.RegisterImmediateAction<bool>(
                "SetAllowDrivingAids", set_allow_driving_aids);

            m_msg_handler_registry.RegisterImmediateAction<bool>(
                "SetCustomsAllowed", set_customs_allowed);

            m_msg_handler_registry.RegisterImmediateAction<bool>(
                "SetDamage", set_damage);

            m_msg_handler_registry.RegisterImmediateAction<string>(
                "SetOptionAsDisabled", set_as_disabled);

            m_msg_handler_registry.RegisterImmediateAction<string>(
                "SetOptionAsEnabled", set_as_enabled);

            m_msg_handler_registry.RegisterImmediateAction<string>(
                "SetOptionAsVisible", set_as_visible);

            m_msg_handler_registry.RegisterImmediateAction<string>(
                "SetOptionAsHidden", set_as_hidden);

            m_msg_handler_registry.RegisterRequest<string, bool>(
                "IsOptionSelectable", is_option_selectable);

            m_msg_handler_registry.RegisterRequest<string, bool>(
                "IsOptionVisible", is_option_visible);

            m_msg_handler_registry.RegisterRequest<string, int>(
                "GetPayloadById", get_payload_by_id);

            m_msg_handler_registry.RegisterRequest<string, bool>(
               "GetBoolPayloadById", get_bool_payload_by_id);

            m_msg_handler_registry.RegisterRequest<string, LeagueType>(
                "GetLeagueById", get_league_type);

            m_msg_handler_registry.RegisterRequest<string, NetGameSessionType>(
                "GetLobbyTypeById", get_lobby_type);

            m_msg_handler_registry.RegisterRequest<string, EventSetId>(
                "GetTrackCategoryById", get_track_category);

            m_msg_handler_registry.RegisterRequest<string, EventId>(
                "GetEventIdById", get_event);

            m_msg_handler_registry.RegisterRequest<string, TrackSettingsConfig.RaceLengthType>(
                "GetRacePayloadById", get_race_length);

            m_msg_handler_registry.RegisterRequest<string, TrackSettingsConfig.WearFactorType>(
                "GetWearPayloadById", get_tire_wear);

            m_msg_handler_registry.RegisterRequest<string, TrackSettingsConfig.FlagSettingsType>(
                "GetFlagSettingsById", get_flag_setting);

            // Requires a CanvasGroup on the same GameObject, because GetComponent returns null
            // otherwise and setting alpha throws; alpha is forced to fully opaque.
            var cg = GetComponent<CanvasGroup>();
            cg.alpha = 1;
        }

        /// <summary>
        /// Runs the base transition on, then re-arms the transition off guard.
        /// </summary>
        IEnumerator show_menu()
        {
            yield return base.mach_transition_on();
            m_needs_to_transition_out = true;
        }

        /// <summary>
        /// Runs the base transition off directly, then clears the flag so the override below does
        /// not repeat it.
        /// </summary>
        IEnumerator hide_menu()
        {
            yield return base.mach_transition_off();
            m_needs_to_transition_out = false; 
        }
        IEnumerator on_interact()
        {
            yield return m_button_prompt_pop_out_bar.OnInteract();
        }

        /// <summary>
        /// Transitions off only if hide_menu has not already done so since the last show_menu;
        /// otherwise it yields nothing and ends at once.
        /// </summary>
        protected override IEnumerator mach_transition_off()
        {
            if (m_needs_to_transition_out)
            {
                yield return base.mach_transition_off();
            }
        }

        /// <summary>
        /// The id is the enum value's name, the label is the config's display text, and the payload
        /// is the enum value, boxed.
        /// </summary>
        private MachVListBasicControlNode make_control_node<T>(TrackSettingsConfig.EnumStringPair<T> p)
        {
            T t = p.t;
            return new MachVListBasicControlNode(t.ToString(), p.displayText, p.t);
        }

        /// <summary>
        /// The enum overloads look up the config info first, so setters and init produce identical
        /// ids.
        /// </summary>
        private MachVListBasicControlNode make_control_node(TrackSettingsConfig.WearFactorType wear_factor)
        {
            return make_control_node(TrackSettingsConfig.GetWearFactorInfo(wear_factor));
        }

        private MachVListBasicControlNode make_control_node(TrackSettingsConfig.RaceLengthType race_length)
        {
            return make_control_node(TrackSettingsConfig.GetRaceLengthInfo(race_length));
        }

        private MachVListBasicControlNode make_control_node(TrackSettingsConfig.FlagSettingsType flags)
        {
            return make_control_node(TrackSettingsConfig.GetFlagSettingsInfo(flags));
        }

        /// <summary>
        /// The label is the league's short name from LeagueManager; the id and payload are the
        /// LeagueType itself.
        /// </summary>
        private MachVListBasicControlNode make_control_node(LeagueType league_type)
        {
            return new MachVListBasicControlNode(
                league_type.ToString(),
                InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetLeagueInfo(league_type).shortName,
                league_type);
        }

        /// <summary>
        /// The id is event_set.id.ToString(), which init and refresh_track_categories rely on when
        /// picking the selected category.
        /// </summary>
        private MachVListBasicControlNode make_control_node(EventSet event_set)
        {
            return new MachVListBasicControlNode(
                event_set.id.ToString(),
                event_set.setName,
                event_set.id);
        }

        /// <summary>
        /// Lobby Type choices come from the NetGameSessionType enum itself. INVALID, NO_RULES and
        /// DUEL are left out, so their labels are never shown.
        /// </summary>
        private List<MachVListBasicControlNode> create_session_type_control_nodes()
        {
            List<MachVListBasicControlNode> nodes = new List<MachVListBasicControlNode>();

            // GetValues and GetNames both list members in value order, so string_count indexes the
            // same member in names and in SESSION_TYPE_LABELS.
            System.Type enum_type = typeof(NetGameSessionType);
            System.Array values = System.Enum.GetValues(enum_type);
            string[] names = System.Enum.GetNames(enum_type);

            int string_count = 0;
            // Unboxing each value to int requires NetGameSessionType to have an int underlying
            // type; any other underlying type throws InvalidCastException.
            foreach(int val in values)
            {
                if(val != (int)NetGameSessionType.INVALID &&
                    val != (int)NetGameSessionType.NO_RULES &&
                    val != (int)NetGameSessionType.DUEL)
                {
                    // The id is the member name, which matches the session_type.ToString() used by
                    // init and set_lobby_type; the payload is the boxed enum value.
                    nodes.Add(new MachVListBasicControlNode(names[string_count], SESSION_TYPE_LABELS[string_count], System.Enum.ToObject(enum_type, val)));
                }
                // Counts every member, skipped ones included, to stay aligned with names and
                // labels.
                ++string_count;
            }

            return nodes;
        }

        /// <summary>
        /// Orders by track name with culture-sensitive string.Compare, then by sortValue ascending:
        /// for the same track with sortValue 3 and 1 it returns 2, putting the entry with 1 first.
        /// </summary>
        public int compare_event_info(IEventInfo a, IEventInfo b)
        {
            if (a.track.trackName != b.track.trackName)
            {
                return string.Compare(a.track.trackName, b.track.trackName);
            }
            return a.sortValue - b.sortValue;
        }
    }
}
