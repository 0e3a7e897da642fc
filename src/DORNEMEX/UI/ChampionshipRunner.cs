/*
 * Runs championship mode as a coroutine state machine over m_state, starting at season select and
 * ending at EXIT, after which the current championship is cleared. On season select, an existing
 * season is continued by setting the league, activating the season if needed, making it current
 * and going to the home hub. A new season is created by first setting the league and then passing
 * through driver select, which begins the championship and saves. From the home hub, the player
 * can race, view standings, open options or end the season. After a race, results are committed
 * when the event index advances or the season ends; in that case a post-event movie may play, the
 * game saves and the schedule-update screen appears before returning home. The slot index and
 * season id chosen on the select screen are shared by the helpers that set the league, season and
 * headers.
 */
using System.Collections;
using DORNEMEX.UI.MachUI;
using DORNEMEX.Types;
using DORNEMEX.UI.Attach;
using DORNEMEX.UI.Screens;
using DORNEMEX.UI.Screens.Championship_MachChampionshipSelection;
using DORNEMEX.UI.Screens.Championship_MachSeasonHome;
using DORNEMEX.AudioSystem;
using DORNEMEX.UI.Screens.Championship_SeasonScheduleUpdate;
using DORNEMEX.UI.Screens.Common_MachDriverSelection;
using DORNEMEX.UI.Screens.Common_SeasonStandings;
using DORNEMEX.UI.Screens.Options_MachAdjustSettings;
using DORNEMEX.UI.Screens.Options_TabRoot;
using DORNEMEX.GameState;
using DORNEMEX.Utility;
using DORNEMEX.Utility.Coroutines;
using DORNEMEX.Utility.MemCard;
using UnityEngine;
using ScreenSource = DORNEMEX.UI.Screens.Options_MachAdjustSettings.ScreenSource;

using DORNEMEX.UI.Elements;
using DORNEMEX.Game;

namespace DORNEMEX.UI
{
    public class ChampionshipRunner : AModeRunner
    {
        /// <summary>
        /// Results of the latest race. The field is cleared whenever the home screen returns, and
        /// also after a race that did not advance the event index.
        /// </summary>
        private RaceResultsHandler m_race_return = null;

        /// <summary>
        /// Season chosen on the select screen. It is passed back to that screen when it reopens and
        /// set to null when a season is ended; the league, header and standings lookups read it.
        /// </summary>
        private SeasonId m_selected_season_id;

        /// <summary>
        /// Slot index from the select screen. It is used to begin, activate and set the current
        /// championship, so it must be set before those helpers run.
        /// </summary>
        private int m_selected_season_slot_idx = -1;

        /// <summary>
        /// Track highlighted on the home screen when standings were opened; the standings screen
        /// receives it.
        /// </summary>
        private int m_home_selected_race_idx;

        private enum STATE
        {
            HOME,
            RACE,
            CHAMPIONSHIP_PROGRESSION,
            DRIVER_SELECT,
            CHAMPIONSHIP_SELECT,
            VIEW_STANDINGS,
            OPTIONS,
            EXIT
        }

        /// <summary>
        /// Run resets this on every entry, so the mode always opens on season select.
        /// </summary>
        private STATE m_state = STATE.CHAMPIONSHIP_SELECT;

        public ChampionshipRunner()
        {
            // empty default constructor
        }

        /// <summary>
        /// The loop has no per-pass frame wait; each state waits through its own screen, race or
        /// movie. The championship is told it is being entered here, and again each time a season
        /// is ended.
        /// </summary>
        public override IEnumerator Run()
        {
            GSProxy.SetCurrentGameMode(GSProxy.GameMode.CHAMPIONSHIP);
            GSProxy.gameState.GetChampionship().NotifyEnteringChampionshipMode();

            m_state = STATE.CHAMPIONSHIP_SELECT;

            while (m_state != STATE.EXIT)
            {
                switch (m_state)
                {
                    case STATE.CHAMPIONSHIP_SELECT:
                        var selectionHandler = new Championship_MachChampionshipSelectionHandler(m_selected_season_id);
                        yield return MachUIWindowManager.DoScreen(selectionHandler,
                            BaseMonoSingleton<ModeTopBar, ModeTopBar>.Instance.SetStartingMode(
                                ModeTopBar.BarMode.LOCAL,
                                ModeTopBar.BlurMode.ON,
                                "CHAMPIONSHIP",
                                "SEASON SELECT"));
                        var selection_return = selectionHandler.GetReturnValue();
                        // CONTINUE adds the season header and loads the season before going home.
                        // CREATE only sets the league; the season is begun later, once a driver is
                        // confirmed. Any other value leaves the state unchanged, so the select
                        // screen opens again.
                        switch (selection_return.nextScreen)
                        {
                            case Championship_MachChampionshipSelectionReturn.NEXT_SCREEN.CONTINUE:
                                m_state = STATE.HOME;
                                m_selected_season_slot_idx = selection_return.selection;
                                m_selected_season_id = selection_return.selectedSeasonId;
                                add_new_season_header();
                                yield return continue_season();
                                break;
                            case Championship_MachChampionshipSelectionReturn.NEXT_SCREEN.CREATE:
                                m_selected_season_slot_idx = selection_return.selection;
                                m_selected_season_id = selection_return.selectedSeasonId;
                                m_state = STATE.DRIVER_SELECT;
                                yield return set_league(); // needed to make audio guide work correctly
                                break;
                            case Championship_MachChampionshipSelectionReturn.NEXT_SCREEN.EXIT:
                                BaseMonoSingleton<ModeTopBar, ModeTopBar>.Instance.RemoveAllHeadings();
                                m_state = STATE.EXIT;
                                break;
                            default:
                                break;
                        }
                        break;
                    case STATE.DRIVER_SELECT:
                        yield return DLCManager.UpdateDLC();  // This needs to be at the top of the functions that return to the driver select screen

                        BaseMonoSingleton<ModeTopBar, ModeTopBar>.Instance.SetMode(
                           ModeTopBar.BarMode.LOCAL,
                           ModeTopBar.BlurMode.OFF);

                        BaseMonoSingleton<UICar, UICar>.Instance.GotoDriverSelectionView();

                        var handler = new Common_MachDriverSelectionHandler(0, HandlerAction.HA_PRESENT);
                        yield return MachUIWindowManager.DoScreen(handler);
                        // FORWARD begins the season with the chosen driver, adds the header, saves
                        // and goes home. Any other return leaves the driver view and goes back to
                        // season select.
                        if (handler.GetReturnValue().selection == Common_MachDriverSelectionReturn.ReturnValue.FORWARD)
                        {
                            yield return start_season();
                            add_new_season_header();

                            ISeasonProgress sp = GSProxy.gameState.GetSeasonProgress(); //Pre-load active season for save file

                            yield return MemCardSystem.Save();
                            m_state = STATE.HOME;
                        }
                        else
                        {
                            BaseMonoSingleton<UICar, UICar>.Instance.LeaveDriverSelectionView();
                            m_state = STATE.CHAMPIONSHIP_SELECT;
                        }
                        break;
                    case STATE.HOME:
                        BaseMonoSingleton<ModeTopBar, ModeTopBar>.Instance.SetMode(
                            ModeTopBar.BarMode.LOCAL,
                            ModeTopBar.BlurMode.OFF
                        );
                        yield return BaseMonoSingleton<UICar, UICar>.Instance.GotoChampionshipView();
                        var homeHandler = new Championship_MachSeasonHomeHandler();
                        yield return MachUIWindowManager.DoScreen(homeHandler);
                        var home_return = homeHandler.GetReturnValue();
                        // Results are cleared each time the home screen returns, whatever the
                        // selection.
                        m_race_return = null; // save the race return if we came from the race starter
                        switch (home_return.selection)
                        {
                            // Competition mode stays on through the race and is cleared in the
                            // RACE state once the results are handled.
                            case Championship_MachSeasonHomeReturn.ReturnValue.COMPETITION:
                                {
                                    CompetitionMode.EnableCompetitionMode();
                                    BaseMonoSingleton<UICar, UICar>.Instance.LeaveChampionshipView();
                                    m_state = STATE.RACE;
                                    break;
                                }
                            case Championship_MachSeasonHomeReturn.ReturnValue.RACE:
                                BaseMonoSingleton<UICar, UICar>.Instance.LeaveChampionshipView();
                                m_state = STATE.RACE;
                                break;
                            // Back is handled like ending the season: the view and the season
                            // sub-heading are removed, the season id is cleared and the
                            // championship is notified again.
                            case Championship_MachSeasonHomeReturn.ReturnValue.NONE: // skip through to end season when back is pressed
                            case Championship_MachSeasonHomeReturn.ReturnValue.END_SEASON:
                                BaseMonoSingleton<UICar, UICar>.Instance.LeaveChampionshipView();
                                BaseMonoSingleton<ModeTopBar, ModeTopBar>.Instance.RemoveLatestSubHeading();
                                m_selected_season_id = null;
                                m_state = STATE.CHAMPIONSHIP_SELECT;
                                GSProxy.gameState.GetChampionship().NotifyEnteringChampionshipMode();
                                break;
                            case Championship_MachSeasonHomeReturn.ReturnValue.STANDINGS:
                                // The highlighted track index is kept so the standings screen can
                                // open on that race.
                                m_home_selected_race_idx = home_return.trackCurrentlyHighlighted;
                                m_state = STATE.VIEW_STANDINGS;
                                break;
                            case Championship_MachSeasonHomeReturn.ReturnValue.OPTIONS:
                                m_state = STATE.OPTIONS;
                                break;
                        }
                        break;
                    case STATE.VIEW_STANDINGS:
                        BaseMonoSingleton<ModeTopBar, ModeTopBar>.Instance.AddNewSubHeading("SEASON STANDINGS");
                        // The league type comes from the season info looked up by the selected
                        // season id.
                        ISeasonInfo season_info = SeasonProgressUtil.GetSeasonInfoBeforeSeasonProgressCreation(m_selected_season_id);
                        var standingsChaseHandler = new Common_SeasonStandingsHandler(season_info.leagueType, false, m_home_selected_race_idx);
                        yield return MachUIWindowManager.DoScreen(standingsChaseHandler);
                        BaseMonoSingleton<ModeTopBar, ModeTopBar>.Instance.RemoveLatestSubHeading();
                        m_state = STATE.HOME;
                        break;
                    case STATE.RACE:
                        var seasonProgress = GSProxy.gameState.GetSeasonProgress();
                        // The event index is captured before the race and compared afterwards to
                        // detect whether the season moved on.
                        int tempSeasonIndex = SeasonProgressUtil.GetValidCurrentEventIndex();

                        var race_handler = new SimpleUIRaceEntryHandler();
                        // The race is started for the event at the season's current event index.
                        IEventInfo nextEvent = seasonProgress.GetSeasonInfo().seasonEventList[seasonProgress.GetCurrentEventIdx()].eventInfo;
                        yield return UIRaceEntryPoint.DoRace(race_handler, nextEvent);
                        m_race_return = race_handler.results;

                        int current_evt_idx = SeasonProgressUtil.GetValidCurrentEventIndex();
                        // Commits when the index changed, or when it stayed the same and the
                        // season is finished. Example: index 4 before and 5 after commits. On a
                        // 10-event season, index 9 both times with the season finished also
                        // commits. The same index with the season unfinished does not commit.
                        if (tempSeasonIndex != current_evt_idx || (tempSeasonIndex == current_evt_idx && GSProxy.gameState.GetSeasonProgress().IsSeasonFinished()))
                        {
                            IStandingsResultsHandler results_handler = GSProxy.gameState.GetStandingsResultsHandler();
                            results_handler.CommitRaceResults(m_race_return);
                        }

                        bool previous_event_is_current_event = tempSeasonIndex == SeasonProgressUtil.GetValidCurrentEventIndex();
                        // Example: with 10 events, this is true only when the race was started at
                        // index 9.
                        bool previous_event_was_last_event = tempSeasonIndex == (seasonProgress.GetSeasonInfo().seasonEventList.Count - 1);
                        if (!previous_event_is_current_event || (previous_event_was_last_event && seasonProgress.IsSeasonFinished()))
                        {
                            // Videos follow the same advance-or-finished rule as the commit, so at
                            // most one post-event movie plays per race that counts.
                            yield return show_post_event_videos();
                        }
                        
                        
                        GSProxy.gameState.GetChampionship().UpdateHeader();
                        GSProxy.UpdateRaceCompleteData(m_race_return);
                        GSProxy.ClearCacheWinsAtCurrentTrack();

                        AwardManager.CheckForGenericAwards(m_race_return.GetPlayerResult());

                        CompetitionMode.ClearCompetitionMode();

                        // if this was the last event of the season go straight to the progression screen. Only save if there is a difference in events
                        if (!previous_event_is_current_event || (previous_event_was_last_event && seasonProgress.IsSeasonFinished()))
                        {
                            m_state = STATE.CHAMPIONSHIP_PROGRESSION;
                            ISeasonProgress sp = GSProxy.gameState.GetSeasonProgress(); //Pre-load active season for save file
                            yield return MemCardSystem.Save();
                        }
                        else
                        {
                            // The event did not advance, so results are dropped and the player
                            // returns to the home screen without saving.
                            m_race_return = null;
                            m_state = STATE.HOME;
                        }

                        break;
                    case STATE.CHAMPIONSHIP_PROGRESSION:
                        // After the schedule update, control always returns to the home screen.
                        yield return MachUIWindowManager.DoScreen(new Championship_SeasonScheduleUpdateHandler());
                        m_state = STATE.HOME;
                        break;
                    case STATE.OPTIONS:
                        // Headings fade out while options are open and fade back in once the
                        // options screen closes.
                        yield return BaseMonoSingleton<ModeTopBar, ModeTopBar>.Instance.FadeHeadings(false);
                        var optionsHandler = new Options_TabRootHandler(ScreenSource.CHAMPIONSHIP);
                        yield return MachUIWindowManager.DoScreen(optionsHandler);
                        m_state = STATE.HOME;
                        yield return BaseMonoSingleton<ModeTopBar, ModeTopBar>.Instance.FadeHeadings(true);
                        break;
                    default:
                        break;
                }
            }

            // Runs only after EXIT is reached, once the loop has finished.
            GSProxy.gameState.GetChampionship().ClearCurrentChampionship();

            yield return null;
        }

        /// <summary>
        /// Uses the persona and appearance of selected driver 0. The championship is begun in the
        /// chosen slot before it is set as current.
        /// </summary>
        private IEnumerator start_season()
        {
            ISelectedDriverInfo di = GSProxy.gameState.GetSelectedDrivers()[0];

            // setup the season data model
            yield return GSProxy.gameState.GetChampionship().BeginChampionship(m_selected_season_slot_idx, m_selected_season_id, di.base_persona_id, di.appearance_id);

            yield return set_season();
        }

        /// <summary>
        /// The league is set first, then the slot is activated through a named coroutine if it
        /// needs activation, and only then made current.
        /// </summary>
        private IEnumerator continue_season()
        {
            yield return set_league(); // needed to make audio guide work correctly

            IChampionship season = GSProxy.gameState.GetChampionship();
            if (season.ChampionshipNeedsActivation(m_selected_season_slot_idx))
            {
                var mcoActivateChampionship = DORNEMEXCoroutine<bool>.Start("ActivateChampionship", season.ActivateChampionship(m_selected_season_slot_idx));
                yield return mcoActivateChampionship.theCoroutine;
            }
            yield return set_season();
        }
        
        /// <summary>
        /// Reads the league from the season info by id, which works before any season progress
        /// exists.
        /// </summary>
        private IEnumerator set_league()
        {
            ISeasonInfo season_info = SeasonProgressUtil.GetSeasonInfoBeforeSeasonProgressCreation(m_selected_season_id);
            yield return UIUtility.UI_SetCurrentLeague(season_info.leagueType);
        }

        /// <summary>
        /// The championship must be current first, because set_persona reads the car appearance
        /// from the active season progress.
        /// </summary>
        private IEnumerator set_season()
        {
            yield return GSProxy.gameState.GetChampionship().SetCurrentChampionship(m_selected_season_slot_idx);
            yield return set_persona();
        }

        private IEnumerator set_persona()
        {
            yield return UICar.SetCarAppearance(GSProxy.gameState.GetSeasonProgress().GetPlayerCarAppearanceId());
        }

        /// <summary>
        /// Builds results for the previous event. A negative previous index is clamped to 0, so an
        /// index of -1 reads event 0. The previous track record is read for the current league, and
        /// the pre-race fader is popped.
        /// </summary>
        private void create_fake_race_return()
        {
            int tempSeasonIndex = SeasonProgressUtil.GetValidPreviousEventIndex();
            IEventInfo lastEvent = GSProxy.gameState.GetSeasonProgress().GetSeasonInfo().seasonEventList[tempSeasonIndex < 0 ? 0 : tempSeasonIndex].eventInfo;
            TrackId track_id = lastEvent.track.id;

            LeagueType currentLeagueType = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType;
            TrackRecord previous_track_record = GSProxy.playerState.GetTrackRecord(currentLeagueType, track_id, 0);

            m_race_return = new RaceResultsHandler(track_id, lastEvent.id, previous_track_record);

            var appFader = (MUI_ScreenFader)(BaseMonoSingleton<UI_Attach, UI_Attach>.Instance.GetScreenFaderAttachPoint().GetComponent<MUI_ScreenFader>());
            // restore the fader to its initial state, since the problem with it not displaying correctly is a thing
            appFader.PopFader("PreRace_Fade");
        }

        /// <summary>
        /// The conditions are tested in order: a championship win for each of four leagues,
        /// reaching the championship race, making the playoffs, then the brackets of 12, 8 and 6.
        /// The first match plays one skippable movie, and nothing plays if none matches. The league
        /// read up front only chooses the dirt variants of the finals and playoffs movies.
        /// </summary>
        private IEnumerator show_post_event_videos()
        {
            ISeasonProgressPlayerViewModel player_vm = GSProxy.gameState.GetSeasonProgressPlayerViewModel();
            LeagueType league = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType;

            if (player_vm.JustWonChampionship(LeagueType.CUP))
            {
                yield return BaseSingleton<MoviePlayer>.Instance.PlayFullscreenMovie("Season/Season_SizzlerVideo_MonsterChampionCongrats",
                    MoviePlayer.PlaybackFlags.ALLOW_SKIP);
            }
            else if (player_vm.JustWonChampionship(LeagueType.XFINITY))
            {
                yield return BaseSingleton<MoviePlayer>.Instance.PlayFullscreenMovie("Season/Season_SizzlerVideo_NXSChampionCongrats",
                    MoviePlayer.PlaybackFlags.ALLOW_SKIP);
            }
            else if (player_vm.JustWonChampionship(LeagueType.TRUCK))
            {
                yield return BaseSingleton<MoviePlayer>.Instance.PlayFullscreenMovie("Season/Season_SizzlerVideo_TruckChampionCongrats",
                    MoviePlayer.PlaybackFlags.ALLOW_SKIP);
            }
            else if (player_vm.JustWonChampionship(LeagueType.DIRT))
            {
                yield return BaseSingleton<MoviePlayer>.Instance.PlayFullscreenMovie("Season/Season_SizzlerVideo_DirtChampionCongrats",
                    MoviePlayer.PlaybackFlags.ALLOW_SKIP);
            }
            else if (player_vm.JustMadeChampionshipRace())
            {
                var movie_name = league == LeagueType.DIRT ? "Season/Season_SizzlerVideo_MadeDirtFinals" : "Season/Season_SizzlerVideo_AdvancedToChampionship";
                yield return BaseSingleton<MoviePlayer>.Instance.PlayFullscreenMovie(movie_name, MoviePlayer.PlaybackFlags.ALLOW_SKIP);
            }
            else if (player_vm.JustMadePlayoffs())
            {
                var movie_name = league == LeagueType.DIRT ? "Season/Season_SizzlerVideo_MadeDirtPlayoffs" : "Season/Season_SizzlerVideo_MadePlayoffs";
                yield return BaseSingleton<MoviePlayer>.Instance.PlayFullscreenMovie(movie_name, MoviePlayer.PlaybackFlags.ALLOW_SKIP);
            }
            else if (player_vm.JustMadeBracketX(12))
            {
                yield return BaseSingleton<MoviePlayer>.Instance.PlayFullscreenMovie("Season/Season_SizzlerVideo_AdvancedToRoundOf12",
                    MoviePlayer.PlaybackFlags.ALLOW_SKIP);
            }
            else if (player_vm.JustMadeBracketX(8))
            {
                yield return BaseSingleton<MoviePlayer>.Instance.PlayFullscreenMovie("Season/Season_SizzlerVideo_AdvancedToRoundOf8",
                    MoviePlayer.PlaybackFlags.ALLOW_SKIP);
            }
            else if (player_vm.JustMadeBracketX(6))
            {
                yield return BaseSingleton<MoviePlayer>.Instance.PlayFullscreenMovie("Season/Season_SizzlerVideo_AdvancedToRoundOf6",
                    MoviePlayer.PlaybackFlags.ALLOW_SKIP);
            }
        }

        /// <summary>
        /// The sub-heading is the league acronym followed by the season name in upper case.
        /// </summary>
        private void add_new_season_header()
        {
            ISeasonInfo season_info = SeasonProgressUtil.GetSeasonInfoBeforeSeasonProgressCreation(m_selected_season_id);
            ILeagueInfo league_info = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetLeagueInfo(season_info.leagueType);
            BaseMonoSingleton<ModeTopBar, ModeTopBar>.Instance.AddNewSubHeading(league_info.acronym + " " + season_info.seasonName.ToUpper());
        }

        /// <summary>
        /// Sets the next state before handing the handler to the inherited DoScreen, and returns
        /// its Coroutine.
        /// </summary>
        private Coroutine HandleScreen(IScreenHandler handler, STATE nextState)
        {
            m_state = nextState;
            return DoScreen(handler);
        }
    }
}
