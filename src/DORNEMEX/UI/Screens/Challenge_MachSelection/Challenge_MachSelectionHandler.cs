/*
 * Drives the challenge selection screen from player input, and runs the reward sequence when the
 * player returns after beating a challenge. mach_update loops once per frame and handles at most
 * one of accept, cancel, up or down. Accept stores the chosen scenario as current, sets a RACE
 * return value, fades out and plays the intro movie if one is named. mach_transition_on replays
 * the new completion, unlocks and announces the paint job for Standard packs, saves, and then
 * shows the button prompt bar. Every screen call goes through the message names registered by
 * Challenge_MachSelection.
 */
using System;
using System.IO;
using System.Collections;
using DORNEMEX.Utility;
using DORNEMEX.Types;
using DORNEMEX.AudioSystem;
using DORNEMEX.UI.MachUI;
using DORNEMEX.Game;
using DORNEMEX.UI.Attach;
using DORNEMEX.UI.Elements;
using UnityEngine;
using DORNEMEX.UI.Screens.Popups.MachPopup;

namespace DORNEMEX.UI.Screens.Challenge_MachSelection
{
    public class Challenge_MachSelectionHandler : AMachScreenHandler<Challenge_MachSelectionReturn>
    {
        /// <summary>
        /// Race result the screen was opened from; when it is null, the completion sequence is
        /// skipped.
        /// </summary>
        RaceResultsHandler m_race_return;
        /// <summary>
        /// Pause in seconds before the check mark and before the unlock popup.
        /// </summary>
        float m_update_delay = 0.4f;

        /// <summary>
        /// Category under which challenge paint jobs are unlocked.
        /// </summary>
        const string UNLOCK_CATEGORY = "CarAppearance";

        public Challenge_MachSelectionHandler(RaceResultsHandler race_return, int fromMenu) : base( typeof(Challenge_MachSelection).ToString(), HandlerAction.HA_PRESENT)
        {
            m_race_return = race_return;
        }

        protected override IEnumerator mach_update()
        {
            bool should_exit = false;
            // The else-if chain handles only one input per pass: accept first, then cancel, then
            // up, then down.
            while (!should_exit)
            {
                if(m_input_state.ACCEPT_BTN)
                {
                    DORNEMEXAudio.PlayUISound(UISound.Action);

                    yield return m_screen.DoAction("OnInteract");

                    int payload = m_screen.GetValue<int>("GetSelectedPayload");
                    // The selected scenario becomes current; when the screen returns after the
                    // race, ShowPopupAboutUnlock reads this same index.
                    DORNEMEX.GameState.GSProxy.gameState.GetScenarioManager().SetCurrentScenario(payload);

                    var pack = DORNEMEX.GameState.GSProxy.gameState.GetScenarioManager().GetCurrentPack();
                    var scenario = pack.GetScenario(payload);

                    var m_fader = BaseMonoSingleton<UI_Attach, UI_Attach>.Instance.GetScreenFaderAttachPoint().GetComponent<MUI_ScreenFader>();

                    Challenge_MachSelectionReturn return_value = new Challenge_MachSelectionReturn(HandlerAction.HA_CONFIRM);
                    return_value.next_state = Challenge_MachSelectionReturn.STATE.RACE;
                    return_value.rewardVideoName = string.Empty;
                    SetReturnValue(return_value);

                    yield return m_fader.PushFaderAndWait("PreRace_Fade");

					// A movie plays only when the name is non-empty after trimming, and it is
					// looked up under the Challenges folder.
					if(!string.IsNullOrEmpty(scenario.m_display.introVideoName.Trim()))
					{
						string challenge_video_name = Path.Combine("Challenges/", scenario.m_display.introVideoName);
						yield return BaseSingleton<MoviePlayer>.Instance.PlayFullscreenMovie(challenge_video_name, MoviePlayer.PlaybackFlags.ALLOW_SKIP);
					}

                    should_exit = true;
                    // After the fade, the handler exits without the screen's own transition-off
                    // and without waiting on the next screen.
                    m_screen.SetSkipTransitionOff(true);
                    m_trans_off_waits_for_next_screen = false;
                }
                else if(m_input_state.CANCEL_BTN)
                {
                    SetReturnValue(new Challenge_MachSelectionReturn(HandlerAction.HA_BACK));
                    should_exit = true;
                }
                else if(m_input_state.UP)
                {
                    m_screen.DoImmediateAction("SelectUp");
                    update_button_prompts();
                    yield return null;   // added to prevent crash with rapidly scrolling through list items in challenge event menu
                }
                else if(m_input_state.DOWN)
                {
                    m_screen.DoImmediateAction("SelectDown");
                    update_button_prompts();
                    yield return null;   // added to prevent crash with rapidly scrolling through list items in challenge event menu
                }
                else
                {
                    yield return null;
                }
            }
        }

        /// <summary>
        /// Asks the scenario manager, not the menu row, whether the selected payload's scenario is
        /// completed.
        /// </summary>
        bool is_current_challenge_complete()
        {
            int payload = m_screen.GetValue<int>("GetSelectedPayload");
            var pack = DORNEMEX.GameState.GSProxy.gameState.GetScenarioManager().GetCurrentPack();
            return DORNEMEX.GameState.GSProxy.gameState.GetScenarioManager().IsScenarioCompleted(pack.id, payload);
        }

        void update_button_prompts()
        {
            if (is_current_challenge_complete())
            {
                m_screen.DoImmediateAction("ShowReplayButton");
            }
            else
            {
                m_screen.DoImmediateAction("ShowPlayButton");
            }
        }

        public override Challenge_MachSelectionReturn GetExitValue()
        {
            return new Challenge_MachSelectionReturn(HandlerAction.HA_EXIT);
        }

        /// <summary>
        /// The completion is replayed only when the race result reports that the challenge was just
        /// beaten.
        /// </summary>
        protected override IEnumerator mach_transition_on()
        {
            bool going_to_show_new_checkmark = false;
            if(m_race_return != null && m_race_return.GetPlayerResult().JustBeatChallenge)
            {
                going_to_show_new_checkmark = true;
            }

            update_button_prompts();
            if(going_to_show_new_checkmark)
            {
                // Cleared before the base transition, so the screen appears showing the count from
                // before this win.
                m_screen.DoImmediateAction("ClearCheckMark");
            }

            yield return base.mach_transition_on();

            if(going_to_show_new_checkmark)
            {
                yield return new WaitForSeconds(m_update_delay);
                yield return m_screen.DoAction("ShowCheckMark");

                // A value of -1 means the pack had no unlocked challenges; any other value is the
                // current scenario index.
                int lock_unlocked = m_screen.GetValue<int>("ShowPopupAboutUnlock");
                if(0 <= lock_unlocked && m_screen.GetValue<bool>("ShouldDoUnlocks"))
                {
                    yield return new WaitForSeconds(m_update_delay);

                    // An index past the unlock list skips both the unlock and the popup, but the
                    // lock is still put back.
                    if(lock_unlocked < GameDataManager.Instance.challengeUnlocks.GetTotalLocks())
                    {
                        DLCUnlockManager.Instance.SetUnlocked(UNLOCK_CATEGORY, GameDataManager.Instance.challengeUnlocks.GetUnlocks()[lock_unlocked].PaintJobFile);
                        var popup = new MachPopupHandler(HandlerAction.HA_ACCEPT, "Challenge Paint Job", "You have unlocked a paint job!\n" + GameDataManager.Instance.challengeUnlocks.GetUnlocks()[lock_unlocked].PaintJobName, true);
                        yield return MachUIWindowManager.DoScreen(popup);
                    }

                    yield return m_screen.DoAction("PutLockBack");
                }

                // Progress is saved after the completion sequence, whether or not an unlock
                // happened.
                yield return DORNEMEX.Utility.MemCard.MemCardSystem.Save();
            }
            // The prompt bar is shown last on every transition on, after any completion sequence.
            yield return m_screen.DoAction<bool>("ShowPopOutBar", true);
        }

        protected override IEnumerator mach_transition_off()
        {
            // Hides the prompt bar before the base transition off runs.
            yield return m_screen.DoAction<bool>("ShowPopOutBar", false);
            yield return base.mach_transition_off();
        }
    }
}
