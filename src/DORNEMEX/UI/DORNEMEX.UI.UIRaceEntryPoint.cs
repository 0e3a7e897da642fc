/*
 * Runs the whole round trip from the front-end menus into a race and back as one long coroutine.
 * DoRace mutes effects and runs do_race_impl, which tears down the menu transitions, movie and
 * garage. It then loads raceday audio and car, character and trophy assets while an empty scene is
 * active, loads the race scene, and idles on m_pause_ui. The race side ends that wait through
 * raceday_exit_handler, installed as the overlay's leave-contest handler. After that,
 * leave_raceday clears the track and raceday audio, and the remaining steps restore lighting,
 * input, results and the front-end scene.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using DORNEMEX.Types;
using DORNEMEX.GameState;
using DORNEMEX.TrackData;
using DORNEMEX.CarManager;
using DORNEMEX.AudioSystem;
using DORNEMEX.UI.Elements;
using DORNEMEX.Utility;
using DORNEMEX.Input;
using DORNEMEX.TrophyManager;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Attach;
using DORNEMEX.UI.Screens.Common_LoadingAssets;
using DORNEMEX.Utility.Coroutines;
using DORNEMEX.Utility.AssetBundles;
using DORNEMEX.TrackSupport;
using Overlay;

namespace DORNEMEX.UI
{
public static class UIRaceEntryPoint
{
        private const string RACE_LOADER_SCENE = "RaceLoader";
        private const string EMPTY_LOADER_SCENE = "EmptyScene";

        private const string ret_to_ui_level = "UILoaderReturnToUI";

        /// <summary>
        /// This flag is set true once the race scene is up and cleared only by
        /// raceday_exit_handler; while it is true, do_race_impl yields every frame.
        /// </summary>
        private static bool m_pause_ui;

        /// <summary>
        /// A LAN kiosk client or lobby observer command line forces the generic loading screen
        /// instead of a track-specific one.
        /// </summary>
        private static bool force_default_loading_screen()
        {
            var cmdArgs = PlatformProxy.platformFeatures.GetCommandLineParams();
            if(cmdArgs.IsLANKioskClient() || cmdArgs.IsLANKioskLobbyObserver())
                return true;

            return false;
        }

        /// <summary>
        /// Season info is returned only when the current event is the season's last, for example
        /// index 9 in a 10-event list; otherwise it is null, and that null is what LoadTrophies
        /// receives.
        /// </summary>
        private static ISeasonInfo get_current_season_info()
        {
            var season = GameState.GSProxy.gameState.GetSeasonProgress();
            ISeasonInfo info = null;
            if(season != null && season.GetSeasonInfo().seasonEventList.Count-1 == season.GetCurrentEventIdx())
            {
                info = season.GetSeasonInfo();
            }
            return info;
        }

        // Must be executed from level loaded by UIRaceEntryPoint.DoRace()
        // Both intended to be part of the same coroutine
        private static void raceday_exit_handler()
        {
            // Clearing the flag releases the wait loop in do_race_impl. The added restrictor
            // always refuses, so no further race messages are relayed while the game leaves the
            // track. The flag check makes a repeat call do nothing.
            if (m_pause_ui)
            {
                m_pause_ui = false;
                DORNEMEXRaceMessageRelayer.TryAddRestrictor(new RaceMessageHalt());
            }
        }

        private class RaceMessageHalt : IMGIRaceMessageRelayRestrictor
        {
            public bool MessagesAreAllowed()
            {
                return false;
            }
        }

        // Can only be called after SpotterDES has been loaded
        private static IEnumerator route_spotter_to_appropriate_audio_port( GameState.Settings.SpeakerOutput so )
        {
            IPlatformControllerAudio ca = PlatformProxy.platformUserFeatures.GetControllerAudio();
                
            // An output value outside these three cases leaves the spotter's routing unchanged.
            switch (so)
            {
                case GameState.Settings.SpeakerOutput.CONTROLLER:
                    ca.RouteMixerToController(AudioSystem.Mixer.SPOTTER);
                    break;
                case GameState.Settings.SpeakerOutput.HEADPHONES:
                    ca.RouteMixerToHeadphones(AudioSystem.Mixer.SPOTTER);
                    break;
                case GameState.Settings.SpeakerOutput.SPEAKERS:
                    ca.RouteMixerToSpeakers(AudioSystem.Mixer.SPOTTER);
                    break;
            }
            yield return null;
        }

        private static void unload_mp_car_appearances()
        {
            var gm = GameState.GSProxy.gameState.GetNetGameModel();
            if (gm != null)
                gm.UnloadCustomCarAppearances();
        }

        /// <summary>
        /// Custom appearances load only when a networked game model exists, keyed to the current
        /// league; with no model the coroutine finishes at once.
        /// </summary>
        private static IEnumerator load_mp_car_appearances()
        {
            var gm = GameState.GSProxy.gameState.GetNetGameModel();
            if (gm != null)
                yield return gm.LoadCustomCarAppearances(LeagueManager.Instance.GetCurrentLeagueInfo().leagueType);
        }

        private static IEnumerator load_car_appearances()
        {
            CarList car_list = CarList.GetGlobal();

            yield return load_mp_car_appearances();

            // load the player car first and then all the other cars, for limited ram situtations
            {
                // Player cars load first, with the flag true, so they get memory before the rest;
                // model keeps the last player car's model.
                int player_cnt = 0;
                var model = CarModel.MAX;
                for (int i = 0; i < car_list.Count(); ++i)
                {
                    if (car_list[i].IsPlayerCar())
                    {
                        ++player_cnt;
                        CarAppearanceId aid = car_list[i].passport.appearance_id;
                        yield return CarAppearanceManager.LoadCarAppearance(aid, true);
                        ICarAppearance apr = CarAppearanceManager.GetCarAppearance(aid);
                        model = apr.model;
                    }
                }
                // The dash loads only for exactly one player car; with zero players model would
                // still be CarModel.MAX, and that case skips the load along with the multi-player
                // case.
                if(player_cnt == 1)
                {
                    yield return CarManager.CarManager.LoadDash(model);
                }
            }

            // The second pass loads the AI cars, skipping pace cars and the player cars already
            // loaded above.
            for (int i = 0; i < car_list.Count(); ++i)
            {
                if (car_list[i].car_type == PhysType.CarType.PACE_CAR) // do not load paces cars
                    continue;
                if (car_list[i].IsPlayerCar())
                    continue;
                CarAppearanceId appearance_id = car_list[i].passport.appearance_id;
                yield return CarAppearanceManager.LoadCarAppearance(appearance_id, false);
            }
        }

        /// <summary>
        /// Reverses the race setup. It pushes the UI re-entry load name, which
        /// UIReentryLoadScreenReleaser pops in the front-end scene, then hides the track and its
        /// support objects, swaps to the empty scene, frees assets, returns the spotter to the
        /// speakers and unloads raceday audio.
        /// </summary>
        private static IEnumerator leave_raceday()
        {
            IPlatformVsyncPolicy vsync = PlatformProxy.platformFeatures.GetVsyncPolicy();
            vsync.NotifyLeaveTrack();

            Globals.LoadingIndicator.SetLoadingIndicator(LoadingIndicatorFactory.CreateLoadingIndicator<LevelLoadingIndicator>(LoadingIndicatorFactory.IndicatorType.GENERIC));
            Globals.LoadingIndicator.PushLoad(Globals.LoadingIndicator.UIReentryName);

            GameObject track_go = AssetBundleObjectImporter.GetObject<GameObject>("TrackMain");
            track_go.SetActive(false);
            GameObject[] track_supt_gos = GameObject.FindGameObjectsWithTag("TrackSupport");
            for(int ii=0; ii<track_supt_gos.Length; ii++)
                track_supt_gos[ii].SetActive(false);

            BaseSingleton<NewsfeedManager>.Instance.FlushPendingAnalytics();

            yield return SceneManager.LoadSceneAsync(EMPTY_LOADER_SCENE, LoadSceneMode.Single);

            yield return Resources.UnloadUnusedAssets();

            // The spotter was moved off the speakers only when the player chose another output, so
            // it is moved back only in that case.
            if (GameState.GSProxy.playerState.GetSettingsData().spotterOutput != GameState.Settings.SpeakerOutput.SPEAKERS)
                yield return route_spotter_to_appropriate_audio_port( GameState.Settings.SpeakerOutput.SPEAKERS );

            DORNEMEXAudio.UnloadRacedaySamples();
            DORNEMEXAudio.UnloadRacedayBanks();
            AudioSystem.DORNEMEXAudio.mixerManager.UnlockMixer(AudioSystem.Mixer.SPOTTER);
        }

        private static IEnumerator do_race_impl(IUIRaceEntryHandler rh, IEventInfo eventInfo)
        {
            MachUIWindowManager.StartTransitionOffs();

            var mui_fader = BaseMonoSingleton<UI_Attach, UI_Attach>.Instance.GetScreenFaderAttachPoint().GetComponent<MUI_ScreenFader>();
            // Ambient render settings are captured here and written back after leave_raceday, so
            // whatever the race scene sets is undone on return.
            var ambient_mode = RenderSettings.ambientMode;
            var ambient_light_color = RenderSettings.ambientLight;
            var ambient_equator_color = RenderSettings.ambientEquatorColor;
            var ambient_ground_color = RenderSettings.ambientGroundColor;

            // Both branches push the RaceRunnerPreLoad name that is popped after the race scene
            // loads. The track branch also waits for a random loading screen for this event and
            // hands its result to the indicator.
            if (force_default_loading_screen() || GameState.GSProxy.gameState.GetGameStatePolicy().shouldUseDefaultLoadingScreen)
            {
                Globals.LoadingIndicator.SetLoadingIndicator(LoadingIndicatorFactory.CreateLoadingIndicator<LevelLoadingIndicator>(LoadingIndicatorFactory.IndicatorType.GENERIC));
                Globals.LoadingIndicator.PushLoad("RaceRunnerPreLoad");
            }
            else
            {
                // We halt immediately after popping the UI scene and keep the background UI active until the
                // race scene comes up.  Switching to the loading indicator we show during load prevents any UI
                // from showing through.  Loading asset bundles itself takes a long time which provides plenty of
                // buffer and guarantees we don't actually drop frames during our halt, but before that load,
                // we're free to use the main thread and do what we need.
                LevelLoadingIndicator_Track track_loading_screen = LoadingIndicatorFactory.CreateLoadingIndicator<LevelLoadingIndicator_Track>(LoadingIndicatorFactory.IndicatorType.TRACK_LOADING);
                Globals.LoadingIndicator.SetLoadingIndicator(track_loading_screen);
                var track_loading_coroutine = TrackLoadingScreenProvider.LoadRandomLoadingScreenForTrack(eventInfo);
                Globals.LoadingIndicator.PushLoad("RaceRunnerPreLoad");
                yield return track_loading_coroutine.theCoroutine;

                track_loading_screen.SetInformation(track_loading_coroutine.returnValue);
            }

            // Never run it completely sync.
            yield return null;

            // The loop waits while menu transitions run and the last screen unload is still in
            // progress; it ends as soon as either one finishes.
            while(MachUIWindowManager.TransitionOffsAreActive() && MachUIScreenLibrary.LastUnloadOpIsStillInProgress())
            {
                yield return null;
            }

            UIMovieController ui_movie_controller = BaseMonoSingleton<UI_Attach, UI_Attach>.Instance.GetVideoCanvasObject();
            bool movie_was_playing = false;
            // Whether a movie was playing is remembered so that it is restarted after the race
            // only in that case.
            if (ui_movie_controller != null)
            {
                movie_was_playing = ui_movie_controller.IsPlaying();
                if (movie_was_playing)
                {
                    yield return ui_movie_controller.StopMovie();
                }
                ui_movie_controller.gameObject.SetActive(false);
            }

            yield return UIGarage.UnloadGarageScene();

            mui_fader.PopFader("PreRace_Fade");

            GameState.Settings.Data sd = GameState.GSProxy.playerState.GetSettingsData();

            PlatformProxy.platformUserFeatures.GetPresenceFeatures().SetUsersPresenceToRacing(eventInfo.track);

            // raceday_exit_handler is installed here so that leaving the contest from the overlay
            // ends the wait loop below.
            OverlayHelper.LeaveContestHandler = raceday_exit_handler;
            DORNEMEXOptionsHub.Create(eventInfo);
            DORNEMEXOptionsHub.GetGlobal().SetLeague(LeagueManager.Instance.GetCurrentLeagueInfo().leagueType);
            UICar.Shutdown();

            yield return null;

            // Unused league cars go and the empty scene replaces everything before the raceday
            // audio and car assets load.
            CarManager.CarManager.UnloadUnusedLeaguesForRace();

            yield return SceneManager.LoadSceneAsync(EMPTY_LOADER_SCENE, LoadSceneMode.Single);

            yield return DORNEMEXAudio.LoadRacedayBanks();
            // The spotter mixer is locked for the race and unlocked at the end of leave_raceday.
            yield return AudioSystem.DORNEMEXAudio.mixerManager.LockMixer(AudioSystem.Mixer.SPOTTER);

            // leave_raceday routes the spotter back to the speakers, so only other outputs need
            // routing here.
            if (sd.spotterOutput != GameState.Settings.SpeakerOutput.SPEAKERS)
                yield return route_spotter_to_appropriate_audio_port( sd.spotterOutput );

           yield return DLCManager.UpdateDLC();

            // let people put NULL as the team/car in single player events
            CarList.GetGlobal().SetParticipants(GameState.GSProxy.gameState.MakeCarList());

            // A race counts against the trial only when at least one player car is in the list;
            // the same flag later decides whether trial info is shown.
            bool are_players_playing = (CarList.GetGlobal().CountPlayers() > 0);
            bool race_counts_as_trial = are_players_playing;

            if (race_counts_as_trial)
            {
                yield return GameTrial.ConsumeRace();
            }

            // All appearances are dropped before the race set loads, so front-end cars are not
            // held alongside them.
            yield return CarAppearanceManager.UnloadAllCarAppearances();

            CharacterManager.CharacterManager character_manager = null;
            if( !BaseSingleton<CharacterManager.CharacterManager>.isInstantiated )
            {
                character_manager = new CharacterManager.CharacterManager();
                yield return CharacterManager.CharacterManager.SetupForDriverDisplay();
            }

            yield return load_car_appearances();

            // The constructed instance is not kept; it is reached later through
            // BaseSingleton<TrophyManager.TrophyManager>.Instance for Destroy.
            new TrophyManager.TrophyManager();
            yield return TrophyManager.TrophyManager.LoadTrophies(eventInfo, get_current_season_info());

            yield return Resources.UnloadUnusedAssets();

            yield return SceneManager.LoadSceneAsync(RACE_LOADER_SCENE, LoadSceneMode.Single);

            // The extra frame lets the race scene start before the preload name is popped.
            yield return null;
            Globals.LoadingIndicator.PopLoad("RaceRunnerPreLoad");

            InputSys.Global().SetUpdateMode(InputSystemUpdateModeType.AT_TRACK);

            DORNEMEXAudio.spotterPlayer.Start();
            m_pause_ui = true;
            // The race runs in the loaded scene while this loop yields once per frame, until
            // raceday_exit_handler clears m_pause_ui.
            while(m_pause_ui)
                yield return null;
            DORNEMEXAudio.spotterPlayer.Stop();

            yield return leave_raceday();

            InputSys.Global().SetUpdateMode(InputSystemUpdateModeType.UI);

            RenderSettings.ambientMode = ambient_mode;
            RenderSettings.ambientLight = ambient_light_color;
            RenderSettings.ambientEquatorColor = ambient_equator_color;
            RenderSettings.ambientGroundColor = ambient_ground_color;

            PlatformProxy.platformUserFeatures.GetPresenceFeatures().SetUsersPresenceToInMenus(true);
            DORNEMEXAudio.musicPlayer.Play(4.5f);
            yield return Resources.UnloadUnusedAssets();

            // Results are read from the options hub before the hub is destroyed two steps later.
            rh.HandleResults( DORNEMEXOptionsHub.GetGlobal().GetRaceResultsHandler() );

            BaseSingleton<TrophyManager.TrophyManager>.Instance.Destroy();

            DORNEMEXOptionsHub.GetGlobal().Destroy();

            // Checks the local, so only an instance created above is cleaned up; one that
            // existed before the race is left alone.
            if( character_manager != null )
            {
                yield return character_manager.CleanUp();
                character_manager = null;
            }

            // Multiplayer appearances and the dash are released before the front-end league cars
            // reload.
            unload_mp_car_appearances();
            CarManager.CarManager.UnloadDash();

            yield return CarManager.CarManager.ReloadAllLeaguesForFrontEnd();
            
            yield return UICar.ReloadAfterReturningFromTrack();
            yield return UIGarage.LoadGarageScene();
            UISceneWrangler.Instance.EnableScene();

            if (ui_movie_controller != null)
            {
                ui_movie_controller.gameObject.SetActive(true);
                yield return null;
                if (movie_was_playing)
                {
                    ui_movie_controller.PlayMovie();
                    // The movie gets 499 frames to report that it is playing; after that the loop
                    // gives up, so a movie that never starts cannot hang the return.
                    int inf_loop_detector = 500;
                    while(!ui_movie_controller.IsPlaying())
                        if(--inf_loop_detector > 0)
                            yield return null;
                        else
                            break;
                }
            }

            // Trial info is shown only for a race that consumed a trial race above.
            if (race_counts_as_trial)
            {
                yield return GameTrial.MaybeDisplayTrialInfo(true);
            }
        }
        /// <summary>
        /// Effects stay silenced through mixerManager until the inner coroutine, started by
        /// DORNEMEXCoroutine.StartCoroutine and awaited here, finishes; then they return to full
        /// relative volume.
        /// </summary>
        public static IEnumerator DoRace(IUIRaceEntryHandler rh, IEventInfo eventInfo)
        {
            // At least short term, runners are supposed to silence the UI while racing.
            // I can issue a Mute() command now, but that object will be destroyed as scenes unload.
            // Unloading SceneCanvas when it was asked to Mute() (through DORNEMEX.UI.UI.Mute() doesn't do anything.

            // We want to call mixerManager directly b/c we don't want to rely upon SceneCanvas,
            // which will be unloaded.
            //
            // For now, this is the easiest way, although it's a little nasty.
            DORNEMEXAudio.mixerManager.SetVolumeRelative(Mixer.EFFECTS, 0.0f, false);
            yield return DORNEMEXCoroutine.StartCoroutine(do_race_impl(rh, eventInfo));
            DORNEMEXAudio.mixerManager.SetVolumeRelative(Mixer.EFFECTS, 1.0f, false);
        }
}
}
