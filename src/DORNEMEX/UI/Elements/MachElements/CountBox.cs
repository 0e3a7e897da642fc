/*
 * Shows a counted value, such as a win total, with an optional label, and plays a present, update
 * and unpresent sequence around a change. SetCount writes the value text. CountUp drives the
 * animation through the given animation system and changes the text partway through.
 */
using System.Collections;
using DORNEMEX.AudioSystem;
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX.Utility;
using System.Collections.Generic;
using TMPro;


namespace DORNEMEX.UI.Elements.MachElements
{         
    public class CountBox : MonoBehaviour
    {     
        [SerializeField] TextMeshProCrossFade m_value_text_upper = null;
        [SerializeField] TextMeshProUGUI m_label_text = null;
        [SerializeField] Image m_win_medal = null;
        [SerializeField] Animator m_count_box_animator = null;

        private const bool IS_NOT_LOOPING = false;
        private const bool FOCUSING_IS_NOT_SKIPPABLE = false;
        private const bool IS_SKIPPABLE = true;
        private const float POST_COUNT_PAUSE = 0.35f;
        private const float PRE_COUNT_PAUSE = 0.35f;
        private const float POST_UNPRESENT_PAUSE = 0.35f;


        public void SetCount(int upper_count, bool animate, bool upper_is_ordinal = false)
        {
            if (m_win_medal.gameObject.activeSelf) {
                // The label follows the number only while the medal is shown: 1 gives WIN, and 0
                // or 2 give WINS.
                m_label_text.text = upper_count == 1 ? " WIN" : " WINS";
            }
            // The value is prefixed with the style string from MachStyleSupplier and formatted
            // either as an ordinal or with N0 group separators, so 1500 becomes 1,500 under an
            // English culture.
            string rawString = MachStyleSupplier.modeColorLocalFont + ((upper_is_ordinal) ? (StringUtil.MakeOrdinalString(upper_count)) : (upper_count.ToString("N0")));
            m_value_text_upper.SetNewText(rawString, animate);
        }

        public IEnumerator CountUp(int from_count, int to_count, DORNEMEXAnimationSystem anim_system, bool should_pause_after_unpresent)
        {
            // With an inactive animator nothing plays and the text is not updated.
            if (m_count_box_animator.isActiveAndEnabled == false)
            {
                yield break;
            }

            DORNEMEXAnimator m_focus_count = new DORNEMEXAnimator(m_count_box_animator, "WinPresent", IS_NOT_LOOPING);
            DORNEMEXAnimator m_pulse_count = new DORNEMEXAnimator(m_count_box_animator, "WinPulseNumber", IS_NOT_LOOPING);
            DORNEMEXAnimator m_unfocus_count = new DORNEMEXAnimator(m_count_box_animator, "WinUnpresent", IS_NOT_LOOPING);

            DORNEMEXAnimSequence trans_seq = new DORNEMEXAnimSequence(new List<IAnimatableSequenceBlock>(){

                new DORNEMEXAnimSequenceSound( UISound.PresentBig, IS_NOT_LOOPING ),
                new DORNEMEXAnimSequenceAction( () => update_text(to_count) ),
                new DORNEMEXAnimSequenceAnimator( m_pulse_count ),

            }, IS_NOT_LOOPING);

            // Order: Present sound, non-skippable focus, a 0.35 s pause, then a skippable block
            // that plays a sound, sets the text to to_count and pulses. Then another 0.35 s pause,
            // the Unpresent sound and a non-skippable unfocus, and finally an optional third
            // pause.
            DORNEMEXAudio.PlayUISound(UISound.Present);

            yield return anim_system.PlayTransition(m_focus_count, FOCUSING_IS_NOT_SKIPPABLE);
            
            yield return new WaitForSeconds(PRE_COUNT_PAUSE);

            yield return anim_system.PlayTransition(trans_seq, IS_SKIPPABLE);

            yield return new WaitForSeconds(POST_COUNT_PAUSE);
            
            DORNEMEXAudio.PlayUISound(UISound.Unpresent);
            yield return anim_system.PlayTransition(m_unfocus_count, FOCUSING_IS_NOT_SKIPPABLE);
            
            if (should_pause_after_unpresent) {
                yield return new WaitForSeconds(POST_UNPRESENT_PAUSE);
            }

        }

        private void update_text(int value)
        {
            SetCount(value, false, false);
        }

    }   // end class CountBox

}   // end namespace DORNEMEX
