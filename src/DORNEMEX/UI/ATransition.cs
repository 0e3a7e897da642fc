/*
 * Base for screen transitions: callers yield on TransitionOn or TransitionOff, which run the
 * subclass's kickoff coroutine on this component and finish when it does.
 */
using UnityEngine;
using System.Collections;

namespace DORNEMEX.UI
{
	[DisallowMultipleComponent]
	public abstract class ATransition : MonoBehaviour
	{
		protected ATransition() { }
		
		protected virtual void Start()
		{
		}
		
		public virtual IEnumerator TransitionOn()
		{
			yield return StartCoroutine(KickoffTransitionOn());
		}
		
		public virtual IEnumerator TransitionOff()
		{
			yield return StartCoroutine(KickoffTransitionOff());
		}
		
		protected abstract IEnumerator KickoffTransitionOn();
		protected abstract IEnumerator KickoffTransitionOff();
	}
}
