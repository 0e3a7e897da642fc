/*
 * Plays screen transitions through an Animator. Each direction fires a trigger and waits until
 * layer 0 reaches a named state: "Idle" after transitioning on and "End" after transitioning off.
 * The name hashes are computed once in Start.
 */
using UnityEngine;
using System.Collections;

namespace DORNEMEX.UI
{
	public class AnimationTransition : ATransition
	{
		private struct TransitionInfo
		{
			public int target_state_id;
			public int trigger_id;
			public TransitionInfo(string target_state, string trigger)
			{
				target_state_id = Animator.StringToHash(target_state);
				trigger_id = Animator.StringToHash(trigger);
			}
		}
		
		public Animator m_anime;
		private TransitionInfo m_trans_on;
		private TransitionInfo m_trans_off;
		
		public AnimationTransition() { }
		
		protected override void Start()
		{
			m_trans_on  = new TransitionInfo("Idle", "transitionOn");
			m_trans_off = new TransitionInfo("End",  "transitionOff");
			base.Start();
		}
		
		/// <summary>
		/// Polls once per frame until the state matches, so the Animator controller must lead from
		/// the trigger to the target state for the coroutine to finish.
		/// </summary>
		IEnumerator do_transition(TransitionInfo ti)
		{
			m_anime.SetTrigger(ti.trigger_id);
			
			// prevent test from happening with a previous frame's data
			yield return null;
			
			while (m_anime.GetCurrentAnimatorStateInfo(0).shortNameHash != ti.target_state_id)
			{
				yield return null;
			}
		}
		
		protected override IEnumerator KickoffTransitionOn()
		{
			yield return StartCoroutine(do_transition(m_trans_on));
		}
		
		protected override IEnumerator KickoffTransitionOff()
		{
			yield return StartCoroutine(do_transition(m_trans_off));
		}
	}
}
