/*
 * Shows an animated saving indicator while the memory-card system saves. While the component is
 * enabled, its handlers are attached to the system's pre-save and post-save events. These play the
 * TransitionOn and TransitionOff animations respectively. The handlers are detached on disable, so
 * a disabled icon no longer reacts to saves.
 */
using System.Collections;
using DORNEMEX.Utility.Coroutines;
using DORNEMEX.Utility.MemCard;
using DORNEMEX.Types;
using UnityEngine;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class GameSavingIcon : MonoBehaviour
    {
        [SerializeField]
        private Animator m_anim;

        const bool NO_LOOP = false;
        const bool NO_SKIP = false;

        const string ANIM_TRANSITION_ON = "TransitionOn";
        const string ANIM_TRANSITION_OFF = "TransitionOff";

        protected DORNEMEXAnimationSystem m_anim_system = new DORNEMEXAnimationSystem();

        IEnumerator show()
        {
            DORNEMEXAnimator anim = new DORNEMEXAnimator(m_anim, ANIM_TRANSITION_ON, NO_LOOP);
            yield return m_anim_system.PlayTransition(anim, false);
        }

        IEnumerator hide()
        {
            DORNEMEXAnimator anim = new DORNEMEXAnimator(m_anim, ANIM_TRANSITION_OFF, NO_LOOP);
            yield return m_anim_system.PlayTransition(anim, false);
        }

        /// <summary>
        /// Started through DORNEMEXCoroutine, not this component's own StartCoroutine.
        /// </summary>
        void do_show()
        {
            DORNEMEXCoroutine.StartCoroutine(show());
        }

        void do_hide()
        {
            DORNEMEXCoroutine.StartCoroutine(hide());
        }

        private void OnEnable()
        {
            // Instance is read only after isInstantiated reports true. If the memory-card system
            // is not instantiated at this point, the icon stays unsubscribed.
            if (BaseSingleton<MemCardSystem>.isInstantiated)
            {
                MemCardSystem mem_card = BaseSingleton<MemCardSystem>.Instance;
                if (mem_card != null)
                {
                    mem_card.e_OnPreSave += do_show;
                    mem_card.e_OnPostSave += do_hide;
                }
            }
        }

        private void OnDisable()
        {
            if (BaseSingleton<MemCardSystem>.isInstantiated)
            {
                MemCardSystem mem_card = BaseSingleton<MemCardSystem>.Instance;
                if (mem_card != null)
                {
                    // Removal uses the same instance method groups as the subscription, and these
                    // compare equal as delegates, so the exact handlers come off. Removing a
                    // handler that was never added leaves the event unchanged.
                    mem_card.e_OnPreSave -= do_show;
                    mem_card.e_OnPostSave -= do_hide;
                }
            }
        }
    }
}
