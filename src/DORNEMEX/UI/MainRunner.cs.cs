/*
 * Drives the game's front end as a coroutine state machine that moves between the title screen, an
 * optional intro, the main menu and a demo path until the title screen asks to quit. Run loads the
 * garage scene once. Each pass of its loop then shows one screen or hands control to a sub-runner
 * through DoRunner or MachUIWindowManager.DoScreen, and picks the next state from the result.
 * load_masking and prep_for_leave_game_to_title work as a pair: the first begins the platform user
 * and loads saves, DLC, scenarios and paint kits behind the loading screen, and the second ends
 * the user, resets saves and unloads scenarios before a return to the title. previous_screen
 * carries the menu tile to reopen from one main-menu pass to the next, and ApplicationState
 * decides whether a game-year switch, a return screen or a save-version error changes the path.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens.Common_MachTitle;
using DORNEMEX.UI.Screens.Popups.MachPopup;
using DORNEMEX.UI.Screens.Common_GridMainMenu;
using DORNEMEX.UI.Screens.Common_MachDemo;
using DORNEMEX.UI.Screens.Common_LoadingAssets;
using DORNEMEX.UI.Screens.Common_PaintKit;
using DORNEMEX.UI.Screens.Common_Store;
using DORNEMEX.UI.Screens.Common_News;
using DORNEMEX.UI.Screens.Common_CharacterCreator;
using DORNEMEX.UI.Screens.Intro_ChooseSeason;
using DORNEMEX.UI.PaintKitTextureBuilder;

using DORNEMEX.Globals;
using DORNEMEX.GameState;
using DORNEMEX.CarManager;
using DORNEMEX.Types;
using DORNEMEX.AudioSystem;
using DORNEMEX.Utility.MemCard;


namespace DORNEMEX.UI
{
    /// <summary>
    /// Top-level runner for everything outside a race or other mode; each sub-runner it starts
    /// (intro, race, career, multiplayer and so on) runs to completion inside Run before the main
    /// menu is shown again.
    /// </summary>
    public class MainRunner : AModeRunner
    {
        /// <summary>
        /// States of the Run loop; TITLE is the entry state, and EXIT ends the loop, after which
        /// the garage scene is unloaded.
        /// </summary>
        enum STATE
        {
            TITLE,
            INTRO,
            MAINMENU,
            DEMO,
            EXIT,
        }

        public MainRunner()
        {
        }

        /// <summary>
        /// Returns false, so Run always shows the title screen and does not enter the DEMO state.
        /// </summary>
        static bool is_demo_build()
        {
            return false;
        }

        /// <summary>
        /// Returns false, so the season choice comes from the Intro_ChooseSeason screen rather than
        /// being forced to FUTURE.
        /// </summary>
        static bool is_forced_future_season()
        {
            return false;
        }

        /// <summary>
        /// Reads the command-line flag that sends the player straight to multiplayer; Run checks it
        /// on every main-menu pass, so while it is set each such pass ends in the multiplayer
        /// runner unless per-event profiling takes over.
        /// </summary>
        static bool is_fast_track_to_mp()
        {
            return PlatformProxy.platformFeatures.GetCommandLineParams().ShouldJumpDirectlyToMultiplayer();
        }

        /// <summary>
        /// The intro is skipped whenever the fast-track flag is set, because that path leads
        /// straight to multiplayer.
        /// </summary>
        static bool should_show_intro()
        {
            return !is_fast_track_to_mp();
        }

        /// <summary>
        /// A headless multiplayer test build makes Run turn on forced AI driving before anything
        /// else loads.
        /// </summary>
        static bool is_headless_multiplayer_test()
        {
            return PlatformProxy.platformFeatures.GetCommandLineParams().IsHeadlessMultiplayerTestBuild();
        }

        /// <summary>
        /// Coroutine handed to Common_LoadingAssetsHandler in the TITLE state, so all of it runs
        /// while the loading screen is up. Each yield return waits for the previous step to finish,
        /// so memory-card data is loaded before the DLC update, the scenarios and the paint kits
        /// that follow.
        /// </summary>
        IEnumerator load_masking()
        {
            // Skipped while switching game year, as prep_for_leave_game_to_title also skips
            // UserEnd in that case, so a year switch neither ends nor restarts the platform user.
            if (!ApplicationState.IsSwitchingGameYear())
                yield return PlatformProxy.UserBegin();
            PlatformProxy.platformUserFeatures.GetPresenceFeatures().SetUsersPresenceToInMenus(true);
            MachUIWindowManager.SetFocusPlayer(0);
            yield return MemCardSystem.Load();
            yield return DLCManager.ForceUpdateDLC();
            yield return ScenarioWarehouse.LoadAllScenarios();
            // Paint kit textures are prepared after DLC and scenarios have loaded; see
            // load_paint_kit_cars for the per-league caching.
            yield return load_paint_kit_cars();
            // Guarded by isInstantiated so that Instance is only used when the driver-name builder
            // already exists.
            if (CustomDriverNameBuilder.isInstantiated)
                yield return CustomDriverNameBuilder.Instance.MaybeUpdateDriverName();

            // Restores the spotter saved in settings. Each spotter that does not match resets the
            // player to the default, and the first match is set before the loop stops. For
            // example, with [A, B, C] and saved B: A resets to default, then B is set and the loop
            // ends. If nothing matches, the spotter ends at the default; an empty list changes
            // nothing.
            List<string> spotters = DORNEMEXAudio.spotterPlayer.GetAllSpotters();
            for (int i = 0; i < spotters.Count; i++)
            {
                string s = spotters[i];
                if (s == DORNEMEX.GameState.GSProxy.playerState.GetSettingsData().spotter)
                {
                    DORNEMEXAudio.spotterPlayer.SetCurrentSpotter(s);
                    break;
                }
                else
                {
                    DORNEMEXAudio.spotterPlayer.SetToDefault();
                }
            }
        }

        /// <summary>
        /// Decides whether leaving a game really ends at the title screen, and the order of checks
        /// matters. OTHER returns true even during a year switch; any other screen returns false
        /// during a switch; otherwise only TITLE returns true. For example, TITLE while switching
        /// years gives false, OTHER while switching gives true, and MAIN_MENU gives false.
        /// </summary>
        static bool is_final_destination_title_screen()
        {
            var ret_val = ApplicationState.GetScreenToReturnTo();
            if (ret_val == ApplicationState.ScreenState.OTHER)
                return true;
            if (ApplicationState.IsSwitchingGameYear())
                return false;
            if (ret_val == ApplicationState.ScreenState.TITLE)
                return true;
            return false;
        }

        /// <summary>
        /// Reverses load_masking and runs before each return to the TITLE state. It ends the
        /// platform user unless a year switch is under way, resets save data, clears screen history
        /// and unloads the scenarios load_masking loaded, so the next TITLE pass can load
        /// everything again.
        /// </summary>
        IEnumerator prep_for_leave_game_to_title()
        {
            if (!ApplicationState.IsSwitchingGameYear())
                yield return PlatformProxy.UserEnd();
            // On non-PC platforms the controller-to-user bindings are dropped only when the trip
            // really ends at the title; PC keeps them in every case.
            if (!PlatformProxy.platformFeatures.GetPlatformType().isPC && is_final_destination_title_screen())
                InputSys.Global().ClearAllDeviceAssociations();
            MemCardSystem.ResetSaveData();
            UIScreenHistory.Instance.ClearAll();
            yield return ScenarioWarehouse.UnloadAllScenarios();
        }

        
        /// <summary>
        /// Prepares paint kit textures for every league from CUP up to, but not including, MAX, and
        /// then the player outfit. A league whose cached texture loads is skipped. Otherwise the
        /// paint kit is enabled for all car models, the saved kits are applied and the kit is
        /// disabled again. EnablePaintKit and DisablePaintKit stay paired because the next league
        /// or the outfit enables it again.
        /// </summary>
        IEnumerator load_paint_kit_cars()
        {
            PaintKitCarTextureBuilder pkb = PaintKitCarTextureBuilder.Instance;
            // Cache the current leagues paintkit for future usage
            for (int league_idx = (int)LeagueType.CUP; league_idx < (int)LeagueType.MAX; league_idx++)
            {
                LeagueType league = (LeagueType)league_idx;
                // A true result means this league's texture is already available from the cache,
                // so the rebuild below is skipped.
                if (pkb.LoadCachedPaintKitTexture(league, PaintKitCarTextureBuilder.PaintkitMode.Singleplayer))
                    continue;

                yield return pkb.EnablePaintKit(league, pkb.AllCarModels(), PaintKitCarTextureBuilder.PaintkitMode.Singleplayer);
                yield return pkb.LoadSavedPaintKits(league, PaintKitCarTextureBuilder.PaintkitMode.Singleplayer);
                yield return pkb.DisablePaintKit();
            }

            // Save off our outfit to our special position in the element array (LeagueType.MAX)
            yield return pkb.EnablePaintKit(LeagueType.MAX, pkb.AllCarModels(), PaintKitCarTextureBuilder.PaintkitMode.OutfitBuilder);
            // The outfit uses OutfitBuilder mode and the MAX slot, which no league fills because
            // the loop above stops before MAX.
            yield return pkb.LoadSavedOutfit(PaintKitCarTextureBuilder.PaintkitMode.OutfitBuilder);
            yield return pkb.DisablePaintKit();
        }


        /// <summary>
        /// Passed to DoScreen as the transition coroutine when returning from career; it clears
        /// every pushed loading indicator and finishes at once with yield break.
        /// </summary>
        IEnumerator stop_career_loading_indicator_in_transition()
        {
            LoadingIndicator.PopAllLoad();
            yield break;
        }

        /// <summary>
        /// Main loop. The garage scene is loaded once before the loop and unloaded once after it,
        /// so every state can rely on it. Each pass sets the game mode to MAIN_MENU, runs the
        /// current state and waits one frame at the bottom. A continue inside a case jumps straight
        /// to the next pass, skipping the save-mismatch check, the trial info and that frame wait.
        /// </summary>
        public override IEnumerator Run()
        {
            STATE state = STATE.TITLE;

            // Forced AI driving is switched on for headless multiplayer tests or when
            // Policy.ForceAI is set, before any runner starts.
            if (is_headless_multiplayer_test() || Policy.ForceAI())
                GameState.GSProxy.SetForceAIDriving(true);

            // Load the parking lot scene for use later on
            yield return UIGarage.LoadGarageScene();

            // Remembers which menu tile the next main-menu pass opens on: CAREER after career,
            // CHALLENGES after a race started from a challenge, MULTIPLAYER after a fast-track. It
            // is set back to NONE once the main menu screen has been shown with it.
            Common_GridMainMenuReturn.ReturnValue previous_screen = Common_GridMainMenuReturn.ReturnValue.NONE;
            while (state != STATE.EXIT)
            {
                // Reset at the start of every pass, so the QUICK_RACE mode set by the DEMO state
                // lasts only for that pass.
                DORNEMEX.GameState.GSProxy.SetCurrentGameMode(DORNEMEX.GameState.GSProxy.GameMode.MAIN_MENU);

                switch (state)
                {
                    case STATE.TITLE:
                        {
                            ModeTopBar.Instance.SetMode(ModeTopBar.BarMode.OFF);

                            // On a game-year switch the car UI is shut down before the year
                            // changes and rebuilt only after the car loaders are reset, so UICar
                            // reloads against the new year's loaders; screen history is cleared as
                            // well.
                            if (ApplicationState.IsSwitchingGameYear())
                            {
                                UICar.Shutdown();
                                yield return GameYearManager.Instance.SetCurrentYear(ApplicationState.GetDesiredGameYear());
                                yield return CarManager.CarManager.ResetLoaders();
                                yield return UICar.ReloadForGameDataChange();
                                UIScreenHistory.Instance.ClearAll();
                            }

                            var handler = new Common_MachTitleHandler();
                            // A please_quit from the title screen ends the loop at once, before
                            // any assets load.
                            if (!is_demo_build())
                            {
                                yield return MachUIWindowManager.DoScreen(handler);

                                if (handler.GetReturnValue().please_quit)
                                {
                                    state = STATE.EXIT;
                                    continue;
                                }
                            }

                            // Let us load data for the whole remainder of the game.
                            var loading_assets_handler = new Common_LoadingAssetsHandler(load_masking());
                            // load_masking runs inside the loading screen, and DoScreen returns
                            // only when it has finished, so the steps below can use the loaded
                            // save data.
                            yield return MachUIWindowManager.DoScreen(loading_assets_handler);

                            IPlatformInviteManager inv_man = PlatformProxy.platformUserFeatures.GetInviteManager();
                            // An invitation or a party counts as pending; a pending invite skips
                            // season selection, and the main-menu state handles the invite.
                            bool invite_pending = inv_man.HasInvitation() || inv_man.HasParty();

                            // Season selection needs a future year to exist, no year switch in
                            // progress and no pending invite. It is shown only once the streaming
                            // install has finished.
                            bool can_choose_season = GameYearManager.FutureYearIsAvailable() && !ApplicationState.IsSwitchingGameYear() && !invite_pending;
                            bool should_show_season_select_screen = can_choose_season && PlatformProxy.platformFeatures.GetStreamingInstall().IsInstallComplete();

                            if (should_show_season_select_screen)
                            {
                                // Reset to the main menu if going into season selected
                                ApplicationState.EnterScreen(ApplicationState.ScreenState.MAIN_MENU);

                                // The current year is read before the screen so that the choice
                                // can be compared with it below.
                                var cur_year = GameYearManager.Instance.GetCurrentYear();

                                Intro_ChooseSeasonReturn.ReturnValue ret_val;
                                if (is_forced_future_season())
                                {
                                    ret_val = Intro_ChooseSeasonReturn.ReturnValue.FUTURE;
                                }
                                else
                                {
                                    var h = new Intro_ChooseSeasonHandler();
                                    yield return MachUIWindowManager.DoScreen(h);
                                    ret_val = h.GetReturnValue().selection;
                                }

                                // Only a choice that differs from the loaded year causes a switch.
                                // PRESENT while in FUTURE, or FUTURE while in PRESENT, requests
                                // the switch and goes to MAINMENU at once, skipping the intro and
                                // the car appearance step. Picking the year already loaded falls
                                // through to the normal path below.
                                if (ret_val == Intro_ChooseSeasonReturn.ReturnValue.PRESENT && cur_year == GameYearManager.GameYear.FUTURE)
                                {
                                    ApplicationState.SwitchGameYearAndReturnToMainMenu(GameYearManager.GameYear.PRESENT);
                                    state = STATE.MAINMENU;
                                    continue;
                                }
                                else if (ret_val == Intro_ChooseSeasonReturn.ReturnValue.FUTURE && cur_year == GameYearManager.GameYear.PRESENT)
                                {
                                    ApplicationState.SwitchGameYearAndReturnToMainMenu(GameYearManager.GameYear.FUTURE);
                                    state = STATE.MAINMENU;
                                    continue;
                                }
                            }

                            // Next state: DEMO in a demo build, EXIT on quit, INTRO when it is
                            // allowed and has not been shown yet, otherwise MAINMENU. The demo and
                            // menu paths first apply selected driver 0's appearance to the UI car.
                            if (is_demo_build())
                            {
                                var appearance_id = GSProxy.gameState.GetSelectedDrivers()[0].appearance_id;
                                yield return UICar.SetCarAppearance(appearance_id);
                                state = STATE.DEMO;
                            }
                            else if (handler.GetReturnValue().please_quit)
                            {
                                state = STATE.EXIT;
                            }
                            else if (should_show_intro() && !GSProxy.playerState.GetHasShownIntro())
                            {
                                state = STATE.INTRO;
                            }
                            else
                            {
                                var appearance_id = GSProxy.gameState.GetSelectedDrivers()[0].appearance_id;
                                yield return UICar.SetCarAppearance(appearance_id);
                                state = STATE.MAINMENU;
                            }
                        }

                        // Catch error and go back to title
                        if (ApplicationState.GetErrorState() == ApplicationState.ErrorState.SAVE_VERSION_MISMATCH)
                        {
                            // A save version mismatch raised during loading sends the player back:
                            // everything load_masking set up is undone and the loop starts again
                            // at TITLE.
                            yield return prep_for_leave_game_to_title();
                            state = STATE.TITLE;
                        }

                        // Runs at the end of every TITLE pass that did not continue, whatever the
                        // next state is.
                        yield return GameTrial.MaybeDisplayTrialInfo(display_races_remaining: true);

						break;

                    case STATE.INTRO:
                        {
                            ModeTopBar.Instance.SetMode(ModeTopBar.BarMode.OFF);
                            ApplicationState.EnterScreen(ApplicationState.ScreenState.MAIN_MENU);

                            // The intro runs as a sub-runner and always leads to MAINMENU; the
                            // has-shown-intro flag is only read in this class, not set.
                            IntroRunner introRunner = new IntroRunner();
                            yield return DoRunner(introRunner);
                            state = STATE.MAINMENU;
                        }
                        break;

                    case STATE.MAINMENU:
                        {
                            ModeTopBar.Instance.SetMode(ModeTopBar.BarMode.MAIN_MENU, ModeTopBar.BlurMode.ON);
                            ApplicationState.EnterScreen(ApplicationState.ScreenState.MAIN_MENU);

                            // Per-event profiling replaces the menu. It opens the profile log,
                            // quick-races every event and then returns to TITLE without showing
                            // the menu screen.
                            if (Policy.ProfileEachEvent())
                            {
                                TrackProfiler.InitProfileLog();
                                yield return RaceRunner.QuickRaceAllEvents();
                                yield return prep_for_leave_game_to_title();
                                state = STATE.TITLE;
                            }
                            else
                            {
                                // All other modes besides MP options should go fasttrack first.
                                bool any_fasttrack_allowed = !ApplicationState.ShouldReturnToScreen();

                                // Handle Invitations and Fastrack from command line parameters. If either are true, then bring player directly into that game mode.
                                IPlatformInviteManager inv_man = PlatformProxy.platformUserFeatures.GetInviteManager();
                                bool should_handle_invite = inv_man.HasInvitation() || inv_man.HasParty();
                                var retval = default(Common_GridMainMenuReturn);
                                // The menu screen is bypassed for an invitation, a party or the
                                // fast-track flag only when ApplicationState has no return screen
                                // pending. The bypass builds a MULTIPLAYER result by hand and sets
                                // previous_screen so that the next menu pass opens on multiplayer.
                                if (any_fasttrack_allowed && (should_handle_invite || is_fast_track_to_mp()))
                                {
                                    // If we are trying to fasttrack into MP, then clear all loading indicators first
                                    DORNEMEX.Globals.LoadingIndicator.PopAllLoad();

                                    retval = new Common_GridMainMenuReturn(HandlerAction.HA_UNPRESENT);
                                    retval.selection = Common_GridMainMenuReturn.ReturnValue.MULTIPLAYER;
                                    previous_screen = Common_GridMainMenuReturn.ReturnValue.MULTIPLAYER;
                                }
                                else // Standard loop back to main menu AKA DoScreen
                                {
                                    var handler = new Common_GridMainMenuHandler(previous_screen);
                                    // Ref ApplicationState.SetReturnToScreen(ApplicationState.ScreenState.BEYOND_MAIN_MENU) from Common_CareerHandler to learn more
                                    bool back_from_career = (previous_screen == Common_GridMainMenuReturn.ReturnValue.CAREER);

                                    // When coming back from career,
                                    // stop_career_loading_indicator_in_transition runs as the
                                    // transition so that all loading indicators are cleared as the
                                    // menu appears; otherwise no transition coroutine is passed.
                                    yield return MachUIWindowManager.DoScreen(handler, back_from_career ? stop_career_loading_indicator_in_transition() : null);
                                    // previous_screen has been handed to the handler above and is
                                    // cleared, so the next pass opens on the default tile unless a
                                    // case below sets it again.
                                    previous_screen = Common_GridMainMenuReturn.ReturnValue.NONE;

                                    retval = handler.GetReturnValue();
                                }

                                // Any real selection marks the app as beyond the main menu; NONE
                                // means the player backed out, which leaves the screen state at
                                // MAIN_MENU and leads to the title below.
                                if (retval.selection != Common_GridMainMenuReturn.ReturnValue.NONE)
                                {
                                    ApplicationState.EnterScreen(ApplicationState.ScreenState.BEYOND_MAIN_MENU);
                                }

                                // The fast-track flag overrides whatever was chosen, so the
                                // selection becomes multiplayer and the frame rate is capped at 60
                                // for it.
                                if (is_fast_track_to_mp())
                                {
                                    retval.selection = Common_GridMainMenuReturn.ReturnValue.MULTIPLAYER;
                                    Application.targetFrameRate = 60; // Can use the command-line command fps_max 60 as well.
                                }

                                switch (retval.selection)
                                {
                                    case Common_GridMainMenuReturn.ReturnValue.NONE:
                                        // Backing out of the main menu undoes the loads first and
                                        // then returns to the title.
                                        yield return prep_for_leave_game_to_title();
                                        state = STATE.TITLE;
                                        break;

                                    case Common_GridMainMenuReturn.ReturnValue.RACE:
                                        ModeTopBar.Instance.SetMode(ModeTopBar.BarMode.OFF, ModeTopBar.BlurMode.ON);
                                        {
                                            // One local player; the split-screen case below passes
                                            // 2.
                                            int player_cnt = 1;
                                            var raceRunner = new RaceRunner(player_cnt);
                                            yield return DoRunner(raceRunner);
                                            // A race started from a challenge brings the menu back
                                            // on the challenges tile.
                                            if (raceRunner.GetWasInChallenge())
                                            {
                                                previous_screen = Common_GridMainMenuReturn.ReturnValue.CHALLENGES;
                                            }
                                        }
                                        state = STATE.MAINMENU;
                                        break;

                                    case Common_GridMainMenuReturn.ReturnValue.RACE_SPLITSCREEN:
                                        ModeTopBar.Instance.SetMode(ModeTopBar.BarMode.OFF, ModeTopBar.BlurMode.ON);
                                        {
                                            int player_cnt = 2;
                                            var raceRunner = new RaceRunner(player_cnt);
                                            yield return DoRunner(raceRunner);
                                        }
                                        state = STATE.MAINMENU;
                                        break;

                                    case Common_GridMainMenuReturn.ReturnValue.CHALLENGES:
                                        ModeTopBar.Instance.SetMode(ModeTopBar.BarMode.OFF, ModeTopBar.BlurMode.ON);
                                        {
                                            ChallengeRunner challengeRunner = new ChallengeRunner();
                                            yield return DoRunner(challengeRunner);
                                        }
                                        state = STATE.MAINMENU;
                                        break;

                                    case Common_GridMainMenuReturn.ReturnValue.CHAMPIONSHIP:
                                        ModeTopBar.Instance.SetMode(ModeTopBar.BarMode.OFF, ModeTopBar.BlurMode.ON);
                                        {
                                            ChampionshipRunner championRunner = new ChampionshipRunner();
                                            yield return DoRunner(championRunner);
                                        }
                                        state = STATE.MAINMENU;
                                        break;

                                    case Common_GridMainMenuReturn.ReturnValue.CAREER:
										// Career uses the QUICK_OFF blur rather than ON and sets
										// previous_screen to CAREER. On the next pass this reopens
										// the career tile and clears loading indicators during the
										// transition.
										ModeTopBar.Instance.SetMode(ModeTopBar.BarMode.OFF, ModeTopBar.BlurMode.QUICK_OFF);
										{
                                            CareerRunner careerRunner = new CareerRunner();
                                            yield return DoRunner(careerRunner);

                                            // We want the menus to reset back to just Career mode when coming back
                                            previous_screen = Common_GridMainMenuReturn.ReturnValue.CAREER;
                                        }
                                        state = STATE.MAINMENU;
                                        break;

                                    case Common_GridMainMenuReturn.ReturnValue.MULTIPLAYER:
                                        ModeTopBar.Instance.SetMode(ModeTopBar.BarMode.OFF, ModeTopBar.BlurMode.ON);
                                        {
                                            MultiplayerRunner multiplayerRunner = new MultiplayerRunner();
                                            // The network disconnect handler is uninstalled after
                                            // the runner returns, so it is not left in place while
                                            // the menu is shown again.
                                            yield return DoRunner(multiplayerRunner);

                                            // Some invite actions just phase back through the main menu. I should clear out the sign-in disconnect signaller before we get back.
                                            PlatformProxy.platformFeatures.GetNetworkConnectionManager().UninstallDisconnectHandler();
                                        }
                                        state = STATE.MAINMENU;
                                        break;

                                    case Common_GridMainMenuReturn.ReturnValue.NEWS_FEED:
                                        // An empty news list gets an accept-only popup instead of
                                        // the news screen. Otherwise the screen opens on the
                                        // article that was highlighted in the menu, and the top
                                        // bar headings are removed afterwards.
                                        var our_news = NewsfeedManager.Instance.Items();
                                        if (our_news.Count > 0)
                                        {
                                            var handler = new Common_NewsHandler(retval.news_article_highlighted);
                                            yield return MachUIWindowManager.DoScreen(handler, ModeTopBar.Instance.SetStartingMode(ModeTopBar.BarMode.ONLINE, ModeTopBar.BlurMode.ON, root_heading: "NEWS FEED", first_screen_heading: string.Empty));
                                            ModeTopBar.Instance.RemoveAllHeadings();
                                        }
                                        else
                                        {
                                            var popup = new MachPopupHandler(HandlerAction.HA_ACCEPT, "News Feed", "No content available.", true);
                                            yield return MachUIWindowManager.DoScreen(popup);
                                        }
                                        state = STATE.MAINMENU;
                                        break;

                                    case Common_GridMainMenuReturn.ReturnValue.OPTIONS:
                                        ModeTopBar.Instance.SetMode(ModeTopBar.BarMode.OFF, ModeTopBar.BlurMode.ON);
                                        {
                                            OptionsRunner optionsRunner = new OptionsRunner();
                                            yield return DoRunner(optionsRunner);
                                        }
                                        state = STATE.MAINMENU;
                                        break;

                                    case Common_GridMainMenuReturn.ReturnValue.MY_DRIVER:
                                        ModeTopBar.Instance.SetMode(ModeTopBar.BarMode.OFF_AND_REMOVE_BUTTON_BAR_BLUR);
                                        {
                                            var handler = new Common_CharacterCreatorHandler(true);
                                            yield return MachUIWindowManager.DoScreen(handler);
                                        }
                                        state = STATE.MAINMENU;
                                        break;

                                    case Common_GridMainMenuReturn.ReturnValue.MY_CARS:
                                        ModeTopBar.Instance.SetMode(ModeTopBar.BarMode.OFF_AND_REMOVE_BUTTON_BAR_BLUR);

                                        bool working_on_car = true;
                                        // The car screen starts on the current league and the car
                                        // model saved in that league's paint kit definition.
                                        LeagueType paintkit_league = LeagueManager.Instance.GetCurrentLeagueInfo().leagueType;
                                        var paintkit_car_model = GSProxy.playerState.GetPaintKitDefinition(paintkit_league).model;
                                        // The paint kit screen is reopened for as long as the
                                        // player picks SWITCH_SERIES_AND_MAKE; each switch first
                                        // changes the current league and model, and any other
                                        // result leaves the loop.
                                        while (working_on_car)
                                        {
                                            // The fourth argument is true only when the model
                                            // shown is the one saved for this league; after
                                            // switching to a different make it becomes false.
                                            var handler = new Common_PaintKitHandler(paintkit_league, paintkit_car_model, -1,paintkit_car_model == GSProxy.playerState.GetPaintKitDefinition(paintkit_league).model, true);
                                            yield return MachUIWindowManager.DoScreen(handler);

                                            if (handler.GetReturnValue().selection == Common_PaintKitReturn.ReturnValue.SWITCH_SERIES_AND_MAKE)
                                            {
                                                yield return LeagueManager.Instance.SetCurrentLeague(handler.GetReturnValue().league_type_selected);
                                                paintkit_league = handler.GetReturnValue().league_type_selected;
                                                // DIRT always opens on FORD, whatever make was
                                                // selected; other leagues use the selected make.
                                                if(handler.GetReturnValue().league_type_selected == LeagueType.DIRT)
                                                {
                                                    paintkit_car_model = CarManager.CarModel.FORD;
                                                }
                                                else
                                                {
                                                    paintkit_car_model = handler.GetReturnValue().make_selected;
                                                }
                                            }
                                            else
                                            {
                                                working_on_car = false;
                                            }
                                        }

                                        state = STATE.MAINMENU;
                                        break;

                                    case Common_GridMainMenuReturn.ReturnValue.DLC_PACKS:
                                        // All platforms Marketplace Storefronts
                                        Common_LoadingAssetsHandler loading_assets_handler = new Common_LoadingAssetsHandler(PlatformProxy.platformUserFeatures.GetMarketplace().EnterMarketplace());
                                        // EnterMarketplace runs as the loading coroutine, so the
                                        // product list below is read only after it finishes.
                                        yield return MachUIWindowManager.DoScreen(loading_assets_handler);

                                        if (PlatformProxy.platformUserFeatures.GetMarketplace().GetProducts().Length > 0)
                                        {
                                            ModeTopBar.Instance.SetMode(ModeTopBar.BarMode.ONLINE, ModeTopBar.BlurMode.ON);
                                            ModeTopBar.Instance.StartHeading("STORE", "AVAILABLE DLC PACKS");

                                            var handler = new Common_StoreHandler();
                                            yield return MachUIWindowManager.DoScreen(handler);

                                            ModeTopBar.Instance.RemoveAllHeadings();
                                        }
                                        else // If there are no products to display, popup with some warning text.
                                        {
                                            ModeTopBar.Instance.SetMode(ModeTopBar.BarMode.OFF, ModeTopBar.BlurMode.OFF);
                                            var popup = new MachPopupHandler(HandlerAction.HA_ACCEPT, "Store", "No content available.", true);
                                            yield return MachUIWindowManager.DoScreen(popup);
                                        }

                                        // LeaveMarketplace runs on both the store path and the
                                        // empty path, pairing the EnterMarketplace call above.
                                        yield return PlatformProxy.platformUserFeatures.GetMarketplace().LeaveMarketplace();
                                        state = STATE.MAINMENU;
                                        break;

                                    case Common_GridMainMenuReturn.ReturnValue.SWITCH_TO_PRESENT:
                                        // These cases leave state at MAINMENU: the year switch is
                                        // requested from ApplicationState, and the loop runs the
                                        // main-menu state again on the next pass.
                                        ApplicationState.SwitchGameYearAndReturnToMainMenu(GameYearManager.GameYear.PRESENT);
                                        break;

                                    case Common_GridMainMenuReturn.ReturnValue.SWITCH_TO_FUTURE:
                                        ApplicationState.SwitchGameYearAndReturnToMainMenu(GameYearManager.GameYear.FUTURE);
                                        break;
                                }
                            }
                        }
                        break;

                    case STATE.DEMO:
                        // This is just like a trimmed down version of the normal
                        // title screen. We are hardcoded figuring out which game
                        // state you are in (quick race within a non-tutorial event.)
                        DORNEMEX.GameState.GSProxy.SetCurrentGameMode(DORNEMEX.GameState.GSProxy.GameMode.QUICK_RACE);
                        {
                            // Quitting from the demo screen ends the loop. Otherwise selected
                            // driver 0 is set to the chosen persona with its default car
                            // appearance and the demo event is raced, after which DEMO runs again.
                            var handler = new Common_MachDemoHandler();
                            yield return MachUIWindowManager.DoScreen(handler);

                            if (handler.GetReturnValue().please_quit)
                            {
                                state = STATE.EXIT;
                            }
                            else
                            {
                                SimpleUIRaceEntryHandler race_handler = new SimpleUIRaceEntryHandler();
                                var ret = handler.GetReturnValue();
                                GSProxy.gameState.GetSelectedDrivers().Set(0, ret.demo_info.persona.id, CarAppearanceManager.GetDefaultCarAppearanceForPersona(ret.demo_info.persona.id));
                                yield return UIRaceEntryPoint.DoRace(race_handler, ret.demo_info.eventInfo);
                            }
                        }
                        break;
                }

                // Waits one frame between states, so each state change takes at least one frame.
                yield return null;
            }

            // Always clean up the reference to the parking lot scene that isn't garage iso
            yield return UIGarage.UnloadGarageScene();
        }
    }
}
