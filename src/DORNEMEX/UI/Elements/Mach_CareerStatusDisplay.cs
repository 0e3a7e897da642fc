/*
 * Shows career money and fan totals and a momentum banner, and builds animations that count those
 * totals up to new values. SetData writes the totals as grouped numbers, stores them as the
 * starting point for later counts, and starts a looping pulse when momentum is on. UpdateMoney and
 * UpdateFans each return a non-skippable sequence of sound, text and short wait steps, with step
 * sizes chosen by calculate_increase; the caller plays it. Anim_GainedMomentum is a coroutine that
 * plays the momentum entry and fade-in, then settles into the pulse.
 */
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.AudioSystem;
using TMPro;
using UnityEngine;

namespace DORNEMEX.UI.Elements
{
    public class Mach_CareerStatusDisplay : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI m_money_text;
        [SerializeField] private TextMeshProUGUI m_fans_text;
        [SerializeField] private GameObject      m_momentum_display;
        [SerializeField] private TextMeshProUGUI m_momentum_subtitle;
        [SerializeField] private Animator        m_momentum_animator;

        private const string MOMENTUM_TRANISTION_ON  = "TransitionOn";
        private const string MOMENTUM_FADEIN         = "FadeIn";
        private const string MOMENTUM_PULSE          = "Pulse";
        private const string MOMENTUM_PRESENT_SUBTITLE = "Your Team Has";
        private const string MOMENTUM_NORMAL_SUBTITLE = "+10% Speed Boost";

        private const bool LOOPS       = true;
        private const bool DOES_NOT_LOOP = false;
        private const bool ALLOWS_SKIPPING = true;
        private const bool NO_SKIP = false;
        
        /// <summary>
        /// Bundles the four values for the struct overload of SetData, which passes them on in the
        /// order set_data expects.
        /// </summary>
        public struct StatusBarDisplayInfo
        {
            public long fanCount;
            public long moneyCount;
            public int seasonCount;
            public bool hasMomentum;
            public StatusBarDisplayInfo(long fan_count, long money_count, int season_count, bool has_momentum)
            {
                this.fanCount = fan_count;
                this.moneyCount = money_count;
                this.seasonCount = season_count;
                this.hasMomentum = has_momentum;
            }
        }
        
        private bool               m_has_momentum;
        private long               m_money;
        private long               m_fans;


        /// <summary>
        /// Seconds of waiting after each counted step; a 14-step count spends about 0.28 seconds
        /// waiting.
        /// </summary>
        private const float COUNT_WAIT_TIME = 0.02f;
        /// <summary>
        /// Each display owns its own animation system, which runs the pulse decoration and the
        /// momentum transitions.
        /// </summary>
        private DORNEMEXAnimationSystem m_anim_system = new DORNEMEXAnimationSystem();
        private const bool IS_NOT_LOOPING = false;

        void set_data(int season_count, long money, long fans, bool has_momentum)
        {
            m_fans = fans;
            m_money = money;
            m_has_momentum = has_momentum;
            // N0 uses the current culture's group separator and no decimals, so 1234567 shows as
            // 1,234,567 under comma grouping.
            m_money_text.text = money.ToString("N0");
            m_fans_text.text = fans.ToString("N0");
            
            m_momentum_display.SetActive(m_has_momentum);
            // Only the momentum case sets the subtitle and starts the looping pulse; otherwise the
            // display is simply hidden.
            if (m_has_momentum)
            {
                m_momentum_subtitle.text = MOMENTUM_NORMAL_SUBTITLE;
                m_anim_system.PlayDecoration(PulseAnimation());
            }
        }

        public void SetData(int season_count, long money, long fans, bool has_momentum)
        {
            set_data(season_count, money, fans, has_momentum);
        }

        public void SetData(StatusBarDisplayInfo display_info)
        {
            set_data(display_info.seasonCount, display_info.moneyCount, display_info.fanCount, display_info.hasMomentum);
        }

        /// <summary>
        /// Counts from one above the stored money to new_money. m_money is not changed here, so
        /// each call starts from the value last given to SetData, and new_money at or below it
        /// gives an empty sequence. From 1234 to 1500 the shown values are 1235 to 1240 in ones,
        /// 1250 to 1300 in tens, then 1400 and 1500: fourteen steps. Only the final step plays the
        /// career-race completion sound instead of the counting sound.
        /// </summary>
        public IAnimatable UpdateMoney(long new_money)
        {
            List<IAnimatableSequenceBlock> money_update_anim = new List<IAnimatableSequenceBlock>();

            for (long i = m_money + 1; i <= new_money; i += calculate_increase(i, new_money))
            {
                // Declared inside the loop so each delegate captures its own string; capturing i
                // would make every step show the value i had when the delegates ran.
                string new_string = i.ToString("N0");
                bool is_last = i == new_money;
                money_update_anim.Add(new DORNEMEXAnimSequenceSound(is_last ? UISound.COMPLETE_CAREER_RACE : UISound.MONEY_FIELD_UP, !is_last));
                money_update_anim.Add(new DORNEMEXAnimSequenceAction(
                    delegate
                    {
                        update_text(new UpdateTextParams(m_money_text, new_string));
                    }));
                money_update_anim.Add(new DORNEMEXAnimSequenceWait(COUNT_WAIT_TIME));
            }

            return new DORNEMEXAnimSequence(money_update_anim, NO_SKIP);
        }

        /// <summary>
        /// Uses the same counting scheme as UpdateMoney for the fan total, starting from the fans
        /// stored by SetData.
        /// </summary>
        public IAnimatable UpdateFans(long new_fans)
        {
            List<IAnimatableSequenceBlock> fan_update_anim = new List<IAnimatableSequenceBlock>();

            for (long i = m_fans + 1; i <= new_fans; i += calculate_increase(i, new_fans))
            {
                string new_string = i.ToString("N0");
                bool is_last = i == new_fans;
                //play sound here
                fan_update_anim.Add(new DORNEMEXAnimSequenceSound(is_last ? UISound.COMPLETE_CAREER_RACE : UISound.MONEY_FIELD_UP , !is_last));
                fan_update_anim.Add(new DORNEMEXAnimSequenceAction(
                    delegate
                    {
                        update_text(new UpdateTextParams(m_fans_text, new_string));
                    }));
                fan_update_anim.Add(new DORNEMEXAnimSequenceWait(COUNT_WAIT_TIME));
            }

            return new DORNEMEXAnimSequence(fan_update_anim, NO_SKIP);
        }

        private class UpdateTextParams
        {
            public TextMeshProUGUI txt;
            public string          txtVal;

            public UpdateTextParams(TextMeshProUGUI t, string txt_val)
            {
                txt    = t;
                txtVal = txt_val;
            }
        }

        /// <summary>
        /// Runs when a sequence step fires, so the label changes in time with that step's sound and
        /// wait.
        /// </summary>
        private void update_text(UpdateTextParams text_params)
        {
            text_params.txt.text = text_params.txtVal;
        }

        /// <summary>
        /// Keeps the count on round numbers. It finds the lowest decimal place where current and
        /// target still differ and steps by that place's value, so low digits are matched first.
        /// From 1235 toward 1500 it returns 1 until 1240, 10 until 1300, then 100. Gaps in the
        /// hundred-millions step by 100000000 once the lower digits match. At current equal to
        /// target every remainder matches and 100000000 is returned, which moves the loop counter
        /// past the target and ends the count.
        /// </summary>
        private long calculate_increase(long current, long target)
        {
            if (current % 10 != target % 10) // ends in 7, 9999 -> 10000
            {
                return 1;
            }
            if (current % 100 != target % 100) // ends in 40, 9999 -> 10000
            {
                return 10;
            }
            if (current % 1000 != target % 1000) // ends in 200, 9999 -> 10000
            {
                return 100;
            }
            if (current % 10000 != target % 10000) // ends in 5_000, 999_999 -> 1_000_000
            {
                return 1000;
            }
            if (current % 100000 != target % 100000) // ends in 30_000, 999_999 -> 1_000_000
            {
                return 10000;
            }
            if (current % 1000000 != target % 1000000) // ends in 200_ 000, 9_999_999 -> 10_000_000
            {
                return 100000;
            }
            if (current % 10000000 != target % 10000000) // ends in 5_000_000, 999_999_999 -> 1_000_000_000
            {
                return 1000000;
            }
            if (current % 100000000 != target % 100000000)
            {
                return 10000000;
            }

            return 100000000;
        }

        public IAnimatable PulseAnimation()
        {
            // The pulse state loops on the momentum animator until something else is played on it.
            return new DORNEMEXAnimator(m_momentum_animator, MOMENTUM_PULSE, LOOPS);
        }

        /// <summary>
        /// Must be run as a coroutine. It shows the banner with the gained-momentum wording, plays
        /// the skippable entry transition and then the fade-in. Only afterwards does it switch to
        /// the speed-boost wording, start the pulse and set the momentum flag.
        /// </summary>
        public IEnumerator Anim_GainedMomentum()
        {
            m_momentum_subtitle.text = MOMENTUM_PRESENT_SUBTITLE;
            m_momentum_display.SetActive(true);
            
            DORNEMEXAnimator transition_animation = new DORNEMEXAnimator(m_momentum_animator, MOMENTUM_TRANISTION_ON, 
                DOES_NOT_LOOP);
            DORNEMEXAnimator fadein_animation = new DORNEMEXAnimator(m_momentum_animator, MOMENTUM_FADEIN, 
                DOES_NOT_LOOP);
            // As the last sibling the display draws above its UI siblings during the entry
            // transition. It moves back to the first sibling, behind them, before the fade-in.
            transform.SetAsLastSibling();
            yield return m_anim_system.PlayTransition(transition_animation, ALLOWS_SKIPPING);
            transform.SetAsFirstSibling();
            yield return m_anim_system.PlayTransition(fadein_animation, DOES_NOT_LOOP);
            m_momentum_subtitle.text = MOMENTUM_NORMAL_SUBTITLE;
            m_anim_system.PlayDecoration(PulseAnimation());
            m_has_momentum = true;
        }
    }
}
