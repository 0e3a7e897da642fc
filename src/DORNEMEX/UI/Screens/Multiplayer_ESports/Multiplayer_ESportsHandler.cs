using System;
using System.Collections;
using System.Collections.Generic;
using DORNEMEX;
using DORNEMEX.GameState;
using DORNEMEX.Types;
using DORNEMEX.Utility.Coroutines;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.Screens.Multiplayer_TabRoot;
using UnityEngine;
using WebAPI.Responses;
#if WINDOWS_UWP
using Windows.Networking;
using Windows.Networking.Sockets;
using Windows.Storage.Streams;
#endif

namespace DORNEMEX.UI.Screens.Multiplayer_ESports
{
	public class Multiplayer_ESportsHandler : AMachScreenHandler<Multiplayer_TabRootReturn>
	{
		private enum ScreenState
		{
			NORMAL,
        }

        public Multiplayer_ESportsHandler() : base( typeof(Multiplayer_ESports).ToString(), HandlerAction.HA_PRESENT )
		{
        }

		private ScreenState m_state = ScreenState.NORMAL;

		bool VERBOSE_LOGGING()
		{
			return ( false );
		}

        bool m_should_exit = false;
        bool m_we_are_live = false;
        bool m_we_doing_network_stuff = false;
        bool m_have_initialized_the_list = false;
        int m_active_tournament_count = 0;
        LeagueType m_selected_league = LeagueType.MAX;

        int TOTAL_BUTTONS_NEEDED = 4;

        const float UPDATE_STATS_DELAY = 30.0f;
        const float UPDATE_LOCK_COUNTDOWN = 600.0f;

        Multiplayer_TabRootReturn m_return_value = new Multiplayer_TabRootReturn(HandlerAction.HA_ERROR);

        protected override void mach_init()
        {
            m_we_are_live = false;
            m_we_doing_network_stuff = false;
            m_have_initialized_the_list = false;
            base.mach_init();
        }

        public int TournamentCount()
        {
            return m_active_tournament_count;
        }

        protected override System.Collections.IEnumerator mach_transition_on()
        {
            adjust_display();
            fill_in_blank_tournaments();
            set_pro_league_display(false, string.Empty);
            m_screen.DoImmediateAction<CompetitionDisplayInfo>("UpdateCompetitionDisplay", null); //clear it out
            yield return find_all_tournaments();
            yield return update_competition_display();
            yield return update_pro_league();
            yield return base.mach_transition_on();
            yield return m_screen.DoAction("ShowPopOutBar", true);

            m_we_are_live = true;
        }

        protected override System.Collections.IEnumerator mach_transition_off()
        {
            yield return m_screen.DoAction("ShowPopOutBar", true);
            yield return base.mach_transition_off();
        }

        protected override System.Collections.IEnumerator mach_update()
        {
            bool did_yield = false;
            float stats_update_counter = 0.0f;
            float overall_update_lock_countdown_counter = UPDATE_LOCK_COUNTDOWN;

            while (m_should_exit == false)
            {
                did_yield = false;

                if (m_we_are_live == true)
                {
                    if (m_input_state.ACCEPT_BTN)
                    {
                        yield return m_screen.DoAction("OnInteract");
                        switch(m_state)
                        {
                            case ScreenState.NORMAL:
                            {
                                m_return_value = new Multiplayer_TabRootReturn(HandlerAction.HA_ACCEPT);
                                m_return_value.selection = Multiplayer_TabRootReturn.ReturnValue.LOBBY_SELECTION;

                                if (m_selected_league == LeagueType.CUP)
                                {
                                    m_return_value.selection = Multiplayer_TabRootReturn.ReturnValue.LOBBY_SELECTION_FILTER_CUP_TOURNAMENT;
                                }
                                else if (m_selected_league == LeagueType.XFINITY)
                                {
                                    m_return_value.selection = Multiplayer_TabRootReturn.ReturnValue.LOBBY_SELECTION_FILTER_XFINITY_TOURNAMENT;
                                }
                                else if (m_selected_league == LeagueType.TRUCK)
                                {
                                    m_return_value.selection = Multiplayer_TabRootReturn.ReturnValue.LOBBY_SELECTION_FILTER_TRUCK_TOURNAMENT;
                                }
                                else if (m_selected_league == LeagueType.DIRT)
                                {
                                    m_return_value.selection = Multiplayer_TabRootReturn.ReturnValue.LOBBY_SELECTION_FILTER_DIRT_TOURNAMENT;
                                }

                                SetReturnValue(m_return_value);
                                m_should_exit = true;
                                break;
                            }
                        }
                        overall_update_lock_countdown_counter = UPDATE_LOCK_COUNTDOWN;
                    }
                    else if (m_input_state.CANCEL_BTN)
                    {
                        switch(m_state)
                        {
                            case ScreenState.NORMAL:
                            {
                                m_return_value = new Multiplayer_TabRootReturn(HandlerAction.HA_BACK);
                                SetReturnValue(m_return_value);
                                m_should_exit = true;
                                break;
                            }
                        }
                        overall_update_lock_countdown_counter = UPDATE_LOCK_COUNTDOWN;
                    }
                    else if (m_input_state.ALT1_BTN)   //leaderboard shortcut
                    {
                        m_return_value = new Multiplayer_TabRootReturn(HandlerAction.HA_ACCEPT);
                        m_return_value.selection = Multiplayer_TabRootReturn.ReturnValue.COMPETITON_STATS;
                        SetReturnValue(m_return_value);
                        m_should_exit = true;
                        overall_update_lock_countdown_counter = UPDATE_LOCK_COUNTDOWN;
                    }
                    else if (m_input_state.ALT2_BTN)   //go into pro league
                    {
                        INetLobby pro_lobby = get_pro_lobby();
                        if (pro_lobby != null)
                        {
                            yield return InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.SetCurrentLeague(pro_lobby.league);
                            yield return join_lobby(pro_lobby);
                            if (is_in_lobby() == true)
                            {
                                m_return_value = new Multiplayer_TabRootReturn(HandlerAction.HA_ACCEPT);
                                m_return_value.selection = Multiplayer_TabRootReturn.ReturnValue.LOBBY_VIEWER;
                                SetReturnValue(m_return_value);
                                m_should_exit = true;
                            }
                        }
                    }
                    else if (m_input_state.UP)
                    {
                        if (m_have_initialized_the_list == true)
                        {
                            yield return m_screen.DoAction("ScrollUp");
                            yield return update_competition_display();
                            yield return m_screen.DoAction("ScrollUpDone");
                            overall_update_lock_countdown_counter = UPDATE_LOCK_COUNTDOWN;
                        }
                    }
                    else if (m_input_state.DOWN)
                    {
                        if (m_have_initialized_the_list == true)
                        {
                            yield return m_screen.DoAction("ScrollDown");
                            yield return update_competition_display();
                            yield return m_screen.DoAction("ScrollDownDone");
                            overall_update_lock_countdown_counter = UPDATE_LOCK_COUNTDOWN;
                        }
                    }
                    else if (m_input_state.LEFT_BUMPER)
                    {
                        overall_update_lock_countdown_counter = UPDATE_LOCK_COUNTDOWN;
                    }
                    else if (m_input_state.RIGHT_BUMPER)
                    {
                        overall_update_lock_countdown_counter = UPDATE_LOCK_COUNTDOWN;
                    }
                    else if (m_input_state.START)
                    {
                        overall_update_lock_countdown_counter = UPDATE_LOCK_COUNTDOWN;
                    }
                    else if (m_input_state.LEFT)
                    {
	                    overall_update_lock_countdown_counter = UPDATE_LOCK_COUNTDOWN;
                    }
                    else if (m_input_state.RIGHT)
                    {
	                    overall_update_lock_countdown_counter = UPDATE_LOCK_COUNTDOWN;
                    }
                    else if (m_input_state.UP || m_input_state.DOWN)
                    {
                        overall_update_lock_countdown_counter = UPDATE_LOCK_COUNTDOWN;
                    }

                    if (overall_update_lock_countdown_counter >= 0.0f)
                    {
                        if (stats_update_counter >= UPDATE_STATS_DELAY)
                        {
                            yield return update_yield(find_all_tournaments(), ref did_yield);
                            yield return update_yield(update_competition_display(), ref did_yield);
                            yield return update_yield(update_pro_league(), ref did_yield);
                            stats_update_counter = 0.0f;
                        }
                        else
                        {
                            stats_update_counter += Time.deltaTime;
                        }

                        overall_update_lock_countdown_counter -= Time.deltaTime;
                    }
                }

                if (did_yield == false)
                {
                    yield return null;
                }
            }
        }

        protected override string get_tab_name()
        {
            return ("ESPORTS");
        }

        protected override bool should_allow_quit()
        {
            return  (m_we_are_live);
        }

		protected override bool doing_network_communication()
		{
			return ( !m_we_are_live || m_we_doing_network_stuff );
		}

		public override Multiplayer_TabRootReturn GetExitValue()
		{
			return new Multiplayer_TabRootReturn( HandlerAction.HA_EXIT );
        }

        private void adjust_display()
        {
            switch(m_state)
            {
                case ScreenState.NORMAL:
                {
                    m_screen.DoImmediateAction("SetBackButtonText", "Back");
                    m_screen.DoImmediateAction("SetAcceptButtonText", "Join Races  >");
                    break;
                }
            }
        }

        private string convert_track_id_to_string(TrackId ti)
        {
            if (ti == null)
            {
                return null;
            }

            ITrackList track_list = GSProxy.gameState.GetGameDataProvider().trackList;
            return ( track_list.GetById(ti).trackName );
        }

        UnityEngine.Sprite get_car_num_image(PersonaId p_id)
		{
			if (p_id == null || p_id == PersonaId.INVALID_PERSONA_ID)
			{
				return null;
			}
			return (PersonaAssetWarehouse.GetCarNumberImageByPersonaId(p_id));
        }

		IEnumerator view_user_info(string user)
		{
			m_we_doing_network_stuff = true;

            {
                IPlatformPlayerTools pt = PlatformProxy.platformUserFeatures.GetPlayerTools();

                pt.ViewPlayerInfo(user);
            }
			m_we_doing_network_stuff = false;
			yield break;
        }

        void fill_in_blank_tournaments()
        {
            List<TournamentSelectDataElement> tournament_buttons = new List<TournamentSelectDataElement>();
            for (int i=0; i < TOTAL_BUTTONS_NEEDED; ++i)
            {
                tournament_buttons.Add(new TournamentSelectDataElement( i + "JUNK", null, string.Empty, string.Empty)); //weird id for "no tournament" bottons
            }
            m_screen.DoImmediateAction("UpdateButtons", tournament_buttons);
        }

        IEnumerator update_pro_league()
        {
            m_we_doing_network_stuff = true;

            INetGameModel ngm = GSProxy.gameState.GetNetGameModel(); //this one is owned by Front End GS and is always available
            if (ngm == null)
            {
                m_we_doing_network_stuff = false;
                yield break;
            }

            if (ngm.HasError())
            {
                m_we_doing_network_stuff = false;
                yield break;
            }

            INetGameBrowser browser = ngm.Browser();
            if (browser == null)
            {
                m_we_doing_network_stuff = false;
                yield break;
            }

            yield return browser.RefreshFilteredList(delegate(INetLobby x) { return x.isProMode; }, false);
            INetLobby lobby = browser.GetProLobby();
            if (lobby != null)
            {
                set_pro_league_display(true, lobby.friendlyTrackName);
            }
            else
            {
                set_pro_league_display(false, string.Empty);
            }
            m_we_doing_network_stuff = false;
        }

        INetLobby get_pro_lobby()
        {
            INetGameModel ngm = GSProxy.gameState.GetNetGameModel(); //this one is owned by Front End GS and is always available
            if (ngm != null)
            {
                INetGameBrowser browser = ngm.Browser();
                if (browser != null)
                {
                    INetLobby lobby = browser.GetProLobby();
                    return lobby;
                }
            }
            return null;
        }

        IEnumerator find_all_tournaments()
        {
            m_we_doing_network_stuff = true;

            INetGameModel ngm = GSProxy.gameState.GetNetGameModel(); //this one is owned by Front End GS and is always available
            if (ngm == null)
            {
                m_we_doing_network_stuff = false;
                yield break;
            }

            if (ngm.HasError())
            {
                m_we_doing_network_stuff = false;
                yield break;
            }

            string[] tournament_ids = ngm.GetAllTournamentIds();
            List<TournamentSelectDataElement> tournament_buttons = new List<TournamentSelectDataElement>();
            for (int i=0; i < tournament_ids.Length; ++i)
            {
                if (VERBOSE_LOGGING())
                {
                    DORNEMEX.Debug.Log.LogReport("here we are going to get the data for event '" + tournament_ids[i] + "'");
                }

                if (ngm.HasError())
                {
                    break;
                }
                if (ngm.IsWebServiceRunning() == false) //if the web service isn't going then we're going to pop out and the this handler will rebuild right
                {
                    break;
                }
                ProductiveCoroutine<WebAPI.Responses.TRNEventInfoResponse> get_competition_info = new ProductiveCoroutine<WebAPI.Responses.TRNEventInfoResponse>(ngm.GetTournamentEventInfo(tournament_ids[i]));
                yield return get_competition_info;
                if (get_competition_info.HasValue() && get_competition_info.Value().EventInfo != null)
                {
                    WebAPI.Responses.TRNEventInfoResponse iei = get_competition_info.Value();
                    switch(iei.EventInfo.State)
                    {
                        case WebAPI.Responses.TRNEventState.ES_RegularSeason:
                        case WebAPI.Responses.TRNEventState.ES_PostRegularSeason:
                        case WebAPI.Responses.TRNEventState.ES_WaitingForFinalSeason:
                        case WebAPI.Responses.TRNEventState.ES_FinalSeason:
                        case WebAPI.Responses.TRNEventState.ES_PostFinalSeason:
                        {
                            WebAPI.Responses.TRNActiveEventInfo ei = iei.EventInfo;
                            string minutes_remaining = ei.FriendlyMinutesRemaining() == "None" ? null : ei.FriendlyMinutesRemaining();
                            LeagueType league = ei.Config.GetLeague();
                            UnityEngine.Sprite league_logo = (league == LeagueType.MAX) ? null : InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetLeagueInfo(league).logo;
                            IEventInfo et_ei = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetEventInfoFromAnyLeagueByEventId(ei.Config.GetEventId()); 
                            string track_name = et_ei.track.trackName;

                            if (minutes_remaining != null && league_logo != null && track_name != null)
                            {
                                tournament_buttons.Add(new TournamentSelectDataElement(tournament_ids[i], league_logo, track_name, minutes_remaining));
                            }
                            else
                            {
                                if (VERBOSE_LOGGING())
                                {
                                    if (minutes_remaining == null)
                                    {
                                        DORNEMEX.Debug.Log.LogReport("player '"+tournament_ids[i] + "' is trying to join a tournament that is in a state where we don't care--no minutes remaining");
                                    }
                                    if (league_logo == null)
                                    {
                                        DORNEMEX.Debug.Log.LogReport("player '"+tournament_ids[i] + "' is trying to join a tournament that is in a state where we don't care--no logo");
                                    }
                                    if (track_name == null)
                                    {
                                        DORNEMEX.Debug.Log.LogReport("player '"+tournament_ids[i] + "' is trying to join a tournament that is in a state where we don't care--no track name");
                                    }
                                }
                            }
                            break;
                        }
                        case WebAPI.Responses.TRNEventState.ES_Init:
                        case WebAPI.Responses.TRNEventState.ES_Complete:
                        case WebAPI.Responses.TRNEventState.ES_Invalid:
                        default:
                        {
                            if (VERBOSE_LOGGING())
                            {
                                DORNEMEX.Debug.Log.LogReport("player '"+tournament_ids[i] + "' is trying to join a tournament that is in a state where we don't care--state="+iei.EventInfo.State);
                            }
                            break;
                        }
                    }
                }
            }
            m_active_tournament_count = tournament_buttons.Count;

            if (tournament_buttons.Count < TOTAL_BUTTONS_NEEDED)
            {
                int junk_buttons_needed = TOTAL_BUTTONS_NEEDED - tournament_buttons.Count;
                if (VERBOSE_LOGGING())
                {
                    DORNEMEX.Debug.Log.LogReport("not enough buttons-->make up with junk buttons needed = " + junk_buttons_needed);
                }
                for (int i=0; i < junk_buttons_needed; ++i)
                {
                    tournament_buttons.Add(new TournamentSelectDataElement(i + "JUNK", null, string.Empty, string.Empty)); //weird id for "no tournament" bottons
                }
            }

            m_screen.DoImmediateAction("UpdateButtons", tournament_buttons);
            m_we_doing_network_stuff = false;
            m_have_initialized_the_list = true;
        }

        IEnumerator update_competition_display()
        {
            if (m_have_initialized_the_list == false)
            {
                yield break;
            }

            m_we_doing_network_stuff = true;
            
            INetGameModel ngm = GSProxy.gameState.GetNetGameModel(); //this one is owned by Front End GS and is always available
            if (ngm == null)
            {
                m_we_doing_network_stuff = false;
                yield break;
            }

            if (ngm.HasError())
            {
                m_we_doing_network_stuff = false;
                yield break;
            }
            
            string tournament_id = m_screen.GetValue<string>("GetSelectedTournament");
            bool go_get_tournament = true;
            if (tournament_id == string.Empty)
            {
                go_get_tournament = false;
            }
            if (tournament_id.Contains("JUNK") == true)  //damn hackery!
            {
                go_get_tournament = false;
            }

            if (go_get_tournament == false)
            {
                m_selected_league = LeagueType.MAX;
                m_screen.DoImmediateAction<CompetitionDisplayInfo>("UpdateCompetitionDisplay", null); //clear it out
            }
            else
            {
                ProductiveCoroutine<WebAPI.Responses.TRNEventInfoResponse> get_competition_info = new ProductiveCoroutine<WebAPI.Responses.TRNEventInfoResponse>(ngm.GetTournamentEventInfo(tournament_id));
                yield return get_competition_info;
                if (get_competition_info.HasValue() && get_competition_info.Value().EventInfo != null)
                {
                    WebAPI.Responses.TRNEventInfoResponse iei = get_competition_info.Value();
                        
                    string minutes_remaining = iei.EventInfo.FriendlyMinutesRemaining() == "None" ? null : iei.EventInfo.FriendlyMinutesRemaining();
                    CompetitionDisplayInfo cpi = new CompetitionDisplayInfo(iei.EventInfo.State, minutes_remaining);
                    m_selected_league = iei.EventInfo.Config.GetLeague();
                    
                    m_screen.DoImmediateAction("SetSelectedSeriesLogo", (m_selected_league == LeagueType.MAX) ?
                                                        null :
                                                        InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetLeagueInfo(m_selected_league).logo);

                    switch (iei.EventInfo.State)
                    {
                        case WebAPI.Responses.TRNEventState.ES_RegularSeason:
                        case WebAPI.Responses.TRNEventState.ES_PostRegularSeason:
                        case WebAPI.Responses.TRNEventState.ES_WaitingForFinalSeason:
                        {
                            cpi.eventId = iei.EventInfo.Config.GetEventId();
                            if (iei.RegularSeasonRank != null)
                            {
                                cpi.rsClass = iei.RegularSeasonRank.RSClass;
                                cpi.rank = iei.RegularSeasonRank.Rank;
                                int bracket_size = iei.EventInfo.ClassBrackets[0].PlayerCount;
                                cpi.bracketSize = bracket_size;

                                cpi.raceTime = iei.RegularSeasonRank.IsBogus() ? -1.0 : iei.RegularSeasonRank.RaceTime;
                                cpi.leaderRaceTime = iei.Leaderboard != null && iei.Leaderboard.Length > 0 ? iei.Leaderboard[0].val : -1.0f;
                                cpi.lastRaceTime = iei.WorstResultInLeaderboard != null ? iei.WorstResultInLeaderboard.val : -1.0f;
                            }
                            break;
                        }
                        case WebAPI.Responses.TRNEventState.ES_FinalSeason:
                        case WebAPI.Responses.TRNEventState.ES_PostFinalSeason:
                        {
                            cpi.eventId = iei.EventInfo.Config.GetEventId();
                            if (iei.FinalRank != null)
                            {
                                cpi.rsClass = iei.FinalRank.RSClass;
                                cpi.rank = iei.FinalRank.Rank;
                                int bracket_size = iei.EventInfo.ClassBrackets[0].PlayerCount;
                                cpi.bracketSize = bracket_size;

                                cpi.raceTime = iei.FinalRank.IsBogus() ? -1.0 : iei.FinalRank.RaceTime;
                                cpi.leaderRaceTime = iei.Leaderboard != null && iei.Leaderboard.Length > 0 ? iei.Leaderboard[0].val : -1.0f;
                                cpi.lastRaceTime = iei.WorstResultInLeaderboard != null ? iei.WorstResultInLeaderboard.val : -1.0f;
                            }
                            break;
                        }
                        case WebAPI.Responses.TRNEventState.ES_Init:
                        case WebAPI.Responses.TRNEventState.ES_Complete:
                        case WebAPI.Responses.TRNEventState.ES_Invalid:
                        default:
                        {
                            break;
                        }
                    }

                    m_screen.DoImmediateAction("UpdateCompetitionDisplay", cpi);
                }
                else
                {
                    m_screen.DoImmediateAction<CompetitionDisplayInfo>("UpdateCompetitionDisplay", null); //clear it out
                }
                
            }

            m_we_doing_network_stuff = false;
        }

        private void set_pro_league_display(bool show, string track_name)
        {
            m_screen.DoImmediateAction ( "ActivateProLeagueDisplay", show );
            m_screen.DoImmediateAction ( "SetProLeagueButtonPrompt", "Join Lobby  (Pro League Drivers Only)" );
            m_screen.DoImmediateAction ( "SetProLeagueTrackText", track_name );
            m_screen.DoImmediateAction ( "SetProLeagueTitle", "Current World Challenge" ); 
            m_screen.DoImmediateAction ( "SetProLeagueInactiveText", "Visit racegame.example for more information." );
        }

        IEnumerator join_lobby(INetLobby lobby)
        {
            if (lobby != null)
            {
                m_we_doing_network_stuff = true;
                INetGameModel ngm = GSProxy.gameState.GetNetGameModel();
                if (ngm != null)
                {
                    yield return ngm.JoinLobby(lobby.id, lobby.enableChat);
                }
                m_we_doing_network_stuff = false;
            }
        }

        private static bool is_in_lobby()
        {
            INetGameModel ngm = GSProxy.gameState.GetNetGameModel();
            if (ngm != null)
            {
                return ngm.Connection() != null;
            }

            return false;
        }
	}
}
