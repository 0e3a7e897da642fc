/*
 * Plays the post-race summary popup as a fixed, timed sequence. The handler fills the screen's
 * static fields once in mach_init: the event logo, the finish, the starting money and fans, and,
 * only for an owner race, the damage verdict and the before-race chassis. Its mach_update then
 * drives the screen's registered coroutine actions one after another: position, money and fans,
 * parallel count-ups of both, and for owner races the damage panel and chassis wear. Only after
 * all of that does it reveal the accept prompt and wait for accept or cancel. The screen's three
 * WearDisplay bars share one scale set by set_chassis.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using DORNEMEX.Utility;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.MachUI;
using DORNEMEX.AudioSystem;
using DORNEMEX.GameState;

namespace DORNEMEX.UI.Screens.Popups.Career_RaceSummary_Popup
{
    public class Career_RaceSummary_Popup : AMachScreen
    {
        [SerializeField] Image m_event_logo;
        [SerializeField] TextMeshProUGUI m_finish_text;
        [SerializeField] GameObject m_money_display;
        [SerializeField] TextMeshProUGUI m_money_earned;
        [SerializeField] TextMeshProUGUI m_money_total;
        [SerializeField] TextMeshProUGUI m_fans_gained;
        [SerializeField] TextMeshProUGUI m_fans_total;
        [SerializeField] GameObject m_car_damage_display;
        [SerializeField] WearDisplay m_engine_wear;
        [SerializeField] WearDisplay m_aero_wear;
        [SerializeField] WearDisplay m_suspension_wear;
        [SerializeField] TextMeshProUGUI m_damage_state_text;
        [SerializeField] TextMeshProUGUI m_damage_start_text;
        [SerializeField] MUI_ButtonPrompt m_accept_button;
        [SerializeField] Animator m_anim;

        const string ANIM_TRANSITION_ON = "TransitionOn";
        const string ANIM_TRANSITION_OFF = "TransitionOff";
        const string ANIM_POSITION_PRESENT = "PresentPosition";
        const string ANIM_MONEY_FANS_PRESENT = "PresentMoneyAndFans";
        const string ANIM_DAMAGE_PRESENT = "PresentDamage";
        const string ANIM_DAMAGE_TEXT_PRESENT = "PresentDamageText";
        const string ANIM_DAMAGE_TEXT_UNPRESENT = "UnpresentDamageText";
        const string ANIM_DAMAGE_START_TEXT_PRESENT = "PresentChassisStartText";
        const string ANIM_DAMAGE_START_TEXT_UNPRESENT = "UnpresentChassisStartText";
        const bool IS_NOT_SKIPPABLE = false;
        const bool IS_SKIPPABLE = true;
        const bool IS_NOT_LOOPING = false;
        const float COUNT_WAIT_TIME = .0f;
        /// <summary>
        /// Floor of every chassis stat scale: a stat of 70 sits at a bar's minimum width, and the
        /// wear animation drops each bar down to this value.
        /// </summary>
        const int BASE_STAT_MIN = 70;

        protected override void mach_init()
        {
            // The immediate actions only set widget state. The RegisterAction entries further down
            // hand back coroutines that the handler yields on, so each animation finishes before
            // the handler moves to its next step.
            m_msg_handler_registry.RegisterImmediateAction<bool>("DisplayButtons", display_buttons);
            m_msg_handler_registry.RegisterImmediateAction<Sprite>("SetEvent", set_event);
            m_msg_handler_registry.RegisterImmediateAction<int>("SetFinish", set_finish);
            m_msg_handler_registry.RegisterImmediateAction<bool>("DisplayMoney", show_money);
            m_msg_handler_registry.RegisterImmediateAction<UpdateBasicsParams>("SetMoney", set_money);
            m_msg_handler_registry.RegisterImmediateAction<UpdateBasicsParams>("SetFans", set_fans);
            m_msg_handler_registry.RegisterImmediateAction<UpdateChassisParams>("SetChassis", set_chassis);
            m_msg_handler_registry.RegisterImmediateAction<bool>("DisplayDamageReturnState", show_chassis_display);
            m_msg_handler_registry.RegisterImmediateAction<ReturnDamageState>("SetDamageReturnState", set_race_damage_state);


            //THE ORDER DOES MATTER IN THIS CASE
            m_msg_handler_registry.RegisterAction(ANIM_POSITION_PRESENT, present_position);
            m_msg_handler_registry.RegisterAction(ANIM_MONEY_FANS_PRESENT, present_money_and_fans);
            m_msg_handler_registry.RegisterAction("PresentDamageDisplay", present_damage_display);

            m_msg_handler_registry.RegisterAction<UpdateBasicsParams>("CountMoney", update_money);
            m_msg_handler_registry.RegisterAction<UpdateBasicsParams>("CountFans", update_fans);
            m_msg_handler_registry.RegisterAction<ChassisDisplay>("UpdateChassis", update_chassis);
        }

        protected override IEnumerator mach_transition_on()
        {
            //enabling the ui sends this to play first
            DORNEMEXAnimator transition_on = new DORNEMEXAnimator(m_anim, ANIM_TRANSITION_ON, IS_NOT_LOOPING);
            yield return m_anim_system.PlayTransition(transition_on, IS_NOT_SKIPPABLE);
        }

        protected override IEnumerator mach_transition_off()
        {
            DORNEMEXAnimator transition_off = new DORNEMEXAnimator(m_anim, ANIM_TRANSITION_OFF, IS_NOT_LOOPING);
            yield return m_anim_system.PlayTransition(transition_off, IS_NOT_SKIPPABLE);
        }

        /// <summary>
        /// The handler hides the prompt at transition-on and shows it again only after the whole
        /// presentation has played.
        /// </summary>
        void display_buttons(bool show)
        {
            m_accept_button.gameObject.SetActive(show);
        }

        void set_event(Sprite event_logo)
        {
            m_event_logo.sprite = event_logo;
        }

        void set_finish(int finish_pos)
        {
            m_finish_text.text = StringUtil.MakeOrdinalString(finish_pos + 1); //+1 to offset array index
        }

        IEnumerator present_position()
        {
            DORNEMEXAnimator present_position = new DORNEMEXAnimator(m_anim, ANIM_POSITION_PRESENT, IS_NOT_LOOPING);
            yield return m_anim_system.PlayTransition(present_position, IS_SKIPPABLE);
        }

        IEnumerator present_money_and_fans()
        {
            DORNEMEXAnimator present_money_and_fans = new DORNEMEXAnimator(m_anim, ANIM_MONEY_FANS_PRESENT, IS_NOT_LOOPING);
            yield return m_anim_system.PlayTransition(present_money_and_fans, IS_SKIPPABLE);
        }

        void show_money(bool show)
        {
            m_money_display.SetActive(show);
        }

        /// <summary>
        /// Writes the pre-race total and the earned amount. update_money later counts the total up
        /// from this value, and it leaves the total untouched when earned is zero or negative,
        /// because its loop then starts above its target.
        /// </summary>
        void set_money(UpdateBasicsParams basicsParams)
        {
            m_money_total.text = StringUtil.MakeCashString(basicsParams.start);
            m_money_earned.text = "+" + StringUtil.MakeCashString(basicsParams.earned);
        }

        IEnumerator update_money(UpdateBasicsParams updateParams)
        {
            int new_money = updateParams.start + updateParams.earned;

            // Each counted value adds one sound, one text update and one wait block, and the
            // blocks are played afterwards as a single skippable sequence.
            List<IAnimatableSequenceBlock> trans_seq_list = new List<IAnimatableSequenceBlock>();
            int increase_step = 0;

            // Steps shrink as the count nears the target and never exceed the remaining gap, so i
            // lands exactly on new_money and only that last step plays Action. Example: start 100
            // and earned 23 give 101, 105, 108, 111, 113, 115, then 116 to 123 in ones.
            for (int i = updateParams.start + (increase_step = 1); i <= new_money; i += increase_step = calculate_increase(i, new_money))
            {
                // new_string is declared inside the loop, so each lambda captures its own string
                // rather than a shared variable.
                string new_string = StringUtil.MakeCashString(i);

                // Only the final value gets UISound.Action; every intermediate value gets
                // UISound.Count.
                bool is_end = (i == new_money);
                trans_seq_list.Add(new DORNEMEXAnimSequenceSound(is_end ? UISound.Action : UISound.Count, !is_end));
                trans_seq_list.Add(new DORNEMEXAnimSequenceAction(() => update_text(new UpdateTextParams(m_money_total, new_string))));
                trans_seq_list.Add(new DORNEMEXAnimSequenceWait(COUNT_WAIT_TIME));
            }

            DORNEMEXAnimSequence trans_seq = new DORNEMEXAnimSequence(trans_seq_list, IS_NOT_LOOPING);
            yield return m_anim_system.PlayTransition(trans_seq, IS_SKIPPABLE);
        }

        void set_fans(UpdateBasicsParams fanParams)
        {
            // Same layout as set_money, but the numbers use "N0" group separators instead of the
            // cash format.
            m_fans_total.text = fanParams.start.ToString("N0");
            m_fans_gained.text = "+" + fanParams.earned.ToString("N0");
        }

        IEnumerator update_fans(UpdateBasicsParams updateParams)
        {
            // Mirrors update_money step for step: it counts m_fans_total from start to start +
            // earned using the same calculate_increase steps. An earned of zero or less produces
            // an empty sequence.
            int new_fans = updateParams.start + updateParams.earned;

            List<IAnimatableSequenceBlock> trans_seq_list = new List<IAnimatableSequenceBlock>();
            int increase_step = 0;

            for (int i = updateParams.start + (increase_step = 1); i <= new_fans; i += increase_step = calculate_increase(i, new_fans))
            {
                string new_string = i.ToString("N0");

                bool is_end = (i == new_fans);
                trans_seq_list.Add(new DORNEMEXAnimSequenceSound(is_end ? UISound.Action : UISound.Count, !is_end));
                trans_seq_list.Add(new DORNEMEXAnimSequenceAction(() => update_text(new UpdateTextParams(m_fans_total, new_string))));
                trans_seq_list.Add(new DORNEMEXAnimSequenceWait(COUNT_WAIT_TIME));
            }

            DORNEMEXAnimSequence trans_seq = new DORNEMEXAnimSequence(trans_seq_list, IS_NOT_LOOPING);
            yield return m_anim_system.PlayTransition(trans_seq, IS_SKIPPABLE);

        }

        IEnumerator present_damage_display()
        {
            DORNEMEXAnimator present_damage = new DORNEMEXAnimator(m_anim, ANIM_DAMAGE_PRESENT, IS_NOT_LOOPING);
            yield return m_anim_system.PlayTransition(present_damage, IS_SKIPPABLE);
        }

        void set_race_damage_state(ReturnDamageState damageState)
        {
            // Any ReturnDamageState other than these four leaves the previous text in place.
            switch (damageState)
            {
                case ReturnDamageState.CLEAN:
                    m_damage_state_text.text = "SMOOTH DRIVING - HUGE SAVINGS";
                    break;
                case ReturnDamageState.AVERAGE:
                    m_damage_state_text.text = "MODERATE DRIVING - AVERAGE SAVINGS";
                    break;
                case ReturnDamageState.OK:
                    m_damage_state_text.text = "SLOPPY DRIVING - FEW SAVINGS";
                    break;
                case ReturnDamageState.ROUGH:
                    m_damage_state_text.text = "HARSH DRIVING - NO SAVINGS";
                    break;
            }
        }

        void show_chassis_display(bool show)
        {
            m_car_damage_display.gameObject.SetActive(show);
        }

        void set_chassis(UpdateChassisParams updateParams)
        {
            ChassisDisplay chassis = updateParams.chassis;
            // All three bars share one scale whose top is the largest pre-race stat, so their
            // lengths compare directly. For example, engine 90, aero 85 and suspension 80 give a
            // span of 20 above 70, so engine fills the bar, aero reaches three quarters of the
            // span past BASE_X, and suspension reaches half.
            int max_val = DORNEMEXMath.iMax(chassis.aerodynamics, DORNEMEXMath.iMax(chassis.engine, chassis.suspension));
            m_engine_wear.Initialize(max_val, BASE_STAT_MIN, chassis.engine, updateParams.engineMaxReturn, MachStyleSupplier.chassisEngineColor);
            m_aero_wear.Initialize(max_val, BASE_STAT_MIN, chassis.aerodynamics, updateParams.aeroMaxReturn, MachStyleSupplier.chassisAeroColor);
            m_suspension_wear.Initialize(max_val, BASE_STAT_MIN, chassis.suspension, updateParams.suspensionMaxReturn, MachStyleSupplier.chassisSuspensionColor);
        }

        /// <summary>
        /// The bars first drop from their pre-race values to the 70 floor, then climb to the
        /// after-race values in chassis_info. Each stage waits for the one before it. Within a
        /// stage the three bars run in parallel, started 0, 0.1 and 0.2 seconds apart by their
        /// delay arguments.
        /// </summary>
        IEnumerator update_chassis(ChassisDisplay chassis_info)
        {
            List<IEnumerator> stat_update_list = new List<IEnumerator>();

            // Reveals the original bars, their values and the max-return markers that
            // WearDisplay.Initialize hid.
            m_engine_wear.ShowHiddenObjects();
            m_aero_wear.ShowHiddenObjects();
            m_suspension_wear.ShowHiddenObjects();

            yield return new WaitForSeconds(.1f);

            // The start text is hidden before its caption changes and shown again afterwards, so
            // the caption changes only while the text is out of view.
            yield return animate_damage_start_text(false);
            m_damage_start_text.text = "RACE WEAR AND TEAR";
            yield return animate_damage_start_text(true);

            stat_update_list.Add(m_engine_wear.UpdateDegradation(0));
            stat_update_list.Add(m_aero_wear.UpdateDegradation(1));
            stat_update_list.Add(m_suspension_wear.UpdateDegradation(2));

            yield return ParallelCoroutine.StartCoroutine(stat_update_list);

            DORNEMEXAudio.PlayUISound(UISound.PresentBig);

            yield return animate_damage_start_text(false);

            yield return new WaitForSeconds(.1f);

            // The verdict written by SetDamageReturnState is animated in only after the wear
            // stage, just before the bars climb to their returned values.
            yield return animate_damage_state_text(true);

            stat_update_list.Add(m_engine_wear.UpdateReturn(chassis_info.engine, 0));
            stat_update_list.Add(m_aero_wear.UpdateReturn(chassis_info.aerodynamics, 1));
            stat_update_list.Add(m_suspension_wear.UpdateReturn(chassis_info.suspension, 2));

            yield return ParallelCoroutine.StartCoroutine(stat_update_list);

            DORNEMEXAudio.PlayUISound(UISound.PresentBig);
        }

        IEnumerator animate_damage_state_text(bool show)
        {
            DORNEMEXAnimator anim = new DORNEMEXAnimator(m_anim, show ? ANIM_DAMAGE_TEXT_PRESENT : ANIM_DAMAGE_TEXT_UNPRESENT, IS_NOT_LOOPING);
            // The text animations are not skippable, so the wear sequence always waits for each
            // one to finish in full.
            yield return m_anim_system.PlayTransition(anim, IS_NOT_SKIPPABLE); //animation triggering over there
        }

        IEnumerator animate_damage_start_text(bool show)
        {
            DORNEMEXAnimator anim = new DORNEMEXAnimator(m_anim, show ? ANIM_DAMAGE_START_TEXT_PRESENT : ANIM_DAMAGE_START_TEXT_UNPRESENT, IS_NOT_LOOPING);
            yield return m_anim_system.PlayTransition(anim, IS_NOT_SKIPPABLE); //animation triggering over there
        }

        void AnimTrigPlayTik()
        {
            DORNEMEXAudio.PlayUISound(UISound.PositionIncrease);
        }

        void update_text(UpdateTextParams text_params)
        {
            text_params.txt.text = text_params.txtVal;
        }

        /// <summary>
        /// Returns about a fifth of the remaining gap, and never less than 1. The division is
        /// between ints and truncates before CeilToInt sees it. A gap of 22 gives 4 and a gap of 9
        /// gives 1, so any gap under 10 counts in ones. A zero gap still returns 1, which pushes i
        /// past the target and ends the count loops.
        /// </summary>
        int calculate_increase(int current, int target)
        {
            const int MAX_INCREASE_COUNT_LENGTH = 5;
            int increase = Mathf.CeilToInt((target - current) / MAX_INCREASE_COUNT_LENGTH);
            return increase > 1 ? increase : 1;
        }

        /// <summary>
        /// Bundles a label with its new text so update_text can apply it when a count step fires.
        /// </summary>
        class UpdateTextParams
        {
            public TextMeshProUGUI txt;
            public string txtVal;
            public UpdateTextParams(TextMeshProUGUI t, string txt_val)
            {
                txt = t;
                txtVal = txt_val;
            }
        };
    }

    /// <summary>
    /// start is the value before the race and earned is the amount added; the count target is start
    /// + earned.
    /// </summary>
    public struct UpdateBasicsParams
    {
        public int start;
        public int earned;
        public UpdateBasicsParams(int _start, int _earned)
        {
            start = _start;
            earned = _earned;
        }
    }

    /// <summary>
    /// chassis holds the pre-race stats. Each max-return value sets where that stat's max-return
    /// marker is drawn on the shared scale.
    /// </summary>
    public struct UpdateChassisParams
    {
        public ChassisDisplay chassis;
        public int aeroMaxReturn;
        public int engineMaxReturn;
        public int suspensionMaxReturn;
        public UpdateChassisParams(ChassisDisplay _chassis, int aero_max_return, int engine_max_return, int susp_max_return)
        {
            chassis = _chassis;
            aeroMaxReturn = aero_max_return;
            engineMaxReturn = engine_max_return;
            suspensionMaxReturn = susp_max_return;
        }
    }

    /// <summary>
    /// Carries only the exit action; this popup returns no other data.
    /// </summary>
    public class Career_RaceSummary_PopupReturn : HandlerReturn
    {
        public Career_RaceSummary_PopupReturn(HandlerAction action_to_exit) : base(action_to_exit)
        {

        }
    }

    public class Career_RaceSummary_PopupHandler : AMachScreenHandler<Career_RaceSummary_PopupReturn>
    {
        private RaceResultDisplay m_race_result;
        /// <summary>
        /// When false, the damage fields are never set, the damage panel is hidden, and mach_update
        /// skips the damage stage.
        /// </summary>
        private bool m_is_owner_race;

        /// <summary>
        /// All three delays are used with WaitForSecondsRealtime, so they ignore Time.timeScale.
        /// TRANSITION_DONE_WAIT_TIME comes before the first presentation, PRESENTATION_DELAY
        /// follows each stage, and RESPONSE_DELAY comes before the prompt appears.
        /// </summary>
        private const float TRANSITION_DONE_WAIT_TIME = .90f;
        private const float RESPONSE_DELAY = .9f;
        private const float PRESENTATION_DELAY = .5f;

        public Career_RaceSummary_PopupHandler(RaceResultDisplay race_result, bool is_owner_race, HandlerAction action_to_enter) : base(typeof(Career_RaceSummary_Popup).ToString(), action_to_enter)
        {
            m_race_result = race_result;
            m_is_owner_race = is_owner_race;
        }

        protected override void mach_init()
        {
            m_screen.DoImmediateAction("SetEvent", m_race_result.eventInfo.eventLogo);
            m_screen.DoImmediateAction("SetFinish", m_race_result.finishPos);
            m_screen.DoImmediateAction("SetMoney", new UpdateBasicsParams(m_race_result.moneyStart, m_race_result.moneyGained()));
            m_screen.DoImmediateAction("SetFans", new UpdateBasicsParams(m_race_result.fanStart, m_race_result.fansGained()));
            m_screen.DoImmediateAction("DisplayDamageReturnState", m_is_owner_race);
            if (m_is_owner_race)
            {
                m_screen.DoImmediateAction("SetDamageReturnState", m_race_result.returnDamageState);
                m_screen.DoImmediateAction("SetChassis", new UpdateChassisParams(m_race_result.chassisBeforeRace, m_race_result.aeroMaxReturn, m_race_result.engineMaxReturn, m_race_result.suspensionMaxReturn));
            }

            //order does matter here
            base.mach_init();
        }

        protected override IEnumerator mach_transition_on()
        {
            // Hides the accept prompt before the base transition runs, so it stays hidden through
            // the presentation until mach_update shows it.
            m_screen.DoImmediateAction<bool>("DisplayButtons", false);
            yield return base.mach_transition_on();
        }

        protected override IEnumerator mach_update()
        {
            // mach_update reads no input until the whole presentation has played and the prompt is
            // visible.
            yield return new WaitForSecondsRealtime(TRANSITION_DONE_WAIT_TIME);

            yield return m_screen.DoAction("PresentPosition");
            yield return new WaitForSecondsRealtime(PRESENTATION_DELAY);

            yield return m_screen.DoAction("PresentMoneyAndFans");
            yield return new WaitForSecondsRealtime(PRESENTATION_DELAY);

            List<IEnumerator> update_list = new List<IEnumerator>();
            // Money and fans are handed to ParallelCoroutine together, so both count side by side
            // instead of one after the other.
            update_list.Add(m_screen.DoAction("CountMoney", new UpdateBasicsParams(m_race_result.moneyStart, m_race_result.moneyGained())));
            update_list.Add(m_screen.DoAction("CountFans", new UpdateBasicsParams(m_race_result.fanStart, m_race_result.fansGained())));
            yield return ParallelCoroutine.StartCoroutine(update_list);
            yield return new WaitForSecondsRealtime(PRESENTATION_DELAY);

            if (m_is_owner_race)
            {
                yield return m_screen.DoAction("PresentDamageDisplay");
                yield return new WaitForSecondsRealtime(PRESENTATION_DELAY);

                // This passes the after-race chassis, while SetChassis received the before-race
                // one, so the bars end on the post-race values.
                yield return m_screen.DoAction("UpdateChassis", m_race_result.chassisAfterRace);
                yield return new WaitForSecondsRealtime(PRESENTATION_DELAY);
            }

            yield return new WaitForSecondsRealtime(RESPONSE_DELAY);
            m_screen.DoImmediateAction("DisplayButtons", true);

            // The return value is set before the wait loop, so accept and cancel both close the
            // popup with HA_UNPRESENT.
            SetReturnValue(new Career_RaceSummary_PopupReturn(HandlerAction.HA_UNPRESENT));

            bool should_exit = false;
            while (!should_exit)
            {
                if (m_input_state.ACCEPT_BTN || m_input_state.CANCEL_BTN)
                {
                    should_exit = true;
                }
                yield return null;
            }
        }

        protected override IEnumerator mach_transition_off()
        {
            yield return base.mach_transition_off();
        }

        /// <summary>
        /// Reports HA_EXIT rather than the HA_UNPRESENT that mach_update sets.
        /// </summary>
        public override Career_RaceSummary_PopupReturn GetExitValue()
        {
            return new Career_RaceSummary_PopupReturn(HandlerAction.HA_EXIT);
        }
    }
}
