/*
 * A lobby browser in two halves: a screen that draws a paged list of network lobbies, and a
 * handler that decides what to show and what to do with player input. The handler never touches
 * widgets directly. It sends named messages (SetLobbies, SetPageDisplay, SetPlayerClass,
 * SetDisabledText and others) that the screen registers in its mach_init, and it reads the
 * highlighted lobby back through the GetSelectedPayload request. On entry the handler loads the
 * player's per-league class and then the first lobby page. mach_update then loops over input until
 * m_should_exit is set. Joining, backing out, creating a lobby or being bounced by an error all
 * end the loop. The outcome travels to the caller in a Multiplayer_MachLobbySelectReturn, which
 * error callbacks can also mark for dropping out.
 */
using DORNEMEX.AudioSystem;
using DORNEMEX.GameState;
using DORNEMEX.Types;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens.Popups.MachPopup;
using DORNEMEX.Utility;
using DORNEMEX.Utility.Coroutines;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using TMPro;

using UnityEngine;

namespace DORNEMEX.UI.Screens.Multiplayer_MachLobbySelect
{
    /// <summary>
    /// Screen side of the lobby browser; it has no input logic and only reacts to the messages
    /// registered in mach_init, turning INetLobby data into rows of the vertical menu.
    /// </summary>
    public class Multiplayer_MachLobbySelect : AMachScreen
    {

        #region SERIALIZED
        /// <summary>
        /// Holds the lobby rows; each real row carries its INetLobby as payload so the selection
        /// can be handed back to the handler.
        /// </summary>
        [SerializeField]
        private MultiplayerLobbyVerticalMenuController m_vertical_menu;

        [SerializeField]
        private TextMeshProUGUI m_page_title_bar_text;

        [SerializeField]
        private GameObject m_left_bumper_image;

        [SerializeField]
        private GameObject m_right_bumper_image;

        [SerializeField]
        private MUI_ButtonPrompt m_accept_button;

        [SerializeField]
        private MUI_ButtonPrompt m_refresh_button;

        [SerializeField]
        private Animator m_anim;
        #endregion

        public Multiplayer_MachLobbySelect()
        {
        }

        /// <summary>
        /// Whenever lobbies exist, the menu gets exactly this many rows: a list of 14 lobbies keeps
        /// only the first 10, and a list of 3 is padded with 7 filler rows.
        /// </summary>
        private const int MAX_LOBBIES = 10;

        /// <summary>
        /// Per-league class of the player, replaced by SetPlayerClass; make_data_element compares
        /// lobby classes against it, so the mismatch flags only reflect the player once
        /// SetPlayerClass has arrived before SetLobbies, which refresh_lobby_list arranges.
        /// </summary>
        private LeagueBundle<TournamentClass> m_player_rs_class = new LeagueBundle<TournamentClass>();
        private void select_up()
        {
            m_vertical_menu.SelectUp();
        }

        private void select_down()
        {
            m_vertical_menu.SelectDown();
        }

        /// <summary>
        /// Target of the OnInteract action; it ends at once and has no effect.
        /// </summary>
        private IEnumerator on_interact()
        {
            yield break;
        }

        /// <summary>
        /// Answers the handler's GetSelectedPayload request with the highlighted row's payload
        /// typed as INetLobby.
        /// </summary>
        private INetLobby get_selected_payload()
        {
            return m_vertical_menu.GetSelectedPayload<INetLobby>();
        }

        /// <summary>
        /// Builds one menu row from a lobby, deriving display flags and logos from the lobby and
        /// the player's stored class, and attaches the lobby itself as the row's payload.
        /// </summary>
        private MultiplayerLobbyListRowDataElement make_data_element(INetLobby lobby_info)
        {
            bool showChatEntry = lobby_info.enableChat;
            bool enableAI = lobby_info.enableAI;
            // The stage count is only shown for multi-stage lobbies; a stage_cnt of 1 hides it.
            bool showStageCount = lobby_info.stageCfg.stage_cnt > 1;
            // Uses the same static check the handler applies before joining, so a row is drawn as
            // disabled exactly when joining it would hit the driving aids rejection popup.
            bool disableIncompatibleDrivingAidsSettings = !Multiplayer_MachLobbySelectHandler.UserHasCompatibleDrivingAidsSettings(lobby_info);
            // When this flag is set (Invalid or _Delimiter), the block below is skipped, leaving
            // class_logo null and player_class_mismatch false.
            bool is_lobby_rs_class = (lobby_info.tournamentClass == TournamentClass.Invalid || lobby_info.tournamentClass == TournamentClass._Delimiter);
            bool player_class_mismatch = false;
            bool is_lobby_damage_enabled = MultiplayerUtil.IsDamageEnabled(lobby_info.damageMode);
            Sprite league_logo = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetLeagueInfo(lobby_info.league).logo;
            Sprite class_logo = null;
            // A class logo and the player-class mismatch flag are only set for classes ordered
            // before the one just below _Delimiter. All other lobbies keep a null logo and no
            // mismatch.
            if (!is_lobby_rs_class && lobby_info.tournamentClass < TournamentClass._Delimiter - 1)
            {
                // The player's class is read for the lobby's own league, so a class held in
                // another league never matters; any difference from that league's stored class
                // sets the mismatch flag.
                class_logo = MultiplayerUtil.RetrieveMultiplayerCompetitionClassLogo(lobby_info.tournamentClass);
                TournamentClass pmc = m_player_rs_class.GetByLeague(lobby_info.league);
                player_class_mismatch = lobby_info.tournamentClass != pmc;
            }

            // With future-year content enabled, the type text gains the lobby's short year string,
            // formatted as "<type> <year>".
            string type = MultiplayerUtil.ConvertLobbyTypeIntoString(lobby_info.sessionType);
            if (GameYearManager.FutureYearIsEnabled())
            {
                type = string.Format("{0} {1}", type, GameYearManager.GetYearShortDisplayString(lobby_info.gameYear));
            }

            // Argument order must match the row constructor's parameter order; wearFactor is cast
            // to int, which drops any fraction, and the lobby id is passed as a string.
            MultiplayerLobbyListRowDataElement retVal = new MultiplayerLobbyListRowDataElement(
                    league_logo,
                    class_logo,
                    type,
                    is_lobby_rs_class,
                    player_class_mismatch,
                    lobby_info.friendlyStatus,
                    MultiplayerUtil.FindEventSetGivenId(lobby_info.eventSetId, lobby_info.league).setName,
                    lobby_info.friendlyTrackName,
                    TrackSettingsConfig.GetRaceLengthInfo(lobby_info.raceLength).displayText,
                    (int)lobby_info.wearFactor,
                    lobby_info.curPlayers,
                    lobby_info.maxPlayers,
                    lobby_info.masterName,
                    lobby_info.masterIsVerified,
                    showChatEntry,
                    enableAI,
                    lobby_info.forceSimPhysics,
                    lobby_info.allowCustomSetups,
                    is_lobby_damage_enabled,
                    disableIncompatibleDrivingAidsSettings,
                    lobby_info.flagSetting,
                    showStageCount,
                    lobby_info.id.ToString()
                );

            // Attaching the lobby here is what lets GetSelectedPayload return it when this row is
            // highlighted.
            retVal.SetPayload(lobby_info);

            return retVal;
        }

        /// <summary>
        /// Filler row used to pad the menu up to MAX_LOBBIES.
        /// </summary>
        private MultiplayerLobbyListRowDataElement make_data_element()
        {
            return new MultiplayerLobbyListRowDataElement(false, false, true);
        }


        /// <summary>
        /// Fills the menu from the handler's SetLobbies message; null or an empty list disables the
        /// menu instead, which the handler relies on to clear the list while showing its refresh,
        /// join or empty text.
        /// </summary>
        private void initialize_lobbies(IList<INetLobby> list_of_lobbies)
        {
            if (list_of_lobbies != null && list_of_lobbies.Count > 0)
            {
                m_vertical_menu.SetEnabled(true);

                List<MultiplayerLobbyListRowDataElement> data_elements = new List<MultiplayerLobbyListRowDataElement>();
                // Declared outside the loop so the padding loop below continues from where the
                // real lobbies stopped.
                int response_lobbies_processed;
                for (response_lobbies_processed = 0;
                     response_lobbies_processed < MAX_LOBBIES && response_lobbies_processed < list_of_lobbies.Count;
                     response_lobbies_processed++)
                {
                    data_elements.Add(make_data_element(list_of_lobbies[response_lobbies_processed]));
                }

                for (; response_lobbies_processed < MAX_LOBBIES; response_lobbies_processed++)
                {
                    data_elements.Add(make_data_element());
                }

                // Index 0 always exists here because the list held at least one lobby, so the
                // first row starts selected.
                string starting_id = data_elements[0].GetId();
                m_vertical_menu.Initialize(data_elements, starting_id, m_anim_system);

            }
            else
            {
                m_vertical_menu.SetEnabled(false);
            }
        }

        /// <summary>
        /// Driven by SetPageDisplay; the title only appears when a bumper is shown, and pageCount
        /// arrives one-based from the handler, so the first page reads "PAGE 1".
        /// </summary>
        private void set_page_title(PageDisplayInfo pdi)
        {
            m_page_title_bar_text.gameObject.SetActive(pdi.showDisplay);
            m_page_title_bar_text.text = "PAGE " + pdi.pageCount.ToString();
            m_left_bumper_image.SetActive(pdi.showLeftBumper);
            m_right_bumper_image.SetActive(pdi.showRightBumper);
        }

        /// <summary>
        /// Runs on PresentAlternate, which the handler sends from its mach_init when entered with
        /// HA_PRESENT_ALT, before base.mach_init runs.
        /// </summary>
        private void enable_alternate_transition_on()
        {
            // prime the second transition state first so the animator doesn't do the default transition in
            m_anim.Play("InitAlt");

            // force update it as well
            m_anim.Update(0);

            // now that it's in the right state, we'll flip the canvas on for ->Play to execute
            CanvasGroup cgrp = GetComponent<CanvasGroup>();
            cgrp.alpha = 1;
        }

        // FUNCTIONS & CALLBACKS
        private void set_lobby_disable_text(string display_text)
        {
            m_vertical_menu.SetDisabledText(display_text);
        }

        private void show_lobby_disable_icon(bool show)
        {
            m_vertical_menu.ShowDisabledIcon(show);
        }

        private void show_accept_button(bool is_visible)
        {
            m_accept_button.gameObject.SetActive(is_visible);
        }

        private void show_refresh_button(bool is_visible)
        {
            m_refresh_button.gameObject.SetActive(is_visible);
        }

        /// <summary>
        /// Replaces the stored bundle; rows already built keep their old flags until the next
        /// SetLobbies rebuilds them.
        /// </summary>
        private void set_player_rs_class(LeagueBundle<TournamentClass> rs_class)
        {
            m_player_rs_class = rs_class;
        }

        /// <summary>
        /// Each name registered here must match the string the handler passes to DoImmediateAction
        /// or GetValue, and the argument type must match the generic type used there.
        /// </summary>
        protected override void mach_init()
        {
            m_msg_handler_registry.RegisterImmediateAction<string>("SetDisabledText", set_lobby_disable_text);
            m_msg_handler_registry.RegisterImmediateAction<bool>("ShowDisabledIcon", show_lobby_disable_icon);
            m_msg_handler_registry.RegisterImmediateAction("PresentAlternate", enable_alternate_transition_on);
            m_msg_handler_registry.RegisterImmediateAction<IList<INetLobby>>("SetLobbies", initialize_lobbies);
            m_msg_handler_registry.RegisterImmediateAction<PageDisplayInfo>("SetPageDisplay", set_page_title);
            m_msg_handler_registry.RegisterImmediateAction<bool>("ShowRefreshButton", show_refresh_button);
            m_msg_handler_registry.RegisterImmediateAction<bool>("ShowAcceptButton", show_accept_button);
            m_msg_handler_registry.RegisterImmediateAction<LeagueBundle<TournamentClass>>("SetPlayerClass", set_player_rs_class);

            // messages he can receive
            m_msg_handler_registry.RegisterImmediateAction("SelectDown", select_down);
            m_msg_handler_registry.RegisterImmediateAction("SelectUp", select_up);
            // Registered with RegisterAction rather than RegisterImmediateAction, matching a
            // handler that returns an IEnumerator instead of void.
            m_msg_handler_registry.RegisterAction("OnInteract", on_interact);

            // messages he can send
            m_msg_handler_registry.RegisterRequest<INetLobby>("GetSelectedPayload", get_selected_payload);
        }
    }

    /// <summary>
    /// Page indicator state sent from the handler to the screen's title bar.
    /// </summary>
    public struct PageDisplayInfo
    {
        public int pageCount;
        public bool showLeftBumper;
        public bool showRightBumper;
        public bool showDisplay;
        /// <summary>
        /// showDisplay is derived rather than passed: for example page_count 2, left true, right
        /// false gives showDisplay true, while both bumpers false hides the title.
        /// </summary>
        public PageDisplayInfo(int page_count = 1, bool show_left_bumper = false, bool show_right_bumper = false)
        {
            this.pageCount = page_count;
            this.showLeftBumper = show_left_bumper;
            this.showRightBumper = show_right_bumper;
            this.showDisplay = this.showLeftBumper || this.showRightBumper;
        }
    }

    /// <summary>
    /// Result handed to the caller; the flags tell which path closed the screen and all start
    /// false.
    /// </summary>
    public class Multiplayer_MachLobbySelectReturn : HandlerReturn
    {
        public bool create_lobby = false;
        public bool joined_lobby = false;
        public bool drop_out = false;
        public bool is_competition = false;

        public Multiplayer_MachLobbySelectReturn(HandlerAction action_to_exit)
            : base(action_to_exit)
        {
        }
    }

    /// <summary>
    /// Handler side of the lobby browser: it runs the input loop, fetches lobby pages, applies the
    /// join checks and sets the screen's return value.
    /// </summary>
    public class Multiplayer_MachLobbySelectHandler : AMachScreenHandler<Multiplayer_MachLobbySelectReturn>
    {
        /// <summary>
        /// filter limits listing to one league; LeagueType.MAX lists every league.
        /// </summary>
        public Multiplayer_MachLobbySelectHandler(HandlerAction handlerAction, LeagueType filter)
            : base(typeof(Multiplayer_MachLobbySelect).ToString(),
                   handlerAction)
        {
            m_league_filter = filter;
        }

        protected override bool m_uses_screen_history_system => false;

        /// <summary>
        /// True only when show_lobbies found lobbies on the current page; the accept and auto-join
        /// path is gated on it, and it is cleared while a join is in progress.
        /// </summary>
        bool m_lobbies_visible = false;
        LeagueType m_league_filter = LeagueType.MAX;

        /// <summary>
        /// Ends the mach_update loop; set on join, back, create lobby and error-driven drop out.
        /// </summary>
        bool m_should_exit = false;

        /// <summary>
        /// Starts as an HA_ERROR result; catch_bounce_error marks drop_out on whichever instance is
        /// current, so an error before any choice makes the screen exit with this HA_ERROR value.
        /// </summary>
        Multiplayer_MachLobbySelectReturn retVal = new Multiplayer_MachLobbySelectReturn(HandlerAction.HA_ERROR);

        /// <summary>
        /// Decides whether the future-season rejection popup offers a second button that opens the
        /// platform marketplace.
        /// </summary>
        private static bool should_show_option_to_view_in_platform_marketplace()
        {
            bool mkt_supported = PlatformProxy.platformUserFeatures.GetMarketplace().MarketplaceIsEnabled();

            bool retval = mkt_supported;
            return retval;
        }

        private static MarketplaceProductPlatformId get_future_season_update_product_id()
        {
            // these are defined here (instead of ApplicationConstants) because this is temporary code.
            // once we are able to get the server on board with supporting a new "required content" entry pointing to a specific
            // product id per game instance, this can go away
            MarketplaceProductPlatformId ret = new MarketplaceProductPlatformId();
            ret.xb1_id = "00000000-0000-0000-0000-000000000000";
            ret.ps4_id = "YOUR_PS4_PRODUCT_ID";

            return ret;
        }

        /// <summary>
        /// Kiosk client mode turns off player input and makes mach_update refresh and join
        /// automatically.
        /// </summary>
        private static bool is_lan_kiosk_client()
        {
            IPlatformCommandLineParams cmd_line_params = PlatformProxy.platformFeatures.GetCommandLineParams();
            bool ret = cmd_line_params.IsLANKioskClient();
            return ret;
        }

        /// <summary>
        /// Returns the command-line lobby observer flag; refresh_lobby_list combines it with the
        /// kiosk client flag to ask the browser for kiosk-mode listing.
        /// </summary>
        private static  bool is_lan_kiosk_lobby_creator()
        {
            IPlatformCommandLineParams cmd_line_params = PlatformProxy.platformFeatures.GetCommandLineParams();
            bool ret = cmd_line_params.IsLANKioskLobbyObserver();
            return ret;
        }

        /// <summary>
        /// Headless test builds also refresh and join automatically, but keep user input.
        /// </summary>
        private static bool is_headless_multiplayer_test_build()
        {
            // note that this conditional method is behind the check for UNITY_EDITOR in the commandlineparams parsing code
            IPlatformCommandLineParams cmd_line_params = PlatformProxy.platformFeatures.GetCommandLineParams();
            bool ret = cmd_line_params.IsHeadlessMultiplayerTestBuild();
            return ret;
        }

        /// <summary>
        /// Entering with HA_PRESENT_ALT primes the screen's alternate animation state before
        /// base.mach_init runs.
        /// </summary>
        protected override void mach_init()
        {
            if (this.m_action_to_enter == HandlerAction.HA_PRESENT_ALT)
            {
                m_screen.DoImmediateAction("PresentAlternate");
            }
            base.mach_init();
        }

        /// <summary>
        /// A usable net model gets the player's class and the first lobby page before the base
        /// transition plays; a missing or errored model sends a null list, which disables the menu.
        /// </summary>
        protected override IEnumerator mach_transition_on()
        {
            INetGameModel ngm = GSProxy.gameState.GetNetGameModel();
            if (ngm != null && !ngm.HasError())
            {
                yield return find_player_rank(ngm);
                yield return refresh_lobby_list();
            }
            else
            {
                IList<INetLobby> null_lobbies = null;
                m_screen.DoImmediateAction("SetLobbies", null_lobbies);
            }

            yield return base.mach_transition_on();
        }

        /// <summary>
        /// Runs once per pass until m_should_exit: it handles at most one input branch per pass,
        /// runs periodic refreshes in automatic modes, and polls for network errors.
        /// </summary>
        protected override IEnumerator mach_update()
        {
            // Starts at the 0.2 threshold, so the first pass runs screen_update right away.
            float update_timer = 0.2f;
            // Counts down by real frame time; when it drops below zero a refresh runs and the
            // timer resets to 5 seconds.
            float refresh_timer = 5.0f;  // only used if enable_periodic_refresh is true

            bool enable_periodic_refresh = is_lan_kiosk_client() || is_headless_multiplayer_test_build();
            bool disable_user_input = is_lan_kiosk_client();
            bool automatically_join_lobby = is_lan_kiosk_client() || is_headless_multiplayer_test_build();
            bool force_create_lobby_exit = false;

            // When the player is already in a party, the create-lobby branch is taken on the first
            // pass that no earlier branch in the chain claims, sending the player straight to
            // lobby creation.
            if ( PlatformProxy.platformUserFeatures.GetInviteManager().HasParty() )
            {
                force_create_lobby_exit = true;
            }

            while (!m_should_exit)
            {
                // Passed by ref to update_yield; when it is true at the end of the pass, the loop
                // skips its own yield null.
                bool already_yielded = false;
                if (disable_user_input)
                {
                    // Kiosk clients discard player input each pass, so only the automatic refresh
                    // and join act.
                    ClearInput();
                }

                if (enable_periodic_refresh)
                {
                    refresh_timer -= Time.deltaTime;
                    if (refresh_timer < 0)
                    {
                        yield return update_yield(refresh_lobbies(), ref already_yielded );
                        refresh_timer = 5.0f;
                    }
                }

                // In automatic modes this fires on every pass that has lobbies visible, joining
                // whatever row is selected.
                if ((automatically_join_lobby ||
                    m_input_state.ACCEPT_BTN) &&
                    m_lobbies_visible)
                {
                    // A null payload skips all the checks below, so accepting nothing does
                    // nothing.
                    INetLobby lobby_info = m_screen.GetValue<INetLobby>("GetSelectedPayload");
                    if (lobby_info != null)
                    {
                        // The checks run in order: missing future-season content, then driving
                        // aids, then a game year that differs from the current one; only a lobby
                        // passing all three is joined.
                        if (lobby_info.gameYear == GameYearManager.GameYear.FUTURE && !GameYearManager.FutureYearIsAvailable())
                        {
                            // Popups to help reject people who do not have the season update and let them buy it if they can
                            string year_str = GameYearManager.GetYearDisplayString(GameYearManager.GameYear.FUTURE);
                            string popup_txt = string.Format("This lobby requires the {0} Season Content Update.", year_str);
                            if (should_show_option_to_view_in_platform_marketplace())
                            {
                                // popup is a 2-stage popup.
                                //  1. notify them of the lobby trying to enter, that they cant, and give them an offer to go look at the thing that will make them be able to enter.
                                //  2. take them to the plat marketplace product page for the season update.
                                IPlatformMarketplace mkt = PlatformProxy.platformUserFeatures.GetMarketplace();
                                // The marketplace indicator stays on only while the two-button
                                // popup and any product page are shown.
                                mkt.SetMarketplaceIndicator(true);
                                string mkt_txt = string.Format("View in the {0}", mkt.GetMarketplaceName());

                                MachPopupHandler mkt_rq_popup = new MachPopupHandler(HandlerAction.HA_ACCEPT, "Entry Denied", popup_txt, "Accept", mkt_txt, true);
                                yield return MachUIWindowManager.DoScreen(mkt_rq_popup);
                                // The second button carries the marketplace text, so a result that
                                // is not Accepted means the player chose to view the product page.
                                if (!mkt_rq_popup.retval.Accepted())
                                {
                                    MarketplaceProductPlatformId season_19_product_id = get_future_season_update_product_id();
                                    yield return mkt.ViewProductPage(season_19_product_id);
                                }
                                mkt.SetMarketplaceIndicator(false);
                            }
                            else
                            {
                                MachPopupHandler rq_popup = new MachPopupHandler(HandlerAction.HA_ACCEPT, "Entry Denied", popup_txt, true);
                                yield return MachUIWindowManager.DoScreen(rq_popup);
                            }

                            // Each rejection ends with a full refresh, so the list reflects the
                            // server again before the next input.
                            yield return update_yield(refresh_lobbies(), ref already_yielded);
                        }
                        else if (!UserHasCompatibleDrivingAidsSettings(lobby_info))
                        {
                            yield return RunIncompatibleDrivingAidsRejectionPopup();
                            yield return update_yield(refresh_lobbies(), ref already_yielded);
                        }
                        else if (lobby_info.gameYear != LazySingleton<GameYearManager>.Instance.GetCurrentYear())
                        {
                            // Popup to prompt to change game year
                            string year_str = GameYearManager.GetYearDisplayString(lobby_info.gameYear);
                            string popup_txt = string.Format("This lobby is using {0} season content. Change to the {0} season now?", year_str);
                            string accept_txt = string.Format("Change to {0}", year_str);
                            MachPopupHandler rq_popup = new MachPopupHandler(HandlerAction.HA_ACCEPT, "Change Season?", popup_txt, accept_txt, "Cancel", true);
                            yield return MachUIWindowManager.DoScreen(rq_popup);

                            // Accepting stores the lobby id as a pending invitation before
                            // switching year, so the lobby can be picked up again after the return
                            // to the main menu; Cancel leaves the list as it is.
                            if (rq_popup.retval.Accepted())
                            {
                                IPlatformInviteManager invite_manager = PlatformProxy.platformUserFeatures.GetInviteManager();
                                invite_manager.AddInvitation(lobby_info.id.ToString());
                                ApplicationState.SwitchGameYearAndReturnToMainMenu(lobby_info.gameYear);
                            }
                        }
                        else
                        {
                            // The list is cleared and m_lobbies_visible reset before joining, so
                            // further accept presses are ignored while the join runs.
                            m_screen.DoImmediateAction("SetDisabledText", "Joining Lobby . . .");
                            m_screen.DoImmediateAction("ShowDisabledIcon", true);
                            IList<INetLobby> dummy = null;
                            m_screen.DoImmediateAction("SetLobbies", dummy);
                            m_lobbies_visible = false;
                            INetGameModel ngm = GSProxy.gameState.GetNetGameModel();
                            // The net model can disappear during the join; in that case the loop
                            // coroutine ends without setting a new return value.
                            if (ngm == null) yield break;
                            yield return join_lobby(lobby_info);
                            ngm = GSProxy.gameState.GetNetGameModel();
                            if (ngm == null) yield break;

                            // A non-null connection is the sign of a successful join; an error
                            // instead goes through handle_multiplayer_errors, which either drops
                            // out or refreshes.
                            if (ngm.Connection() != null)
                            {
                                retVal = new Multiplayer_MachLobbySelectReturn(HandlerAction.HA_ACCEPT);
                                retVal.joined_lobby = true;
                                // Lobbies whose class is ordered before _Delimiter count as
                                // competition lobbies.
                                retVal.is_competition = lobby_info.tournamentClass < TournamentClass._Delimiter ? true : false;
                                this.SetReturnValue(retVal);
                                m_should_exit = true;
                            }
                            else if (ngm.HasError())
                            {
                                yield return handle_multiplayer_errors(ngm);
                            }
                        }
                    }
                }
                else if (this.m_input_state.CANCEL_BTN)
                {
                    // Backing out returns HA_BACK with joined_lobby and is_competition false.
                    retVal = new Multiplayer_MachLobbySelectReturn(HandlerAction.HA_BACK);
                    retVal.joined_lobby = false;
                    retVal.is_competition = false;
                    this.SetReturnValue(retVal);
                    m_should_exit = true;
                }
                else if (this.m_input_state.UP)
                {
                    m_screen.DoImmediateAction("SelectUp");
                    // The selection changed, so the accept prompt is recomputed for the newly
                    // highlighted lobby.
                    determine_accept_button_visibility();
                }
                else if (this.m_input_state.DOWN)
                {
                    m_screen.DoImmediateAction("SelectDown");
                    determine_accept_button_visibility();
                }
                else if (this.m_input_state.ALT1_BTN)
                {
                    // Manual refresh plays the option sound and then runs the same refresh as the
                    // automatic path.
                    play_sound(HandlerAction.HA_OPTION);
                    yield return update_yield(refresh_lobbies(), ref already_yielded);
                }
                else if (this.m_input_state.ALT2_BTN || force_create_lobby_exit )
                {
                    retVal = new Multiplayer_MachLobbySelectReturn(HandlerAction.HA_OPTION_ALT);
                    retVal.create_lobby = true;
                    this.SetReturnValue(retVal);
                    m_should_exit = true;
                }
                else if (this.m_input_state.LEFT_BUMPER)
                {
                    // Bumpers move one page back or forward within the browser's current results.
                    DORNEMEXAudio.PlayUISound(UISound.Select);
                    yield return update_yield(adjust_lobby_page(-1), ref already_yielded);
                }
                else if (this.m_input_state.RIGHT_BUMPER)
                {
                    DORNEMEXAudio.PlayUISound(UISound.Select);
                    yield return update_yield(adjust_lobby_page(1), ref already_yielded);
                }

                // Advances by the fixed step on each pass, not by real time; with a 0.02 step
                // screen_update runs about every tenth pass.
                update_timer += Time.fixedDeltaTime;
                if (update_timer >= 0.2f)
                {
                    yield return screen_update();
                    update_timer = 0.0f;
                }
                else if (!already_yielded)
                {
                    yield return null;
                }
            }

            yield break;
        }

        /// <summary>
        /// Polls the net model for errors and hands any to handle_multiplayer_errors; it always
        /// yields once unless the model is gone.
        /// </summary>
        IEnumerator screen_update()
        {
            INetGameModel nlm = GSProxy.gameState.GetNetGameModel();
            if (nlm == null) yield break;

            if (nlm.HasError())
            {
                yield return handle_multiplayer_errors(nlm);
            }

            yield return null;
        }

        /// <summary>
        /// Fresh HA_EXIT result, separate from retVal and its flags.
        /// </summary>
        public override Multiplayer_MachLobbySelectReturn GetExitValue()
        {
            return new Multiplayer_MachLobbySelectReturn(HandlerAction.HA_EXIT);
        }

        /// <summary>
        /// Public and static, so other screens can show the same driving aids rejection.
        /// </summary>
        public static IEnumerator RunIncompatibleDrivingAidsRejectionPopup()
        {
            MachPopupHandler popup = new MachPopupHandler(HandlerAction.HA_ACCEPT, "Entry Denied", "This lobby does not allow the use of driving aids.  If you would like to join this lobby please navigate to the options menu and disable driving aids.", true);
            yield return MachUIWindowManager.DoScreen(popup);
        }

        /// <summary>
        /// Null lobbies count as incompatible; lobbies that do not force sim physics accept anyone;
        /// otherwise the player's saved settings must have expert driving aids, so forceSimPhysics
        /// true with non-expert aids returns false.
        /// </summary>
        public static bool UserHasCompatibleDrivingAidsSettings(INetLobby lobby_info)
        {
            if (lobby_info == null)
            {
                // Whatever.  Not much we can do here
                return false;
            }

            if (!lobby_info.forceSimPhysics)
            {
                // A "please make them tick the box" screen serves no purpose if the box isn't presented
                return true;
            }

            bool using_expert_auto_driving_physics = VSDrivingAids.AreDrivingAidsExpert(GSProxy.playerState.GetSettingsData());
            return using_expert_auto_driving_physics;
        }

        /// <summary>
        /// Hides the accept prompt when the selection is null (a filler row or empty list) or the
        /// player's aids rule the lobby out.
        /// </summary>
        void determine_accept_button_visibility()
        {
            INetLobby lobby_info = m_screen.GetValue<INetLobby>("GetSelectedPayload");
            m_screen.DoImmediateAction("ShowAcceptButton", UserHasCompatibleDrivingAidsSettings(lobby_info));
        }

        /// <summary>
        /// Puts the screen into its refreshing state, waits half a second, reloads the list, and
        /// only then brings the refresh prompt back, so it is hidden for the whole reload.
        /// </summary>
        IEnumerator refresh_lobbies()
        {
            m_screen.DoImmediateAction("SetDisabledText", "Refreshing . . .");
            m_screen.DoImmediateAction("ShowDisabledIcon", true);
            IList<INetLobby> dummy = null;
            m_screen.DoImmediateAction("SetLobbies", dummy);
            m_screen.DoImmediateAction("ShowRefreshButton", false);

            // yield for a sec after we enter the disable state.  avoids this thing looking like it's stuttering the text around
            yield return new WaitForSeconds(0.5f);
            yield return refresh_lobby_list();

            m_screen.DoImmediateAction("ShowRefreshButton", true);
        }

        /// <summary>
        /// Reloads the player's class and then the lobby list; sending SetPlayerClass first means
        /// the rows built by show_lobbies use the fresh class.
        /// </summary>
        IEnumerator refresh_lobby_list()
        {
            // Leaves the list untouched when the application wants to return to another screen.
            if (ApplicationState.ShouldReturnToScreen()) yield break;

            INetGameModel nlm = GSProxy.gameState.GetNetGameModel();
            if (nlm == null) yield break;
            yield return find_player_rank(nlm);

            bool is_kiosk_mode = is_lan_kiosk_client() || is_lan_kiosk_lobby_creator();

            // LeagueType.MAX means no filter. With a filter, only lobbies in that league with a
            // class ordered before _Delimiter are listed.
            if (m_league_filter == LeagueType.MAX)
            {
                yield return nlm.Browser().RefreshList(is_kiosk_mode);
            }
            else
            {
                // With a filter, only lobbies in that league whose class is ordered before
                // _Delimiter are requested.
                yield return nlm.Browser().RefreshFilteredList(x => x.league == this.m_league_filter && x.tournamentClass < TournamentClass._Delimiter, is_kiosk_mode);
            }

            show_lobbies(nlm);

        }

        /// <summary>
        /// The steps run in order: possible tournament disclaimer, switching the current league to
        /// the lobby's league, applying the first custom player car appearance, and only then the
        /// join request with the lobby's chat setting.
        /// </summary>
        IEnumerator join_lobby(INetLobby nl)
        {
            INetGameModel nlm = GSProxy.gameState.GetNetGameModel();
            if (nlm == null) yield break;

            yield return MultiplayerUtil.MaybeShowTournamentDisclaimer(nl);

            yield return InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.SetCurrentLeague(nl.league);
            List<CarAppearanceId> m_car_appearances = CarAppearanceManager.GetCarAppearancesForPersona(PersonaId.CUSTOM_PLAYER_ID);
            yield return UICar.SetCarAppearance(m_car_appearances[0], null);

            yield return nlm.JoinLobby(nl.id, nl.enableChat);
        }

        /// <summary>
        /// Only the sign of direction matters; 0 just redraws. Paging moves within the browser's
        /// results and redraws without fetching from the server.
        /// </summary>
        IEnumerator adjust_lobby_page(int direction)
        {
            INetGameModel nlm = GSProxy.gameState.GetNetGameModel();
            if (nlm == null) yield break;

            if (direction > 0)
            {
                nlm.Browser().IncrementPage();
            }
            else if (direction < 0)
            {
                nlm.Browser().DecrementPage();
            }

            show_lobbies(nlm);
        }

        /// <summary>
        /// Pushes the browser's current page to the screen; for an empty page it first sets the
        /// no-lobbies text and hides the icon and accept prompt, then sends the list so the menu
        /// disables.
        /// </summary>
        void show_lobbies(INetGameModel ngm)
        {
            IList<INetLobby> new_lobbies = ngm.Browser().GetList();

            set_page_display(ngm);

            m_lobbies_visible = new_lobbies != null && new_lobbies.Count > 0;
            if (new_lobbies == null || new_lobbies.Count <= 0)
            {
                // With a league filter the empty text is prefixed with that league's short name,
                // giving "<shortName> World Challenge: No Lobbies Found" above a smaller line
                // showing the create button.
                string pfx = (m_league_filter != LeagueType.MAX) ?
                    InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetLeagueInfo(m_league_filter).shortName + " World Challenge: " : string.Empty;

                m_screen.DoImmediateAction("SetDisabledText", pfx + "No Lobbies Found" + "\n" + "<size=50%>" + "Press" + MachStyleSupplier.GetButtonTag(Input.GameDigitalControlType.UI_ALT_2) + "to Create a Lobby" + "</size>");
                m_screen.DoImmediateAction("ShowDisabledIcon", false);
                m_screen.DoImmediateAction("ShowAcceptButton", false);
            }

            m_screen.DoImmediateAction("SetLobbies", new_lobbies);
            if (new_lobbies != null)
            {
                determine_accept_button_visibility();
            }
        }

        /// <summary>
        /// The browser page is zero-based, so index 2 shows "PAGE 3" with the left bumper and, if
        /// more pages exist, the right one. With no browser the fields stay at their zero defaults,
        /// so the title and both bumpers are hidden.
        /// </summary>
        void set_page_display(INetGameModel ngm)
        {
            PageDisplayInfo pdi = new PageDisplayInfo();

            INetGameBrowser browser = ngm.Browser();
            if (browser != null)
            {
                int current_page = browser.GetPage();
                pdi.pageCount = current_page + 1; // zero indexed
                pdi.showLeftBumper = current_page > 0;
                pdi.showRightBumper = browser.HasMorePages();
                pdi.showDisplay = pdi.showLeftBumper || pdi.showRightBumper;
            }

            m_screen.DoImmediateAction("SetPageDisplay", pdi);
        }

        /// <summary>
        /// Builds a class for each league from 0 up to LeagueType.MAX, asking for each league's
        /// tournament event info in turn and waiting for each reply before the next. Each league
        /// starts as Invalid and only takes the final rank's class when the event is in its final
        /// or post-final season and a final rank exists; a failed request leaves Invalid.
        /// </summary>
        IEnumerator find_player_rank(INetGameModel ngm)
        {
            LeagueBundle<TournamentClass> tclass = new LeagueBundle<TournamentClass>();
            for (int i = 0; i < (int)LeagueType.MAX; ++i)
            {
                LeagueType lt = (LeagueType)i;
                tclass.SetByLeague(lt, TournamentClass.Invalid);

                string trn_id = ngm.GetTournamentIdForLeague(lt);
                ProductiveCoroutine<WebAPI.Responses.TRNEventInfoResponse> get_player_class
                    = new ProductiveCoroutine<WebAPI.Responses.TRNEventInfoResponse>(
                        ngm.GetTournamentEventInfo(trn_id));
                yield return get_player_class;
                if (get_player_class.HasValue())
                {
                    WebAPI.Responses.TRNActiveEventInfo ei = get_player_class.Value().EventInfo;
                    if ((ei == null || ((get_player_class.Value().EventInfo.State != WebAPI.Responses.TRNEventState.ES_FinalSeason) &&
                                        (get_player_class.Value().EventInfo.State != WebAPI.Responses.TRNEventState.ES_PostFinalSeason))))
                    {
                        // default is unranked, unplayed
                        // either no event for the year(ei==null) or it is not the final season
                        tclass.SetByLeague(lt, TournamentClass.Invalid);
                    }
                    else
                    {
                        WebAPI.Responses.TRNRank final_rank = get_player_class.Value().FinalRank;
                        if (final_rank != null)
                        {
                            tclass.SetByLeague(lt, final_rank.RSClass);
                        }
                    }
                }
            }

            m_screen.DoImmediateAction("SetPlayerClass", tclass);
        }

        /// <summary>
        /// Reports the model's errors with catch_bounce_error as the callback; if any error asked
        /// for a bounce, the screen exits with retVal, otherwise the list is refreshed.
        /// </summary>
        IEnumerator handle_multiplayer_errors(INetGameModel ngm)
        {
            yield return MultiplayerErrorHelper.ReportErrors(ngm, catch_bounce_error);
            if (retVal.drop_out)
            {
                this.SetReturnValue(retVal);
                this.m_should_exit = true;
                yield break;
            }
            else
            {
                yield return refresh_lobbies();
            }
        }

        /// <summary>
        /// Marks the current retVal for drop out when an error says the user belongs on the main
        /// menu; handle_multiplayer_errors then ends the loop.
        /// </summary>
        void catch_bounce_error(INetError e)
        {
            if (e.UserShouldGetBouncedToMainMenu())
            {
                retVal.drop_out = true;
                this.SetReturnValue(retVal);
            }
        }
    }
}
