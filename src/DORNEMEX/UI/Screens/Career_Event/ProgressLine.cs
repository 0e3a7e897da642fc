/*
 * Animates a progress line through Animator states named Empty, Done and Fill. SetEmpty and
 * SetCompleted start their transition as a coroutine on this component and return at once.
 * Anim_Fire_Off_Fill is an enumerator that the caller runs or yields on to wait for the fill.
 */
using UnityEngine;
using System.Collections;

namespace DORNEMEX.UI.Screens.Career_Event
{
	public class ProgressLine : MonoBehaviour
	{
		[SerializeField] private Animator m_anim;

		private const string EMPTY = "Empty";
		private const string DONE = "Done";
		private const string FILL = "Fill";

		private DORNEMEXAnimationSystem m_anim_system = new DORNEMEXAnimationSystem();
		private bool ALLOWS_SKIPPING = true;
		private bool IS_NOT_LOOPING = false;


		public void SetEmpty()
		{
			// StartCoroutine runs on this MonoBehaviour, so the call returns before the animation
			// ends.
			this.StartCoroutine(m_anim_system.PlayTransition(Anim_Empty(), ALLOWS_SKIPPING));
		}

		public void SetCompleted()
		{
			this.StartCoroutine(m_anim_system.PlayTransition(Anim_Done(), ALLOWS_SKIPPING));
		}

        /// <summary>
        /// Each Anim_ method builds a fresh non-looping wrapper on every call.
        /// </summary>
        public IAnimatable Anim_Done()
        {
            DORNEMEXAnimator anim = new DORNEMEXAnimator(m_anim, DONE, IS_NOT_LOOPING);

            return anim;
        }

        public IAnimatable Anim_Empty()
        {
            DORNEMEXAnimator anim = new DORNEMEXAnimator(m_anim, EMPTY, IS_NOT_LOOPING);

            return anim;
        }

        public IAnimatable Anim_Fill()
        {
            DORNEMEXAnimator anim = new DORNEMEXAnimator(m_anim, FILL, IS_NOT_LOOPING);

            return anim;
        }

        public IEnumerator Anim_Fire_Off_Fill()
        {
            yield return m_anim_system.PlayTransition(Anim_Fill(), ALLOWS_SKIPPING);
        }
    }
}
