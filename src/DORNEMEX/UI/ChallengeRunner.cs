/*
 * Runs challenge mode as a coroutine state machine. Run sets the game mode and the league, then
 * loops from pack selection to challenge selection to a race and back to challenge selection,
 * until the pack screen reports exit. The results of each race are kept in m_race_return and
 * handed to the next challenge-selection screen, which clears them. A scenario index given at
 * construction, or index 0 in marketing builds, skips the pack screens and races that scenario
 * from pack 0 straight away; that index is also passed once to the selection screen and then
 * reset. When a race finishes the last open challenge of the standard set, a movie plays and the
 * game is saved.
 */
using System.Collections;
using DORNEMEX.AudioSystem;
using DORNEMEX.Input;
using DORNEMEX.Types;
using DORNEMEX.Platform.PC;
using DORNEMEX.UI.Attach;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens;
using DORNEMEX.UI.Screens.Challenge_MachSelection;
using DORNEMEX.UI.Screens.Challenge_MachSourceSelection;
using DORNEMEX.GameState;
using DORNEMEX.Utility;
using DORNEMEX.Utility.Coroutines;
using DORNEMEX.Utility.MemCard;
using UnityEngine;
using DORNEMEX.Game;

namespace DORNEMEX.UI
{
    public class ChallengeRunner : AModeRunner
    {
        /// <summary>
        /// Results of the latest race, or an object built when the race is skipped. The next
        /// challenge-selection screen receives it, and the field is cleared right after; it is also
        /// dropped when the current scenario is still incomplete after a race.
        /// </summary>
        private RaceResultsHandler m_race_return = null;

        /// <summary>
        /// Scenario to open directly, or -1 for none, in which case Run starts at pack selection.
        /// It goes back to -1 after the first challenge-selection screen has received it.
        /// </summary>
        private int m_outside_selected_scenario = -1;

        /// <summary>
        /// States of the loop in Run. START only forwards to SOURCE_SELECTION, and STORE clears the
        /// headings and also returns to SOURCE_SELECTION.
        /// </summary>
        private enum STATE
        {
            START,
            CHALLENGE_SELECTION,
            SOURCE_SELECTION,
            RACE,
            STORE,
            EXIT
        }

        public ChallengeRunner()
        {
            // empty default constructor
        }

        /// <summary>
        /// Makes Run skip pack and challenge selection and go straight to RACE with this scenario
        /// index in pack 0.
        /// </summary>
        public ChallengeRunner(int selectedScenario)
        {
            m_outside_selected_scenario = selectedScenario;
        }

        /// <summary>
        /// Each pass of the loop handles one state and then waits one frame; the coroutine ends
        /// once the state becomes EXIT.
        /// </summary>
        public override IEnumerator Run()
        {
            GSProxy.SetCurrentGameMode(GSProxy.GameMode.CHALLENGES);
            
            // The league is set to CUP for the whole mode before any screen is shown.
            yield return UIUtility.UI_SetCurrentLeague(LeagueType.CUP);
            
            // In marketing builds on PC, the mappings of virtual controller 0 are loaded, and
            // scenario 0 is forced, so the mode always opens on a race.
            if (Policy.IsMarketingBuild())
            {
                // force controller profile in marketing builds
                if (PlatformProxy.platformFeatures.GetPlatformType().isPC)
                {
                    IPCPlatformFeatures pcFeatures = PlatformProxy.platformFeatures as IPCPlatformFeatures;
                    if (pcFeatures != null)
                    {
                        IVirtualPCController virtualPCController = pcFeatures.GetPCControllerManager().GetVirtualController(0);
                        if (virtualPCController != null)
                        {
                            virtualPCController.LoadMappings();
                        }
                    }
                }

                // display first scenario
                m_outside_selected_scenario = 0;
            }

            STATE state;

            // Example: with new ChallengeRunner(3), the state becomes RACE, and pack 0 and
            // scenario 3 are made current before the loop starts.
            if (m_outside_selected_scenario == -1)
            {
                state = STATE.START;
            }
            else
            {
                // show selected scenario
                state = STATE.RACE;
                var scenarioPack = ScenarioWarehouse.GetScenarioPack(0);
                IScenarioManager scenarioManager = get_scenario_manager();
                scenarioManager.SetCurrentPack(scenarioPack);
                scenarioManager.SetCurrentScenario(m_outside_selected_scenario);
            }

            while (state != STATE.EXIT)
            {
                switch (state)
                {
                    case STATE.START:
                        state = STATE.SOURCE_SELECTION;
                        break;
                    case STATE.SOURCE_SELECTION:
                        yield return DLCManager.UpdateDLC(); // This needs to be at the top of the functions that return to the Challenge_MachSourceSelection screen
                        var sourceHandler = new Challenge_MachSourceSelectionHandler();
                        yield return MachUIWindowManager.DoScreen(sourceHandler, BaseMonoSingleton<ModeTopBar, ModeTopBar>.Instance.SetStartingMode(
                            ModeTopBar.BarMode.LOCAL,
                            ModeTopBar.BlurMode.ON,
                            "CHALLENGES",
                            "PACK SELECTION"));
                        // Any selection other than STORE or SELECT_CHALLENGE is treated as EXIT,
                        // which clears every heading.
                        switch (sourceHandler.GetReturnValue().selection)
                        {
                            case Challenge_MachSourceSelectionReturn.ReturnValue.STORE:
                                state = STATE.STORE;
                                break;
                            case Challenge_MachSourceSelectionReturn.ReturnValue.SELECT_CHALLENGE:
                                // The chosen pack becomes the scenario manager's current pack. Its
                                // name is pushed as a sub-heading, which a NONE return from the
                                // challenge screen later removes.
                                var resultPackId = sourceHandler.GetReturnValue().scenario_selection;
                                get_scenario_manager().SetCurrentPack(resultPackId);
                                state = STATE.CHALLENGE_SELECTION;
                                BaseMonoSingleton<ModeTopBar, ModeTopBar>.Instance.AddNewSubHeading(
                                    sourceHandler.GetReturnValue().scenario_selection.packName.ToUpper() + " CHALLENGES");
                                break;
                            case Challenge_MachSourceSelectionReturn.ReturnValue.EXIT:
                            default:
                                BaseMonoSingleton<ModeTopBar, ModeTopBar>.Instance.RemoveAllHeadings();
                                state = STATE.EXIT;
                                break;
                        }
                        break;
                    case STATE.CHALLENGE_SELECTION:
                        // The handler receives the last race results and the directly requested
                        // scenario. Both are cleared after the screen, so each one is used only by
                        // the first screen shown after a race or on entry.
                        var selectHandler = new Challenge_MachSelectionHandler(m_race_return, m_outside_selected_scenario);
                        yield return MachUIWindowManager.DoScreen(selectHandler);
                        m_race_return = null; // set to null after passing it to the selection screen
                        m_outside_selected_scenario = -1; // reset if it was set
                        // NONE goes back to pack selection and drops the pack sub-heading. Any
                        // value other than NONE or RACE leaves the state unchanged, so the
                        // selection screen opens again on the next pass.
                        switch (selectHandler.GetReturnValue().next_state)
                        {
                            case Challenge_MachSelectionReturn.STATE.NONE:
                                BaseMonoSingleton<ModeTopBar, ModeTopBar>.Instance.RemoveLatestSubHeading();
                                state = STATE.SOURCE_SELECTION;
                                break;
                            case Challenge_MachSelectionReturn.STATE.RACE:
                                state = STATE.RACE;
                                break;
                        }
                        break;
                    case STATE.RACE:
                        // trigger local race and game itself will handle when
                        // there exist designs for entering this scenario.
                        var race_handler = new SimpleUIRaceEntryHandler();
                        IScenarioManager sm = get_scenario_manager();
                        // The launch preparation has to finish before the current scenario and
                        // pack are read below.
                        yield return sm.PrepareToLaunchScenario();
                        var scenario = sm.GetCurrentScenario();
                        var current_pack = sm.GetCurrentPack();
                        // This is taken before the race runs: it is true when exactly one scenario
                        // of the pack is not yet completed, for example 9 of 10 completed.
                        // Combined with the completion check after the race, it means this race
                        // closed out the pack.
                        bool almost_complete = sm.GetCompletedScenarioCount(current_pack.id) == (current_pack.GetNumberOfScenarios() - 1);
                        // Debug path: holding either shift key marks the scenario as completed
                        // without racing. A results object is built so the selection screen sees a
                        // completion.
                        if (InputSys.Global().Debug_GetKeyDown(DORNEMEXKeyCode.LEFT_SHIFT) || InputSys.Global().Debug_GetKeyDown(DORNEMEXKeyCode.RIGHT_SHIFT))
                        {
                            // pressing the shift key during race entry skips the race and marks the challenge as complete
                            sm.SetCurrentScenarioCompleted();

                            // set up a fake race return data object
                            m_race_return = new RaceResultsHandler();
                            m_race_return.NotifyCompletedScenario();

                            //Set return from scenario to make sure that we don't open map editor when returning to this screen, but rather the challenge selection screen
                            sm.NotifyReturnedFromScenario();
                            {
                                // The pre-race fader is popped here because no race runs on this
                                // path to handle it.
                                var appFader = (MUI_ScreenFader)(BaseMonoSingleton<UI_Attach, UI_Attach>.Instance.GetScreenFaderAttachPoint().GetComponent<MUI_ScreenFader>());
                                // restore the fader to its initial state, since the problem with it not displaying correctly is a thing
                                appFader.PopFader("PreRace_Fade");
                            }
                        }
                        else
                        {
                            var eventInfo = GSProxy.gameState.GetGameDataProvider().eventList.GetById(scenario.GetEventId());
                            {
                                // The finish threshold picks the spotter phrase: 1 gives CH_WIN, 5
                                // gives CH_TOP5, 10 gives CH_TOP10, and any other value gives
                                // NONE. The override is reset to NONE once the race returns.
                                var spotterOverride = scenario.GetWinningFinishPositionThreshold();
                                DORNEMEXAudio.spotterPlayer.phraseOverride =
                                    spotterOverride == 1
                                    ? SpotterPhraseOverride.CH_WIN
                                    : spotterOverride == 5
                                      ? SpotterPhraseOverride.CH_TOP5
                                      : spotterOverride == 10
                                        ? SpotterPhraseOverride.CH_TOP10
                                        : SpotterPhraseOverride.NONE;
                            }
                            yield return UIRaceEntryPoint.DoRace(race_handler, eventInfo);
                            m_race_return = race_handler.results;
                            DORNEMEXAudio.spotterPlayer.phraseOverride = SpotterPhraseOverride.NONE;
                            //Clear the variable on ScenarioManager that would make it think we are in map editor mode
                            sm.NotifyReturnedFromScenario();
                            
                            // Recording runs as its own named coroutine and is awaited, so awards
                            // and the save finish before the completion check below.
                            var mcoRecordRaceResults = DORNEMEXCoroutine<DORNEMEXCoroutineNoReturnVal>.Start("record_race_results", record_race_results());
                            yield return mcoRecordRaceResults.theCoroutine;
                        }
                        // The movie check runs only when results exist, only one scenario was left
                        // before this race, and the current scenario is now complete.
                        if (m_race_return != null // no race return means went too far back from selection screen
                            && almost_complete
                            && sm.IsCurrentScenarioComplete())
                        {
                            yield return check_for_videos();
                        }

                        // Results for a scenario that is still incomplete are dropped, so the
                        // selection screen only receives results after a completion.
                        if (!sm.IsCurrentScenarioComplete())
                        {
                            m_race_return = null;
                        }
                        // Every race path, whether skipped or played, returns to challenge
                        // selection.
                        state = STATE.CHALLENGE_SELECTION;
                        break;
                    case STATE.STORE:
                        state = STATE.SOURCE_SELECTION;
                        BaseMonoSingleton<ModeTopBar, ModeTopBar>.Instance.RemoveAllHeadings();
                        break;
                    default:
                        break;
                }
                yield return null;
            }
        }

        /// <summary>
        /// Clears the cached wins at the current track, checks generic awards for the player's
        /// result when results exist, and then saves.
        /// </summary>
        private IEnumerator record_race_results()
        {
            GSProxy.ClearCacheWinsAtCurrentTrack();

            if (m_race_return != null)
            {
                AwardManager.CheckForGenericAwards(m_race_return.GetPlayerResult());
            }

            yield return MemCardSystem.Save();
        }

        /// <summary>
        /// Plays the all-complete movie only for the Standard scenario set, and only when every
        /// scenario index from 0 to count-1 in the current pack is completed; the game is saved
        /// after the movie. A pack with zero scenarios passes the loop, so the movie plays.
        /// </summary>
        private IEnumerator check_for_videos()
        {
            IScenarioManager sm = get_scenario_manager();
            IScenarioPack pack = sm.GetCurrentPack();

            if (pack.scenarioSet != ScenarioSet.Standard)
            {
                yield break; // currently videos are only played for the main pack of challenges
            }

            int total_challenge_count = pack.GetNumberOfScenarios();
            for (int i = 0; i < total_challenge_count; ++i)
            {
                if (!sm.IsScenarioCompleted(pack.id, i))
                {
                    yield break;// not all challenges are complete, no video
                }
            }

            // show video on complete set.
            yield return BaseSingleton<MoviePlayer>.Instance.PlayFullscreenMovie("Challenges/Challenges_Sizzler_AllChallengesComplete", MoviePlayer.PlaybackFlags.ALLOW_SKIP);
            yield return MemCardSystem.Save();
        }

        /// <summary>
        /// Every state in this runner reads the scenario manager through this helper, which fetches
        /// it from the game state.
        /// </summary>
        private IScenarioManager get_scenario_manager()
        {
            return GSProxy.gameState.GetScenarioManager();
        }
    }
}
