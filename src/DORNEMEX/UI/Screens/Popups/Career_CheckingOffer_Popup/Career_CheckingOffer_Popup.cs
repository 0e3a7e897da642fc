/*
 * Shows the hot seat offer check as three awaited steps, each sent by the handler with the found
 * flag: a waiting animation, a reveal of the result, and a transition off. The first step stores
 * the flag in m_offer_found for AnimTrigPlayTik. All three use non-skippable transitions. The
 * title text changes from the checking message to the result when the reveal starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using DORNEMEX.UI.MachUI;
using DORNEMEX.AudioSystem;

namespace DORNEMEX.UI.Screens.Popups.Career_CheckingOffer_Popup
{
    public class Career_CheckingOffer_Popup : AMachScreen
    {
        [SerializeField] private TextMeshProUGUI m_title_text;
        [SerializeField] private Animator m_anim;

        /// <summary>
        /// Created once in mach_init and reused by every waiting loop.
        /// </summary>
        private DORNEMEXAnimator m_waiting_animation;

        private bool m_offer_found;
        private const string ANIM_WAITING = "Waiting";
        private const string ANIM_FOUND = "Found";
        private const string ANIM_NO_OFFER = "NoOffer";
        private const string ANIM_TRANS_OFF_FOUND = "TransOffFound";
        private const string ANIM_TRANS_OFF_NO_OFFER = "TransOffNoOffer";

        private const bool IS_NOT_SKIPPABLE = false;
        private const bool IS_NOT_LOOPING = false;

        bool m_should_play_sound = true;

        protected override void mach_init()
        {
            m_title_text.text = "Checking for Hot Seat Offer ...";
            m_waiting_animation = new DORNEMEXAnimator(m_anim, ANIM_WAITING, IS_NOT_LOOPING);
            m_msg_handler_registry.RegisterAction<bool>("PlayWaiting", play_waiting_animation);
            m_msg_handler_registry.RegisterAction<bool>("EndWaiting", end_waiting_animation);
            m_msg_handler_registry.RegisterAction<bool>("TransOff", trans_off_animation);
        }

        /// <summary>
        /// The same blocking animator block is added NUM_WAIT_LOOPS times, so the waiting animation
        /// plays twice in a row before the call returns.
        /// </summary>
        private IEnumerator play_waiting_animation(bool found)
        {
            m_offer_found = found;
            const int NUM_WAIT_LOOPS = 2;
            List<IAnimatableSequenceBlock> trans_seq = new List<IAnimatableSequenceBlock>();
            DORNEMEXAnimSequenceAnimator wait_anim = new DORNEMEXAnimSequenceAnimator(m_waiting_animation, true);
            for (int i = 0; i < NUM_WAIT_LOOPS; i++)
            {
                trans_seq.Add(wait_anim);
            }
            DORNEMEXAnimSequence wait_seq = new DORNEMEXAnimSequence(trans_seq, IS_NOT_LOOPING);
            yield return m_anim_system.PlayTransition(wait_seq, IS_NOT_SKIPPABLE);
        }

        private IEnumerator end_waiting_animation(bool found)
        {
            m_title_text.text = found? "Offer Received" : "No Offer";

            DORNEMEXAnimator offer_anim = new DORNEMEXAnimator(m_anim, found ? ANIM_FOUND : ANIM_NO_OFFER, IS_NOT_LOOPING);
            yield return m_anim_system.PlayTransition(offer_anim, IS_NOT_SKIPPABLE);
            
            // The Present sound plays only for "no offer", after its animation ends.
            if(!found)
            {
                DORNEMEXAudio.PlayUISound(UISound.Present);
            }
        }

        private IEnumerator trans_off_animation(bool found)
        {
            DORNEMEXAnimator trans_off_anim = new DORNEMEXAnimator(m_anim, found ? ANIM_TRANS_OFF_FOUND : ANIM_TRANS_OFF_NO_OFFER, IS_NOT_LOOPING);
            yield return m_anim_system.PlayTransition(trans_off_anim, IS_NOT_SKIPPABLE);
        }

        /// <summary>
        /// With an offer found, it plays OfferReceived once and then clears m_should_play_sound, so
        /// later calls are silent. Without one, the flag stays true and PhoneRing plays on every
        /// call.
        /// </summary>
        private void AnimTrigPlayTik()
        {
            if (m_offer_found && m_should_play_sound)
            {
                DORNEMEXAudio.PlayUISound(UISound.OfferReceived);
                m_should_play_sound = false;
            }
            else if (m_should_play_sound)
            {
                DORNEMEXAudio.PlayUISound(UISound.PhoneRing);
            }
        }
    }
}
