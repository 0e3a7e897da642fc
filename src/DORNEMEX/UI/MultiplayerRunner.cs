/*
 * Runs the multiplayer mode as a coroutine state machine. Run starts at the connection popup, then
 * loops: each state shows one screen and picks the next state from that screen's return value,
 * until the state is EXIT. Fields carry data across iterations. The league filter chosen on the
 * tab root feeds lobby creation and lobby selection, and the invite and party flags recorded on
 * entry decide what is cleaned up on exit. Helper coroutines handle invitations, parties, race
 * result recording, rolling season points and, for the host, moving the lobby to its next event.
 * Top bar subheadings are pushed and popped in step with the states, and after the loop Run clears
 * leftover invitation, party, rolling season and forced garage setup state and disposes the net
 * game model.
 */
using DORNEMEX.NG;
using DORNEMEX.GameState;
using DORNEMEX.Game;
using DORNEMEX.Utility;
using DORNEMEX.Utility.Coroutines;
using DORNEMEX.Utility.MemCard;
using DORNEMEX.Types;
using System.Collections;
using System.Collections.Generic;
using System;
using PhysType;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens.Multiplayer_CompetitionStats;
using DORNEMEX.UI.Screens.Multiplayer_MachLobbySelect;
using DORNEMEX.UI.Screens.Multiplayer_RollingSeasonUpdate;
using DORNEMEX.UI.Screens.Multiplayer_TabRoot;
using DORNEMEX.UI.Screens.Multiplayer_MachLobbyViewer;
using DORNEMEX.UI.Screens.Popups.MachPopup;
using DORNEMEX.UI.Screens.Common_MachBasicScreen;
using DORNEMEX.UI.Screens.Common_MachLeagueSelection;
using DORNEMEX.UI.Screens.Common_MachDriverSelection;

namespace DORNEMEX.UI
{
    public class MultiplayerRunner : AModeRunner
    {
        /// <summary>
        /// Each FROM_BEGINNING and FROM_END pair opens the same screen and differs only in the
        /// HandlerAction passed to it. FROM_BEGINNING passes HA_OPTION and is used when moving
        /// forward. LOBBY_SELECT_FROM_END is entered only after a failed lobby create, and
        /// LEAGUE_SELECTION_FROM_END only after backing out of driver selection; both pass
        /// HA_PRESENT.
        /// </summary>
        enum STATE
        {
            MULTIPLAYER_TAB_ROOT,

            CONNECTION_POPUP,
            LOBBY_CREATE,
            LOBBY_SELECT_FROM_BEGINNING,
            LOBBY_SELECT_FROM_END,
            LOBBY_VIEWER,
            ROLLING_SEASON_UPDATE,
            RACE,

            LEAGUE_SELECTION_FROM_BEGINNING,
            LEAGUE_SELECTION_FROM_END,
            DRIVER_SELECTION,
            COMPETITION_STATS,
            EXIT,
        }

        /// <summary>
        /// Set by do_create_lobby when the create screen reports a drop out. LOBBY_CREATE reads it
        /// right after that coroutine finishes and leaves the mode when it is true.
        /// </summary>
        bool m_needs_to_drop_out = false;
        /// <summary>
        /// Recorded once before the state loop. At exit, an invitation still pending is consumed
        /// only if one existed on entry and no connection was ever made.
        /// </summary>
        bool m_had_invite_on_enter = false;
        /// <summary>
        /// Gates maybe_clear_party, so only a party that existed on entry is cleared. It is reset
        /// once the party has been invited from the lobby viewer or has been cleared.
        /// </summary>
        bool m_had_party_on_enter = false;
        /// <summary>
        /// LeagueType.MAX means no filter. It is set from the tab root selection and reset to MAX
        /// whenever the flow returns to an unfiltered lobby select or an invitation leads into a
        /// lobby.
        /// </summary>
        LeagueType m_league_filter = LeagueType.MAX;

        static bool is_home_enabled()
        {
            // When the command line asks to jump straight to multiplayer, the tab root is skipped.
            // The mode then starts in lobby select, and backing out of lobby select leaves the
            // mode instead of returning to the tab root.
            return !PlatformProxy.platformFeatures.GetCommandLineParams().ShouldJumpDirectlyToMultiplayer();
        }

        void backup_invite_and_party_state()
        {
            // Must run before the state loop, because handle_invitation and handle_party clear the
            // invite and party while the loop runs.
            var inv_man = PlatformProxy.platformUserFeatures.GetInviteManager();
            m_had_invite_on_enter = inv_man.HasInvitation();
            m_had_party_on_enter = inv_man.HasParty();
        }
        void fill_in_lobby_select_on_top_bar()
        {
            BaseMonoSingleton<ModeTopBar, ModeTopBar>.Instance.StartHeading("MULTIPLAYER", "LOBBY SELECT");
        }
        void fill_in_online_stats_on_top_bar()
        {
            BaseMonoSingleton<ModeTopBar, ModeTopBar>.Instance.StartHeading("MULTIPLAYER", "MY ESPORTS STATS");
        }
        void change_lobby_name_on_top_bar(bool is_competition)
        {
            // Replaces the top subheading rather than pushing a new one. After a successful lobby
            // create, this turns the CREATE NEW LOBBY subheading into the lobby type.
            BaseMonoSingleton<ModeTopBar, ModeTopBar>.Instance.ChangeLatestSubHeading(is_competition ? "WORLD CHALLENGE LOBBY" : "NORMAL LOBBY");
        }
        void fill_in_lobby_name_on_top_bar(bool is_competition)
        {
            // Pushes a subheading. remove_lobby_name_on_top_bar pops it when the flow leaves the
            // lobby, so each push must be paired with a change or a pop.
            BaseMonoSingleton<ModeTopBar , ModeTopBar>.Instance.AddNewSubHeading(is_competition ? "WORLD CHALLENGE LOBBY" : "NORMAL LOBBY");
        }
        void remove_lobby_name_on_top_bar()
        {
            BaseMonoSingleton<ModeTopBar, ModeTopBar>.Instance.RemoveLatestSubHeading();
        }

        IEnumerator do_create_lobby()
        {
            // Reset on every call, so a drop out from an earlier create attempt does not make
            // LOBBY_CREATE exit.
            m_needs_to_drop_out = false;

            INetGameModel ngm = GSProxy.gameState.GetNetGameModel();
            if (ngm == null)
            {
                // Without a net game model, the create screen is skipped and m_needs_to_drop_out
                // stays false.
                yield break;
            }

            WebAPI.Responses.TRNEventConfig tourney_config = null;
            // Without a filter the CUP tournament is looked up, so the create screen can still get
            // a config. For example, filter MAX looks up CUP and filter TRUCK looks up TRUCK.
            LeagueType m_check_this_league = m_league_filter == LeagueType.MAX ? LeagueType.CUP : m_league_filter;
            string trn_id = ngm.GetTournamentIdForLeague(m_check_this_league);
            ProductiveCoroutine<WebAPI.Responses.TRNEventInfoResponse> get_config = new ProductiveCoroutine<WebAPI.Responses.TRNEventInfoResponse>(ngm.GetTournamentEventInfo(trn_id));
            yield return get_config;
            // A missing response or a null EventInfo leaves tourney_config null, and the create
            // screen is still shown.
            if (get_config.HasValue() && get_config.Value().EventInfo != null)
            {
                tourney_config = get_config.Value().EventInfo.Config;
            }

            // Only an explicit tournament filter from the tab root opens the create screen in
            // tournament mode, even though a CUP config may have been fetched.
            bool start_in_tournament = m_league_filter != LeagueType.MAX;

            Screens.Multiplayer_MachCreateLobby.Multiplayer_MachCreateLobbyHandler machHandler = new Screens.Multiplayer_MachCreateLobby.Multiplayer_MachCreateLobbyHandler(start_in_tournament, tourney_config, MachUI.HandlerAction.HA_OPTION);
            yield return MachUIWindowManager.DoScreen(machHandler);

            // Only the drop out flag is taken from the handler. LOBBY_CREATE learns whether a
            // lobby exists by checking the net game model's connection.
            if (machHandler.GetReturnValue().needs_to_drop_out)
            {
                m_needs_to_drop_out = true;
            }
        }
        void clear_lobby_filter()
        {
            m_league_filter = LeagueType.MAX;
        }
        void set_lobby_filter(Multiplayer_TabRootReturn.ReturnValue selection)
        {
            // Plain LOBBY_SELECTION, or any value not matched below, leaves the filter at MAX,
            // i.e. unfiltered.
            m_league_filter = LeagueType.MAX;
            if (selection == Multiplayer_TabRootReturn.ReturnValue.LOBBY_SELECTION_FILTER_CUP_TOURNAMENT)
            {
                m_league_filter = LeagueType.CUP;
            }
            else if (selection == Multiplayer_TabRootReturn.ReturnValue.LOBBY_SELECTION_FILTER_XFINITY_TOURNAMENT)
            {
                m_league_filter = LeagueType.XFINITY;
            }
            else if (selection == Multiplayer_TabRootReturn.ReturnValue.LOBBY_SELECTION_FILTER_TRUCK_TOURNAMENT)
            {
                m_league_filter = LeagueType.TRUCK;
            }
            else if (selection == Multiplayer_TabRootReturn.ReturnValue.LOBBY_SELECTION_FILTER_DIRT_TOURNAMENT)
            {
                m_league_filter = LeagueType.DIRT;
            }
        }

        public override IEnumerator Run()
        {
            // Every later state assumes the mode is already set to MULTIPLAYER.
            GSProxy.SetCurrentGameMode(GSProxy.GameMode.MULTIPLAYER);

            bool did_connect = false;

            // The loop always starts at the connection popup. Every other state is reached only
            // after that popup reports a connection.
            STATE state = STATE.CONNECTION_POPUP;

            INetGameModel nlm = GSProxy.gameState.GetNetGameModel();
            // Init must finish before any state uses the net game model. The Dispose call after
            // the loop pairs with it.
            yield return nlm.Init();

            var inv_man = PlatformProxy.platformUserFeatures.GetInviteManager();
            // The flags are taken before the connection popup, so they reflect what was pending
            // when the mode was entered.
            backup_invite_and_party_state();

            while (state != STATE.EXIT)
            {

                switch ( state )
                {
                    case STATE.CONNECTION_POPUP:
                        {
                            Multiplayer_ConnectionHandler handler = new Multiplayer_ConnectionHandler();
                            BaseMonoSingleton<ModeTopBar, ModeTopBar>.Instance.SetMode(ModeTopBar.BarMode.OFF, ModeTopBar.BlurMode.ON);
                            yield return MachUIWindowManager.DoScreen(handler);
                            if (!handler.GetReturnValue().connected)
                            {
                                state = STATE.EXIT;
                                // This break leaves the switch and skips both did_connect and the
                                // invitation handling. The while loop then ends because the state
                                // is EXIT.
                                break; 
                            }
                        }
                        // Once set, this stops the exit code from consuming a pending invitation.
                        did_connect = true;


                        if (inv_man.HasInvitation())
                        {
                            // Only process the invitiation if we are not returning to a screen, otherwise we'll pop
                            // the top-level.
                            if (!ApplicationState.ShouldReturnToScreen())
                            {
                                // The join may fail or be rejected inside handle_invitation. The
                                // connection check below decides where the flow goes next.
                                yield return handle_invitation(inv_man, nlm);
                            }

                            // With a connection present, the player goes straight to the lobby
                            // viewer with the lobby type pushed on the top bar. Otherwise,
                            // unfiltered lobby select is shown.
                            if (nlm.Connection() != null)
                            {
                                clear_lobby_filter();

                                // Sets the top bar label: a tournament class ordered before
                                // _Delimiter is labelled WORLD CHALLENGE, and any other class
                                // NORMAL.
                                bool is_competition = (int)nlm.Connection().GetInfo().tournamentClass < (int)TournamentClass._Delimiter;

                                fill_in_lobby_select_on_top_bar();
                                fill_in_lobby_name_on_top_bar(is_competition);
                                state = STATE.LOBBY_VIEWER;
                            }
                            else
                            {
                                clear_lobby_filter();

                                fill_in_lobby_select_on_top_bar();
                                state = STATE.LOBBY_SELECT_FROM_BEGINNING;
                            }
                        }
                        else if (inv_man.HasParty())
                        {
                            // A pending party with no invitation starts at lobby creation. The
                            // party is invited later, once the lobby viewer has a connection.
                            state = STATE.LOBBY_CREATE;
                        }
                        else
                        {
                            // After a plain connection, the first screen depends on the command
                            // line (see is_home_enabled).
                            state = is_home_enabled() ? STATE.MULTIPLAYER_TAB_ROOT : STATE.LOBBY_SELECT_FROM_BEGINNING;
                        }
                        break;


                    case STATE.MULTIPLAYER_TAB_ROOT:
                        Multiplayer_TabRootHandler handler2 = new Multiplayer_TabRootHandler();
                        BaseMonoSingleton<ModeTopBar, ModeTopBar>.Instance.SetMode(ModeTopBar.BarMode.ONLINE, ModeTopBar.BlurMode.ON);
                        yield return MachUIWindowManager.DoScreen(handler2);

                            var retVal = handler2.GetReturnValue();
                            switch (retVal.selection)
                            {
                                case Multiplayer_TabRootReturn.ReturnValue.BACK:
                                    state = STATE.EXIT;
                                    break;
                                case Multiplayer_TabRootReturn.ReturnValue.DRIVER_SELECTION:
                                    state = STATE.LEAGUE_SELECTION_FROM_BEGINNING;
                                    break;
                                case Multiplayer_TabRootReturn.ReturnValue.LOBBY_SELECTION:
                                case Multiplayer_TabRootReturn.ReturnValue.LOBBY_SELECTION_FILTER_CUP_TOURNAMENT:
                                case Multiplayer_TabRootReturn.ReturnValue.LOBBY_SELECTION_FILTER_XFINITY_TOURNAMENT:
                                case Multiplayer_TabRootReturn.ReturnValue.LOBBY_SELECTION_FILTER_TRUCK_TOURNAMENT:
                                case Multiplayer_TabRootReturn.ReturnValue.LOBBY_SELECTION_FILTER_DIRT_TOURNAMENT:
                                    // m_league_filter must be set here, before lobby select reads
                                    // it in the next state.
                                    set_lobby_filter(retVal.selection);

                                    fill_in_lobby_select_on_top_bar();
                                    state = STATE.LOBBY_SELECT_FROM_BEGINNING;
                                    break;
                                case Multiplayer_TabRootReturn.ReturnValue.COMPETITON_STATS:
                                    fill_in_online_stats_on_top_bar();
                                    state = STATE.COMPETITION_STATS;
                                    break;
                                case Multiplayer_TabRootReturn.ReturnValue.LOBBY_VIEWER:
                                    // Goes to the viewer without pushing a lobby subheading.
                                    state = STATE.LOBBY_VIEWER;
                                    break;
                            }
                        break;

                    case STATE.LEAGUE_SELECTION_FROM_END:
                    case STATE.LEAGUE_SELECTION_FROM_BEGINNING:
                        // DLC state is updated each time the league list is shown.
                        yield return DLCManager.UpdateDLC();
                        Common_MachLeagueSelectionHandler leagueSelection = new Common_MachLeagueSelectionHandler(state == STATE.LEAGUE_SELECTION_FROM_BEGINNING ? HandlerAction.HA_OPTION : HandlerAction.HA_PRESENT);
                        BaseMonoSingleton<ModeTopBar, ModeTopBar>.Instance.SetMode(ModeTopBar.BarMode.ONLINE, ModeTopBar.BlurMode.ON);
                        yield return MachUIWindowManager.DoScreen(leagueSelection);
                        switch (leagueSelection.GetReturnValue().selection)
                        {
                            // NONE means the player backed out. Any other value names a league,
                            // which is made current before driver selection.
                            case Common_MachLeagueSelectionReturnValue.NONE:
                                state = STATE.MULTIPLAYER_TAB_ROOT;
                                break;
                            default:
                                yield return UIUtility.UI_SetCurrentLeague(leagueSelection.GetReturnValue().GetLeague());
                                state = STATE.DRIVER_SELECTION;
                                break;
                        }
                        break;

                    case STATE.DRIVER_SELECTION:
                        BaseMonoSingleton<ModeTopBar, ModeTopBar>.Instance.SetMode(ModeTopBar.BarMode.ONLINE, ModeTopBar.BlurMode.OFF);
                        // Driver selection here is always for player index 0.
                        int player_idx = 0;
                        BaseMonoSingleton<UICar, UICar>.Instance.GotoDriverSelectionView();

                        Common_MachDriverSelectionHandler driverSelection = new Common_MachDriverSelectionHandler(player_idx, HandlerAction.HA_PRESENT);
                        yield return MachUIWindowManager.DoScreen(driverSelection);

                        BaseMonoSingleton<UICar, UICar>.Instance.LeaveDriverSelectionView();
                        
                        // On FORWARD the profile is saved and the flow returns to the tab root.
                        // Any other result goes back to league selection with HA_PRESENT.
                        if (driverSelection.GetReturnValue().selection == Common_MachDriverSelectionReturn.ReturnValue.FORWARD)
                        {
                            // The player profile was save during driver selection:
                            // We must save the profile so the next time the player enter the game, he is not re promped for it.
                            yield return MemCardSystem.Save();

                            state = STATE.MULTIPLAYER_TAB_ROOT;
                        }
                        else
                        {
                            state = STATE.LEAGUE_SELECTION_FROM_END;
                        }
                        break;

                    case STATE.COMPETITION_STATS:
                      Multiplayer_CompetitionStatsHandler competitionStatsHandler = new Multiplayer_CompetitionStatsHandler();
                      yield return MachUIWindowManager.DoScreen(competitionStatsHandler);
                      // Clears the MY ESPORTS STATS heading that was pushed when the tab root
                      // chose this state.
                      BaseMonoSingleton<ModeTopBar, ModeTopBar>.Instance.RemoveAllHeadings();
                      state = STATE.MULTIPLAYER_TAB_ROOT;
                      break;

                    case STATE.LOBBY_CREATE:
                        yield return do_create_lobby();

                        // A drop out leaves the mode directly. Otherwise the connection shows
                        // whether a lobby was actually created.
                        if (m_needs_to_drop_out)
                        {
                            state = STATE.EXIT;
                        }
                        else
                        {
                            INetGameModel ngm_2 = GSProxy.gameState.GetNetGameModel();
                            if (ngm_2.Connection() != null)
                            {
                                // Uses the same competition test as the invitation path. The label
                                // replaces the CREATE NEW LOBBY subheading pushed by lobby select.
                                bool is_competition = (int)nlm.Connection().GetInfo().tournamentClass < (int)TournamentClass._Delimiter;

                                change_lobby_name_on_top_bar(is_competition);
                                state = STATE.LOBBY_VIEWER;
                            }
                            else
                            {
                                // The create step ended without a lobby and without a drop out.
                                // The CREATE NEW LOBBY subheading is popped, lobby select is shown
                                // again with HA_PRESENT, and a party that existed on entry is
                                // cleared, so LOBBY_VIEWER will not invite it later.
                                remove_lobby_name_on_top_bar();
                                state = STATE.LOBBY_SELECT_FROM_END;
                                maybe_clear_party();
                            }
                        }
                        break;

                    case STATE.LOBBY_SELECT_FROM_BEGINNING:
                    case STATE.LOBBY_SELECT_FROM_END:
                        BaseMonoSingleton<ModeTopBar, ModeTopBar>.Instance.SetMode(ModeTopBar.BarMode.ONLINE, ModeTopBar.BlurMode.ON);
                        // Rolling season results from any earlier lobby are dropped each time
                        // lobby select is shown.
                        clear_rolling_season();
                        Multiplayer_MachLobbySelectHandler machLobbySelect = new Multiplayer_MachLobbySelectHandler(state == STATE.LOBBY_SELECT_FROM_BEGINNING ? HandlerAction.HA_OPTION : HandlerAction.HA_PRESENT,
                                                                                        m_league_filter);
                        yield return MachUIWindowManager.DoScreen(machLobbySelect);

                        // The return flags are checked in order: create, joined, drop out, then
                        // anything else counts as backing out.
                        if (machLobbySelect.GetReturnValue().create_lobby)
                        {
                            BaseMonoSingleton<ModeTopBar, ModeTopBar>.Instance.AddNewSubHeading("CREATE NEW LOBBY");
                            state = STATE.LOBBY_CREATE;
                        }
                        else if (machLobbySelect.GetReturnValue().joined_lobby)
                        {
                            fill_in_lobby_name_on_top_bar(machLobbySelect.GetReturnValue().is_competition);
                            state = STATE.LOBBY_VIEWER;
                        }
                        else if (machLobbySelect.GetReturnValue().drop_out)
                        {
                            // Leaving the mode from here clears every heading, not just the lobby
                            // subheadings.
                            BaseMonoSingleton<ModeTopBar, ModeTopBar>.Instance.RemoveAllHeadings();
                            state = STATE.EXIT;
                        }
                        else // backed out of lobby selection
                        {
                            BaseMonoSingleton<ModeTopBar, ModeTopBar>.Instance.RemoveAllHeadings();
                            // Without the tab root, backing out of lobby select ends the mode.
                            state = is_home_enabled() ? STATE.MULTIPLAYER_TAB_ROOT : STATE.EXIT;
                        }

                        break;

                    case STATE.LOBBY_VIEWER:
                        BaseMonoSingleton<ModeTopBar, ModeTopBar>.Instance.SetMode(ModeTopBar.BarMode.ONLINE, ModeTopBar.BlurMode.ON);
                        // DLC state is refreshed each time the viewer is entered, including after
                        // every race and season update.
                        yield return DLCManager.UpdateDLC();
                        // Clear any previously setup so that all users don't use the current local user's
                        // setup if they can't download the host's setup for some reason.
                        GarageSetupForcer.ClearForcedSetup();
                        // The party is invited only once a lobby connection exists. Clearing the
                        // flag means maybe_clear_party will not touch a party that exists later.
                        if (inv_man.HasParty())
                        {
                            yield return handle_party(inv_man, nlm.Connection());
                            m_had_party_on_enter = false;
                        }
                        Multiplayer_MachLobbyViewerHandler lobbyViewer = new Multiplayer_MachLobbyViewerHandler();
                        yield return MachUIWindowManager.DoScreen(lobbyViewer);
                        Multiplayer_MachLobbyViewerReturn returnVal = lobbyViewer.GetReturnValue();
                        // Outcomes: race, drop out, or any other result, which leaves the lobby.
                        if (returnVal.go_to_race)
                        {
                            state = STATE.RACE;
                        }
                        else if (returnVal.drop_out)
                        {
                            BaseMonoSingleton<ModeTopBar, ModeTopBar>.Instance.RemoveAllHeadings();
                            state = STATE.EXIT;
                        }
                        else
                        {
                            // Leaving the viewer without racing or dropping out returns to
                            // unfiltered lobby select and pops the lobby subheading.
                            clear_lobby_filter();

                            remove_lobby_name_on_top_bar();
                            state = STATE.LOBBY_SELECT_FROM_BEGINNING;
                        }

                        break;

                    case STATE.ROLLING_SEASON_UPDATE:
                        Multiplayer_RollingSeasonUpdateHandler rollingSeasonUpdate = new Multiplayer_RollingSeasonUpdateHandler();
                        yield return MachUIWindowManager.DoScreen(rollingSeasonUpdate);
                        Multiplayer_RollingSeasonUpdateReturn rollingReturn = rollingSeasonUpdate.GetReturnValue();
                        // A disconnect during the season update returns to lobby select. Otherwise
                        // the viewer is shown again for the next race, unless the player dropped
                        // out.
                        if (rollingReturn.disconnected)
                        {
                            clear_lobby_filter();

                            remove_lobby_name_on_top_bar();
                            state = STATE.LOBBY_SELECT_FROM_BEGINNING;
                        }
                        else if (rollingReturn.drop_out)
                        {
                            state = STATE.EXIT;
                        }
                        else
                        {
                            state = STATE.LOBBY_VIEWER;
                        }
                        break;

                    case STATE.RACE:
                        {
                            var race_handler = new SimpleUIRaceEntryHandler();
                            // If race info cannot be cached, the race and result recording are
                            // skipped. The cache clear and the connection checks below still run.
                            if (nlm.CacheRaceInfo())
                            {
                                var cached_game_info = nlm.GetCachedGameInfo();
                                IEventInfo race_info = EventListUtil.GetEventInfo(cached_game_info.eventId);

                                yield return UIRaceEntryPoint.DoRace(race_handler , race_info);
                                // Results are recorded and saved, and this waits for that to
                                // finish before the lobby is advanced or the rolling season is
                                // updated.
                                yield return DORNEMEXCoroutine<DORNEMEXCoroutineNoReturnVal>.Start("MP:record_race_results", record_race_results(race_handler.results));
                            }
                            // The cached race info is cleared whether or not a race ran.
                            nlm.ClearRaceInfoCache();
                            var ngc = nlm.Connection();
                            if (ngc != null)
                            {
                                INetLobby lobby_info = ngc.GetInfo();
                                // Only the host advances the lobby, and only when its event set is
                                // not locked to a single event. advance_event repeats the lock
                                // check.
                                bool event_advance_allowed = !MultiplayerUtil.FindEventSetGivenId(lobby_info.eventSetId).ShouldLockToSingleEvent();
                                if (event_advance_allowed && MultiplayerUtil.IsLocalUserAlsoHost(ngc.GetUsers()))
                                {
                                    yield return advance_event(race_handler.results);
                                }

                                // Null results, or a result count of zero, are treated as
                                // spectating, and no rolling season update is done.
                                bool wasInSpectatorMode = race_handler.results == null || race_handler.results.GetResultCount() <= 0;
                                // Rolling season standings apply only when the tournament class is
                                // Invalid or _Delimiter. For example, a spectator in any lobby, or
                                // a racer in a tournament lobby, goes straight back to the viewer.
                                bool is_tournament = lobby_info.tournamentClass != TournamentClass.Invalid
                                                  && lobby_info.tournamentClass != TournamentClass._Delimiter;
                                if (!wasInSpectatorMode && !is_tournament)
                                {
                                    yield return update_rolling_season(nlm, race_handler.results);
                                    state = STATE.ROLLING_SEASON_UPDATE;
                                }
                                else
                                {
                                    state = STATE.LOBBY_VIEWER;
                                }
                            }
                            else // disconnected
                            {
                                // Drops the filter and the lobby subheading, the same as leaving
                                // the viewer normally.
                                clear_lobby_filter();

                                remove_lobby_name_on_top_bar();
                                state = STATE.LOBBY_SELECT_FROM_BEGINNING;
                            }
                        }
                        break;
                }
            }


            // did_connect is false only when the connection popup failed. Once a connection is
            // made, invitations are handled by the invitation branch of CONNECTION_POPUP instead.
            if (m_had_invite_on_enter && !did_connect && inv_man.HasInvitation())
            {
                // we did not establish a connection for the invite, and we did not clear it on entry, 
                // so we need to clear it now.
                nlm.ConsumeInvitation(inv_man.GetInvitationId());
                inv_man.ClearInvitation();
                m_had_invite_on_enter = false;
            }

            // Party cleanup runs on every exit path, including a failed connection popup.
            maybe_clear_party();

            // The tracker may be absent, so it is checked before clearing.
            IRollingSeasonTracker rst = GSProxy.gameState.GetRollingSeasonTracker();
            if (rst != null)
            {
                rst.Clear();
            }

            nlm.Dispose();
            // The forced setup is cleared on exit as well as on entering the viewer, so none
            // outlives the mode.
            GarageSetupForcer.ClearForcedSetup();
        }

        /// <summary>
        /// Clears the platform party only when one existed on entry and still exists now. The flag
        /// is reset, so a second call does nothing.
        /// </summary>
        void maybe_clear_party()
        {
            var inv_man = PlatformProxy.platformUserFeatures.GetInviteManager();
            if (m_had_party_on_enter && inv_man.HasParty())
            {
                inv_man.ClearParty();
                m_had_party_on_enter = false;
            }
        }

        /// <summary>
        /// Run starts this as a named DORNEMEXCoroutine and waits for it. UpdateRaceCompleteData
        /// runs before the award checks read the player's multiplayer totals, and the save comes
        /// last.
        /// </summary>
        IEnumerator record_race_results(RaceResultsHandler raceReturn)
        {
            GSProxy.UpdateRaceCompleteData( raceReturn );
            GSProxy.ClearCacheWinsAtCurrentTrack();
            AwardManager.CheckForGenericAwards(raceReturn.GetPlayerResult());
            check_for_multiplayer_awards(raceReturn.GetPlayerResult());

            yield return MemCardSystem.Save();
        }

        /// <summary>
        /// Returns the first user flagged isLocalUser. Returns null when the connection is null or
        /// no user is local.
        /// </summary>
        static INetUser get_local_user(INetGameConnection c)
        {
            if (c == null)
            {
                return null;
            }
            IList<INetUser> users = c.GetUsers();
            for (int i = 0; i < users.Count; ++i)
            {
                if (users[i].isLocalUser)
                {
                    return users[i];
                }
            }
            return null;
        }


        /// <summary>
        /// Adds each finisher to the rolling season tracker, then sends the local user's total
        /// points to the connection. Nothing is sent when there is no model, no connection or no
        /// local user.
        /// </summary>
        IEnumerator update_rolling_season(INetGameModel nlm, RaceResultsHandler raceReturn)
        {
            IRollingSeasonTracker rst = GSProxy.gameState.GetRollingSeasonTracker();
            rst.StartAddingResults();
            // The result index i is passed with each participant, so entries with INVALID_ID are
            // skipped without shifting later indices. For example, results [valid, invalid, valid]
            // add indices 0 and 2.
            for (int i = 0; i < raceReturn.GetResultCount(); ++i)
            {
                RaceResultsHandler.RaceFinishResult result = raceReturn.GetResult(i);
                if (result.passport.participant_id != ParticipantId.INVALID_ID)
                {
                    rst.AddResult(result.passport.participant_id, raceReturn.TrackId, i, GSProxy.gameState.GetStageResultHandler());
                }
            }
            // The AddResult calls are bracketed by StartAddingResults and FinishAddingResults.
            rst.FinishAddingResults();

            if (nlm != null)
            {
                INetGameConnection c = nlm.Connection();
                if (c != null)
                {
                    INetUser u = get_local_user(c);
                    if (u != null)
                    {
                        // Only the local user's total is sent. Other users' points stay in the
                        // local tracker.
                        int player_pts = rst.GetTotalPoints(u.participantId);
                        yield return c.SetRollingPoints(player_pts);
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing when the game state has no rolling season tracker.
        /// </summary>
        void clear_rolling_season()
        {
            IRollingSeasonTracker rst = GSProxy.gameState.GetRollingSeasonTracker();
            if (rst == null)
            {
                return;
            }
            rst.Clear();
        }

        void check_for_multiplayer_awards(PlayerRaceResult raceReturn)
        {
            // Player index 0 is used for the multiplayer totals.
            const int iPlayer = 0;

            // Each award group fires only when its counter rose in this race. Because the check is
            // >= 10, the ten-count awards are notified again on every later race or win. For
            // example, racesIncrease 1 with totalRaces 10 notifies both RACE_MULTIPLAYER and
            // TEN_MULTIPLAYER_RACES.
            int winsIncrease = raceReturn.GetWinsIncrease();
            int racesIncrease = raceReturn.GetRacesIncrease();

            // Race
            if (racesIncrease > 0)
            {
                AwardManager.NotifyAwardCompleted(AwardType.RACE_MULTIPLAYER);
                int totalRaces = GSProxy.playerState.GetPlayerTotalMultiplayerRaces(iPlayer);
                if (totalRaces >= 10) AwardManager.NotifyAwardCompleted(AwardType.TEN_MULTIPLAYER_RACES);
            }

            // Win
            if (winsIncrease > 0)
            {
                AwardManager.NotifyAwardCompleted(AwardType.WIN_MULTIPLAYER_RACE);
                int totalWins = GSProxy.playerState.GetPlayerTotalMultiplayerWins(iPlayer);
                if (totalWins >= 10) AwardManager.NotifyAwardCompleted(AwardType.TEN_MULTIPLAYER_WINS);
            }
        }

        /// <summary>
        /// Called only by the host. It sorts the event set's events with Compare, finds the
        /// just-raced track, and sets the lobby to the first event on the next track, wrapping to
        /// the start of the list. Locked event sets are left alone.
        /// </summary>
        IEnumerator advance_event(RaceResultsHandler raceReturn)
        {
            INetGameModel nlm = GSProxy.gameState.GetNetGameModel();
            INetLobby lobbyInfo = nlm.Connection().GetInfo();
            IEventSet eventSet = MultiplayerUtil.FindEventSetGivenId(lobbyInfo.eventSetId);
            if (eventSet.ShouldLockToSingleEvent())
            {
                yield break;
            }
            IEventList eventList = eventSet.eventList;

            List<IEventInfo> list_of_events = new List<IEventInfo>();
            foreach (IEventInfo evnt in eventList)
            {
                list_of_events.Add(evnt);
            }

            // Compare groups events by track full name, then by sortValue within a track.
            list_of_events.Sort(Compare);

            // Stays 0 when raceReturn is null or no event uses the raced track, so the first
            // sorted event is chosen.
            int nextEventIndex = 0;
            for (int i = 0; i < list_of_events.Count; ++i)
            {
                if (raceReturn != null && list_of_events[i].track.id == raceReturn.TrackId)
                {
                    // Skip past every event on the just-raced track, wrapping to index 0 at the
                    // end of the list. Events sharing a track sit next to each other after sorting
                    // by Compare, so this lands on the first event of the next track. If every
                    // event in the list uses the same track, this loop stops after one full pass.
                    for (int n = 0; n < list_of_events.Count && list_of_events[i].track.id == raceReturn.TrackId; ++n)
                    {
                        // For example, with tracks [A, A, B, C] after racing A, i moves to 1, then
                        // 2, and stops on B, so nextEventIndex is 2. After racing C at index 3, i
                        // wraps to 0 and the flow lands on A.
                        i = (i + 1 >= list_of_events.Count) ? (0) : (i + 1); //0 is a valid index!
                        nextEventIndex = i;
                    }

                    break;
                }
            }

            // Waits for set_event, which reconfigures the current connection's session.
            yield return set_event(list_of_events[nextEventIndex].id);
        }

        /// <summary>
        /// Reconfigures the session for new_event_id, copying race length, wear, draft, flag and
        /// damage settings from the lobby, so only the event and stage layout change. Returns
        /// without effect when there is no model or no connection.
        /// </summary>
        IEnumerator set_event(EventId new_event_id)
        {
            INetGameModel ngm = GSProxy.gameState.GetNetGameModel();
            if (ngm == null)
            {
                yield break;
            }
            INetGameConnection ngc = ngm.Connection();
            if (ngc == null)
            {
                yield break;
            }

            NGMSessionConfigureParams cfg;
            cfg = new NGMSessionConfigureParams();
            INetLobby lobby_info = ngc.GetInfo();
            cfg.eventId = new_event_id;
            cfg.raceLength = lobby_info.raceLength;
            cfg.wearFactor = lobby_info.wearFactor;
            cfg.draftInfluence = lobby_info.draftInfluence;
            cfg.flagSetting = lobby_info.flagSetting;
            cfg.damageMode = lobby_info.damageMode;
            // Stage setup follows the lobby. With more than one stage, stages are rebuilt from the
            // new event's lap count at the lobby's race length; otherwise they are empty.
            if (lobby_info.stageCfg.stage_cnt > 1)
            {
                IEventInfo evt = EventListUtil.GetEventInfo(cfg.eventId);
                int lap_cnt = MultiplayerUtil.GetLapCount(evt, cfg.raceLength);
                cfg.stageCfg = StageConfiguration.CreateFromEventInfo(evt, lap_cnt);
            }
            else
            {
                cfg.stageCfg = StageConfiguration.CreateEmpty();
            }

            // ConfigureSession is not waited on. The coroutine ends right after the call.
            ngc.ConfigureSession(cfg);
        }

        /// <summary>
        /// Looks up the invited lobby and joins it when the driving aids and game year match. The
        /// invitation is consumed in every case except a switch to another game year.
        /// </summary>
        static IEnumerator handle_invitation(IPlatformInviteManager inv_man, INetGameModel ngm)
        {
            string session_id = inv_man.GetInvitedSessionId();
            NetGameId game_id = new NetGameId(session_id);
            ProductiveCoroutine<INetLobby> pc = new ProductiveCoroutine<INetLobby>(ngm.GetAnyLobbyInfo(game_id));
            yield return pc;

            // Stays true on every path except the year switch, so a failed lookup or a rejection
            // still consumes the invitation.
            bool should_clear_invitation = true;

            if (pc.HasValue())
            {
                var lobby_to_join = pc.Value();
                bool should_join = true;

                // Check if the user has reasons to reject an invite
                if(should_join && Multiplayer_MachLobbySelectHandler.UserHasCompatibleDrivingAidsSettings(lobby_to_join) == false)
                {
                    // should_join is false from here, so the year check below is skipped and no
                    // join happens.
                    should_join = false;
                    yield return Multiplayer_MachLobbySelectHandler.RunIncompatibleDrivingAidsRejectionPopup();
                }

                // Reject the invite if the user doesn't have the right game year downloaded.
                if (should_join && (lobby_to_join.gameYear != LazySingleton<GameYearManager>.Instance.GetCurrentYear()))
                {
                    should_join = false;
                    // For a FUTURE lobby whose content is not available, a popup is shown and the
                    // invitation is consumed. Any other year mismatch switches the game year and
                    // returns to the main menu, leaving the invitation uncleared.
                    if (lobby_to_join.gameYear == GameYearManager.GameYear.FUTURE && !GameYearManager.FutureYearIsAvailable())
                    {
                        var year_str = GameYearManager.GetYearDisplayString(GameYearManager.GameYear.FUTURE);
                        var popup_txt = string.Format("This lobby requires the {0} Season Content Update.", year_str);
                        var popup = new MachPopupHandler(HandlerAction.HA_ERROR, "Entry Denied", popup_txt, true);
                        yield return MachUIWindowManager.DoScreen(popup);
                    }
                    else
                    {
                        should_clear_invitation = false;
                        ApplicationState.SwitchGameYearAndReturnToMainMenu(lobby_to_join.gameYear);
                    }
                }

                // The disclaimer, league switch and join run in this order, each waited on before
                // the next.
                if (should_join == true)
                {
                    // If needed, make the disclaimer popup appear.
                    yield return MultiplayerUtil.MaybeShowTournamentDisclaimer(lobby_to_join);

                    // Switch league as needed:
                    yield return InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.SetCurrentLeague(lobby_to_join.league);

                    // Join the lobby
                    yield return ngm.JoinLobby(game_id, lobby_to_join.enableChat);
                }
            }

            if (should_clear_invitation)
            {
                // ConsumeInvitation is waited on before the platform-side invitation is cleared.
                yield return ngm.ConsumeInvitation(inv_man.GetInvitationId());
                inv_man.ClearInvitation();
            }
        }

        /// <summary>
        /// Invites every party member to the current connection's lobby, then clears the platform
        /// party.
        /// </summary>
        static IEnumerator handle_party(IPlatformInviteManager inv_man, INetGameConnection ngc)
        {
            yield return ngc.InviteABunchOfPeople(inv_man.GetPartyInviteeIds());
            inv_man.ClearParty();
        }

        /// <summary>
        /// Orders events by track full name with string.Compare when the track ids differ;
        /// otherwise by the difference of sortValue. For example, sortValue 3 against 5 gives -2,
        /// so the event with 3 comes first.
        /// </summary>
        public static int Compare(IEventInfo a, IEventInfo b)
        {
            if (a.track.id != b.track.id)
            {
                return string.Compare(a.track.fullName, b.track.fullName);
            }
            else
            {
                return a.sortValue - b.sortValue;
            }
        }
    }
}
