/*
 * Presents league choices for career mode, with two handlers sharing one screen class. In
 * mach_init, each handler builds one ButtonInfo for each of the four league types and hands the
 * list to the screen through "SetButtons". Leagues with something to offer come first and are
 * enabled; the rest follow as disabled buttons. The screen turns each entry into a menu element
 * whose payload is its position in that list, opens on the entry flagged as start, and refreshes
 * the series header, name, tracks-won text and fill bar whenever the selection moves. On accept,
 * each handler reads the chosen league back through "GetReturnValuePayload". The contract handler
 * also asks for confirmation when a team is already joined in that league, and returns a
 * contract-specific action.
 */
using DORNEMEX.UI.ElementControllers.MachElementControllers;  //  MachLeagueHorizontalMenuController
using DORNEMEX.UI.Elements.MachElements;  //  MachLeagueDataElement
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens.Popups.MachPopup;
using DORNEMEX.GameState;
using DORNEMEX.Types;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DORNEMEX.UI.Screens.Common_MachLeagueSelection
{
    /// <summary>
    /// Lists leagues by the contracts offered in career progress. A league where the player has
    /// already joined a team is labelled as signed and can still be chosen, after a confirmation
    /// popup.
    /// </summary>
    public class Career_ContractLeagueSelectionHandler : AMachScreenHandler<Common_MachLeagueSelectionReturn>
    {
        public Career_ContractLeagueSelectionHandler() : base(typeof(Common_MachLeagueSelection).ToString(), HandlerAction.HA_PRESENT) { }

        protected override void mach_init()
        {
            List<ButtonInfo> list_of_buttons = new List<ButtonInfo>();
            List<LeagueType> empty_buttons = new List<LeagueType>();

            // start_pos marks only the first button added to the list, whichever loop adds it,
            // because it is cleared after every add.
            bool start_pos = true;
            // first_button is true for every button added in the first loop and false for every
            // button added in the second.
            bool first_button = true;
            // The loop visits league types by casting 0 through 3, so those enum values are the
            // four leagues handled by convert_league_to_return_value.
            for (int i = 0; i < 4; ++i)
            {
                ILeagueInfo league = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetLeagueInfo((LeagueType)i);
                Sprite icon = league.logo;
                string label;

                int contracts = get_career_progress().GetTeamContracts((LeagueType)i).Count;

                ITeamDisplay joined_team = get_career_progress().GetCareerPlayerState().GetJoinedTeamByLeague((LeagueType)i);
                // A joined team takes precedence over offered contracts: the label names the team
                // and the button stays enabled.
                if (joined_team != null)
                {
                    label = "SIGNED WITH " + joined_team.teamName;
                    list_of_buttons.Add(new ButtonInfo(
                        icon,
                        label,
                        true,
                        convert_league_to_return_value((LeagueType)i),
                        start_pos,
                        first_button));
                    start_pos = false;
                }
                else if (contracts > 0)
                {
                    // The label has a singular and a plural form: 1 contract gives "1 TEAM
                    // AVAILABLE" and 3 give "3 TEAMS AVAILABLE".
                    label = contracts.ToString() + ((contracts == 1) ? " TEAM AVAILABLE" : " TEAMS AVAILABLE");
                    list_of_buttons.Add(new ButtonInfo(
                        icon,
                        label,
                        true,
                        convert_league_to_return_value((LeagueType)i),
                        start_pos,
                        first_button));
                    start_pos = false;
                }
                else
                {
                    // Leagues with neither a joined team nor contracts are held back so they come
                    // after all the available leagues. For example, if only league 2 has
                    // contracts, the order is 2, 0, 1, 3 and league 2 carries the start flag.
                    empty_buttons.Add((LeagueType)i);
                }
            }

            first_button = false;

            // When we are in career I cannot allow the player to sign contracts in these leagues
            for (int i = 0; i < empty_buttons.Count; ++i)
            {
                ILeagueInfo league = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetLeagueInfo(empty_buttons[i]);

                Sprite icon = league.logo;
                string label = "(NO CONTRACTS AVAILABLE)";

                // These buttons are built with the enabled flag false, and the screen uses that
                // flag for both enabled and selectable.
                list_of_buttons.Add(new ButtonInfo(
                    icon,
                    label,
                    false,
                    convert_league_to_return_value(empty_buttons[i]),
                    start_pos,
                    first_button));
                start_pos = false;
            }

            // Sent from mach_init, so the screen has its button list before mach_update polls
            // input or requests payloads.
            m_screen.DoImmediateAction("SetButtons", list_of_buttons);
        }

        protected override IEnumerator mach_update()
        {
            bool should_exit = false;
            while (!should_exit)
            {
                if (m_input_state.ACCEPT_BTN)
                {
                    ClearInput();
                    // Stays true when no team is joined, so the confirmation popup appears only
                    // for leagues that already have one.
                    bool continue_to_contracts = true;
                    Common_MachLeagueSelectionReturn return_value = new Common_MachLeagueSelectionReturn(HandlerAction.HA_ACCEPT);
                    return_value.selection = m_screen.GetValue<Common_MachLeagueSelectionReturnValue>(
                        "GetReturnValuePayload");

                    // The first return_value is used only to find the chosen league; it is
                    // replaced below if the player goes on.
                    ITeamDisplay joined_team = get_career_progress().GetCareerPlayerState().GetJoinedTeamByLeague(return_value.GetLeague());
                    if(joined_team != null)
                    {
                        MachPopupHandler sign_again_popup = new MachPopupHandler(
                            HandlerAction.HA_ACCEPT,
                            "Sign Different Contract",
                            "Are you sure you want to sign with a different team?",
                            "View Contracts",
                            "Cancel",
                            true);
                        yield return MachUIWindowManager.DoScreen(sign_again_popup);
                        // Declining leaves should_exit false, so the loop continues and the player
                        // can pick again.
                        continue_to_contracts = sign_again_popup.GetReturnValue().Accepted();
                    }

                    if(continue_to_contracts)
                    {
                        // Returns HA_CAREER_OVERWRITE_CONTRACT for a league with a joined team and
                        // HA_CAREER_VIEW_CONTRACT otherwise, and reads the selection from the
                        // screen again.
                        return_value = new Common_MachLeagueSelectionReturn(
                            (joined_team != null) ? HandlerAction.HA_CAREER_OVERWRITE_CONTRACT : HandlerAction.HA_CAREER_VIEW_CONTRACT);
                        return_value.selection = m_screen.GetValue<Common_MachLeagueSelectionReturnValue>(
                            "GetReturnValuePayload");
                        SetReturnValue(return_value);
                        should_exit = true;
                    }
                }
                else if (m_input_state.CANCEL_BTN)
                {
                    ClearInput();
                    SetReturnValue(new Common_MachLeagueSelectionReturn(HandlerAction.HA_BACK));
                    should_exit = true;
                }
                else if (m_input_state.LEFT)
                {
                    // Every branch that handles a press clears input first; only the idle branch
                    // yields without clearing.
                    ClearInput();
                    yield return m_screen.DoAction("SelectLeft");
                }
                else if (m_input_state.RIGHT)
                {
                    ClearInput();
                    yield return m_screen.DoAction("SelectRight");
                }
                else
                {
                    yield return null;
                }
            }

            yield break;
        }

        public override Common_MachLeagueSelectionReturn GetExitValue()
        {
            return new Common_MachLeagueSelectionReturn(HandlerAction.HA_EXIT);
        }

        private Common_MachLeagueSelectionReturnValue convert_league_to_return_value(LeagueType type)
        {
            switch (type)
            {
                case LeagueType.CUP: return Common_MachLeagueSelectionReturnValue.CUP;
                case LeagueType.XFINITY: return Common_MachLeagueSelectionReturnValue.XFINITY;
                case LeagueType.TRUCK: return Common_MachLeagueSelectionReturnValue.TRUCK;
                case LeagueType.DIRT: return Common_MachLeagueSelectionReturnValue.DIRT;
            }
            // Any value outside the four handled league types maps to NONE.
            return Common_MachLeagueSelectionReturnValue.NONE;
        }

        private ICareerProgress get_career_progress()
        {
            ICareerProgress career_progress = GSProxy.gameState.GetCareerProgress();
            return career_progress;
        }
    }

    /// <summary>
    /// Lists leagues by how many teams are available in career progress. Accepting returns plain
    /// HA_ACCEPT with no popup.
    /// </summary>
    public class Career_TeamLeagueSelectionHandler : AMachScreenHandler<Common_MachLeagueSelectionReturn>
    {
        public Career_TeamLeagueSelectionHandler() : base(typeof(Common_MachLeagueSelection).ToString(), HandlerAction.HA_PRESENT) { }

        protected override void mach_init()
        {
            List<ButtonInfo> list_of_buttons = new List<ButtonInfo>();
            List<LeagueType> empty_buttons = new List<LeagueType>();

            bool start_pos = true;
            bool first_button = true;
            for (int i = 0; i < 4; ++i)
            {
                ILeagueInfo league = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetLeagueInfo((LeagueType)i);
                Sprite icon = league.logo;
                string label;

                int contracts = get_career_progress().GetAvailableTeams((LeagueType)i).Count;

                if (contracts > 0)
                {
                    // The count is placed before a fixed suffix; for example, 2 teams gives "2
                    // TEAMS INTERESTED".
                    label = contracts.ToString() + " TEAMS INTERESTED";
                    list_of_buttons.Add(new ButtonInfo(
                        icon,
                        label,
                        true,
                        convert_league_to_return_value((LeagueType)i),
                        start_pos,
                        first_button));
                    start_pos = false;
                }
                else
                {
                    empty_buttons.Add((LeagueType)i);
                }
            }

            first_button = false;

            // When we are in career I cannot allow the player to sign contracts in these leagues
            for (int i = 0; i < empty_buttons.Count; ++i)
            {
                ILeagueInfo league = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetLeagueInfo(empty_buttons[i]);

                Sprite icon = league.logo;
                // Leagues with no available teams are appended after all the available ones, built
                // disabled with this label.
                string label = "(NOT AVAILABLE)";

                list_of_buttons.Add(new ButtonInfo(
                    icon,
                    label,
                    false,
                    convert_league_to_return_value(empty_buttons[i]),
                    start_pos,
                    first_button));
                start_pos = false;
            }

            m_screen.DoImmediateAction("SetButtons", list_of_buttons);
        }

        protected override IEnumerator mach_update()
        {
            bool should_exit = false;
            while (!should_exit)
            {
                if (m_input_state.ACCEPT_BTN)
                {
                    ClearInput();
                    // Accept returns the selected league's value directly with HA_ACCEPT, with no
                    // confirmation step.
                    Common_MachLeagueSelectionReturn return_value = new Common_MachLeagueSelectionReturn(HandlerAction.HA_ACCEPT);
                    return_value.selection = m_screen.GetValue<Common_MachLeagueSelectionReturnValue>(
                        "GetReturnValuePayload");

                    SetReturnValue(return_value);
                    should_exit = true;
                }
                else if (m_input_state.CANCEL_BTN)
                {
                    ClearInput();
                    SetReturnValue(new Common_MachLeagueSelectionReturn(HandlerAction.HA_BACK));
                    should_exit = true;
                }
                else if (m_input_state.LEFT)
                {
                    ClearInput();
                    yield return m_screen.DoAction("SelectLeft");
                }
                else if (m_input_state.RIGHT)
                {
                    ClearInput();
                    yield return m_screen.DoAction("SelectRight");
                }
                else
                {
                    yield return null;
                }
            }

            yield break;
        }

        public override Common_MachLeagueSelectionReturn GetExitValue()
        {
            return new Common_MachLeagueSelectionReturn(HandlerAction.HA_EXIT);
        }

        private Common_MachLeagueSelectionReturnValue convert_league_to_return_value(LeagueType type)
        {
            switch (type)
            {
                case LeagueType.CUP: return Common_MachLeagueSelectionReturnValue.CUP;
                case LeagueType.XFINITY: return Common_MachLeagueSelectionReturnValue.XFINITY;
                case LeagueType.TRUCK: return Common_MachLeagueSelectionReturnValue.TRUCK;
                case LeagueType.DIRT: return Common_MachLeagueSelectionReturnValue.DIRT;
            }
            return Common_MachLeagueSelectionReturnValue.NONE;
        }

        private ICareerProgress get_career_progress()
        {
            ICareerProgress career_progress = GSProxy.gameState.GetCareerProgress();
            return career_progress;
        }
    }
}

namespace DORNEMEX.UI.Screens.Common_MachLeagueSelection
{
    /// <summary>
    /// The B.Info personality instance for this screen.
    /// </summary>
    public class Common_MachLeagueSelection : AMachScreen {

        [SerializeField] private MachLeagueHorizontalListController m_main_menu = null;

        /// <summary>
        /// Passed to the menu controller together with the data elements when the menu is
        /// initialized.
        /// </summary>
        [SerializeField] private GameObject[] m_visual_els;

        /// <summary>
        /// Indexed by each ButtonInfo's header_screenshot_idx. An index outside the array, or a
        /// null sprite, leaves the current header unchanged.
        /// </summary>
        [SerializeField] private Sprite[] m_series_headers;
        [SerializeField] private TextMeshProCrossFade m_current_series_name;
        [SerializeField] private TextMeshProCrossFade m_tracks_won_string;
        [SerializeField] private FillBarAnimation m_tracks_won_fillbar;
        [SerializeField] private SpriteCrossFade m_series_header;

        [SerializeField] private Animator m_old_track_image_anim;
        [SerializeField] private Animator m_new_track_image_anim;

        /// <summary>
        /// Hash of the zoom state, computed once per instance so that Play can be called with an
        /// int.
        /// </summary>
        private int zoom_track_anim = Animator.StringToHash("TrackImagePresenter_Zoom");

        /// <summary>
        /// Used to keep play stats consistent despite mach screen using item_number to reference them.
        /// </summary>
        private List<ButtonInfo> m_button_data_list;
        /// <summary>
        /// Set by SetButtons. Each menu element's payload is an index into this list, so it must be
        /// set before any select or payload request arrives.
        /// </summary>
        private void select_right()
        {
            // The menu moves first so that fill_in_screen reads the new selection, and the refresh
            // is animated.
            m_main_menu.SelectRight();
            fill_in_screen(true);
        }

        private void select_left()
        {
            m_main_menu.SelectLeft();
            fill_in_screen(true);
        }

        private int get_selected_payload()
        {
            // The payload is the element's position in m_button_data_list, assigned in
            // create_buttons.
            return m_main_menu.GetSelectedPayload<int>();
        }

        private Common_MachLeagueSelectionReturnValue get_return_value_payload()
        {
            // Maps the selected element back to its ButtonInfo and returns the league value stored
            // there.
            return m_button_data_list[get_selected_payload()].payload;
        }

        private MachLeagueDataElement make_data_element(string label, Sprite logo, bool contract, bool subtitle, int payload)
        {
            // Overload for elements that are enabled, selectable and visible.
            return make_data_element(label, logo, contract, subtitle, payload, true, true, true);
        }
        private MachLeagueDataElement make_data_element(
            string label, Sprite logo, bool is_contract, bool has_subtitle, int payload, bool is_enabled, bool is_selectable, bool is_visible)
        {
            MachLeagueDataElement data_element = new MachLeagueDataElement(label, logo, is_contract, has_subtitle, is_enabled, is_selectable, is_visible);
            data_element.SetPayload(payload);
            return data_element;
        }

        private void fill_in_screen(bool animate_new_event)
        {
            int selected_button = get_selected_payload();

            // The header changes only when the index lies within m_series_headers and the sprite
            // at that index is not null.
            if (m_button_data_list[selected_button].header_screenshot_idx >= 0
                && m_button_data_list[selected_button].header_screenshot_idx < m_series_headers.Length
                && m_series_headers[m_button_data_list[selected_button].header_screenshot_idx] != null)
            {
                if (m_series_header.SetNewImage(m_series_headers[m_button_data_list[selected_button].header_screenshot_idx], animate_new_event))
                {
                    // When SetNewImage reports true, the old image's zoom resumes at the new
                    // image's current normalized time and the new image's zoom restarts at 0.
                    m_old_track_image_anim.Play(zoom_track_anim, 0, m_new_track_image_anim.GetCurrentAnimatorStateInfo(0).normalizedTime);
                    m_new_track_image_anim.Play(zoom_track_anim, 0, 0f);
                }
            }

            m_current_series_name.SetNewText(m_button_data_list[selected_button].label, animate_new_event);
            // The style strings wrap the count and the label. For 3 of 10 tracks won, the visible
            // text reads "3 / 10 TRACKS WON".
            m_tracks_won_string.SetNewText(
                MachStyleSupplier.gridStatAmountFont
                + m_button_data_list[selected_button].total_tracks_won
                + MachStyleSupplier.gridStatLabelFont
                + " / "
                + m_button_data_list[selected_button].total_tracks
                + " TRACKS WON", animate_new_event);
            // The fill bar gets the same won and total figures, for example 3 and 10.
            m_tracks_won_fillbar.SetFillBar(m_button_data_list[selected_button].total_tracks_won, m_button_data_list[selected_button].total_tracks, animate_new_event);
        }

        /// <summary>
        /// Register the message handlers.
        /// </summary>
        protected override void mach_init()
        {
            // Binding m_main_menu.Interact here requires m_main_menu to be assigned before
            // mach_init, because creating a delegate on a null instance throws.
            m_msg_handler_registry.RegisterAction("OnInteract", m_main_menu.Interact);
            m_msg_handler_registry.RegisterImmediateAction("SelectLeft", select_left);
            m_msg_handler_registry.RegisterImmediateAction("SelectRight", select_right);
            m_msg_handler_registry.RegisterRequest<int>("GetSelectedPayload", get_selected_payload);
            m_msg_handler_registry.RegisterRequest<Common_MachLeagueSelectionReturnValue>("GetReturnValuePayload",
                get_return_value_payload);
            m_msg_handler_registry.RegisterImmediateAction<List<ButtonInfo>>("SetButtons", create_buttons);
        }

        private void create_buttons(List<ButtonInfo> list_of_buttons)
        {
            // The caller's list object itself is stored, so later changes to it show up in payload
            // lookups.
            m_button_data_list = list_of_buttons;

            List<MachLeagueDataElement> menu_data_els = new List<MachLeagueDataElement>();

            string start_pos_id = null;
            for (int i = 0; i < list_of_buttons.Count; ++i)
            {
                // The payload is the loop index i. is_enabled fills both the enabled and the
                // selectable flags, and every element is visible.
                menu_data_els.Add(make_data_element(
                    list_of_buttons[i].label,
                    list_of_buttons[i].logo,
                    list_of_buttons[i].is_contract,
                    list_of_buttons[i].has_subtitle,
                    i,
                    list_of_buttons[i].is_enabled,
                    list_of_buttons[i].is_enabled,
                    true));

                // If more than one entry is flagged as start, the last flagged entry wins.
                if (list_of_buttons[i].is_start)
                {
                    start_pos_id = menu_data_els[i].GetId();
                }
            }

            // The id search did not return a result, so return 0 index;
            if (start_pos_id == null)
            {
                // With no start flag the menu opens on the first element. The handlers always send
                // four buttons, so element 0 exists.
                start_pos_id = menu_data_els[0].GetId();
            }

            m_main_menu.Initialize(menu_data_els, m_visual_els, start_pos_id, m_anim_system);
            // Fills in the details without animation for the initial selection.
            fill_in_screen(false);
        }

    }
}
