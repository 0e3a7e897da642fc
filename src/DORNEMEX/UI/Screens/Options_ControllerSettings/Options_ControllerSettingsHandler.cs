/*
 * Lets one player edit their gamepad, wheel, rumble and force-feedback settings on a screen, then
 * writes the edits into that player's stored settings. mach_init copies the stored settings into a
 * ControlSettings snapshot and fills the screen with it. It then starts either on a wheel/gamepad
 * selection step or directly in configuration. mach_update polls input once per frame and runs
 * popups for wheel setup, save confirmation and input testing. On cancel it compares the screen's
 * values with the snapshot to decide whether to ask about saving; saving copies screen values into
 * the per-player data and can persist them through MemCardSystem.Save.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens.Popups.MachPopup;
using DORNEMEX.UI.Screens.Popups.TestInput_Popup;
using DORNEMEX.UI.Screens.Popups.Intro_WheelSetup;
using DORNEMEX.Utility.MemCard;
using static DORNEMEX.Input.TelemetryData;
using DORNEMEX.GameState;
using static DORNEMEX.GameState.Settings;
using DORNEMEX.AudioSystem;

namespace DORNEMEX.UI.Screens.Options_ControllerSettings
{
    /// <summary>
    /// Result handed back when the screen closes; selection records which exit path was taken.
    /// </summary>
    public class Options_ControllerSettingsReturn : HandlerReturn
    {
        public enum ReturnValue
        {
            EXIT,
            NONE,
            DEVICE_FEATURES,
        };
        /// <summary>
        /// Set only by exit_screen; a return built any other way keeps the enum default, EXIT,
        /// because it is the first member.
        /// </summary>
        public Options_ControllerSettingsReturn.ReturnValue selection;
        public Options_ControllerSettingsReturn(HandlerAction action_to_exit) : base(action_to_exit)
        {
        }
    }

    public class Options_ControllerSettingsHandler : AMachScreenHandler<Options_ControllerSettingsReturn>
    {
        /// <summary>
        /// Stored settings captured in mach_init. changes_were_made uses them as the baseline, and
        /// the selection step passes their is_wheel to SelectControllerSelect.
        /// </summary>
        private ControlSettings m_orig_settings;
        /// <summary>
        /// Stored settings captured just before the input-test popup, so they can be written back
        /// once the popup closes.
        /// </summary>
        private ControlSettings m_temp_settings;
        /// <summary>
        /// Zero-based player index. Whether the selection step, the transmission option and input
        /// testing are available depends on whether this is 0.
        /// </summary>
        private int m_player_num;

        /// <summary>
        /// Chooses which branch of mach_update runs. The shown code moves only from
        /// SELECT_CONTROLLER to CONFIG, never back.
        /// </summary>
        private ScreenMode m_screen_mode;
        public Options_ControllerSettingsHandler(int player_num)
            : base(typeof(Options_ControllerSettings).ToString(), HandlerAction.HA_PRESENT)
        {
            m_player_num = player_num;
        }
        /// <summary>
        /// On PC every player gets the selection step; elsewhere only players after the first. For
        /// example, player 0 on a non-PC platform goes straight to CONFIG, and whether a wheel is
        /// attached is read from input.
        /// </summary>
        bool should_show_input_selection_screen() { return PlatformProxy.platformFeatures.GetPlatformType().isPC || m_player_num > 0; }
        /// <summary>
        /// Only players after the first edit transmission here. For player 0 the option is hidden
        /// and apply_settings leaves automaticTransmission untouched.
        /// </summary>
        bool transmission_is_set_in_controller_settings() { return m_player_num > 0; }
        /// <summary>
        /// Testing is allowed on PC for every player, otherwise only for player 0.
        /// </summary>
        bool player_can_test_controller() {  return PlatformProxy.platformFeatures.GetPlatformType().isPC || m_player_num == 0; }

        //===================================================================================================================================
        // struct to represent the control settings
        //===================================================================================================================================
        public struct ControlSettings
        {
            /// <summary>
            /// Fields mirror PerPlayerSettings in the form the screen shows them: ctl_ fields are
            /// gamepad values, whl_ wheel values, vib_ rumble and ff_ force feedback.
            /// </summary>
            public bool is_wheel;
            public bool auto_transmission;
            public int ctl_config;
            public float ctl_steering_sens;
            /// <summary>
            /// Brake and throttle ranges are stored inverted as sensitivity. For example, a
            /// brakeSensitivity of 0.25 shows here as a range of 0.75.
            /// </summary>
            public float ctl_brake_range;
            public float ctl_throttle_range;
            public float ctl_steering_dz;
            public float ctl_steering_speed;
            public float ctl_brake_rate;
            public float ctl_throttle_rate;
            /// <summary>
            /// An index into GetWheelRotationRangeList, not a number of degrees; index 3 means 360.
            /// </summary>
            public int whl_rot_range_idx;
            public float whl_steering_sens;
            public float whl_brake_sens;
            public float whl_throttle_sens;
            public float whl_steering_dz;
            public float whl_throttle_dz;
            public float whl_brake_dz;
            public float whl_clutch_dz;
            public float whl_steering_range;
            public ShiftType whl_shift_type;
            public bool whl_use_clutch;
            /// <summary>
            /// vib_driving and vib_draft are bools here but ints in the stored data, where any
            /// nonzero value means on.
            /// </summary>
            public bool vib_driving;
            public bool vib_draft;
            public bool vib_engine;
            public bool vib_skid;
            public bool ff_impact;
            public float ff_strength;
            public bool ff_center_spring;
            public NumericDisplayType num_type;
        }

        //===================================================================================================================================
        private bool settings_are_equal(ControlSettings a, ControlSettings b)
        {
            // Compares every field; floats go through Mathf.Approximately, so tiny float
            // differences from the round trip through the screen are not reported as changes.
            return a.is_wheel == b.is_wheel
                && a.auto_transmission == b.auto_transmission
                && a.ctl_config == b.ctl_config
                && Mathf.Approximately(a.ctl_steering_sens, b.ctl_steering_sens)
                && Mathf.Approximately(a.ctl_brake_range, b.ctl_brake_range)
                && Mathf.Approximately(a.ctl_throttle_range, b.ctl_throttle_range)
                && Mathf.Approximately(a.ctl_brake_rate, b.ctl_brake_rate)
                && Mathf.Approximately(a.ctl_throttle_rate, b.ctl_throttle_rate)
                && Mathf.Approximately(a.ctl_steering_dz, b.ctl_steering_dz)
                && Mathf.Approximately(a.ctl_steering_speed, b.ctl_steering_speed)

                && a.whl_rot_range_idx == b.whl_rot_range_idx
                && Mathf.Approximately(a.whl_steering_sens, b.whl_steering_sens)
                && Mathf.Approximately(a.whl_brake_sens, b.whl_brake_sens)
                && Mathf.Approximately(a.whl_throttle_sens, b.whl_throttle_sens)
                && Mathf.Approximately(a.whl_steering_dz, b.whl_steering_dz)
                && Mathf.Approximately(a.whl_throttle_dz, b.whl_throttle_dz)
                && Mathf.Approximately(a.whl_brake_dz, b.whl_brake_dz)
                && Mathf.Approximately(a.whl_clutch_dz, b.whl_clutch_dz)
                && Mathf.Approximately(a.whl_steering_range, b.whl_steering_range)
                && a.whl_shift_type == b.whl_shift_type
                && a.whl_use_clutch == b.whl_use_clutch

                && a.vib_driving == b.vib_driving
                && a.vib_draft == b.vib_draft
                && a.vib_engine == b.vib_engine
                && a.vib_skid == b.vib_skid

                && a.ff_impact == b.ff_impact
                && Mathf.Approximately(a.ff_strength, b.ff_strength)
                && a.ff_center_spring == b.ff_center_spring

                && a.num_type == b.num_type;
        }

        /// <summary>
        /// The screen holds the unsaved edits, so this is the only way to read what the player
        /// currently has selected.
        /// </summary>
        private ControlSettings get_settings_from_screen()
        {
            ControlSettings settings = m_screen.GetValue<ControlSettings>("GetSettings");
            return settings;
        }

        //===================================================================================================================================
        static private ControlSettings settings_data_to_control_settings(PerPlayerSettings data)
        {
            // Converts stored data to screen form: it inverts the sensitivities, maps the rotation
            // range to an index and turns the int rumble flags into bools.
            var temp = new ControlSettings();
            temp.is_wheel = data.wheelHint;
            temp.auto_transmission = data.automaticTransmission;
            temp.ctl_config = data.gamepadConfiguration;
            temp.ctl_steering_sens = data.steeringSensitivity;
            temp.ctl_brake_range = 1f - data.brakeSensitivity;
            temp.ctl_throttle_range = 1f - data.throttleSensitivity;
            temp.ctl_brake_rate = data.brakeRate;
            temp.ctl_throttle_rate = data.throttleRate;
            temp.ctl_steering_dz = data.gamepadSteeringDeadzone;
            temp.ctl_steering_speed = data.gamepadSteeringSpeed;
            // A stored range that is not in the list falls back to index 0, so an unexpected value
            // opens the screen showing 180.
            temp.whl_rot_range_idx = FindSteeringRangeIdx(data.steeringRange);
            temp.whl_steering_sens = data.wheelSteeringSensitivity;
            temp.whl_brake_sens = data.wheelBrakeSensitivity;
            temp.whl_throttle_sens = data.wheelThrottleSensitivity;
            temp.whl_steering_dz = data.deadzoneSteering;
            temp.whl_throttle_dz = data.deadzoneThrottle;
            temp.whl_brake_dz = data.deadzoneBrake;
            temp.whl_clutch_dz = data.deadzoneClutch;
            temp.whl_steering_range = data.wheelSteeringRange;
            temp.whl_shift_type = data.wheelShiftType;
            temp.whl_use_clutch = data.wheelClutchOn;

            // Any nonzero value counts as enabled, so a stored 2 shows as on and is written back
            // as 1 on save.
            bool vib_driving_on = data.rumbleEnabled != 0;
            bool vib_draft_on = data.draftRumbleEnabled != 0;

            temp.vib_driving = vib_driving_on;
            temp.vib_draft = vib_draft_on;
            temp.vib_engine = data.engineRumble;
            temp.vib_skid = data.skidRumble;
            temp.ff_impact = data.wheelForceEffectsOn;
            temp.ff_strength = data.wheelForceFeedbackStrength;
            temp.ff_center_spring = data.wheelCenterSpring;
            temp.num_type = data.numDisplayType;
            return temp;
        }
        
        /// <summary>
        /// Reads this player's current stored data. It supplies the baseline snapshot in mach_init
        /// and the temporary snapshot before an input test.
        /// </summary>
        private ControlSettings get_settings_from_settings_data()
        {
            PerPlayerSettings data = GSProxy.playerState.GetPerPlayerSettingsData(m_player_num);
            return settings_data_to_control_settings(data);
        }

        //===================================================================================================================================
        private void apply_settings(ControlSettings c)
        {
            // Writes each screen value onto this player's settings data; nothing is saved to
            // storage here.
            PerPlayerSettings data = GSProxy.playerState.GetPerPlayerSettingsData(m_player_num);
            if (transmission_is_set_in_controller_settings())
            {
                data.automaticTransmission = c.auto_transmission;
            }
            data.wheelHint = c.is_wheel;
            data.steeringSensitivity = c.ctl_steering_sens;
            // Undoes the inversion done in settings_data_to_control_settings; a range of 0.75
            // becomes a sensitivity of 0.25.
            data.brakeSensitivity = 1f - c.ctl_brake_range;
            data.throttleSensitivity = 1f - c.ctl_throttle_range;
            data.brakeRate = c.ctl_brake_rate;
            data.throttleRate = c.ctl_throttle_rate;
            data.gamepadConfiguration = c.ctl_config;
            data.gamepadSteeringDeadzone = c.ctl_steering_dz;
            data.gamepadSteeringSpeed = c.ctl_steering_speed;
            // The index must lie within 0 to 7, the length of the range list, or the lookup
            // throws.
            data.steeringRange = GetWheelRotationRangeList()[c.whl_rot_range_idx];
            data.wheelSteeringSensitivity = c.whl_steering_sens;
            data.wheelBrakeSensitivity = c.whl_brake_sens;
            data.wheelThrottleSensitivity = c.whl_throttle_sens;
            data.deadzoneSteering = c.whl_steering_dz;
            data.deadzoneThrottle = c.whl_throttle_dz;
            data.deadzoneBrake = c.whl_brake_dz ;
            data.deadzoneClutch = c.whl_clutch_dz;
            data.wheelShiftType = c.whl_shift_type;
            data.wheelClutchOn = c.whl_use_clutch;
            data.wheelSteeringRange = c.whl_steering_range;
            // Bools are written back as 1 or 0.
            data.rumbleEnabled = (c.vib_driving) ? 1:0;
            data.draftRumbleEnabled = (c.vib_draft) ? 1:0;
            data.engineRumble = c.vib_engine;
            data.skidRumble = c.vib_skid;
            data.wheelForceEffectsOn = c.ff_impact;
            data.wheelForceFeedbackStrength = c.ff_strength;
            data.wheelCenterSpring = c.ff_center_spring;
            data.numDisplayType = c.num_type;
        }

        //===================================================================================================================================
        protected override IEnumerator save_changes(bool save)
        {
            // Screen values are written into the settings data even when save is false. Only save
            // true also waits for MemCardSystem.Save to finish.
            save_current_settings();

            if (save)
            {
                yield return MemCardSystem.Save();
            }
        }

        protected override IEnumerator cancel_changes(bool save)
        {
            // No work is needed: edits stay on the screen and reach the stored data only through
            // save_current_settings or the temporary apply around a test.
            yield break;
        }

        /// <summary>
        /// True when the screen's current values differ from the snapshot taken when the screen
        /// opened.
        /// </summary>
        protected override bool changes_were_made()
        {
            ControlSettings settings = get_settings_from_screen();
            return !settings_are_equal(m_orig_settings, settings);
        }

        protected override string get_tab_name()
        {
            // Shows a one-based number; player index 1 gives "Player 2 Controls".
            return "Player " + (m_player_num + 1) + " Controls";
        }
        enum ScreenMode
        {
            SELECT_CONTROLLER,
            CONFIG,
        };

        protected override void mach_init()
        {
            // The snapshot is taken before the screen is filled, so it holds exactly the values
            // the player starts from.
            m_orig_settings = get_settings_from_settings_data();

            // Hide some values depending on state
            if (!transmission_is_set_in_controller_settings())
                m_screen.DoImmediateAction<string>("HideOption", "Transmission");

            if (!player_can_test_controller())
                m_screen.DoImmediateAction("HideTestButtonPrompt");

            // Fills the screen after the hide calls have run.
            m_screen.DoImmediateAction<ControlSettings>("FillInData", m_orig_settings);

            if (should_show_input_selection_screen())
            {
                m_screen.DoImmediateAction("EnableInputSelectionScreen");
                m_screen_mode = ScreenMode.SELECT_CONTROLLER;
            }
            else
            {
                // With no selection step, wheel or gamepad mode comes from the hardware attached
                // to this player's controls.
                bool is_wheel = InputSys.Global().GetPlayerControls(m_player_num).HasWheel();
                m_screen.DoImmediateAction<bool>("SetInputSelectionScreenChoice", is_wheel);
                m_screen.DoImmediateAction("InitScreenForWheelOrController");
                m_screen_mode = ScreenMode.CONFIG;
            }
            // The base initialisation runs last, after the screen has been filled and the mode
            // chosen.
            base.mach_init();
        }
        /// <summary>
        /// Called by save_changes to copy the current screen values into the stored data.
        /// </summary>
        private void save_current_settings()
        {
            ControlSettings settings = get_settings_from_screen();
            apply_settings(settings);
        }
        /// <summary>
        /// Captures the stored values first, then overwrites them with the screen values, so the
        /// test popup uses what is on screen.
        /// </summary>
        private void apply_temp_settings()
        {
            m_temp_settings = get_settings_from_settings_data();
            ControlSettings settings = get_settings_from_screen();
            apply_settings(settings);
        }
        /// <summary>
        /// Writes back the values captured by apply_temp_settings, so testing never commits the
        /// edits.
        /// </summary>
        private void revert_to_temp_values()
        {
            apply_settings(m_temp_settings);
        }

        //===================================================================================================================================
        protected override IEnumerator mach_update()
        {
            // Loops until exit_screen has set a return value. Each pass handles at most one input
            // branch.
            bool should_exit = false;

            while (!should_exit)
            {
                // Passed by ref to update_yield. If it is still false at the end of a pass, the
                // loop yields null itself, so every pass waits at least one frame.
                bool did_yield = false;
                switch (m_screen_mode)
                {
                    case ScreenMode.SELECT_CONTROLLER:
                        {
                            if (m_input_state.ACCEPT_BTN)
                            {
                                DORNEMEXAudio.PlayUISound(UISound.Action);
                                DORNEMEXAudio.PlayUISound(UISound.PopupUnpresent);
                                yield return m_screen.DoAction("OnInteract");

                                // Moves on to configuration unless wheel was chosen and the wheel
                                // setup popup was not accepted; in that case the selection step
                                // stays active.
                                bool move_to_config = true;
                                if (m_screen.GetValue<bool>("GetIsWheel") == true)
                                {
                                    var wheel_setup_handler = new Intro_WheelSetupHandler(HandlerAction.HA_ACCEPT);
                                    yield return MachUIWindowManager.DoScreen(wheel_setup_handler);
                                    if (wheel_setup_handler.GetReturnValue().accept == false)
                                    {
                                        move_to_config = false;
                                    }
                                }

                                if (move_to_config)
                                {
                                    // Passes the wheel flag from the snapshot taken at init, not
                                    // the choice just made on screen.
                                    yield return m_screen.DoAction<bool>("SelectControllerSelect", m_orig_settings.is_wheel);
                                    m_screen_mode = ScreenMode.CONFIG;
                                }
                            }
                            else if (m_input_state.RIGHT)
                            {
                                m_screen.DoImmediateAction("SelectControllerWheelRight");
                            }
                            else if (m_input_state.LEFT)
                            {
                                m_screen.DoImmediateAction("SelectControllerWheelLeft");
                            }
                        }
                        break;
                    case ScreenMode.CONFIG:
                        {
                            // With no changes the screen exits with HA_BACK. Otherwise a popup
                            // asks whether to save, and its result picks one of three outcomes.
                            if (m_input_state.CANCEL_BTN)
                            {
                                {
                                    if (changes_were_made())
                                    {
                                        var popupHandler = new MachPopupHandler(HandlerAction.HA_ACCEPT);
                                        yield return update_yield(MachUIWindowManager.DoScreen(popupHandler), ref did_yield);
                                        if (popupHandler.GetReturnValue().Accepted())
                                        {
                                            // Accepting writes the screen values into the settings
                                            // data and saves before exiting.
                                            yield return save_changes(true);
                                            should_exit = exit_screen(HandlerAction.HA_CONFIRM, Options_ControllerSettingsReturn.ReturnValue.EXIT);
                                        }
                                        else if (popupHandler.GetReturnValue().Canceled())
                                        {
                                            // Cancelling the popup keeps the player on the screen
                                            // with the edits still in place.
                                            should_exit = false;
                                        }
                                        else
                                        {
                                            // Any other popup result exits without calling
                                            // save_changes, so the screen edits are not written to
                                            // the settings data.
                                            should_exit = exit_screen(HandlerAction.HA_CONFIRM, Options_ControllerSettingsReturn.ReturnValue.EXIT);
                                        }
                                    }
                                    else
                                    {
                                        should_exit = exit_screen(HandlerAction.HA_BACK, Options_ControllerSettingsReturn.ReturnValue.EXIT);
                                    }
                                }
                            }
                            else if (player_can_test_controller() && m_input_state.START)
                            {
                                play_sound(HandlerAction.HA_OPTION);
                                // Must run before the popup so the test uses the on-screen values.
                                // revert_to_temp_values afterwards restores the earlier stored
                                // values.
                                apply_temp_settings();
                                var testinput_popop = new TestInput_PopupHandler(HandlerAction.HA_ACCEPT, m_player_num);
                                yield return update_yield(MachUIWindowManager.DoScreen(testinput_popop), ref did_yield);
                                revert_to_temp_values();
                            }
                            else if (m_input_state.ALT2_BTN)
                            {
                                play_sound(HandlerAction.HA_OPTION);
                                // Defaults depend on the experience value in the global settings
                                // data; only this player's entry is used.
                                var defaults = Defaults.MakeDefaults(GSProxy.playerState.GetSettingsData().experience);
                                var settings = get_settings_from_screen();

                                var defaults_settings = settings_data_to_control_settings(defaults.perPlayerSettings[m_player_num]);

                                // The wheel/gamepad choice and the rotation range stay as shown on
                                // screen, so a reset does not change input mode.
                                defaults_settings.is_wheel = settings.is_wheel;
                                defaults_settings.whl_rot_range_idx = settings.whl_rot_range_idx;
                                // Only the screen is updated; the defaults reach the stored data
                                // only if the player later saves.
                                m_screen.DoImmediateAction<ControlSettings>("FillInData", defaults_settings);
                            }
                            else if (m_input_state.UP)
                            {
                                m_screen.DoImmediateAction("SelectUp");
                            }
                            else if (m_input_state.DOWN)
                            {
                                m_screen.DoImmediateAction("SelectDown");
                            }
                            else if (m_input_state.RIGHT)
                            {
                                // After the left/right change, change_config refreshes the
                                // configuration display from the screen's current gamepad
                                // configuration.
                                yield return update_yield(m_screen.DoAction("SelectRight"), ref did_yield);
                                change_config();
                            }
                            else if (m_input_state.LEFT)
                            {
                                yield return update_yield(m_screen.DoAction("SelectLeft"), ref did_yield);
                                change_config();
                            }
                        }
                        break;
                }

                if (!did_yield)
                    yield return null;
            }
        }

        /// <summary>
        /// Used for exits through HA_EXIT; selection keeps its default value, EXIT.
        /// </summary>
        public override Options_ControllerSettingsReturn GetExitValue()
        {
            return new Options_ControllerSettingsReturn(HandlerAction.HA_EXIT);
        }
        /// <summary>
        /// Always returns true, so callers can assign the result to should_exit in one step.
        /// </summary>
        private bool exit_screen(HandlerAction action_to_exit, Options_ControllerSettingsReturn.ReturnValue return_value)
        {
            Options_ControllerSettingsReturn screen_return = new Options_ControllerSettingsReturn(action_to_exit);
            screen_return.selection = return_value;
            SetReturnValue(screen_return);
            return true;
        }
        private void change_config()
        {
            // Reads the gamepad configuration now selected on the screen and shows it in the
            // configuration display.
            var config = m_screen.GetValue<int>("GetCTLConfiguration");
            m_screen.DoImmediateAction<int>("SetConfigurationDisplay", config);
        }

        //===================================================================================================================================
        public static int[] GetWheelRotationRangeList() { return new int[] { 180, 240, 270, 360, 540, 720, 900, 1080 }; }
        //===================================================================================================================================
        public static int FindSteeringRangeIdx(int range)
        {
            // A new array is built on each call. Each index stored in whl_rot_range_idx refers to
            // a position in this list.
            var steering_ranges = GetWheelRotationRangeList();

            int idx = Array.FindIndex<int>(steering_ranges, x => x == range);
            // A range that is not in the list, such as 800, makes FindIndex return -1, which
            // becomes index 0 (180).
            if (idx < 0) idx = 0;

            return idx;
        }

    }
}
