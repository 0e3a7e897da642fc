/*
 * Drives one circle of a progress display. SetState recolours the title and logo and swaps the
 * logo sprite for one of five states. Anim_Open and Anim_Close only build non-looping wrappers
 * around the Open and Close clips of the attached Animator. The Anim_Fire_Off_* coroutines hand
 * those wrappers to a private animation system as skippable transitions, and the check variant
 * pairs a tick sound with the Close clip in one sequence.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using System.Collections;
using System.Collections.Generic;
using DORNEMEX.AudioSystem;
using DORNEMEX.Utility;

namespace DORNEMEX.UI.Screens.Career_Event
{
	public class ProgressCircle : MonoBehaviour
	{
		public enum ProgressCircleState
		{
			FUTURE,
			CURRENT,
			COMPLETED,
			CHECK_OFFER,
			NO_OFFER
		}

		[SerializeField] private TextMeshProUGUI m_title;
		[SerializeField] private Image m_logo;
		[SerializeField] private Image m_logo_fakefront;
		[SerializeField] private Sprite m_future;
		[SerializeField] private Sprite m_current;
		[SerializeField] private Sprite m_completed;
		[SerializeField] private Sprite m_check_offer;
		[SerializeField] private Sprite m_no_offer;
		[SerializeField] private Animator m_anim;
		private const string OPEN = "Open";
		private const string CLOSE = "Close";

		private DORNEMEXAnimationSystem m_anim_system = new DORNEMEXAnimationSystem();
		private bool ALLOWS_SKIPPING = true;
		private bool IS_NOT_LOOPING = false;

		public void SetState(ProgressCircleState pcs, string title)
		{
			m_title.text = title;
			// An enum value outside these five cases leaves only the title text changed.
			switch (pcs) {
				case ProgressCircleState.FUTURE:
					set_state_helper(MachStyleSupplier.progressUndoneTextColor, m_future);
					break;

				case ProgressCircleState.CURRENT:
					set_state_helper(MachStyleSupplier.progressCurrentTextColor, m_current);

					// Only CURRENT touches m_logo_fakefront, giving it the FUTURE sprite in the
					// current colour; the other states leave it as it was last set.
					m_logo_fakefront.color = MachStyleSupplier.progressCurrentTextColor;
					m_logo_fakefront.sprite = m_future;
					break;

				case ProgressCircleState.CHECK_OFFER:
					set_state_helper(MachStyleSupplier.progressCurrentTextColor, m_check_offer);
					break;

				case ProgressCircleState.COMPLETED:
					set_state_helper(MachStyleSupplier.progressCompleteTextColor, m_completed);
					break;

				case ProgressCircleState.NO_OFFER:
					set_state_helper(MachStyleSupplier.progressFailedTextColor, m_no_offer);
					break;
			}
		}

		private void set_state_helper(Color c, Sprite spr)
		{
			m_title.color = c;
			m_logo.color = c;
			m_logo.sprite = spr;
		}

		public IAnimatable Anim_Close()
		{
			DORNEMEXAnimator anim = new DORNEMEXAnimator (m_anim, CLOSE, IS_NOT_LOOPING);

			return anim;
		}

		public IAnimatable Anim_Open()
		{
			DORNEMEXAnimator anim = new DORNEMEXAnimator (m_anim, OPEN, IS_NOT_LOOPING);

			return anim;
		}

		public IEnumerator Anim_Fire_Off_Check()
		{
			// The cast holds because Anim_Close always constructs a DORNEMEXAnimator.
			var fire_off_check = new DORNEMEXAnimSequence(
				new List<IAnimatableSequenceBlock>
				{
					new DORNEMEXAnimSequenceSound(UISound.Tick, true),
					new DORNEMEXAnimSequenceAnimator((DORNEMEXAnimator)Anim_Close(), true)
				}, IS_NOT_LOOPING
			);

			// Yielding the transition makes a coroutine caller wait on the whole sequence before
			// it goes on.
			yield return m_anim_system.PlayTransition(fire_off_check, ALLOWS_SKIPPING);
		}

		public IEnumerator Anim_Fire_Off_PassThrough()
		{
			yield return m_anim_system.PlayTransition(Anim_Open(), ALLOWS_SKIPPING);
        }
	}
}
