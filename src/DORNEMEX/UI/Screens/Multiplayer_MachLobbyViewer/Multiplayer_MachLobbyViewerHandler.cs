/*
 * Drives the multiplayer lobby screen. A coroutine loop in mach_update reads controller input
 * every frame and, about once a second, calls run_update to poll the network connection and lobby
 * info and push changes to m_screen through named actions. Three modes (NORMAL, TRACK, PLAYER)
 * decide what the buttons do; set_to_normal, set_to_track and set_to_player switch the mode and
 * relabel the button hints, and refresh_display reapplies the current one. get_lobby_settings
 * reads lobby state that rarely changes, and the m_last_known_* fields cache the event, settings
 * and setup so run_update redraws only when something differs. A host's track or settings choice
 * stays local until set_event sends it through ConfigureSession, and the screen ends by setting
 * m_should_exit, with retVal telling the caller whether to race, drop out or return to the
 * browser.
 */
using UnityEngine;
using PhysType;
using System.Collections.Generic;
using static CryptoDLL;
using System;
using DORNEMEX.AudioSystem;
using DORNEMEX.GameState;
using DORNEMEX.NG;
using DORNEMEX.Types;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens.Common_MachTrackSelection;
using DORNEMEX.UI.Screens.Popups.MachPopup;
using DORNEMEX.UI.Screens.Popups.Multiplayer_AdjustSettings;
using DORNEMEX.Utility;
using DORNEMEX.Utility.Coroutines;
using WebAPI.Responses;

namespace DORNEMEX.UI.Screens.Multiplayer_MachLobbyViewer
{
    public class Multiplayer_MachLobbyViewerHandler : AMachScreenHandler<Multiplayer_MachLobbyViewerReturn>
    {
        /// <summary>
        /// Single return object shared by the whole handler. It starts as HA_ERROR, and its
        /// go_to_race and drop_out flags are set in place by run_update, return_to_lobby_browser
        /// and catch_bounce_error before SetReturnValue hands it back.
        /// </summary>
        Multiplayer_MachLobbyViewerReturn retVal = new Multiplayer_MachLobbyViewerReturn(HandlerAction.HA_ERROR);

        /// <summary>
        /// Current input mode. NORMAL is the idle lobby view, TRACK is the host's track and event
        /// picker, and PLAYER is the user list. NONE appears in no case of mach_update's switch,
        /// and refresh_display does nothing for it.
        /// </summary>
        private enum ScreenMode
        {
            PLAYER, TRACK, NORMAL, NONE
        }

        // temporary class to temporarily hold event settings until the user accepts a different
        // event
        private class PendingSettings
        {
            public TrackSettingsConfig.RaceLengthType raceLength;
            public TrackSettingsConfig.WearFactorType wearFactor;
            public TrackSettingsConfig.FlagSettingsType flagSetting;
            public TrackSettingsConfig.DamageSettings damageMode;
            public Boolean hasStages;
        }

        /// <summary>
        /// Returning false keeps this screen out of the base class's screen history handling.
        /// </summary>
        protected override bool m_uses_screen_history_system { get { return false; } }

        /// <summary>
        /// Non-null only between an accepted Adjust Settings popup and the next set_event call,
        /// which consumes these values and clears the field. determine_event_display prefers them
        /// over the lobby's own values.
        /// </summary>
        private PendingSettings m_pending_settings = null;
        private Multiplayer_MachLobbyViewerHandler.ScreenMode m_screen_mode = ScreenMode.NORMAL;
        private List<TrackSelectionInfo> m_track_list = new List<TrackSelectionInfo>();
        private bool m_has_stages = false;
        /// <summary>
        /// The only exit condition of the mach_update loop. Setting it ends the loop at the top of
        /// the next pass, not at once.
        /// </summary>
        private bool m_should_exit;
        private bool m_player_is_host = false;
        /// <summary>
        /// Stays at the enum default until get_lobby_settings copies the lobby's sessionType.
        /// run_update uses INVALID as its signal that the settings still have to be read.
        /// </summary>
        private NetGameSessionType m_lobby_type;
        private bool m_lobby_is_private = false;
        /// <summary>
        /// The platform session id last seen by set_lobby_settings_display. An empty id hides the
        /// Invite Friend option, and a change of id triggers a settings redraw in run_update.
        /// </summary>
        private string m_lobby_id = null;
        private bool m_is_single_event = false;
        private bool m_chat_enabled = false;
        private int m_max_users;
        private bool m_setup_chooser_is_active = false;

        public Multiplayer_MachLobbyViewerHandler ()
            : base (typeof (Multiplayer_MachLobbyViewer).ToString (), HandlerAction.HA_PRESENT)
        {
        }

        /// <summary>
        /// Treats a lobby as a tournament when its class sorts before the _Delimiter enum member.
        /// Tournament lobbies get the competition display and skip the track list and track
        /// selection.
        /// </summary>
        private static bool is_tournament_lobby (INetLobby lob)
        {
            return lob.tournamentClass < TournamentClass._Delimiter;
        }

        /// <summary>
        /// Pause and unpause come from one permission value returned by the connection, so at most
        /// one of can_pause and can_unpause is true at a time. Both return false when there is no
        /// net game model or connection.
        /// </summary>
        private static bool can_pause ()
        {
            INetGameConnection c = get_connection ();
            if (c != null && c.GetLobbyTimerPermission() == LobbyTimerPermission.CanPause)
            {
                return true;
            }
            return false;
        }

        private static bool can_unpause ()
        {
            INetGameConnection c = get_connection ();
            if (c != null && c.GetLobbyTimerPermission() == LobbyTimerPermission.CanUnpause)
            {
                return true;
            }
            return false;
        }

        private static bool is_spectating_allowed ()
        {
            return(true);
        }

        /// <summary>
        /// Asks the platform command-line parameters whether this instance is a LAN kiosk client.
        /// mach_update then drops most input, and the kiosk affirmation check gates run_update.
        /// </summary>
        private static bool is_lan_kiosk_client ()
        {
            return(PlatformProxy.platformFeatures.GetCommandLineParams().IsLANKioskClient());
        }

        public override Multiplayer_MachLobbyViewerReturn GetExitValue ()
        {
            return new Multiplayer_MachLobbyViewerReturn (HandlerAction.HA_EXIT);
        }

        private const string SETUP_CHOOSER_PLEASE_WAIT_TEXT = "Please Wait . . .";
        /// <summary>
        /// Cache of the lobby's event and race settings as last drawn. run_update compares the live
        /// lobby against these to decide whether to rebuild the event display and setup chooser. A
        /// null event id means nothing has been drawn yet, so the next update with an event counts
        /// as a change.
        /// </summary>
        private EventId m_last_known_event_id = null;
        private TrackSettingsConfig.WearFactorType m_last_known_wear;
        private TrackSettingsConfig.RaceLengthType m_last_known_length;
        private TrackSettingsConfig.FlagSettingsType m_last_known_flag_setting;
        private TrackSettingsConfig.DamageSettings m_last_known_damage_mode;
        private int m_last_known_stage_count = 0;
        /// <summary>
        /// The lobby roundId this kiosk client last affirmed. While it differs from the current
        /// roundId, kiosk_must_affirm_participation returns true and run_update exits early.
        /// </summary>
        private string m_kiosk_affirm_participation_round = null;


        private static bool are_custom_setups_allowed(INetLobby lob)
        {
            return(lob != null && (lob.allowCustomSetups));
        }

        private static bool should_enable_setup_chooser()
        {
            return (VSChangeSetup.IsGarageButtonActive());
        }

        /// <summary>
        /// Shows the setup at idx in one of three forms. Non-adjustable setups appear on a 9-step
        /// slider, where the position is idx / 8, so idx 4 gives 0.5 and idx 8 gives 1.0. The
        /// second-to-last setup is the custom race setup and the last is the custom qualify setup.
        /// An adjustable index that is neither of the last two changes only the names, not which
        /// panel is shown.
        /// </summary>
        private void set_screen_setup(int idx)
        {
            const int num_steps            = 9;
            float     setup_to_display     = (float) idx / (float) (num_steps - 1);

            var       num_setups           = GarageSetupManager.GetNumberOfSetups();

            // The three name labels are refreshed on every call, whatever idx is: setup 0 feeds
            // the recommended label, and the last two setups feed the custom race and custom
            // qualify labels.
            m_screen.DoImmediateAction  ("SetRecommendedSetupsName", GarageSetupManager.GetSetupName(0));
            m_screen.DoImmediateAction  ("SetCustomRaceSetupName", GarageSetupManager.GetSetupName(num_setups - 2));
            m_screen.DoImmediateAction  ("SetCustomQualifySetupName", GarageSetupManager.GetSetupName(num_setups - 1));

            if (!GarageSetupManager.IsSetupAdjustable(idx))
            {
                m_screen.DoImmediateAction  ("ShowRecommendedSetups", true);
                m_screen.DoImmediateAction  ("ShowCustomRaceSetup", false);
                m_screen.DoImmediateAction  ("ShowCustomQualifySetup", false);
                m_screen.DoImmediateAction  ("SetRecommendedSetup", setup_to_display);
            }
            else if (idx == (num_setups - 2))
            {
                m_screen.DoImmediateAction  ("ShowRecommendedSetups", false);
                m_screen.DoImmediateAction  ("ShowCustomRaceSetup", true);
                m_screen.DoImmediateAction  ("ShowCustomQualifySetup", false);
            }
            else if (idx == (num_setups - 1))
            {
                m_screen.DoImmediateAction  ("ShowRecommendedSetups", false);
                m_screen.DoImmediateAction  ("ShowCustomRaceSetup", false);
                m_screen.DoImmediateAction  ("ShowCustomQualifySetup", true);
            }
        }

        /// <summary>
        /// The screen always receives the requested active flag, but the local
        /// m_setup_chooser_is_active, which gates the bumper keys in NORMAL mode, stays false
        /// unless the garage button is active.
        /// </summary>
        private void set_setup_chooser_active(Boolean active, Boolean custom_enabled)
        {
            if (should_enable_setup_chooser())
                m_setup_chooser_is_active = active;
            else
                m_setup_chooser_is_active = false;

            m_screen.DoImmediateAction  ("SetSetupActive", active);
            m_screen.DoImmediateAction  ("SetCustomSetupEnabled", custom_enabled);
        }

        private void set_setup_chooser_enabled(Boolean enabled)
        {
            m_screen.DoImmediateAction  ("SetSetupEnabled", enabled);
        }

        /// <summary>
        /// Placeholder state used while the setup for the current track is not yet known. It
        /// deactivates the chooser and shows setup 0. run_update later picks the real setup when it
        /// sees the event's track change.
        /// </summary>
        private void set_setup_chooser_to_please_wait()
        {
            set_setup_chooser_active    (false, false);
            set_screen_setup            (0);
        }

        /// <summary>
        /// Clears and then re-sets the forced setup so that GarageSetupForcer and the on-screen
        /// chooser always agree on idx.
        /// </summary>
        private void set_setup_idx(int idx)
        {
            GarageSetupForcer.ClearForcedSetup  ();
            set_screen_setup                    (idx);
            GarageSetupForcer.SetForcedSetup    (idx);
        }

        /// <summary>
        /// Steps the forced setup index by dir with wraparound, skipping adjustable (custom) setups
        /// when the lobby forbids custom setups. The loop stops at the first acceptable index or
        /// once it comes back to the start. It does nothing unless a setup is already forced.
        /// </summary>
        private void increment_setup (int dir)
        {
            if (GarageSetupForcer.IsSetupForced())
            {
                var num_setups      = GarageSetupManager.GetNumberOfSetups();
                var setup_idx       = GarageSetupForcer.GetForcedSetup();
                // Adding num_setups keeps the modulo non-negative when stepping back from index 0.
                // For example, with 5 setups, forced index 0 and dir -1, orgSetup becomes 5, then
                // 4, and 4 % 5 selects setup 4.
                int orgSetup        = setup_idx + num_setups;

                do
                {
                    orgSetup    += dir;
                    int temp    = orgSetup % num_setups;

                    // An index is accepted if it is not adjustable or if the lobby allows custom
                    // setups. get_lobbyinfo is queried on every step, so a null lobby makes every
                    // adjustable index rejected.
                    if (!GarageSetupManager.IsSetupAdjustable(temp) || are_custom_setups_allowed(get_lobbyinfo()))
                    {
                        set_setup_idx (temp);
                        break;
                    }

                }while ((orgSetup % num_setups) != setup_idx);
            }
        }

        private bool are_invites_allowed()
        {
            return(PlatformProxy.platformUserFeatures.GetInviteManager().IsEnabled());
        }



       protected override void mach_init ()
        {
            // The chooser's enabled state follows the garage button once at init. The placeholder
            // is shown until run_update assigns a real setup.
            base.mach_init();
            set_setup_chooser_enabled(should_enable_setup_chooser());
            set_setup_chooser_to_please_wait();

            SetReturnValue(retVal);
        }

        protected override System.Collections.IEnumerator mach_transition_on ()
        {
            // With no net game model the screen exits without entering the lobby. When the model
            // already holds an error, entering and reading settings are skipped, and the error is
            // reported only after the base transition has run.
            INetGameModel ngm = GSProxy.gameState.GetNetGameModel ();
            if (ngm == null)
            {
                exit ();
            }
            else if (!ngm.HasError())
            {
                yield return enter_lobby ();
                INetGameConnection nc = get_connection();
                if (nc != null)
                {
                    yield return get_lobby_settings (nc);
                }
                else
                {
                    exit ();
                }
            }

            // Runs on every path, including after exit(), so the screen always starts in NORMAL
            // mode with the placeholder setup chooser.
            set_to_normal ();
            set_setup_chooser_to_please_wait ();

            yield return base.mach_transition_on ();

            if (ngm != null && ngm.HasError ())
            {
                yield return handle_mp_errors (ngm);
            }
        }

        /// <summary>
        /// Any directional or face button, the bumpers or start counts. It is used only to detect a
        /// kiosk user acknowledging the current round.
        /// </summary>
        private bool is_any_button_pressed ()
        {
            return (m_input_state.UP || m_input_state.DOWN || m_input_state.LEFT || m_input_state.RIGHT ||
                    m_input_state.ANIMATION_SKIP_BTN || m_input_state.ACCEPT_BTN || m_input_state.CANCEL_BTN ||
                    m_input_state.ALT1_BTN || m_input_state.ALT2_BTN ||
                    m_input_state.LEFT_BUMPER || m_input_state.RIGHT_BUMPER || m_input_state.START);
        }

        protected override System.Collections.IEnumerator mach_update ()
        {
            // Computed once when the loop starts. A kiosk client keeps seeing the affirmation
            // check below, because that check reads the input before ClearInput wipes it.
            bool     ignore_input   = is_lan_kiosk_client();

            // An immediate first refresh so the lobby contents appear before the one-second
            // polling cadence starts.
            yield return run_update ();

            // run_update runs when delay_counter reaches UPDATE_DELAY. The counter grows by
            // Time.fixedDeltaTime on each pass that yields a frame, so with a 0.02 s fixed step
            // that is about every 50 passes.
            float UPDATE_DELAY = 1f;
            float delay_counter = 0;

            while (!(m_should_exit))
            {
                // check for kiosk participation
                if (is_lan_kiosk_client())
                {
                    bool must_affirm = kiosk_must_affirm_participation();
                    if (must_affirm && is_any_button_pressed())
                    {
                        INetGameConnection nc = get_connection();
                        INetLobby          li = get_lobbyinfo();
                        if (nc != null && li != null)
                        {
                            // Recording the roundId before the network call makes
                            // kiosk_must_affirm_participation return false for this round from
                            // then on, so one press affirms the round once.
                            m_kiosk_affirm_participation_round = li.roundId;
                            yield return (nc.AffirmKioskParticipation(m_kiosk_affirm_participation_round));
                            must_affirm = false;
                        }
                    }
                    m_screen.DoImmediateAction("ActivateKioskAffirmationRequest", must_affirm);
                }

                if (ignore_input)
                {
                    ClearInput();
                }

                // update_yield receives this flag by reference. When it is true after a popup or
                // other long action, the pass skips both the periodic refresh and the extra frame
                // yield at the bottom of the loop.
                bool did_yield = false;

                switch (m_screen_mode)
                {
                    case ScreenMode.PLAYER:
                        if (m_input_state.ACCEPT_BTN)
                        {
                            play_sound (HandlerAction.HA_ACCEPT);
                            INetUser user = m_screen.GetValue<INetUser>("GetSelectedUser");
                            view_user_info (user);
                        }
                        else if (m_input_state.CANCEL_BTN)
                        {
                            play_sound (HandlerAction.HA_BACK);
                            set_to_normal ();
                        }
                        else if (m_input_state.ALT2_BTN)
                        {
                            // Booting is offered only when the local user is host of a HOST-type
                            // session, and never against the local user. The same condition drives
                            // the Boot Player hint in determine_boot_player_visibilty.
                            if (m_player_is_host && (m_lobby_type == NetGameSessionType.HOST))
                            {
                                INetUser selected_user = m_screen.GetValue<INetUser> ("GetSelectedUser");
                                if (!(selected_user.isLocalUser))
                                {
                                    string bodyMessage = "Do you want to boot " + selected_user.name + " from the lobby?";
                                    var popupHandler = new Popups.MachPopup.MachPopupHandler(HandlerAction.HA_OPTION, "Boot Confirmation", bodyMessage, "Accept", "Cancel", true);
                                    yield return update_yield(MachUIWindowManager.DoScreen(popupHandler, null), ref did_yield);

                                    if (popupHandler.retval.Accepted())
                                    {
                                        yield return update_yield (boot_player (selected_user), ref did_yield);
                                    }
                                }
                            }
                        }
                        else if (m_input_state.UP)
                        {
                            // Each selection move is followed by a boot-hint check, because the
                            // hint depends on whether the newly selected user is the local one.
                            m_screen.DoImmediateAction ("SelectUp");
                            determine_boot_player_visibilty();                            
                        }
                        else if (m_input_state.DOWN)
                        {
                            m_screen.DoImmediateAction ("SelectDown");
                            determine_boot_player_visibilty();
                        }

                        else if (m_input_state.LEFT_BUMPER)
                        {
                            if (VSChangeSetup.IsGarageButtonActive())
                            {
                                DORNEMEXAudio.PlayUISound(UISound.Select);
                                m_screen.DoImmediateAction("PageUp");
                                determine_boot_player_visibilty();
                            }
                        }
                        else if (m_input_state.RIGHT_BUMPER)
                        {
                            if (VSChangeSetup.IsGarageButtonActive())
                            {
                                DORNEMEXAudio.PlayUISound(UISound.Select);
                                m_screen.DoImmediateAction("PageDown");
                                determine_boot_player_visibilty();
                            }
                        }

                        break;
                    case ScreenMode.TRACK:
                        if (m_input_state.ACCEPT_BTN)
                        {
                            play_sound (HandlerAction.HA_ACCEPT);
                            // The previous track is resolved from the cached event before the new
                            // event is applied. It is compared below so the setup chooser resets
                            // to the placeholder only when the track really changes.
                            TrackId old_track = null;
                            if (m_last_known_event_id != (null as EventId))
                            {
                                old_track = EventListUtil.GetEventInfo (m_last_known_event_id).track.id;
                            }

                            TrackId selected_track = m_screen.GetValue<TrackId> ("GetSelectedTrack");
                            // The chosen track's entry supplies whichever event is currently
                            // selected for it, possibly cycled with the Change Event button.
                            // set_event then sends it, together with any pending settings, to the
                            // session.
                            EventId sel_event_id = m_track_list.Find (x => x.trackInfo.id == selected_track).GetEvent();

                            set_event (sel_event_id);

                            set_to_normal ();

                            if (selected_track != old_track)
                                set_setup_chooser_to_please_wait();
                        }
                        else if (m_input_state.CANCEL_BTN)
                        {
                            play_sound (HandlerAction.HA_BACK);
                            // Re-sends the last known event so the session gets the event that was
                            // active before browsing. Clearing the cache afterwards makes the next
                            // run_update treat the lobby event as new, which redraws the event and
                            // reapplies the saved setup for its track.
                            set_event (m_last_known_event_id);
                            m_last_known_event_id = null;

                            set_to_normal ();
                            set_setup_chooser_to_please_wait();
                        }
                        else if (m_input_state.ALT1_BTN)
                        {
                            play_sound (HandlerAction.HA_OPTION);
                            determine_event_display (true);
                        }
                        else if (m_input_state.ALT2_BTN)
                        {
                            // Only the host of a private lobby may change race settings. The popup
                            // starts from the session's current values, and the stage toggle
                            // starts on when the lobby has more than one stage.
                            if (m_lobby_is_private && m_player_is_host)
                            {
                                var lobby = get_connection().GetInfo ();
                                if (lobby != null)
                                {
                                    var popup = new Popups.Multiplayer_AdjustSettings.Multiplayer_AdjustSettingsHandler
                                    (
                                        HandlerAction.HA_OPTION,
                                        lobby.raceLength,
                                        lobby.wearFactor,
                                        lobby.flagSetting,
                                        lobby.stageCfg.stage_cnt > 1,
                                        lobby.damageMode
                                    );
                                
                                    yield return update_yield(MachUIWindowManager.DoScreen(popup, null) , ref did_yield);
                                    Popups.Multiplayer_AdjustSettings.Multiplayer_AdjustSettingsReturn popupRetVal = popup.GetReturnValue ();

                                    if (popupRetVal.accept == true)
                                    {
                                        // Accepted values are held in m_pending_settings instead
                                        // of being sent, so they take effect only when a track is
                                        // accepted through set_event. Meanwhile they are shown in
                                        // the event preview and in the stage and flag displays.
                                        m_pending_settings = new PendingSettings ();
                                        m_pending_settings.raceLength = popupRetVal.lobbyLength;
                                        m_pending_settings.wearFactor = popupRetVal.lobbyWear;
                                        m_pending_settings.flagSetting = popupRetVal.lobbyFlag;
                                        m_pending_settings.damageMode = popupRetVal.lobbyDamage;
                                        m_pending_settings.hasStages = popupRetVal.lobbyStage;

                                        determine_event_display(false, null);
                                        m_screen.DoImmediateAction ("SetStageDisplay", m_pending_settings.hasStages);
                                        m_screen.DoImmediateAction ("SetFlagsDisplay", m_pending_settings.flagSetting);
                                    }
                                }
                            }
                        }
                        else if (m_input_state.LEFT)
                        {
                            m_screen.DoImmediateAction ("SelectLeft");
                            determine_event_display(false);
                        }
                        else if (m_input_state.RIGHT)
                        {
                            m_screen.DoImmediateAction ("SelectRight");
                            determine_event_display(false);
                        }
                        break;
                    case ScreenMode.NORMAL:
                        if (m_input_state.ACCEPT_BTN)
                        {
                            // Track changing needs the local user to be host, an event set that is
                            // not locked to one event, and a known current event. set_to_normal
                            // uses the same condition to show the Change Track hint.
                            if (m_player_is_host && !m_is_single_event && m_last_known_event_id != (null as EventId))
                            {
                                play_sound(HandlerAction.HA_OPTION);
                                set_to_track();
                            }
                        }
                        else if (m_input_state.CANCEL_BTN)
                        {
                            var popupHandler = new MachPopupHandler(HandlerAction.HA_BACK, "Leave Lobby", "Are you sure you want to leave this lobby?", "Accept", "Cancel", true);
                            yield return update_yield(MachUIWindowManager.DoScreen(popupHandler, null), ref did_yield);

                            if (popupHandler.retval.Accepted())
                            {
                                // Leaves the session gracefully and waits for the disconnect
                                // before returning to the lobby browser with go_to_race false.
                                yield return update_yield(leave_lobby(), ref did_yield);
                                return_to_lobby_browser();
                            }
                        }
                        else if (m_input_state.ALT1_BTN)
                        {
                            play_sound (HandlerAction.HA_ACCEPT);
                            set_to_player ();
                        }
                        else if (m_input_state.ALT2_BTN)
                        {
                            // Inviting needs platform invites enabled, a known platform session id
                            // and a free slot. determine_invite_friend_visibility applies the same
                            // test to show the hint.
                            if (are_invites_allowed() && !string.IsNullOrEmpty(m_lobby_id) &&
                                get_connection ().GetUsers ().Count < m_max_users)
                            {
                                play_sound (HandlerAction.HA_OPTION);
                                yield return update_yield (invite_friend(), ref did_yield);
                            }
                        }
                        else if (m_input_state.LEFT_BUMPER)
                        {
                            if (m_setup_chooser_is_active)
                                increment_setup(-1);
                        }
                        else if (m_input_state.RIGHT_BUMPER)
                        {
                            if (m_setup_chooser_is_active)
                                increment_setup(1);
                        }
                        else
                        {
                            // Runs only when none of the buttons above was pressed. Start or the
                            // auto-spectate command-line option requests spectating, and the same
                            // Start press also pauses or unpauses the lobby timer when permitted.
                            IPlatformCommandLineParams clp = PlatformProxy.platformFeatures.GetCommandLineParams();
                            INetGameConnection         nc  = get_connection();
                            if (is_spectating_allowed() && nc != null && nc.CanSpectate())
                            {
                                if (m_input_state.START || clp.ShouldAutomaticallySpectate())
                                {
                                    nc.NotifyIntentToSpectate();
                                    // Setting the counter to the full delay forces run_update on
                                    // this pass, so the spectate request is reflected without
                                    // waiting up to a second.
                                    delay_counter = UPDATE_DELAY;
                                }
                            }

                            if (m_input_state.START)
                            {
                                if (can_pause())
                                {
                                    nc.PauseLobbyTimer();
                                }
                                else if (can_unpause())
                                {
                                    nc.UnpauseLobbyTimer();
                                }
                            }
                        }
                        break;
                }

                // The counter grows on every pass, including passes that ran a popup. The reset to
                // zero happens only after a periodic refresh has run.
                delay_counter += Time.fixedDeltaTime;

                if (!did_yield)
                {
                    if (delay_counter >= UPDATE_DELAY)
                    {
                        yield return run_update();
                        delay_counter = 0;
                    }
                    else
                    {
                        yield return null;
                    }
                }
            }
        }

        /// <summary>
        /// True only for a LAN kiosk client that has lobby info and has not yet affirmed the
        /// lobby's current roundId. It is false when the lobby info is null, so no affirmation is
        /// requested without a lobby.
        /// </summary>
        private bool kiosk_must_affirm_participation()
        {
            // Only LAN kiosk clients need to comply.
            if (!is_lan_kiosk_client())
            {
                return false;
            }

            INetLobby li = get_lobbyinfo();
            if (li == null)
            {
                return false;
            }

            // If the user has acknowledged this round,
            // then no need for acknowledgement.
            if (m_kiosk_affirm_participation_round == li.roundId)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// One polling step. In order it checks the connection and the kiosk gate, loads settings
        /// once, handles the race start and errors, and then redraws the button hints, countdown,
        /// event, setup, settings, host and user list from the live lobby. It returns early on a
        /// lost connection, a pending kiosk affirmation or the start of the race.
        /// </summary>
        private System.Collections.IEnumerator run_update()
        {
            INetGameConnection nc = get_connection();
            if (nc == null)
            {
                return_to_lobby_browser ();
                yield break;
            }

            // Bail out immediately if user must affirm participation.
            if (kiosk_must_affirm_participation())
            {
                yield break;
            }

            // INVALID means the lobby settings have not been read yet. get_lobby_settings sets
            // m_lobby_type from the lobby info.
            if (m_lobby_type == NetGameSessionType.INVALID)
            {
                yield return get_lobby_settings (nc);
            }

            // When the session says it is time to go to the track, the screen exits with
            // go_to_race set, and the transition off no longer waits for the next screen.
            if (nc.IsTimeToGoToTrack ())
            {
                retVal.go_to_race = true;
                m_trans_off_waits_for_next_screen = false;
                SetReturnValue(retVal);
                exit ();
                yield break;
            }

            INetGameModel ngm = GSProxy.gameState.GetNetGameModel();
            if (ngm != null && ngm.HasError ())
            {
                yield return handle_mp_errors (ngm);
            }

            // Spectate, pause and unpause hints appear only in NORMAL mode. The blank display
            // takes their place when none of the three applies.
            bool show_spectate = is_spectating_allowed () && nc.CanSpectate () && (m_screen_mode == ScreenMode.NORMAL);
            bool show_pause    = can_pause () && (m_screen_mode == ScreenMode.NORMAL);
            bool show_unpause  = can_unpause() && (m_screen_mode == ScreenMode.NORMAL);
            m_screen.DoImmediateAction ("ActivateSpectateCommandDisplay", show_spectate);
            m_screen.DoImmediateAction ("ActivatePauseTimerDisplay",      show_pause);
            m_screen.DoImmediateAction ("ActivateUnpauseTimerDisplay",    show_unpause);
            m_screen.DoImmediateAction ("ActivateBlankDisplay",
                                        (!show_spectate) && (!show_pause) && (!show_unpause));

            INetLobby cur_lobby = get_lobbyinfo();
            if (cur_lobby != null)
            {
                CountdownDisplayInfo countDisplay;
                countDisplay = new CountdownDisplayInfo (
                    cur_lobby.lobbyTimeoutString,
                    MachStyleSupplier.multiplayerCountdownFont
                );

                m_screen.DoImmediateAction ("SetCountdownDisplay", countDisplay);

                if (cur_lobby.eventId != (null as EventId))
                {
                    // Flag setting and stage count are left out of this comparison. They are
                    // tracked separately below through set_lobby_settings_display.
                    if (cur_lobby.eventId != m_last_known_event_id || cur_lobby.wearFactor != m_last_known_wear ||
                        cur_lobby.raceLength != m_last_known_length || cur_lobby.damageMode != m_last_known_damage_mode)
                    {
                        bool isDamage = MultiplayerUtil.IsDamageEnabled(cur_lobby.damageMode);

                        EventSettingsDisplayInfo eventInfo;
                        eventInfo = new EventSettingsDisplayInfo (cur_lobby.eventId, cur_lobby.raceLength, cur_lobby.wearFactor, isDamage);

                        TrackId oldTrackId = null;

                        if (m_last_known_event_id != (null as EventId))
                        {
                            oldTrackId = EventListUtil.GetEventInfo (m_last_known_event_id).track.id;
                        }

                        m_last_known_event_id = cur_lobby.eventId;
                        m_last_known_length = cur_lobby.raceLength;
                        m_last_known_wear = cur_lobby.wearFactor;
                        m_last_known_damage_mode = cur_lobby.damageMode;

                        m_screen.DoImmediateAction ("SetEventDisplay", eventInfo);

                        TrackId mpTrackId = EventListUtil.GetEventInfo (m_last_known_event_id).track.id;
                        if (!is_tournament_lobby (cur_lobby))
                        {
                            m_screen.DoImmediateAction ("SetSelectedTrack", mpTrackId);
                        }

                        // Runs on a real track change, including the first event seen, when
                        // oldTrackId is null. The saved setup for the new track and league is
                        // loaded. If that setup is custom but the lobby forbids custom setups,
                        // increment_setup(1) moves forward to the next allowed one before the
                        // chooser is activated.
                        if (mpTrackId != oldTrackId)
                        {
                            int setupIdx = GarageSetupManager.GetSavedSetupIndex(0, mpTrackId, cur_lobby.league);

                            set_setup_idx(setupIdx);

                            if (GarageSetupManager.IsSetupAdjustable(setupIdx) && (!are_custom_setups_allowed(cur_lobby)))
                                increment_setup(1);
                            set_setup_chooser_active (VSChangeSetup.IsGarageButtonActive(), cur_lobby.allowCustomSetups);
                        }

                        refresh_display();
                    }
                }

                // Redraws the stage and flag displays and refreshes the cached lobby id when the
                // flag setting, stage count or platform session id has changed since
                // set_lobby_settings_display last ran.
                if (
                        cur_lobby.flagSetting != m_last_known_flag_setting 
                        ||
                       cur_lobby.stageCfg.stage_cnt != m_last_known_stage_count
                        ||
                        !String.Equals ( cur_lobby.platformSessionId, m_lobby_id ))
                {
                    set_lobby_settings_display (cur_lobby);
                }

                // The host can change while the lobby is open. A change in whether the local user
                // is host rebuilds the current mode's hints, since several actions are host-only.
                INetUser hostUser = MultiplayerUtil.FindHostUser(get_connection().GetUsers());
                if (hostUser != null)
                {
                    VerifiedNameInfo vni = new VerifiedNameInfo(hostUser.name, hostUser.isVerifiedUser);
                    m_screen.DoImmediateAction("SetHostName", vni);

                    if (hostUser.isLocalUser != m_player_is_host)
                    {
                        m_player_is_host = hostUser.isLocalUser;
                        refresh_display();
                    }
                }
                else if (m_player_is_host)
                {
                    m_player_is_host = false;
                    refresh_display();
                }

                // Tournament lobbies fetch the tournament event info on every update to refresh
                // the competition countdown. When the fetch yields no value, the countdown is left
                // as it was.
                if (is_tournament_lobby (cur_lobby))
                {
                    var get_tourney_countdown = new ProductiveCoroutine<TRNEventInfoResponse> (ngm.GetTournamentEventInfo(ngm.GetTournamentIdForLeague (cur_lobby.league)));
                    yield return get_tourney_countdown;

                    if (get_tourney_countdown.HasValue())
                    {
                        update_competition_countdown (get_tourney_countdown.Value());
                    }
                }
            }
            else
            {
                m_screen.DoImmediateAction ("SetCountdownDisplay", new CountdownDisplayInfo ( "---", MachStyleSupplier.multiplayerCountdownFont));
            }
            // The user list is pushed on every update. A chat activity object is attached only
            // when the lobby has chat enabled, otherwise null is passed.
            if (m_chat_enabled)
            {
                yield return m_screen.DoAction("UpdateUsers", new UserUpdateData(nc.GetUsers(), new CryptoDLL.ChatActivity()));
            }
            else
            {
                yield return m_screen.DoAction("UpdateUsers", new UserUpdateData(nc.GetUsers(), null));
            }
            if (m_screen_mode == ScreenMode.NORMAL)
            {
                determine_invite_friend_visibility();
            }
        }

        /// <summary>
        /// Returns null when the net game model is absent. Callers use that null to leave the lobby
        /// or skip their action.
        /// </summary>
        private static INetGameConnection get_connection ()
        {
            INetGameModel ngm = GSProxy.gameState.GetNetGameModel ();
            if (ngm == null)
            {
                return null;
            }

            return ngm.Connection ();
        }

        private static INetLobby get_lobbyinfo ()
        {
            INetGameConnection c = get_connection ();
            return c != null ? c.GetInfo () : null;
        }

        /// <summary>
        /// Reports the model's errors through MultiplayerErrorHelper with catch_bounce_error as the
        /// callback. If any error flagged a bounce, the return value carries drop_out and the
        /// update loop ends.
        /// </summary>
        private System.Collections.IEnumerator handle_mp_errors(INetGameModel ngm)
        {
            yield return MultiplayerErrorHelper.ReportErrors (ngm, catch_bounce_error);

            if (retVal.drop_out)
            {
                SetReturnValue(retVal);
                m_should_exit = true;
            }
        }

        private void catch_bounce_error (INetError e)
        {
            if (e.UserShouldGetBouncedToMainMenu ())
            {
                retVal.drop_out = true;
            }
        }

        private System.Collections.IEnumerator enter_lobby ()
        {
            INetGameConnection nc = get_connection ();
            if (nc == null)
            {
                yield break;
            }

            nc.NotifyEnteredLobby ();
        }

        private System.Collections.IEnumerator leave_lobby()
        {
            INetGameModel ngm = GSProxy.gameState.GetNetGameModel();
            if (ngm != null)
            {
                yield return ngm.GracefullyDisconnect(DisconnectReason.UserRequest);
            }
        }

        private void return_to_lobby_browser ()
        {
            retVal.go_to_race = false;
            SetReturnValue(retVal);
            exit ();
        }

        /// <summary>
        /// Sends a full session configuration for new_event_id. Race settings come from
        /// m_pending_settings when present, otherwise from the current lobby, and draftInfluence is
        /// always carried over from the lobby. The pending settings are cleared after the call, so
        /// they are applied at most once. It needs a connection, and it reads the lobby info from
        /// it.
        /// </summary>
        private void set_event (EventId new_event_id)
        {
            INetGameConnection c;

            c = get_connection ();
            if (c == null)
            {
                return;
            }

            NGMSessionConfigureParams cfg_param = new NGMSessionConfigureParams ();
            INetLobby l = c.GetInfo ();
            cfg_param.eventId = new_event_id;

            cfg_param.draftInfluence = l.draftInfluence;

            if (m_pending_settings != null)
            {
                cfg_param.raceLength = m_pending_settings.raceLength;
                cfg_param.wearFactor = m_pending_settings.wearFactor;
                cfg_param.flagSetting = m_pending_settings.flagSetting;
                cfg_param.damageMode = m_pending_settings.damageMode;
                m_has_stages = m_pending_settings.hasStages;
            }
            else
            {
                cfg_param.raceLength = l.raceLength;
                cfg_param.wearFactor = l.wearFactor;
                cfg_param.flagSetting = l.flagSetting;
                cfg_param.damageMode = l.damageMode;
                m_has_stages = l.stageCfg.stage_cnt > 1;
            }

            // Staged events get a stage configuration built from the event and its lap count for
            // the chosen race length. Otherwise an empty configuration is sent, so the staging
            // flag decides the stage layout.
            if (m_has_stages)
            {
                IEventInfo eventInfo = EventListUtil.GetEventInfo(cfg_param.eventId);
                int laps = MultiplayerUtil.GetLapCount(eventInfo, cfg_param.raceLength);
                cfg_param.stageCfg = StageConfiguration.CreateFromEventInfo(eventInfo, laps);
            }
            else
            {
                cfg_param.stageCfg = StageConfiguration.CreateEmpty();
            }

            c.ConfigureSession(cfg_param);
            m_pending_settings = null;
        }

        private System.Collections.IEnumerator boot_player (INetUser user)
        {
            INetGameConnection nc = get_connection ();
            if (nc == null)
            {
                yield break;
            }

            nc.KickUser (user);
        }

        private System.Collections.IEnumerator invite_friend()
        {
            INetGameConnection nc = get_connection();
            if (nc != null)
            {
                yield return nc.ProduceFriendInviteDialog();
            }
        }

        private void view_user_info (INetUser user)
        {
            PlatformProxy.platformUserFeatures.GetPlayerTools ().ViewPlayerInfo (user.platformUserId);
        }

        /// <summary>
        /// The Y hint shows Invite Friend only while the invite conditions hold; otherwise it is
        /// blanked, including when there is no connection. run_update calls it only in NORMAL mode
        /// so it does not replace the TRACK or PLAYER meaning of Y.
        /// </summary>
        private void determine_invite_friend_visibility()
        {
            INetGameConnection nc = get_connection();
            if (nc != null)
            {
                if (are_invites_allowed() && !string.IsNullOrEmpty(m_lobby_id) && nc.GetUsers ().Count < m_max_users)
                {
                    m_screen.DoImmediateAction("SetYButton", new ButtonDisplayInfo("Invite Friend"));
                }
                else
                {
                    m_screen.DoImmediateAction("SetYButton", new ButtonDisplayInfo());
                }
            }
            else
            {
                m_screen.DoImmediateAction("SetYButton", new ButtonDisplayInfo());
            }
        }

        /// <summary>
        /// Re-runs the setter for the current mode so its hints reflect new host or event state.
        /// The setters also reassign m_screen_mode to the same value.
        /// </summary>
        private void refresh_display ()
        {
            switch (m_screen_mode)
            {
                case ScreenMode.PLAYER: set_to_player (); break;
                case ScreenMode.TRACK:  set_to_track (); break;
                case ScreenMode.NORMAL: set_to_normal (); break;

                default: break;
            }
        }

        /// <summary>
        /// Returns to the idle view. Kiosk clients get no Select User hint, matching the input they
        /// cannot use, and the accept hint appears only when the host is allowed to change tracks.
        /// </summary>
        private void set_to_normal ()
        {
            m_screen_mode = ScreenMode.NORMAL;
            m_screen.DoImmediateAction ("ActivateRaceModeDisplay", false);
            m_screen.DoImmediateAction ("ActivateEntryModeDisplay", false);

            if (!is_lan_kiosk_client())
            {
                m_screen.DoImmediateAction ("SetXButton", new ButtonDisplayInfo ("Select User"));
                m_screen.DoImmediateAction ("SetBackButton", new ButtonDisplayInfo ("Back"));
            }
            else
            {
                m_screen.DoImmediateAction ("SetXButton", new ButtonDisplayInfo ());
            }

            if (m_player_is_host && !m_is_single_event && m_last_known_event_id != (null as EventId))
            {
                m_screen.DoImmediateAction ("SetAcceptButton", new ButtonDisplayInfo ("Change Track"));
            }
            else
            {
                m_screen.DoImmediateAction ("SetAcceptButton", new ButtonDisplayInfo ());
            }

            m_screen.DoImmediateAction ("SetUserAcceptButton", new ButtonDisplayInfo ());
            m_screen.DoImmediateAction ("SetAlternateXButton", new ButtonDisplayInfo ());
            m_screen.DoImmediateAction ("SetUpDownButton",     new ButtonDisplayInfo ());

            determine_invite_friend_visibility();

            m_screen.DoImmediateAction ("ActivateUserList", false);
            m_screen.DoImmediateAction ("ActivateTrackList", false);
        }

        /// <summary>
        /// Enters track selection. The Y hint becomes Adjust Settings only for a private lobby's
        /// host, and the event preview is drawn immediately for the currently selected track.
        /// </summary>
        private void set_to_track ()
        {
            m_screen_mode = ScreenMode.TRACK;
            m_screen.DoImmediateAction ("ActivateRaceModeDisplay", true);
            m_screen.DoImmediateAction ("SetAcceptButton", new ButtonDisplayInfo ("Select Track"));
            m_screen.DoImmediateAction ("SetBackButton", new ButtonDisplayInfo ("Cancel"));

            if (m_player_is_host && m_lobby_is_private)
            {
                m_screen.DoImmediateAction ("SetYButton", new ButtonDisplayInfo ("Adjust Settings"));
            }
            else
            {
                m_screen.DoImmediateAction ("SetYButton", new ButtonDisplayInfo ());
            }
            m_screen.DoImmediateAction ("SetXButton", new ButtonDisplayInfo ());
            m_screen.DoImmediateAction ("SetUserAcceptButton", new ButtonDisplayInfo ());
            m_screen.DoImmediateAction ("SetAlternateXButton", new ButtonDisplayInfo ());
            m_screen.DoImmediateAction ("SetUpDownButton", new ButtonDisplayInfo ());

            m_screen.DoImmediateAction ("ActivateUserList", false);
            m_screen.DoImmediateAction ("ActivateTrackList", true);

            determine_event_display(false);
        }

        /// <summary>
        /// Enters the user list. Whether Y reads Boot Player depends on the selected user and is
        /// decided by determine_boot_player_visibilty.
        /// </summary>
        private void set_to_player ()
        {
            m_screen_mode = ScreenMode.PLAYER;
            m_screen.DoImmediateAction ("ActivateEntryModeDisplay", true);
            m_screen.DoImmediateAction ("SetAcceptButton", new ButtonDisplayInfo ());
            m_screen.DoImmediateAction ("SetBackButton", new ButtonDisplayInfo ("Cancel"));

            determine_boot_player_visibilty();
            
            m_screen.DoImmediateAction ("SetXButton", new ButtonDisplayInfo ());
            m_screen.DoImmediateAction ("SetUserAcceptButton", new ButtonDisplayInfo ("View User"));
            m_screen.DoImmediateAction ("SetAlternateXButton", new ButtonDisplayInfo ());
            m_screen.DoImmediateAction ("SetUpDownButton", new ButtonDisplayInfo ("Scroll List"));

            m_screen.DoImmediateAction ("ActivateUserList", true);
            m_screen.DoImmediateAction ("ActivateTrackList", false);
        }

        /// <summary>
        /// Sets the Y hint to Boot Player when the host of a HOST-type session has another user
        /// selected, and clears it otherwise. The screen is asked whether Y is visible first, so
        /// the hint is only written when it changes.
        /// </summary>
        private void determine_boot_player_visibilty()
        {
            if (m_player_is_host && (m_lobby_type == NetGameSessionType.HOST))
            {
                INetUser selected_user = m_screen.GetValue<INetUser> ("GetSelectedUser");
                if (selected_user.isLocalUser)
                {
                    if (m_screen.GetValue<bool> ("IsYButtonVisible"))
                    {
                        m_screen.DoImmediateAction ("SetYButton", new ButtonDisplayInfo ());
                    }
                }
                else
                {
                    if (!(m_screen.GetValue<bool> ("IsYButtonVisible")))
                    {
                        m_screen.DoImmediateAction ("SetYButton", new ButtonDisplayInfo ("Boot Player"));
                    }
                }
            }
            else
            {
                if (m_screen.GetValue<bool> ("IsYButtonVisible"))
                {
                    m_screen.DoImmediateAction ("SetYButton", new ButtonDisplayInfo ());
                }
            }
        }

        /// <summary>
        /// Only raises the exit flag; the update loop stops on its next check.
        /// </summary>
        private void exit ()
        {
            m_should_exit = true;
            if (m_pending_settings != null)
            {
                set_event (m_last_known_event_id);  // restore settings
            }
        }

        /// <summary>
        /// Reads lobby state that changes rarely: host role, session type, privacy, chat,
        /// single-event lock and player cap. run_update reruns this while m_lobby_type is still
        /// INVALID.
        /// </summary>
        private System.Collections.IEnumerator get_lobby_settings (INetGameConnection nc)
        {
            // The host flag is taken from the user list here, and run_update keeps it current
            // afterwards from the host user.
            m_player_is_host = MultiplayerUtil.IsLocalUserAlsoHost(nc.GetUsers());

            INetLobby lobbyInfo = nc.GetInfo();
            m_lobby_type = lobbyInfo.sessionType;
            m_lobby_is_private = lobbyInfo.sessionIsPrivate;
            m_chat_enabled = lobbyInfo.enableChat;

            IEventSet eventSet = MultiplayerUtil.FindEventSetGivenId(lobbyInfo.eventSetId, lobbyInfo.league);
            m_is_single_event = eventSet.ShouldLockToSingleEvent();
            m_max_users = lobbyInfo.maxPlayers;

            // Switches the current league to the lobby's league and waits for it before the lobby
            // display is drawn, since that display reads league info such as the logo.
            if (!InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.CurrentLeagueMatches(lobbyInfo.league))
            {
                yield return InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.SetCurrentLeague(lobbyInfo.league);
            }

            yield return set_lobby_display (lobbyInfo);

            // Non-tournament lobbies get a track list built from the event set. The track whose
            // event ids include the lobby's current event is marked selected, and that event
            // becomes the track's current one, so track browsing starts from the live event.
            if (!is_tournament_lobby (lobbyInfo))
            {
                m_track_list = TrackSelectionInfo.ConstructTrackList(eventSet.eventList);
                List<TrackButtonInfo> trackButtons = new List<TrackButtonInfo>();
                for (int i = 0; i < m_track_list.Count; i++)
                {
                    ITrackInfo trackInfo = m_track_list[i].trackInfo;

                    TrackButtonInfo tbi = new TrackButtonInfo(trackInfo.id, trackInfo.logoTexture, false);
                    if (m_track_list[i].eventIds.Contains(lobbyInfo.eventId))
                    {
                        tbi.isSelected = true;
                        m_track_list[i].SetEvent(lobbyInfo.eventId);
                    }

                    trackButtons.Add(tbi);
                }
                m_screen.DoImmediateAction ("SetTrackButtons", trackButtons);
            }

            m_screen.DoImmediateAction ("SetUsers", nc.GetUsers ());
        }

        /// <summary>
        /// Draws the static lobby panel. Tournament lobbies show a round title, the player's rank
        /// and the competition position, fetched from tournament event info, while other lobbies
        /// show stage and flag settings. League logo, host name, category, player cap and option
        /// flags are set in both cases.
        /// </summary>
        private System.Collections.IEnumerator set_lobby_display (INetLobby lobby_info)
        {
            if (!is_tournament_lobby (lobby_info))
            {
                m_screen.DoImmediateAction ("ActivateCompetitionDisplay", false);
                set_lobby_settings_display (lobby_info);
            }
            else
            {
                m_screen.DoImmediateAction ("ActivateCompetitionDisplay", true);

                // A finals class reads the final rank and the regular-season class reads the
                // regular-season rank. Any other class sets no title and uses the regular-season
                // rank.
                bool in_finals = false;
                switch (lobby_info.tournamentClass)
                {
                    case TournamentClass.Final_A:
                    case TournamentClass.Final_B:
                    case TournamentClass.Final_C:
                    case TournamentClass.Final_D:
                        m_screen.DoImmediateAction ("SetModeTitle", "Final Round");
                        in_finals = true;
                        break;
                    case TournamentClass.RegularSeason:
                        m_screen.DoImmediateAction ("SetModeTitle", "Qualify Round");
                        in_finals = false;
                        break;
                }

                INetGameModel ngm = GSProxy.gameState.GetNetGameModel ();
                if (ngm == null)
                {
                    yield break;
                }

                var get_player_tourney_stats = new ProductiveCoroutine<TRNEventInfoResponse> (ngm.GetTournamentEventInfo(ngm.GetTournamentIdForLeague (lobby_info.league)));

                yield return get_player_tourney_stats;

                if (get_player_tourney_stats.HasValue())
                {
                    TRNEventInfoResponse response = get_player_tourney_stats.Value();
                    TRNRank rank = in_finals ? response.FinalRank : response.RegularSeasonRank;
                    if (rank != null)
                    {
                        m_screen.DoImmediateAction ("ShowQualifyRank");
                        // A rank that reports itself bogus shows -1 as the personal best instead
                        // of its race time.
                        m_screen.DoImmediateAction ("SetPersonalBest", rank.IsBogus() ? -1 : rank.RaceTime);
                        m_screen.DoImmediateAction ("SetRSClass", rank.RSClass);
                        int num_competitors = response.EventInfo.ClassBrackets[0].PlayerCount;
                        m_screen.DoImmediateAction ("SetCompetitionRank", new List<int>(new int[] {rank.Rank, num_competitors }));

                        // The finalist reference time is the first leaderboard entry and the
                        // qualifying reference is the worst result in the leaderboard. Each falls
                        // back to -1 when its data is missing.
                        float finaliststime = (response.Leaderboard != null && response.Leaderboard.Length > 0) ? response.Leaderboard[0].val : -1;
                        float qualifytime = (response.WorstResultInLeaderboard != null) ? response.WorstResultInLeaderboard.val : -1;
                        m_screen.DoImmediateAction ("SetCompetitonPositionDisplay", new CompetitionPositionDisplayInfo( rank.RSClass, rank.Rank, num_competitors, finaliststime, qualifytime));
                    }
                    else
                    {
                        // Without a rank, the qualify rank is hidden and the position display is
                        // filled with -1 placeholders for rank and times.
                        m_screen.DoImmediateAction ("HideQualifyRank");
                        m_screen.DoImmediateAction ("SetPersonalBest", -1.0);
                        m_screen.DoImmediateAction ("SetCompetitonPositionDisplay", new CompetitionPositionDisplayInfo(TournamentClass.Final_D, -1, 500, -1, -1));
                    }
                    update_competition_countdown (response);
                }
            }

            m_screen.DoImmediateAction ("SetLeagueLogo", InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetLeagueInfo(lobby_info.league).logo); 
            {
                VerifiedNameInfo vni = new VerifiedNameInfo(lobby_info.masterName, lobby_info.masterIsVerified);
                m_screen.DoImmediateAction("SetHostName", vni);
            }
            m_screen.DoImmediateAction ("SetCategoryDisplay", MultiplayerUtil.FindEventSetGivenId(lobby_info.eventSetId).setName);
            m_screen.DoImmediateAction ("SetMaxUsersCount", m_max_users);
            m_screen.DoImmediateAction ("SetAdvancedDisplay", lobby_info.forceSimPhysics);
            m_screen.DoImmediateAction("SetCustomDisplay", lobby_info.allowCustomSetups);
            m_screen.DoImmediateAction("SetUsesAI", lobby_info.enableAI);

        }

        private void update_competition_countdown(TRNEventInfoResponse tei)
        {
            m_screen.DoImmediateAction("SetCompetitionCountdown", tei.EventInfo.FriendlyMinutesRemaining());
        }

        /// <summary>
        /// Besides drawing the stage and flag displays, it records the session id, stage flag, flag
        /// setting and stage count. These are the values run_update compares against to decide when
        /// to call it again.
        /// </summary>
        private void set_lobby_settings_display (INetLobby lobby_info)
        {
            m_lobby_id = lobby_info.platformSessionId;

            m_has_stages = lobby_info.stageCfg.stage_cnt > 1;
            m_screen.DoImmediateAction ("SetStageDisplay", m_has_stages);
            m_screen.DoImmediateAction ("SetFlagsDisplay", lobby_info.flagSetting);

            m_last_known_flag_setting = lobby_info.flagSetting;
            m_last_known_stage_count = lobby_info.stageCfg.stage_cnt;
        }

        /// <summary>
        /// Builds the event preview for one track: the track of desired_event when given, otherwise
        /// the track selected on screen. With event_increment the track cycles to its next event.
        /// desired_event, when given, is stored as that track's event. Settings come from pending
        /// values, then the lobby, then built-in defaults.
        /// </summary>
        private void determine_event_display(bool event_increment, EventId desired_event=null)
        {

            TrackId event_track = desired_event != (null as EventId)
                ? EventListUtil.GetEventInfo(desired_event).track.id
                : m_screen.GetValue<TrackId>("GetSelectedTrack");
   
            EventSettingsDisplayInfo eventInfo;
            eventInfo = new EventSettingsDisplayInfo ();

            // If no entry in m_track_list matches the track, as in a tournament lobby where the
            // list is never built, the loop leaves the default-constructed preview, which is then
            // sent unchanged.
            for (int i = 0; i < m_track_list.Count; i++)
            {
                if (m_track_list[i].trackInfo.id == event_track)
                {
                    if (event_increment)
                    {
                        m_track_list[i].IncrementIndex();
                    }

                    if (desired_event != (null as EventId))
                    {
                        m_track_list[i].SetEvent(desired_event);
                    }

                    EventId event_id = desired_event != (null as EventId) ? desired_event : m_track_list[i].GetEvent();

                    eventInfo.eventId = event_id;

                    INetLobby lobby_info = get_lobbyinfo();
                    if (m_pending_settings != null)
                    {
                        eventInfo.raceLength = m_pending_settings.raceLength;
                        eventInfo.wearFactor = m_pending_settings.wearFactor;
                        eventInfo.hasDamage = MultiplayerUtil.IsDamageEnabled(m_pending_settings.damageMode);
                    }
                    else if (lobby_info != null)
                    {
                        eventInfo.raceLength = lobby_info.raceLength;
                        eventInfo.wearFactor = lobby_info.wearFactor;
                        eventInfo.hasDamage = MultiplayerUtil.IsDamageEnabled(lobby_info.damageMode);
                    }
                    else
                    {
                        eventInfo.raceLength = TrackSettingsConfig.RaceLengthType.PERCENT_3;
                        eventInfo.wearFactor = TrackSettingsConfig.WearFactorType.WEAR_1X;
                        eventInfo.hasDamage  = false;
                    }

                    // The Change Event hint exists only in TRACK mode and only when the track has
                    // more than one accessible event to cycle through with ALT1.
                    if (m_screen_mode == ScreenMode.TRACK)
                    {
                        if (m_track_list[i].GetAccessibleEventCount() > 1)
                        {
                            m_screen.DoImmediateAction ("SetAlternateXButton", new ButtonDisplayInfo ("Change Event"));
                        }
                        else
                        {
                            m_screen.DoImmediateAction ("SetAlternateXButton", new ButtonDisplayInfo ());
                        }
                    }

                    break;
                }
            }

            m_screen.DoImmediateAction ("SetEventDisplay", eventInfo);
        }
    }
}
