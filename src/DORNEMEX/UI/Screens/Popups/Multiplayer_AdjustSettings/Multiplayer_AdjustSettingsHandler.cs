/*
 * Runs the multiplayer settings popup. It starts from the lobby's current values, lets the player
 * change them in the Multiplayer_AdjustSettings screen, and returns the chosen values on leaving.
 * All screen work goes through string-named actions and requests on m_screen. Every value change
 * is followed by run_tests_and_adjustments, which locks or unlocks rows according to race length.
 * Cancel is the only input exit: if values differ from the start, it hides the list, asks through
 * a MachPopupHandler whether to save, and then returns the new values, reopens the list, or
 * leaves. After each frame the net connection is checked, and the popup closes if the connection
 * is gone or it reports it is time to go to the track.
 */
using System.Collections;
using UnityEngine;
using DORNEMEX.UI.MachUI;

namespace DORNEMEX.UI.Screens.Popups.Multiplayer_AdjustSettings
{
    public enum AdjustSettings_Popup_Returns
    {
        NONE,
        ACCEPT,
        BACK
    }

    /// <summary>
    /// Result handed back to the caller. accept is true and the lobby fields hold new values only
    /// on the save path. Otherwise the fields hold the starting values, or defaults for an HA_EXIT
    /// result.
    /// </summary>
    public class Multiplayer_AdjustSettingsReturn : HandlerReturn
    {
        public bool accept;
        public TrackSettingsConfig.WearFactorType lobbyWear;
        public TrackSettingsConfig.RaceLengthType lobbyLength;
        public TrackSettingsConfig.FlagSettingsType lobbyFlag;
        public TrackSettingsConfig.DamageSettings lobbyDamage;
        public bool lobbyStage;

        public Multiplayer_AdjustSettingsReturn(HandlerAction action_to_exit) : base(action_to_exit) {

        }
    }

    public class Multiplayer_AdjustSettingsHandler : AMachScreenHandler<Multiplayer_AdjustSettingsReturn>
    {
        /// <summary>
        /// Baseline values. They seed the list, are the reset target for ALT2, and are what
        /// were_changes_made compares against.
        /// </summary>
        PartialTrackSettings m_starting_settings;

        /// <summary>
        /// Ends mach_update; set by the cancel paths and by run_update.
        /// </summary>
        bool m_should_exit = false;
        /// <summary>
        /// Only copies the lobby values into the baseline; nothing touches the screen until
        /// mach_transition_on.
        /// </summary>
        public Multiplayer_AdjustSettingsHandler(HandlerAction action_to_enter, TrackSettingsConfig.RaceLengthType length, TrackSettingsConfig.WearFactorType wear, TrackSettingsConfig.FlagSettingsType flags,
            bool stages, TrackSettingsConfig.DamageSettings damage) :
            base(typeof(Multiplayer_AdjustSettings).ToString(), action_to_enter) {

            m_starting_settings.length = length;
            m_starting_settings.wear = wear;
            m_starting_settings.flag = flags;
            m_starting_settings.stage = stages;
            m_starting_settings.damage = damage;
        }

        protected override bool m_uses_screen_history_system { get { return false; } }

        protected override IEnumerator mach_transition_on()
        {
            // The list must be built before run_tests_and_adjustments, which reads the selected
            // race length from the screen.
            m_screen.DoImmediateAction("SetTitle", "ADJUST SETTINGS");
            m_screen.DoImmediateAction("InitializeButtons", m_starting_settings);

            // Applies the length rules before the list becomes visible, so a short starting length
            // shows its locked rows from the first frame.
            yield return run_tests_and_adjustments();

            yield return base.mach_transition_on();
            
            // Preset result: HA_ERROR carrying the starting values, with accept false. It stays in
            // place for every exit that does not save, such as cancel with no changes or
            // run_update ending the loop.
            Multiplayer_AdjustSettingsReturn ret = new Multiplayer_AdjustSettingsReturn(HandlerAction.HA_ERROR);
            ret.lobbyLength = m_starting_settings.length;
            ret.lobbyWear = m_starting_settings.wear;
            ret.lobbyFlag = m_starting_settings.flag;
            ret.lobbyStage = m_starting_settings.stage;
            ret.lobbyDamage = m_starting_settings.damage;

            SetReturnValue(ret);
        }

        protected override IEnumerator mach_update()
        {
            while( !m_should_exit)
            {
                if( m_input_state.CANCEL_BTN )
                {
                    if( were_changes_made() )
                    {
                        // Hides the list so the save prompt shows on its own. This also stops the
                        // screen from transitioning off a second time later.
                        yield return m_screen.DoAction("HideMenu");
                        //just ask if the user wants to save their changes 
                        DORNEMEX.UI.Screens.Popups.MachPopup.MachPopupHandler popupHandler = new DORNEMEX.UI.Screens.Popups.MachPopup.MachPopupHandler(
                            HandlerAction.HA_ACCEPT );
                        // This loop waits here until the prompt closes.
                        yield return MachUIWindowManager.DoScreen(popupHandler );
                        
                        // Accepted saves the values read back from the screen. Canceled shows the
                        // list again and editing continues. Any other result leaves with the
                        // preset HA_ERROR value.
                        if( popupHandler.GetReturnValue().Accepted() )
                        {
                            PartialTrackSettings partial;
                            partial = new PartialTrackSettings();
                            // Each row's payload is read by its id; the type argument must match
                            // the row.
                            partial.length = m_screen.GetValue<string, TrackSettingsConfig.RaceLengthType>("GetRacePayloadById", Multiplayer_AdjustSettingsConstants.RACE_LENGTH_ID);
                            partial.wear = m_screen.GetValue<string, TrackSettingsConfig.WearFactorType>("GetWearPayloadById", Multiplayer_AdjustSettingsConstants.TIRE_WEAR_ID);
                            partial.flag = m_screen.GetValue<string, TrackSettingsConfig.FlagSettingsType>("GetFlagPayloadById", Multiplayer_AdjustSettingsConstants.FLAGS_ID);
                            partial.stage = m_screen.GetValue<string, bool>("GetBoolPayloadById", Multiplayer_AdjustSettingsConstants.STAGES_ID);
                            bool damage_enabled = m_screen.GetValue<string, bool>("GetBoolPayloadById", Multiplayer_AdjustSettingsConstants.DAMAGE_ID);
                            // The damage row only holds on or off, so on maps to MP_DAMAGE_MODE
                            // whatever enabled level the lobby started with, and off maps to
                            // NO_DAMAGE.
                            partial.damage = damage_enabled ? DORNEMEX.Utility.MultiplayerUtil.MP_DAMAGE_MODE : TrackSettingsConfig.DamageSettings.NO_DAMAGE;

                            // HA_CONFIRM with accept true marks the only exit that saves.
                            Multiplayer_AdjustSettingsReturn ret = new Multiplayer_AdjustSettingsReturn(HandlerAction.HA_CONFIRM);
                            ret.accept = true;
                            ret.lobbyLength = partial.length;
                            ret.lobbyWear = partial.wear;
                            ret.lobbyFlag = partial.flag;
                            ret.lobbyStage = partial.stage;
                            ret.lobbyDamage = partial.damage;
                            SetReturnValue(ret);
                            m_should_exit = true;
                        }
                        else if( popupHandler.GetReturnValue().Canceled() )
                        {
                            yield return m_screen.DoAction("ShowMenu");
                        }
                        else
                        {
                            m_should_exit = true;
                        }
                    }
                    else
                    {
                        // Cancel with nothing changed leaves at once with the preset value.
                        m_should_exit = true;
                    }

                }
                else if( m_input_state.ALT2_BTN )
                {
                    // set to defaults
                    set_defaults();
                    // The length rules are re-run because the reset may change the race length.
                    yield return run_tests_and_adjustments();
                }
                else if ( m_input_state.UP) {
                    // Moving between rows changes no value, so the rules are not re-run.
                    m_screen.DoImmediateAction("SelectUp");
                }
                else if (m_input_state.DOWN) {
                    m_screen.DoImmediateAction("SelectDown");
                } else if( m_input_state.RIGHT ) {
                    // Waits for the value change to finish, then re-applies the length rules,
                    // since the changed row may be Race Length.
                    yield return m_screen.DoAction("SelectRight");
                    yield return run_tests_and_adjustments();
                } else if (m_input_state.LEFT) {
                    yield return m_screen.DoAction("SelectLeft");
                    yield return run_tests_and_adjustments();
                }

                // One frame per pass. The connection check runs after the wait, including on the
                // pass that already set m_should_exit.
                yield return null;

                run_update();
            }
        }


		/// <summary>
		/// Ends the popup when there is no net game connection or it reports it is time to go to
		/// the track; the preset return value is left as it is.
		/// </summary>
		private void run_update() {
			DORNEMEX.GameState.INetGameConnection conn = get_connection();
			if( conn == null ) {
				m_should_exit = true;
				return;
			}

			if( conn.IsTimeToGoToTrack() ) {
				m_should_exit = true;
			}
		}

		public override Multiplayer_AdjustSettingsReturn GetExitValue()
        {
            return new Multiplayer_AdjustSettingsReturn(HandlerAction.HA_EXIT);
        }

        /// <summary>
        /// Enforces the length rules. At 2-4%, tire wear is forced to 1x, flags off and stages off,
        /// and all three are locked. At 7%, wear and flags are unlocked but stages stay off. At
        /// 13% and longer, all three are unlocked.
        /// </summary>
        private IEnumerator run_tests_and_adjustments() {

            TrackSettingsConfig.RaceLengthType length = m_screen.GetValue<string,TrackSettingsConfig.RaceLengthType> ("GetRacePayloadById", Multiplayer_AdjustSettingsConstants.RACE_LENGTH_ID);
            // Lengths not listed in the cases leave every row as it is.
            switch(length)
            {
                case TrackSettingsConfig.RaceLengthType.PERCENT_2:
                case TrackSettingsConfig.RaceLengthType.PERCENT_3:
                case TrackSettingsConfig.RaceLengthType.PERCENT_4:
                    // The tire-wear row's selectable flag stands for both wear and flags, since
                    // this method locks and unlocks them together. The check makes the forcing
                    // happen once, when moving into a short length.
                    if (m_screen.GetValue<string, bool>("IsOptionSelectable", Multiplayer_AdjustSettingsConstants.TIRE_WEAR_ID))
                    {
                        // Worked case: moving from 25% to 3% finds wear selectable, so wear
                        // becomes WEAR_1X and flags NO_FLAGS, both rows are locked, and then
                        // stages are set off and locked.
                        m_screen.DoImmediateAction("SetTireWear", TrackSettingsConfig.WearFactorType.WEAR_1X);
                        m_screen.DoImmediateAction("SetFlagOption", TrackSettingsConfig.FlagSettingsType.NO_FLAGS);
                        m_screen.DoImmediateAction("SetOptionAsDisabled", Multiplayer_AdjustSettingsConstants.TIRE_WEAR_ID);
                        m_screen.DoImmediateAction("SetOptionAsDisabled", Multiplayer_AdjustSettingsConstants.FLAGS_ID);
                    }

                    if (m_screen.GetValue<string, bool>("IsOptionSelectable", Multiplayer_AdjustSettingsConstants.STAGES_ID))
                    {
                        m_screen.DoImmediateAction("SetStageOption", false);
                        m_screen.DoImmediateAction("SetOptionAsDisabled", Multiplayer_AdjustSettingsConstants.STAGES_ID);
                    }
                    break;
                    
                case TrackSettingsConfig.RaceLengthType.PERCENT_7:
                    if (!m_screen.GetValue<string, bool>("IsOptionSelectable", Multiplayer_AdjustSettingsConstants.TIRE_WEAR_ID))
                    {
                        // Unlocking keeps the forced values: going back from 3% to 7% leaves wear
                        // at WEAR_1X and flags at NO_FLAGS until the player changes them.
                        m_screen.DoImmediateAction("SetOptionAsEnabled", Multiplayer_AdjustSettingsConstants.TIRE_WEAR_ID);
                        m_screen.DoImmediateAction("SetOptionAsEnabled", Multiplayer_AdjustSettingsConstants.FLAGS_ID);
                    }

                    if (m_screen.GetValue<string, bool>("IsOptionSelectable", Multiplayer_AdjustSettingsConstants.STAGES_ID))
                    {
                        m_screen.DoImmediateAction("SetStageOption", false);
                        m_screen.DoImmediateAction("SetOptionAsDisabled", Multiplayer_AdjustSettingsConstants.STAGES_ID);
                    }
                    break;

                case TrackSettingsConfig.RaceLengthType.PERCENT_13:
                case TrackSettingsConfig.RaceLengthType.PERCENT_25:
                case TrackSettingsConfig.RaceLengthType.PERCENT_50:
                case TrackSettingsConfig.RaceLengthType.PERCENT_100:
                    if (!m_screen.GetValue<string, bool>("IsOptionSelectable", Multiplayer_AdjustSettingsConstants.TIRE_WEAR_ID))
                    {
                        m_screen.DoImmediateAction("SetOptionAsEnabled", Multiplayer_AdjustSettingsConstants.TIRE_WEAR_ID);
                        m_screen.DoImmediateAction("SetOptionAsEnabled", Multiplayer_AdjustSettingsConstants.FLAGS_ID);
                    }
                    if (!m_screen.GetValue<string, bool>("IsOptionSelectable", Multiplayer_AdjustSettingsConstants.STAGES_ID))
                    {
                        m_screen.DoImmediateAction("SetOptionAsEnabled", Multiplayer_AdjustSettingsConstants.STAGES_ID);
                    }
                    break;
            }
            // Nothing waits here; all checks run in the first step.
            yield break;
        }

        /// <summary>
        /// Puts the starting values back through the screen's setters. Damage goes through
        /// IsDamageEnabled because its row only holds on or off.
        /// </summary>
        private void set_defaults() {
            m_screen.DoImmediateAction("SetRaceLength", m_starting_settings.length);
            m_screen.DoImmediateAction("SetTireWear", m_starting_settings.wear);
            m_screen.DoImmediateAction("SetFlagOption", m_starting_settings.flag);
            m_screen.DoImmediateAction("SetStageOption", m_starting_settings.stage );
            m_screen.DoImmediateAction("SetDamageOption", DORNEMEX.Utility.MultiplayerUtil.IsDamageEnabled(m_starting_settings.damage));
        }

        /// <summary>
        /// True when any row's current value differs from the baseline; the || chain stops at the
        /// first difference. Damage is compared only as on or off, so the baseline's level beyond
        /// that does not count.
        /// </summary>
        private bool were_changes_made() {
            return m_screen.GetValue<string, TrackSettingsConfig.RaceLengthType>("GetRacePayloadById", Multiplayer_AdjustSettingsConstants.RACE_LENGTH_ID ) != m_starting_settings.length ||
                   m_screen.GetValue<string, TrackSettingsConfig.WearFactorType>("GetWearPayloadById", Multiplayer_AdjustSettingsConstants.TIRE_WEAR_ID) != m_starting_settings.wear ||
                   m_screen.GetValue<string, TrackSettingsConfig.FlagSettingsType>("GetFlagPayloadById", Multiplayer_AdjustSettingsConstants.FLAGS_ID) != m_starting_settings.flag ||
                   m_screen.GetValue<string, bool>("GetBoolPayloadById", Multiplayer_AdjustSettingsConstants.STAGES_ID) != m_starting_settings.stage ||
                   ( m_screen.GetValue<string,bool>("GetBoolPayloadById", Multiplayer_AdjustSettingsConstants.DAMAGE_ID) != DORNEMEX.Utility.MultiplayerUtil.IsDamageEnabled(m_starting_settings.damage ) );
        }

        /// <summary>
        /// Returns null when the game state has no net game model, and run_update treats that as a
        /// reason to close.
        /// </summary>
        static DORNEMEX.GameState.INetGameConnection get_connection() {
            DORNEMEX.GameState.INetGameModel model = DORNEMEX.GameState.GSProxy.gameState.GetNetGameModel();
            if (model == null) {
                return null;
            }

            return model.Connection();
        }
    }


}
