using System.Collections;
using DORNEMEX.AudioSystem;
using TMPro;
using UnityEngine;

namespace DORNEMEX.UI.Elements
{
    /// <summary>
    /// Row of checkmark slots. The first `total` slots are shown, and of those the first
    /// `completed` are checked.
    /// </summary>
    public class OrderedImageDisplay : MonoBehaviour
    {
	    [SerializeField] private TextMeshProUGUI m_title;
	    [SerializeField] private GameObject[] m_main_display; // this is the root gameobject that contains different states as children
	    [SerializeField] private GameObject[] m_state_unchecked; // board is unchecked
	    [SerializeField] private GameObject[] m_state_checked; // board has been checked off
	    [SerializeField] private GameObject[] m_state_displayonly; // it is just showing the completed state

		private void Awake()
		{

		}

        /// <summary>
        /// All state arrays are walked by the unchecked array's length, so the other arrays need at
        /// least that many entries.
        /// </summary>
        public void SetData(string title, int total, int completed, bool display_only)
        {
            m_title.text = title;
            if (display_only)
            {
                // Display-only mode shows the completed image for each slot below total and hides
                // both check states.
                for (int i = 0; i < m_state_unchecked.Length; i++)
                {
                    m_state_checked[i].SetActive(false);
                    m_state_unchecked[i].SetActive(false);
                    m_main_display[i].SetActive(i < total);
                    m_state_displayonly[i].SetActive(i < total);
                }
            }
            else
            {
                for (int i = 0; i < m_state_unchecked.Length; i++)
                {
                    m_main_display[i].SetActive(i < total);
                    // E.g. total 5, completed 2: slots 0-1 are checked, 2-4 unchecked, and 5 and
                    // up hidden.
                    m_state_unchecked[i].SetActive((i < total) && !(i < completed));
                    m_state_checked[i].SetActive(i < completed);

                    // initialize display to completed state without any animation
                    if (i >= completed && i < total)
                    {
                        // make sure the non-checked state is reset back to it's 'unchecked' display
                        StartCoroutine(Anim_ResetImage(i));
                    }
                }
            }
        }

        /// <summary>
        /// Stops playback on the Animator of every image.
        /// </summary>
        public void Anim_Reset()
        {
            // Each main display entry needs an Animator, or GetComponent returns null and this
            // loop throws.
            for (int i = 0; i < m_state_unchecked.Length; i++)
            {
                var animator = m_main_display[i].GetComponent<Animator>();
                animator.StopPlayback();
            }
        }

        /// <summary>
        /// Attaches a coroutine that plays the animator, with the appropriate corresponding display state.
        /// </summary>
        /// <param name="image_idx">Index of image</param>
        /// <returns>Coroutine</returns>
        public IEnumerator Anim_UpdateImage(int image_idx)
        {
            const bool IS_NOT_LOOPING = false;
            const bool ALLOWS_SKIPPING = true;

            // Indexes past either array end the coroutine quietly instead of throwing.
            if (image_idx >= m_main_display.Length)
            {
                yield break;
            }

            if (image_idx >= m_state_checked.Length)
            {
                yield break;
            }

            var animator = m_main_display[image_idx].GetComponent<Animator>();
            var grow_animator = new DORNEMEXAnimator(animator, "Update", IS_NOT_LOOPING);
            var anim_system = new DORNEMEXAnimationSystem();

            // The checked state is turned on before the "Update" animation plays, together with
            // the sound.
            m_state_checked[image_idx].SetActive(true);
            DORNEMEXAudio.PlayUISound(UISound.PositionIncrease);
            yield return anim_system.PlayTransition(grow_animator, ALLOWS_SKIPPING);
        }

        /// <summary>
        /// Attaches a coroutine that plays the animator's 'Reset' state, if it has one.
        /// </summary>
        /// <param name="image_idx">Index of image</param>
        /// <returns>Coroutine</returns>
        public IEnumerator Anim_ResetImage(int image_idx)
        {
            const bool IS_NOT_LOOPING = false;
            const bool ALLOWS_SKIPPING = true;

            if (image_idx >= m_main_display.Length)
            {
                yield break;
            }

            if (image_idx >= m_state_checked.Length)
            {
                yield break;
            }

            var animator = m_main_display[image_idx].GetComponent<Animator>();

            // Slots whose animator has no "Reset" state are left untouched.
            if(animator.HasState(0, Animator.StringToHash("Reset")))
            {
                var reset_anim = new DORNEMEXAnimator(animator, "Reset", IS_NOT_LOOPING);
                var anim_system = new DORNEMEXAnimationSystem();

                yield return anim_system.PlayTransition(reset_anim, ALLOWS_SKIPPING);
            }
            else
            {
	            yield break;
            }
        }
    }
}
