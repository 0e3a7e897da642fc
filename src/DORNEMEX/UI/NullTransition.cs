/*
 * Transition with no effect: both kickoff coroutines end at once, so screens switch without
 * animation.
 */
using UnityEngine;
using System.Collections;

namespace DORNEMEX.UI
{
	public class NullTransition : ATransition
	{
		public NullTransition() { }
		
		protected override IEnumerator KickoffTransitionOn()
		{
			yield break;
		}
		
		protected override IEnumerator KickoffTransitionOff()
		{
			yield break;
		}
	}
}
