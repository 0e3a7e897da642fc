/*
 * Shows the challenges of the current scenario pack as a vertical menu with a detail card, and
 * animates a newly earned completion and paint-job unlock. mach_init builds one menu row per
 * unlocked scenario, pads the list with blank rows, sets the pack's completed/total counter and
 * registers named messages, and the screen handler then drives everything through those messages.
 * Moving the selection refreshes the card from the newly selected row. After a beaten challenge,
 * the handler sends ClearCheckMark before the screen shows, then ShowCheckMark, then optionally a
 * popup followed by PutLockBack. The counter fields set in mach_init are shared by all of these
 * steps.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using TMPro;
using DORNEMEX.UI.ElementControllers;
using DORNEMEX.AudioSystem;
using DORNEMEX.Utility;

namespace DORNEMEX.UI.Screens.Challenge_MachSelection
{
    public class Challenge_MachSelection : AMachScreen
    {
        [SerializeField] ChallengeVerticalMenuController m_vert_menu = null;
        [SerializeField] MUI_ButtonPrompt m_a_button = null;
        [SerializeField] TextMeshProUGUI m_completed_text = null;
        [SerializeField] FillBar m_challenge_pack_fillbar = null;
        [SerializeField] GameObject m_challenge_unlock_bar = null;
        [SerializeField] TextMeshProUGUI m_challenge_reward_paint_job_name = null;
        [SerializeField] Animator m_challenge_lock_animator = null;
        [SerializeField] Animator m_challenge_paintscheme_name_animator = null;
        [SerializeField] GameObject m_challenge_state_display = null;
        [SerializeField] TextMeshProUGUI m_reward_text = null;
        [SerializeField] SpriteCrossFade m_track_logo_image = null;
        [SerializeField] SpriteCrossFade m_challenge_image = null;
        [SerializeField] TextMeshProUGUI m_challenge_title_text = null;
        [SerializeField] TextMeshProUGUI m_challenge_body_text = null;
        [SerializeField] ButtonPromptPopOutBar m_button_prompt_pop_out_bar = null;
        /// <summary>
        /// Passed to the menu's Initialize as the visual rows that display
        /// challenge_menu_data_list.
        /// </summary>
        [SerializeField] List<Mach_ChallengeButton> m_visual_els = null;

        /// <summary>
        /// The completed count includes every completed scenario in the pack, locked ones too,
        /// while the total counts only unlocked scenarios.
        /// </summary>
        int m_challengesCompletedCount;
        int m_challengesTotalCount;
        /// <summary>
        /// prev_start is max(0, completed - 1) and prev_end is completed; with 4 of 6 done they are
        /// 3 and 4, so the counter can be shown one step back and animated forward.
        /// </summary>
        int m_challenges_total_prev_start;
        int m_challenges_total_prev_end;
        /// <summary>
        /// True only for Standard packs; it gates the lock image, the reward name and the unlock
        /// animation.
        /// </summary>
        bool m_should_do_unlocks;
        /// <summary>
        /// True only when the pack has at least one unlocked challenge; it gates the popup index
        /// and the unlock animation.
        /// </summary>
        bool m_show_popup_on_transition_on;

        /// <summary>
        /// Real rows come first in pack order, followed by blank filler rows.
        /// </summary>
        List<MachChallengeMenuDataElement> challenge_menu_data_list = new List<MachChallengeMenuDataElement>();

        /// <summary>
        /// The move must happen first, because the card is refilled from the newly selected row;
        /// passing true animates the image swap.
        /// </summary>
        void select_up()
        {
            m_vert_menu.SelectUp();
            update_challenge_card(true);
        }

        void select_down()
        {
            m_vert_menu.SelectDown();
            update_challenge_card(true);
        }

        /// <summary>
        /// The payload is the scenario's index within the pack, and its string form is also the row
        /// id.
        /// </summary>
        int get_selected_payload()
        {
            return m_vert_menu.GetSelectedPayload<int>();
        }

        /// <summary>
        /// Backs the ShowPopOutBar message: the bool picks the show or hide animation, and the
        /// caller waits for it.
        /// </summary>
        IEnumerator show_button_pop_out_bar(bool show)
        {
            if(show)
            {
                yield return m_button_prompt_pop_out_bar.Anim_ShowButtonPromptBar();
            }
            else
            {
                yield return m_button_prompt_pop_out_bar.Anim_HideButtonPromptBar();
            }
        }

        /// <summary>
        /// Runs the menu's interaction and the pop-out bar's interaction together through
        /// ParallelCoroutine rather than one after the other.
        /// </summary>
        IEnumerator on_interact()
        {
            List<IEnumerator> seq_list = new List<IEnumerator>();
            seq_list.Add(m_vert_menu.Interact());
            seq_list.Add(m_button_prompt_pop_out_bar.OnInteract());
            yield return ParallelCoroutine.StartCoroutine(seq_list);
        }

        /// <summary>
        /// Filler row with empty texts, no images and a string payload, used only to pad the list
        /// to the menu's visible size.
        /// </summary>
        MachChallengeMenuDataElement make_blank_data_element()
        {
            MachChallengeMenuDataElement dat = new MachChallengeMenuDataElement(string.Empty, 
                                                                                string.Empty, 
                                                                                string.Empty, 
                                                                                string.Empty, 
                                                                                string.Empty, 
                                                                                null, 
                                                                                null, 
                                                                                false, 
                                                                                false,
                                                                                true,
                                                                                false,
                                                                                true);
            dat.SetPayload<string>(string.Empty);
            return dat;
        }

        /// <summary>
        /// The row id is payload.ToString(), which is what lookups through
        /// GetDataElement(idx.ToString()) rely on; scenario index 3 gives id "3" and int payload 3.
        /// </summary>
        MachChallengeMenuDataElement make_data_element(string label, 
                                                       string title, 
                                                       string challenges, 
                                                       string body, 
                                                       Sprite headshot, 
                                                       Sprite track_image, 
                                                       bool is_sponsored, 
                                                       bool is_completed,
                                                       int payload)
        {
            MachChallengeMenuDataElement dat = new MachChallengeMenuDataElement(payload.ToString(),
                                                                                label,
                                                                                title,
                                                                                challenges,
                                                                                body,
                                                                                track_image,
                                                                                headshot,
                                                                                is_sponsored,
                                                                                is_completed,
                                                                                true,
                                                                                true,
                                                                                true);
            dat.SetPayload<int>(payload);
            return dat;
        }

        protected override IEnumerator mach_transition_on()
        {
            yield return m_vert_menu.TransitionOn();
        }

        protected override IEnumerator mach_transition_off()
        {
            yield return m_vert_menu.TransitionOff();
        }

        /// <summary>
        /// Called by the handler through ShowReplayButton or ShowPlayButton, after it checks
        /// whether the selected scenario is completed.
        /// </summary>
        void show_replay_button()
        {
            m_a_button.SetButtonPromptText("REPLAY CHALLENGE  >");
        }

        void show_play_button()
        {
            m_a_button.SetButtonPromptText("PLAY CHALLENGE  >");
        }

        /// <summary>
        /// Rewinds the display to before the latest completion: marks the selected row incomplete,
        /// shows prev_start of the total (3 / 6 when 4 are done) and resets the lock and
        /// reward-name animators. The handler calls this before the screen transitions on, so
        /// ShowCheckMark has a change to animate.
        /// </summary>
        void clear_checkmark()
        {
            set_selected_completion(false);
            m_completed_text.text = MachStyleSupplier.challengePackCompleteNumberFont + m_challenges_total_prev_start + MachStyleSupplier.challengePackTotalNumberFont + " / " + m_challengesTotalCount;
            m_challenge_pack_fillbar.SetFillBar((float)m_challenges_total_prev_start, (float)m_challengesTotalCount);

            m_challenge_lock_animator.Play("LockImage_Locked");
            m_challenge_paintscheme_name_animator.Play("UnlockChallengeFader_Off");
        }

        /// <summary>
        /// Plays the completion sequence in order: the menu check mark, the row marked complete, a
        /// pause, the counter fill, another pause, and then the unlock animation only when both
        /// flags are set.
        /// </summary>
        IEnumerator show_new_checkmark()
        {
            yield return m_vert_menu.PlayCheckMark();
            set_selected_completion(true);

            float DELAY_BETWEEN_EXCITERS = 0.2f;
            yield return new WaitForSeconds(DELAY_BETWEEN_EXCITERS);

            float FILL_TIME = 0.25f;
            float live_fill_bar_t = 0.0f;
            // The bar goes from prev_start toward prev_start + 1 over FILL_TIME seconds of frame
            // time; halfway through (0.125 s) with prev_start 3, the bar shows 3.5 of the total.
            while(live_fill_bar_t < FILL_TIME)
            {
                live_fill_bar_t += Time.deltaTime;
                m_challenge_pack_fillbar.SetFillBar((float)m_challenges_total_prev_start + (live_fill_bar_t / FILL_TIME), (float)m_challengesTotalCount);
                yield return null;
            }

            // Snaps to the exact end count after the loop, because the last frame's time can carry
            // the fill slightly past its target.
            m_completed_text.text = MachStyleSupplier.challengePackCompleteNumberFont + (int)m_challenges_total_prev_end + MachStyleSupplier.challengePackTotalNumberFont + " / " + m_challengesTotalCount;
            m_challenge_pack_fillbar.SetFillBar((float)m_challenges_total_prev_end, (float)m_challengesTotalCount);

            yield return new WaitForSeconds(DELAY_BETWEEN_EXCITERS);

            if(m_show_popup_on_transition_on && m_should_do_unlocks)
            {
                DORNEMEXAnimator unlocking_anim = new DORNEMEXAnimator(m_challenge_lock_animator, "LockImage_Unlocking");
                yield return m_anim_system.PlayTransition(unlocking_anim);
            }
        }

        /// <summary>
        /// Run by the handler after the unlock popup, or in its place when the index is past the
        /// unlock list. It plays the after-popup lock animation and then fades the paint scheme
        /// name in, one after the other.
        /// </summary>
        IEnumerator put_lock_back()
        {
            DORNEMEXAnimator unlocking_anim = new DORNEMEXAnimator(m_challenge_lock_animator, "LockImage_UnlockingAfterPopup");
            yield return m_anim_system.PlayTransition(unlocking_anim);

            DORNEMEXAnimator unlocking_paint_scheme_anim = new DORNEMEXAnimator(m_challenge_paintscheme_name_animator, "UnlockChallengeFader_FadeIn");
            yield return m_anim_system.PlayTransition(unlocking_paint_scheme_anim);
        }

        bool should_do_unlocks()
        {
            return m_should_do_unlocks;
        }

        /// <summary>
        /// Returns the current scenario index, which the handler uses to index the challenge unlock
        /// list; current scenario 2 gives 2. It returns -1 when the pack had no unlocked
        /// challenges.
        /// </summary>
        int get_need_to_show_unlock_popup()
        {
            int idx = DORNEMEX.GameState.GSProxy.gameState.GetScenarioManager().GetCurrentScenarioIdx();
            if(m_show_popup_on_transition_on)
            {
                return idx;
            }
            return -1;
        }


        /// <summary>
        /// The string names registered here must match the ones Challenge_MachSelectionHandler
        /// sends.
        /// </summary>
        protected override void mach_init()
        {
            m_msg_handler_registry.RegisterAction("OnInteract", on_interact);
            m_msg_handler_registry.RegisterImmediateAction("SelectUp", select_up);
            m_msg_handler_registry.RegisterImmediateAction("SelectDown", select_down);
            m_msg_handler_registry.RegisterRequest<int>("GetSelectedPayload", get_selected_payload);

            m_msg_handler_registry.RegisterImmediateAction("ClearCheckMark", clear_checkmark);
            m_msg_handler_registry.RegisterAction("ShowCheckMark", show_new_checkmark);
            m_msg_handler_registry.RegisterAction("PutLockBack", put_lock_back);
            m_msg_handler_registry.RegisterAction<bool>("ShowPopOutBar", show_button_pop_out_bar);

            m_msg_handler_registry.RegisterImmediateAction("ShowReplayButton", show_replay_button);
            m_msg_handler_registry.RegisterImmediateAction("ShowPlayButton", show_play_button);

            m_msg_handler_registry.RegisterRequest<int>("ShowPopupAboutUnlock", get_need_to_show_unlock_popup);

            m_msg_handler_registry.RegisterRequest<bool>("ShouldDoUnlocks", should_do_unlocks);

            // Clears the row list and the popup flag before rebuilding them from the current pack.
            challenge_menu_data_list.Clear();
            m_show_popup_on_transition_on = false;

            var pack = DORNEMEX.GameState.GSProxy.gameState.GetScenarioManager().GetCurrentPack();
            // Non-Standard packs hide the unlock bar and skip every lock and reward-name update.
            m_should_do_unlocks = pack.scenarioSet == ScenarioSet.Standard;

            if (!m_should_do_unlocks) { m_challenge_unlock_bar.SetActive(false); }

            m_challengesCompletedCount = 0;
            m_challengesTotalCount = 0;
            // Only unlocked scenarios become rows. The label is the running 1-based count, so the
            // third unlocked scenario is labelled "3" even at pack index 5, while its payload
            // stays the pack index.
            for (int i = 0; i < pack.GetNumberOfScenarios(); i++)
            {
                if (pack.IsScenarioUnlocked(i))
                {
                    m_challengesTotalCount++;
                    EventId eventID = pack.GetScenario(i).GetEventId();
                    var leagueEvent = DORNEMEX.Types.InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetEventInfoFromAnyLeagueByEventId(eventID);
                    string challenge_body = pack.GetScenario(i).m_display.introductoryMessage;
                    // Puts the name of player 0 in place of each Player_1 in the introductory
                    // message.
                    challenge_body = challenge_body.Replace("Player_1", DORNEMEX.GameState.GSProxy.GetPlayerName(0));
                    PersonaId personaID = pack.GetScenario(i).m_challengingDriver;
                    var challengingPersona = DORNEMEX.Types.InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetPersonaFromAnyLeagueByPersonaId(personaID);
                    // The heading is the challenging driver's name in upper case followed by "
                    // CHALLENGES YOU".
                    string challenge_label = DORNEMEX.Types.InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetPersonaFromAnyLeagueByPersonaId(pack.GetScenario(i).m_challengingDriver).driverName.ToUpper() + " CHALLENGES YOU";
                    challenge_menu_data_list.Add(make_data_element(m_challengesTotalCount.ToString(), 
                                                                    pack.GetScenario(i).m_display.friendlyName,
                                                                    challenge_label,
                                                                    challenge_body,
                                                                    PersonaAssetWarehouse.GetHeadshotImageByPersonaId(pack.GetScenario(i).m_challengingDriver),
                                                                    leagueEvent.track.logoTexture,
                                                                    pack.isSponsored,
                                                                    DORNEMEX.GameState.GSProxy.gameState.GetScenarioManager().IsScenarioCompleted(pack.id, i),
                                                                    i));
                }
                // This check sits outside the unlocked test, so completed scenarios are counted
                // even when locked.
                if(DORNEMEX.GameState.GSProxy.gameState.GetScenarioManager().IsScenarioCompleted(pack.id, i))
                {
                    ++m_challengesCompletedCount;
                }
            }

            // Pads with blank rows up to the menu's visible size; 3 unlocked rows and a visible
            // size of 5 add 2 blanks, and none are added when the real rows already fill it.
            for(int i = m_challengesTotalCount; i < m_vert_menu.GetVisibleListSize(); ++i)
            {
                challenge_menu_data_list.Add(make_blank_data_element());
            }

            // With no unlocked scenarios the menu is not initialized, the counter text is left
            // unchanged and the popup flag stays false.
            if(m_challengesTotalCount > 0)
            {
                m_show_popup_on_transition_on = true;
                m_challenges_total_prev_start = DORNEMEXMath.iMax(0, m_challengesCompletedCount - 1);
                m_challenges_total_prev_end = m_challengesCompletedCount;
                // initialize UI with initial data
                m_completed_text.text = MachStyleSupplier.challengePackCompleteNumberFont  + m_challengesCompletedCount + MachStyleSupplier.challengePackTotalNumberFont + " / " + m_challengesTotalCount;
                m_challenge_pack_fillbar.SetFillBar(m_challengesCompletedCount, m_challengesTotalCount);
                // Row 0 is a real challenge here, so the menu starts on the first unlocked
                // scenario.
                IMachMenuButtonDisplayable header_element = challenge_menu_data_list[0] as IMachMenuButtonDisplayable;
                string default_id = header_element.GetId();
                m_vert_menu.Initialize(challenge_menu_data_list, m_visual_els, default_id, m_anim_system);
            }

            update_challenge_card(false);
        }

        /// <summary>
        /// Reads the selected row, sets its completion and writes it back under the same id with
        /// UpdateDataElement.
        /// </summary>
        void set_selected_completion(bool is_completed)
        {
            int idx = get_selected_payload();
            MachChallengeMenuDataElement vehicle = m_vert_menu.GetDataElement(idx.ToString());
            vehicle.SetCompletion(is_completed);
            m_vert_menu.UpdateDataElement(idx.ToString(), vehicle );
        }

        /// <summary>
        /// Fills the detail card from the selected row: the two images (animated only when asked),
        /// GetLabel5 as the title and GetLabel4 as the body. In Standard packs the lock image and
        /// reward name also follow row.GetBool().
        /// </summary>
        void update_challenge_card(bool animate)
        {
            int payload = get_selected_payload();
            MachChallengeMenuDataElement row = m_vert_menu.GetDataElement(payload.ToString());
            m_track_logo_image.SetNewImage(row.GetImage(), animate);
            m_challenge_image.SetNewImage(row.GetImage2(), animate);
            m_challenge_title_text.text = row.GetLabel5();
            m_challenge_body_text.text = row.GetLabel4();
            if(m_should_do_unlocks)
            {
                if(row.GetBool())
                {
                    m_challenge_lock_animator.Play("LockImage_Unlocked");
                    m_challenge_paintscheme_name_animator.Play("UnlockChallengeFader_On");
                    // The payload indexes the unlock list; with 5 locks, a payload of 5 or more
                    // shows "Unlocked" instead of a paint job name.
                    if(payload < GameDataManager.Instance.challengeUnlocks.GetTotalLocks())
                    {
                        m_challenge_reward_paint_job_name.text = GameDataManager.Instance.challengeUnlocks.GetUnlocks()[payload].PaintJobName;
                    }
                    else
                    {
                        m_challenge_reward_paint_job_name.text = "Unlocked";
                    }
                }
                else
                {
                    m_challenge_reward_paint_job_name.text = "Locked";
                    m_challenge_lock_animator.Play("LockImage_Locked");
                    m_challenge_paintscheme_name_animator.Play("UnlockChallengeFader_On");
                }
            }
        }
    }
}
