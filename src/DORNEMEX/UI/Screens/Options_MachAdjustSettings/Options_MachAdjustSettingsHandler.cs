/*
 * Drives a gameplay settings screen. It moves values between the stored settings data and the
 * screen's option rows, using the GameSettings bundle as the common format. mach_init chooses the
 * title and the visible rows from the screen's ScreenSource. mach_update then loops on input until
 * a branch sets should_exit. changes_were_made compares the saved bundle with the screen's bundle,
 * and save_changes writes the screen's bundle back through apply_gamesettings, optionally followed
 * by a memory-card save. run_tests_and_adjustments runs after init, after preset resets and after
 * every left/right press, so the AI-difficulty, tire-wear, flag and stage rows stay consistent
 * with the chosen AI factor and race length.
 */
using DORNEMEX.GameState;
using static DORNEMEX.GameState.Settings;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens;
using DORNEMEX.UI.Screens.Options_MachDifficultySelection;
using DORNEMEX.UI.Screens.Popups.MachPopup;
using DORNEMEX.Utility.MemCard;
using System;
using System.Collections;

namespace DORNEMEX.UI.Screens.Options_MachAdjustSettings
{
//////////////////////////////////////////////////// Options_MachAdjustSettings/Options_MachAdjustSettingsReturn

    public class Options_MachAdjustSettingsReturn : HandlerReturn
    {
        /// <summary>
        /// Only written by mach_update for MAIN_MENU and CAREER_INTRO sources. On accept it ends
        /// true after a save or when nothing changed. On cancel it becomes the save popup's
        /// Accepted result, or stays false. Every other exit leaves the default true.
        /// </summary>
        public bool proceed = true;
        public LeagueType careerStartLeague = LeagueType.MAX;

        public Options_MachAdjustSettingsReturn(HandlerAction action_to_exit) : base(action_to_exit)
        {
        }

    }

//////////////////////////////////////////////////// Options_MachAdjustSettings/Options_MachAdjustSettingsHandler

    public class Options_MachAdjustSettingsHandler : AMachScreenHandler<Options_MachAdjustSettingsReturn>, IDifficultyReporter, IDifficultyListener
    {
        /// <summary>
        /// Decides the game mode switched on entry and exit, the title, which rows are hidden, and
        /// which exit flow mach_update follows.
        /// </summary>
        ScreenSource m_source;
        /// <summary>
        /// Returned through override_as_popup.
        /// </summary>
        bool m_is_popup;
        /// <summary>
        /// Handed to the screen in mach_init before its buttons are initialized.
        /// </summary>
        SettingsScreenContext m_screen_context;

        public Options_MachAdjustSettingsHandler(ScreenSource source, bool is_popup, SettingsScreenContext screen_context, HandlerAction action_to_enter)
            : base((typeof(Options_MachAdjustSettings)).ToString(), action_to_enter)
        {
            m_source = source;
            // These three sources force QUICK_RACE mode while the screen is up;
            // mach_transition_off sets MAIN_MENU back for exactly the same three sources.
            if (m_source == ScreenSource.MAIN_MENU || m_source == ScreenSource.OPTIONS || m_source == ScreenSource.INTRO)
            {
                GSProxy.SetCurrentGameMode(GSProxy.GameMode.QUICK_RACE);
            }
            m_is_popup = is_popup;
            m_screen_context = screen_context;
        }

        // This reads and bundles up those values from the settings data.
        private static GameSettings get_gamesettings_from_settings(Settings.Data sd, Settings.PerPlayerSettings ppsd, TrackSettings.Data tsd)
        {
            // Maps three stored objects onto one bundle: global settings (experience, the three
            // qualify styles, car hats), per-player settings (transmission, ABS) and track
            // settings (the rest). Some names differ across the mapping: playerGrip comes from
            // playerTireWearGripFalloff, stages from enableStages and customAI from custom_ai.
            // apply_gamesettings is the exact reverse, so a new setting has to be added there,
            // here and in GameSettings.Equals.
            var _data = new GameSettings();
            _data.experience = sd.experience;

            _data.racePQR = sd.racePracticeQualify;
            _data.championshipPQR = sd.championshipPracticeQualify;
            _data.careerPQR = sd.careerPracticeQualify;

            _data.carHats = sd.carHats;

            _data.automaticTransmission = ppsd.automaticTransmission;
            _data.absBraking = ppsd.absBraking;

            _data.damage = tsd.damage;
            _data.customAI = tsd.custom_ai;
            _data.raceLength = tsd.raceLength;
            _data.wearFactor = tsd.wearFactor;
            _data.playerTireWear = tsd.playerTireWear;
            _data.playerGrip = tsd.playerTireWearGripFalloff;
            _data.flagSettings = tsd.flag;
            _data.stages = tsd.enableStages;
            _data.careerDifficulty = tsd.careerDifficulty;
            _data.aiFactor = tsd.aiFactor;
            return _data;
        }

        private static GameSettings get_gamesettings_from_saved_settings()
        {
            // Only player 0's per-player settings take part, so other players' transmission and
            // ABS are never compared or written by this screen.
            var _settings_data = GSProxy.playerState.GetSettingsData();
            var _player_0 = GSProxy.playerState.GetPerPlayerSettingsData(0);
            var _track_settings = GSProxy.gameState.GetTrackSettingsData();

            return get_gamesettings_from_settings(_settings_data, _player_0, _track_settings);
        }

        private GameSettings get_gamesettings_from_screen()
        {
            // The screen builds the bundle from its current row values when this named value is
            // queried.
            return m_screen.GetValue<GameSettings>("GetGameSettings");
        }

        // This takes in all the settings from the UI and applies them back to the game.
        private static void apply_gamesettings(GameSettings gs)
        {
            // Reverse of get_gamesettings_from_settings, again touching only player 0. This only
            // assigns fields on the objects the getters return; any write to the memory card
            // happens afterwards in set_settings or set_settings_for_all_modes.
            var _settings_data = GSProxy.playerState.GetSettingsData();
            var _player_0 = GSProxy.playerState.GetPerPlayerSettingsData(0);
            var _track_settings = GSProxy.gameState.GetTrackSettingsData();

            _settings_data.experience = gs.experience;

            _settings_data.racePracticeQualify = gs.racePQR;
            _settings_data.championshipPracticeQualify = gs.championshipPQR;
            _settings_data.careerPracticeQualify = gs.careerPQR;

            _settings_data.carHats = gs.carHats;

            _player_0.automaticTransmission = gs.automaticTransmission;
            _player_0.absBraking = gs.absBraking;

            _track_settings.damage = gs.damage;
            _track_settings.custom_ai = gs.customAI;
            _track_settings.raceLength = gs.raceLength;
            _track_settings.wearFactor = gs.wearFactor;
            _track_settings.playerTireWear = gs.playerTireWear;
            _track_settings.playerTireWearGripFalloff = gs.playerGrip;
            _track_settings.flag = gs.flagSettings;
            _track_settings.enableStages = gs.stages;
            _track_settings.careerDifficulty = gs.careerDifficulty;
            _track_settings.aiFactor = gs.aiFactor;
        }

        protected override void mach_init()
        {
            base.mach_init();

            // The context is set before InitializeButtons so the buttons are built with it.
            m_screen.DoImmediateAction("SetScreenContext", m_screen_context);

            // Qualify sessions are allowed as the game state policy says, and the
            // affects-all-modes flag is true only when the screen was opened from INTRO.
            var _init_settings = new ButtonInitializationSettings(GSProxy.gameState.GetGameStatePolicy().shouldAllowStageQualifying,
                                                                  m_source == ScreenSource.INTRO);

            m_screen.DoImmediateAction("InitializeButtons", _init_settings);

            // Career sources hide the plain AI factor row and keep the career one; every other
            // source does the opposite. test_and_adjust_custom relies on this and reads
            // AI_FACTOR_ID only outside career.
            if (m_source == ScreenSource.CAREER || m_source == ScreenSource.CAREER_INTRO)
            {
                m_screen.DoImmediateAction("SetOptionAsHidden", Options_MachAdjustSettingsConstants.AI_FACTOR_ID);
            }
            else
            {
                m_screen.DoImmediateAction("SetOptionAsHidden", Options_MachAdjustSettingsConstants.CAREER_AI_FACTOR_ID);
            }

            // Hidden by default; only the INTRO case below shows it again.
            m_screen.DoImmediateAction("ShowAcceptButton", false);

            // Each source sets its own title and hides the qualify-setting rows of the other
            // modes. MAIN_MENU keeps all three qualify rows and the default title, because its
            // save writes to every mode.
            switch (m_source)
            {
                case ScreenSource.INTRO:
                    m_screen.DoImmediateAction("TurnOnBlackBackground");
                    m_screen.DoImmediateAction("ShowAcceptButton", true);
                    m_screen.DoImmediateAction("ShowBackButton", true);
                    m_screen.DoImmediateAction("SetTitle", "RACE SETTINGS");
                    m_screen.DoImmediateAction("RemovePresets");
                    break;
                case ScreenSource.MAIN_MENU:
                    break;
                case ScreenSource.OPTIONS:
                    m_screen.DoImmediateAction("SetTitle", "QUICK RACE SETTINGS");

                    m_screen.DoImmediateAction("SetOptionAsHidden", Options_MachAdjustSettingsConstants.CHAMPIONSHIP_MODE_ID);
                    m_screen.DoImmediateAction("SetOptionAsHidden", Options_MachAdjustSettingsConstants.CAREER_MODE_ID);
                    break;
                case ScreenSource.RACE:
                    var title = "QUICK RACE SETTINGS";
                    // When the policy disallows stage qualifying, the screen is treated as
                    // split-screen settings and the quick race qualify row is hidden too, leaving
                    // no per-mode qualify row.
                    if (!GSProxy.gameState.GetGameStatePolicy().shouldAllowStageQualifying)
                    {
                        title = "SPLIT SCREEN SETTINGS";
                        m_screen.DoImmediateAction("SetOptionAsHidden", Options_MachAdjustSettingsConstants.RACE_MODE_ID);
                    }
                    m_screen.DoImmediateAction("SetTitle", title);

                    m_screen.DoImmediateAction("SetOptionAsHidden", Options_MachAdjustSettingsConstants.CHAMPIONSHIP_MODE_ID);
                    m_screen.DoImmediateAction("SetOptionAsHidden", Options_MachAdjustSettingsConstants.CAREER_MODE_ID);
                    break;
                case ScreenSource.CHAMPIONSHIP:
                    m_screen.DoImmediateAction("SetTitle", "CHAMPIONSHIP SETTINGS");

                    m_screen.DoImmediateAction("SetOptionAsHidden", Options_MachAdjustSettingsConstants.RACE_MODE_ID);
                    m_screen.DoImmediateAction("SetOptionAsHidden", Options_MachAdjustSettingsConstants.CAREER_MODE_ID);
                    break;
                case ScreenSource.CAREER:
                    m_screen.DoImmediateAction("SetTitle", "CAREER SETTINGS");

                    m_screen.DoImmediateAction("SetOptionAsHidden", Options_MachAdjustSettingsConstants.RACE_MODE_ID);
                    m_screen.DoImmediateAction("SetOptionAsHidden", Options_MachAdjustSettingsConstants.CHAMPIONSHIP_MODE_ID);
                    break;
                case ScreenSource.CAREER_INTRO:
                    m_screen.DoImmediateAction("SetTitle", "CAREER SETTINGS");

                    m_screen.DoImmediateAction("SetOptionAsHidden", Options_MachAdjustSettingsConstants.RACE_MODE_ID);
                    m_screen.DoImmediateAction("SetOptionAsHidden", Options_MachAdjustSettingsConstants.CHAMPIONSHIP_MODE_ID);
                    m_screen.DoImmediateAction("RemovePresets"); 
                    break;
                case ScreenSource.NONE:
                default:
                    break;
            }

            // Applies the dependent-row rules to the loaded values, e.g. a short stored race
            // length starts with tire wear, flags and stages disabled.
            run_tests_and_adjustments();
        }

        protected override IEnumerator mach_transition_on()
        {
            yield return base.mach_transition_on();
        }

        /// <summary>
        /// Maps the difficulty popup's choice to an Experience. Any value not listed, EXIT
        /// included, falls through to Expert; mach_update calls this only after ruling out EXIT.
        /// </summary>
        private Experience convert_diff_popup_return_to_enum(Options_MachDifficultySelectionReturn.ReturnValue ret_val)
        {
            switch (ret_val)
            {
                case Options_MachDifficultySelectionReturn.ReturnValue.CASUAL:
                    return Experience.Casual;
                case Options_MachDifficultySelectionReturn.ReturnValue.NORMAL:
                    return Experience.Normal;
                case Options_MachDifficultySelectionReturn.ReturnValue.HARD:
                    return Experience.Hard;
                case Options_MachDifficultySelectionReturn.ReturnValue.EXPERT:
                    return Experience.Expert;
                default:
                    break;
            }
            return Experience.Expert;
        }

        protected override IEnumerator mach_update()
        {
            // Each pass handles at most one input, checked in the order accept, cancel, ALT2, up,
            // down, right, left. The loop ends only when a branch sets should_exit.
            var should_exit = false;
            while (!should_exit)
            {
                if (m_input_state.ACCEPT_BTN)
                {
                    // For these two sources, accept is the way out of the screen, with a save
                    // prompt when anything changed.
                    if (m_source == ScreenSource.MAIN_MENU || m_source == ScreenSource.CAREER_INTRO)
                    {
                        // Pass values out, if changed and need them saved.
                        // Need to display popup if current settings differ from saved settings
                        Options_MachAdjustSettingsReturn retVal = new Options_MachAdjustSettingsReturn(HandlerAction.HA_ACCEPT);
                        // Starts false so that dismissing the popup keeps the player on this
                        // screen.
                        retVal.proceed = false; // Don't continue out of intro unless user chooses so.

                        if (changes_were_made())
                        {
                            string title = m_source == ScreenSource.CAREER_INTRO ? "START CAREER" : "SAVE CHANGES";
                            string body = m_source == ScreenSource.CAREER_INTRO ? "Would you like to save your changes and start career?" : "Would you like to save your changes?";
                            var popupHandler = new MachPopupHandler(HandlerAction.HA_ACCEPT,
                                title, body, "Save and Continue", "Cancel", true);

                            yield return MachUIWindowManager.DoScreen(popupHandler);
                            // If the popup is not accepted, should_exit stays false and the loop
                            // goes on. The return value set below then carries proceed false until
                            // a later press replaces it.
                            retVal.proceed = popupHandler.GetReturnValue().Accepted();

                            if (popupHandler.GetReturnValue().Accepted())
                            {
                                yield return save_changes(true);
                                retVal.proceed = true;
                                should_exit = true;
                            }
                        }
                        else
                        {
                            // With nothing changed there is nothing to save, so the screen exits
                            // straight away and allows the caller to continue.
                            retVal.proceed = true;
                            should_exit = true;
                        }
                        // Set on every accept press for these sources, even when the loop
                        // continues. The last press before exit wins.
                        SetReturnValue(retVal);

                        // If we're on a tab that has a preset selection...
                    }
                    else if (is_on_preset_selection())
                    {
                        // Grab the difficulty from the selection and set the defaults to that selection.
                        var popupHandler = new Options_MachDifficultySelectionHandler(HandlerAction.HA_ACCEPT, GetExperience());

                        // The popup opens with the preset currently shown on screen.
                        yield return MachUIWindowManager.DoScreen(popupHandler);
                        var ret_val = popupHandler.GetReturnValue();

                        // EXIT leaves the screen untouched. Any other choice replaces every row
                        // with that experience's defaults, then re-runs the dependent-row rules so
                        // disabled rows match the new race length.
                        if (ret_val.selection != Options_MachDifficultySelectionReturn.ReturnValue.EXIT)
                        {
                            set_defaults(convert_diff_popup_return_to_enum(ret_val.selection));

                            run_tests_and_adjustments();
                        }
                    }
                    else
                    {
                        // Accept on any other row does nothing but wait a frame.
                        yield return null;
                    }
                }
                else if (m_input_state.CANCEL_BTN)
                {
                    // For these two sources, cancel always leaves the screen, with HA_BACK and
                    // proceed taken from the popup.
                    if (m_source == ScreenSource.MAIN_MENU || m_source == ScreenSource.CAREER_INTRO)
                    {
                        var retVal = new Options_MachAdjustSettingsReturn(HandlerAction.HA_BACK);
                        retVal.proceed = false;
                        // CAREER_INTRO skips the prompt, so backing out of it discards the
                        // screen's edits. From MAIN_MENU with edits, the player can save or leave
                        // without saving.
                        if (m_source != ScreenSource.CAREER_INTRO && changes_were_made())
                        {
                            string title = m_source == ScreenSource.CAREER_INTRO ? "START CAREER" : "SAVE CHANGES";
                            string body = m_source == ScreenSource.CAREER_INTRO ? "Would you like to save your changes and start career?" : "Would you like to save your changes?";
                            var popupHandler = new MachPopupHandler(HandlerAction.HA_ACCEPT,
                                title, body, "Save and Continue", "Exit without saving", true);

                            yield return MachUIWindowManager.DoScreen(popupHandler);
                            retVal.proceed = popupHandler.GetReturnValue().Accepted();

                            if (popupHandler.GetReturnValue().Accepted())
                            {
                                yield return save_changes(true);
                            }
                        }

                        SetReturnValue(retVal);
                        should_exit = true;
                    }
                    else
                    {
                        // Input is cleared before the changes check and any popup.
                        ClearInput();

                        // For the remaining sources, changes bring up a popup with three outcomes.
                        // Accepted saves and exits with HA_CONFIRM. Canceled shows the menu again
                        // and stays. Any other result exits with HA_CONFIRM without saving.
                        if (changes_were_made())
                        {
                            // OPTIONS does not hide the menu behind the popup; the other sources
                            // do.
                            if (m_source != ScreenSource.OPTIONS)
                            {
                                yield return m_screen.DoAction("HideMenu");
                            }

                            var popupHandler = new MachPopupHandler(HandlerAction.HA_ACCEPT);
                            yield return MachUIWindowManager.DoScreen(popupHandler);

                            if (popupHandler.GetReturnValue().Accepted())
                            {
                                yield return save_changes(true);

                                // We need to RESET this screen when we exit.  It appears Mach doesn't support
                                // going back to a previous screen.
                                SetReturnValue(new Options_MachAdjustSettingsReturn(HandlerAction.HA_CONFIRM));
                                should_exit = true;
                            }
                            else if (popupHandler.GetReturnValue().Canceled())
                            {
                                should_exit = false;

                                yield return m_screen.DoAction("ShowMenu");
                            }
                            else
                            {
                                // Leaves without calling save_changes, so the screen's edits are
                                // dropped even though the action is HA_CONFIRM.
                                SetReturnValue(new Options_MachAdjustSettingsReturn(HandlerAction.HA_CONFIRM));
                                should_exit = true;
                            }
                        }
                        else
                        {
                            // Nothing changed, so this is a plain back with no popup.
                            SetReturnValue(new Options_MachAdjustSettingsReturn(HandlerAction.HA_BACK));
                            should_exit = true;
                        }
                    }
                }
                else if (m_input_state.ALT2_BTN) // Reset to defaults
                {
                    play_sound(HandlerAction.HA_OPTION);
                    // Resets to the defaults of the preset currently shown on screen, not to the
                    // saved settings. Nothing is stored until a save path runs.
                    set_defaults(m_screen.GetValue<Experience>("GetDifficultyPreset"));
                    run_tests_and_adjustments();
                    yield return null;
                }
                else if (m_input_state.UP)
                {
                    m_screen.DoImmediateAction("SelectUp");
                    yield return null;
                }
                else if (m_input_state.DOWN)
                {
                    m_screen.DoImmediateAction("SelectDown");
                    yield return null;
                }
                else if (m_input_state.RIGHT)
                {
                    // On the preset row, left/right does nothing; presets change only through the
                    // accept popup. Elsewhere, the screen steps the highlighted row's value.
                    if (!is_on_preset_selection())
                    {
                        yield return m_screen.DoAction("SelectRight");
                    }
                    else
                    {
                        yield return null;
                    }

                    // Runs after every right press, because the row just changed may be the race
                    // length or the AI factor.
                    run_tests_and_adjustments();
                }
                else if (m_input_state.LEFT)
                {
                    if (!is_on_preset_selection())
                    {
                        yield return m_screen.DoAction("SelectLeft");
                    }
                    else
                    {
                        yield return null;
                    }
                    // Same as the right branch: the dependent rows are rechecked after every left
                    // press.
                    run_tests_and_adjustments();
                }
                else
                {
                    yield return null;
                }
            }
        }

        private bool is_on_preset_selection()
        {
            // The screen reports its highlighted row by option ID string, compared with the preset
            // row's ID.
            return (m_screen.GetValue<string>("CurrentSelection") == Options_MachAdjustSettingsConstants.DIFFICULTY_PRESET_ID);
        }
        protected override IEnumerator mach_transition_off()
        {
            // Undoes the QUICK_RACE switch made in the constructor for the same three sources.
            // set_settings_for_all_modes leaves the mode at CAREER, and this resets it for
            // MAIN_MENU.
            if (m_source == ScreenSource.MAIN_MENU || m_source == ScreenSource.OPTIONS || m_source == ScreenSource.INTRO)
            {
                GSProxy.SetCurrentGameMode(GSProxy.GameMode.MAIN_MENU);
            }
            yield return base.mach_transition_off();
        }

        /// <summary>
        /// Reads the screen's bundle once. MAIN_MENU writes it to all three modes and always saves
        /// once at the end, whatever save is. Other sources write only the current mode and save
        /// only when save is true.
        /// </summary>
        protected override IEnumerator save_changes(bool save)
        {
            var _data = m_screen.GetValue<GameSettings>("GetGameSettings");

            if (m_source == ScreenSource.MAIN_MENU)
            {
                yield return set_settings_for_all_modes(_data);
            }
            else
            {
                yield return set_settings(_data, save);
            }
        }

        protected override IEnumerator cancel_changes(bool save)
        {
            // Nothing to undo: screen edits reach stored data only through save_changes, so
            // skipping it drops them.
            yield break;
        }

        protected override string get_tab_name()
        {
            // Tab label this handler reports to the base screen handler.
            return "Gameplay";
        }

        protected override bool? override_as_popup()
        {
            // Always a concrete value taken from the constructor, never null.
            return m_is_popup;
        }

        public override Options_MachAdjustSettingsReturn GetExitValue()
        {
            // Return value for the HA_EXIT action, built fresh on each call.
            return new Options_MachAdjustSettingsReturn(HandlerAction.HA_EXIT);
        }

///////////////////////////////////////////////////////////////////////////////////  Settings Management
        void run_tests_and_adjustments()
        {
            // The AI row check runs first, then the race-length rules; neither depends on the
            // other's result.
            test_and_adjust_custom();
            test_and_adjust_length_dependents();
        }

        void test_and_adjust_custom()
        {
            // Stays AUTO for career sources, which makes the AI difficulty row hidden there.
            var ai_type = TrackSettingsConfig.AIFactorType.AUTO;

            var is_using_ai_factor = m_source != ScreenSource.CAREER && m_source != ScreenSource.CAREER_INTRO;
            if (is_using_ai_factor)
            {
                // Read only outside career, because mach_init hides this row for career sources.
                ai_type = m_screen.GetValue<string, TrackSettingsConfig.AIFactorType>("GetAIFactor", Options_MachAdjustSettingsConstants.AI_FACTOR_ID);
            }

            if (is_using_ai_factor && ai_type == TrackSettingsConfig.AIFactorType.CUSTOM)
            {
                // IsOptionSelectable serves as the row's current state, so visibility is toggled
                // only when it has to flip. The AI difficulty row is shown only when the AI factor
                // is CUSTOM.
                if (!m_screen.GetValue<string, bool>("IsOptionSelectable", Options_MachAdjustSettingsConstants.AI_CUSTOM_ID))
                {
                    m_screen.DoImmediateAction("SetOptionAsVisible", Options_MachAdjustSettingsConstants.AI_CUSTOM_ID);
                }
            }
            else
            {
                if (m_screen.GetValue<string, bool>("IsOptionSelectable", Options_MachAdjustSettingsConstants.AI_CUSTOM_ID))
                {
                    m_screen.DoImmediateAction("SetOptionAsHidden", Options_MachAdjustSettingsConstants.AI_CUSTOM_ID);
                }
            }
        }

        private void test_and_adjust_length_dependents()
        {
            // The race length is read from the screen, not from the stored data, so unsaved edits
            // count.
            var race_length = m_screen.GetValue<string, TrackSettingsConfig.RaceLengthType>("GetRacePayloadById", Options_MachAdjustSettingsConstants.RACE_LENGTH_ID);

            switch (race_length)
            {
                // Very short races (2 to 4 percent) force tire wear 1x, no flags and normal player
                // wear and grip, and lock those rows. Only the tire wear row's state is tested, so
                // the four rows always switch as a group.
                case TrackSettingsConfig.RaceLengthType.PERCENT_2:
                case TrackSettingsConfig.RaceLengthType.PERCENT_3:
                case TrackSettingsConfig.RaceLengthType.PERCENT_4:
                    if (m_screen.GetValue<string, bool>("IsOptionSelectable", Options_MachAdjustSettingsConstants.TIRE_WEAR_ID))
                    {
                        m_screen.DoImmediateAction("SetTireWear", TrackSettingsConfig.WearFactorType.WEAR_1X);
                        m_screen.DoImmediateAction("SetFlags", TrackSettingsConfig.FlagSettingsType.NO_FLAGS);
                        m_screen.DoImmediateAction("SetPlayerWear", PhysType.PlayerTireWear.PTW_NORMAL);
                        m_screen.DoImmediateAction("SetPlayerGrip", PhysType.PlayerTireWearGripFalloff.PTG_NORMAL);
                        m_screen.DoImmediateAction("SetOptionAsDisabled", Options_MachAdjustSettingsConstants.TIRE_WEAR_ID);
                        m_screen.DoImmediateAction("SetOptionAsDisabled", Options_MachAdjustSettingsConstants.FLAG_ID);
                        m_screen.DoImmediateAction("SetOptionAsDisabled", Options_MachAdjustSettingsConstants.PLAYER_WEAR_ID);
                        m_screen.DoImmediateAction("SetOptionAsDisabled", Options_MachAdjustSettingsConstants.PLAYER_GRIP_ID);
                    }
                    // Stages are forced off and locked for these lengths and for 7 percent.
                    if (m_screen.GetValue<string, bool>("IsOptionSelectable", Options_MachAdjustSettingsConstants.ENABLE_STAGES_ID))
                    {
                        m_screen.DoImmediateAction("SetEnableStages", TrackSettingsConfig.EnableStagesType.DISABLED);
                        m_screen.DoImmediateAction("SetOptionAsDisabled", Options_MachAdjustSettingsConstants.ENABLE_STAGES_ID);
                    }
                    break;
                // At 7 percent, the four wear and flag rows unlock again, but stages stay off and
                // locked.
                case TrackSettingsConfig.RaceLengthType.PERCENT_7:
                    if (!m_screen.GetValue<string, bool>("IsOptionSelectable", Options_MachAdjustSettingsConstants.TIRE_WEAR_ID))
                    {
                        m_screen.DoImmediateAction("SetOptionAsEnabled", Options_MachAdjustSettingsConstants.TIRE_WEAR_ID);
                        m_screen.DoImmediateAction("SetOptionAsEnabled", Options_MachAdjustSettingsConstants.FLAG_ID);
                        m_screen.DoImmediateAction("SetOptionAsEnabled", Options_MachAdjustSettingsConstants.PLAYER_WEAR_ID);
                        m_screen.DoImmediateAction("SetOptionAsEnabled", Options_MachAdjustSettingsConstants.PLAYER_GRIP_ID);
                    }
                    if (m_screen.GetValue<string, bool>("IsOptionSelectable", Options_MachAdjustSettingsConstants.ENABLE_STAGES_ID))
                    {
                        m_screen.DoImmediateAction("SetEnableStages", TrackSettingsConfig.EnableStagesType.DISABLED);
                        m_screen.DoImmediateAction("SetOptionAsDisabled", Options_MachAdjustSettingsConstants.ENABLE_STAGES_ID);
                    }
                    break;
                // At 13 percent and above, everything unlocks. Values forced earlier are not
                // restored: going from 50 to 3 to 25 percent leaves tire wear at 1x and flags off
                // until the player changes them.
                case TrackSettingsConfig.RaceLengthType.PERCENT_13:
                case TrackSettingsConfig.RaceLengthType.PERCENT_25:
                case TrackSettingsConfig.RaceLengthType.PERCENT_50:
                case TrackSettingsConfig.RaceLengthType.PERCENT_100:
                    if (m_screen.GetValue<string, bool>("IsOptionSelectable", Options_MachAdjustSettingsConstants.TIRE_WEAR_ID) == false)
                    {
                        m_screen.DoImmediateAction("SetOptionAsEnabled", Options_MachAdjustSettingsConstants.TIRE_WEAR_ID);
                        m_screen.DoImmediateAction("SetOptionAsEnabled", Options_MachAdjustSettingsConstants.FLAG_ID);
                        m_screen.DoImmediateAction("SetOptionAsEnabled", Options_MachAdjustSettingsConstants.PLAYER_WEAR_ID);
                        m_screen.DoImmediateAction("SetOptionAsEnabled", Options_MachAdjustSettingsConstants.PLAYER_GRIP_ID);
                    }
                    if (m_screen.GetValue<string, bool>("IsOptionSelectable", Options_MachAdjustSettingsConstants.ENABLE_STAGES_ID) == false)
                    {
                        m_screen.DoImmediateAction("SetOptionAsEnabled", Options_MachAdjustSettingsConstants.ENABLE_STAGES_ID);
                    }
                    break;
                // Any other length value leaves every row as it is.
                default:
                    break;
            }
        }

        void set_defaults(Settings.Experience exp)
        {
            // Builds fresh defaults for the given experience, in the same three-part shape as the
            // stored data, so the same bundling function can be reused.
            var _track_settings = TrackSettingsDefaults.MakeDefaults(exp);
            var _settings = Settings.Defaults.MakeDefaults(exp);
            var _player_0 = _settings.perPlayerSettings[0];

            var gs = get_gamesettings_from_settings(_settings, _player_0, _track_settings);
            // Only the screen changes here; stored settings stay as they are until save_changes.
            m_screen.DoImmediateAction("SetGameSettings", gs);

        }

        protected override bool changes_were_made()
        {
            // Saved values come from stored data in the current game mode; new values come from
            // the screen's rows.
            var _saved_data = get_gamesettings_from_saved_settings();
            var _new_data = get_gamesettings_from_screen();

            // Any single field that differs counts as a change; for example, only flipping
            // transmission to manual makes this true.
            return (GameSettings.Equals(_saved_data, _new_data) == false);
        }

        // This affects all modes
        IEnumerator set_settings_for_all_modes(GameSettings gs)
        {
            // Each pass runs under a different current game mode, and no save happens until the
            // final MemCardSystem.Save. Because GameSettings is a class, any change set_settings
            // makes to gs (the career race-length floor) stays on the object for later passes.
            // With CAREER last, the earlier passes still get the screen's value.
            GSProxy.SetCurrentGameMode(GSProxy.GameMode.QUICK_RACE);
            yield return set_settings(gs, false);
            GSProxy.SetCurrentGameMode(GSProxy.GameMode.CHAMPIONSHIP);
            yield return set_settings(gs, false);
            GSProxy.SetCurrentGameMode(GSProxy.GameMode.CAREER);
            yield return set_settings(gs, false);
            yield return MemCardSystem.Save();
        }

        // This is the normal single-mode set_settings
        IEnumerator set_settings(GameSettings gs, bool do_save)
        {
            // Compares the underlying enum values, so the enum is expected to order shorter
            // lengths first. Example: a screen value of PERCENT_2 in career mode is stored as
            // PERCENT_4. This also changes the caller's bundle object.
            if (GSProxy.IsCareerMode() && gs.raceLength < TrackSettingsConfig.RaceLengthType.PERCENT_4)
            {
                gs.raceLength = TrackSettingsConfig.RaceLengthType.PERCENT_4;
            }

            apply_gamesettings(gs);

            if (do_save)
            {
                // Only here and in set_settings_for_all_modes is anything written to the memory
                // card.
                yield return MemCardSystem.Save();
            }
        }

        public Settings.Experience GetExperience()
        {
            // Taken from the screen's preset row, so it reflects unsaved selections; mach_update
            // uses it to seed the difficulty popup.
            return m_screen.GetValue<Settings.Experience>("GetDifficultyPreset");
        }

        void IDifficultyListener.UpdateExperience(Settings.Experience exp)
        {
            // Replaces every row on the screen with the defaults for exp; nothing is stored.
            set_defaults(exp);
        }
    }

///////////////////////////////////////////////////////////////////////////////////  Constants
    class Options_MachAdjustSettingsConstants
    {
        /// <summary>
        /// These ID strings are the keys passed to the screen to name its rows, so they have to
        /// match the row names the screen uses.
        /// </summary>
        public const string AI_FACTOR_ID = "AI Factor";
        public const string CAREER_AI_FACTOR_ID = "Career AI Factor";
        public const string AI_CUSTOM_ID = "AI Difficulty";
        public static int[] AI_CUSTOM_PAYLOADS = { 85, 86, 87, 88, 89, 90, 91, 92, 93, 94, 95, 96, 97, 98, 99, 100, 101, 102, 103, 104, 105 };

        public const string DIFFICULTY_PRESET_ID = "Difficulty Preset";
        
        /// <summary>
        /// Label arrays are indexed by option value, so their order has to follow the matching
        /// setting's values.
        /// </summary>
        public static string[] PHYSICS_LABELS = { "Disabled", "Enabled" };

        public const string DAMAGE_ID = "Damage";
        public static string[] DAMAGE_LABELS = { "No Damage", "Light Damage", "Full Damage" };

        public const string TIRE_WEAR_ID = "Tire Wear / Fuel Consumption";
        public const string PLAYER_WEAR_ID = "Player Tire Wear Rate";
        public const string PLAYER_GRIP_ID = "Player Tire Grip Falloff";

        public const string RACE_LENGTH_ID = "Race Length";

        public const string FLAG_ID = "Flags";

        public const string TRANSMISSION_ID = "Transmission";
        public static string[] TRANSMISSION_LABELS = { "Automatic", "Manual" };

        public const string ANTILOCK_BRAKES_ID = "Brake Smoothing";
        public static string[] ANTILOCK_BRAKES_LABELS = { "Off", "Low", "High" };

        public const string RACE_MODE_ID = "Quick Race Qualify Setting";
        public const string SPLIT_SCREEN_ID = "Split Screen Sessions";
        public const string CHAMPIONSHIP_MODE_ID = "Championship Mode Qualify Setting";
        public const string CAREER_MODE_ID = "Career Mode Qualify Setting";
        public const string QUALIFY_SETTINGS_LABEL = "Qualify Setting";

        public const string MODE_SETTINGS_TITLE = "RACE SETTINGS";
        public const string GLOBAL_SETTINGS_TITLE = "ALL MODES";
        public const string QUALIFY_SETTINGS_TITLE = "QUALIFY STYLE";

        /// <summary>
        /// Five labels, one for each of the five PQRSetting cases that DetermineAppropriateSession
        /// accepts.
        /// </summary>
        public static string[] SESSION_SETTINGS_LABELS = { "Session Qualify", "Quick Qualify", "Qualify / Race", "Quick Qualify / Race", "Race Only" };

        public static string[] PLAYER_WEAR_LABELS = { "Less Wear", "Normal", "More Wear" };
        public static string[] PLAYER_GRIP_LABELS = { "More Grip", "Normal", "Less Grip" };

        public const string ENABLE_STAGES_ID = "Stages";

        public const string CARHAT_ID = "Car Identifiers";
        public static string[] CARHAT_LABELS = { "Off", "Position and Name", "Position, Name, and Status" };

        /// <summary>
        /// Same value set_settings uses as the career floor. set_settings writes the enum literal
        /// itself, so changing this constant alone does not move the floor.
        /// </summary>
        public const TrackSettingsConfig.RaceLengthType MIN_CAREER_RACE_LENGTH = TrackSettingsConfig.RaceLengthType.PERCENT_4;
    }

    /// <summary>
    /// Simple struct for bundling up data we can get from
    /// the UI.
    /// </summary>
    class GameSettings
    {
        /// <summary>
        /// Static comparison function that tests all the values of these structs.
        /// </summary>
        public static bool Equals(GameSettings a, GameSettings b)
        {
            // Compares every field listed in the class. Both arguments must be non-null, since
            // each side's fields are read directly. This static method hides object.Equals(object,
            // object) when called as GameSettings.Equals with two GameSettings.
            return (a.experience == b.experience &&
            a.automaticTransmission == b.automaticTransmission &&
            a.absBraking == b.absBraking &&
            a.racePQR == b.racePQR &&
            a.championshipPQR == b.championshipPQR &&
            a.careerPQR == b.careerPQR &&
            a.carHats == b.carHats &&
            a.customAI == b.customAI &&
            a.damage == b.damage &&
            a.raceLength == b.raceLength &&
            a.wearFactor == b.wearFactor &&
            a.playerTireWear == b.playerTireWear &&
            a.playerGrip == b.playerGrip &&
            a.flagSettings == b.flagSettings &&
            a.stages == b.stages &&
            a.careerDifficulty == b.careerDifficulty &&
            a.aiFactor == b.aiFactor);
        }

        /// <summary>
        /// One field per setting the screen can edit; get_gamesettings_from_settings and
        /// apply_gamesettings map each of them to stored data.
        /// </summary>
        public Experience experience;

        public PQRSetting racePQR;
        public PQRSetting championshipPQR;
        public PQRSetting careerPQR;

        public CarHatSetting carHats;

        public bool automaticTransmission;
        public PhysType.ABSBraking absBraking;

        /// <summary>
        /// Stored as a plain int, unlike the enum-typed settings around it.
        /// </summary>
        public int customAI;
        public TrackSettingsConfig.DamageSettings damage;
        public TrackSettingsConfig.RaceLengthType raceLength;
        public TrackSettingsConfig.WearFactorType wearFactor;
        public PhysType.PlayerTireWear playerTireWear;
        public PhysType.PlayerTireWearGripFalloff playerGrip;
        public TrackSettingsConfig.FlagSettingsType flagSettings;
        public TrackSettingsConfig.EnableStagesType stages;
        public TrackSettingsConfig.CareerDifficultyType careerDifficulty;
        public TrackSettingsConfig.AIFactorType aiFactor;

        public static string DetermineAppropriateSession(PQRSetting setting)
        {
            // Returns the enum name for the five known qualify settings and null for any other
            // value, so callers must handle null.
            switch (setting)
            {
                case PQRSetting.PRACTICE_QUICK_QUALIFY:
                case PQRSetting.PRACTICE_QUALIFY:
                case PQRSetting.QUICK_QUALIFY:
                case PQRSetting.QUALIFY:
                case PQRSetting.RACE_ONLY:
                    return setting.ToString();
                default:
                    break;
            }

            return null;
        }
    }

    /// <summary>
    /// Passed by value to the screen's InitializeButtons action in mach_init.
    /// </summary>
    struct ButtonInitializationSettings
    {
        public bool allowQualifySessions;
        public bool affectsAllModes;

        public ButtonInitializationSettings(bool allows_qualify_sessions, bool affects_all_modes)
        {
            allowQualifySessions = allows_qualify_sessions;
            affectsAllModes = affects_all_modes;
        }
    }
}
