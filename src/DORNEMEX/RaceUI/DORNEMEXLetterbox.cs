/*
 * Shows or hides the letterbox bars through an Animator, as a coroutine the overlay transition
 * system steps through. StartTransition first raises ActiveEvent with the target visibility. An
 * instant change toggles the GameObject at once. An animated change activates the object if
 * opening, then polls the animator each frame and fires transitionOn or transitionOff until the
 * target state is current. When closing, the object is deactivated only after that.
 */
using System;
using System.Collections;
using UnityEngine;

using Overlay;

namespace DORNEMEX.RaceUI
{
    public class DORNEMEXLetterbox : VisualComponent
    {
        // The animator that should be used to drive the bars on and off
        public Animator animator;

        public event Action<bool> ActiveEvent;

        /// <summary>
        /// Looks only at layer 0 of the animator.
        /// </summary>
        bool is_current_state(string name)
        {
            return animator.GetCurrentAnimatorStateInfo(0).IsName(name);
        }

        public override IEnumerator StartTransition(Vis v, TransitionType tt)
        {
            var should_open = (v == Vis.On);
            var is_instantaneous = (tt == TransitionType.Instant);

            if (ActiveEvent != null)
            {
                ActiveEvent(should_open);
            }

            if (is_instantaneous)
            {
                // instantaneous change
                gameObject.SetActive(should_open);
                // Yields one frame after toggling, so when opening, On is played on the now active
                // object a frame later. When closing, the object is already inactive and nothing
                // more happens.
                yield return this;
                if (should_open)
                {
                    animator.Play("On");
                }
            }
            else
            {
                // transition change
                if (should_open)
                {
                    gameObject.SetActive(true);
                }
                yield return this;

                var desired_state_name = should_open ? "On" : "Idle";

                // A trigger is set only while the animator rests in the opposite state, so a
                // transition already in progress is not fired again. The loop yields once per
                // frame until the target state is current.
                while (!is_current_state(desired_state_name))
                {
                    if (should_open)
                    {
                        if (is_current_state("Idle"))
                        {
                            animator.SetTrigger("transitionOn");
                        }
                    }
                    else
                    {
                        if (is_current_state("On"))
                        {
                            animator.SetTrigger("transitionOff");
                        }
                    }
                    yield return this;
                }

                // Deactivation waits until Idle is reached so the closing animation can play out
                // first.
                if (!should_open)
                {
                    gameObject.SetActive(false);
                }
            }
        }
    }
}
