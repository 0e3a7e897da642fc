/*
 * Fades a CanvasGroup, either its own or the serialized override, which starts hidden at alpha 0.
 */
using UnityEngine;
using System.Collections;

namespace DORNEMEX.UI
{
	public class FadeTransition : ATransition
	{
		[SerializeField]
		private CanvasGroup overrideCanvasGroup;

		private CanvasGroup myCanvasGroup;
		/// <summary>
		/// Alpha moves by fadeFactor per second, so at 10 a full fade takes about 0.1 seconds.
		/// </summary>
		private float fadeFactor = 10.0f;
		
		public FadeTransition() { }
		
		protected override void Start()
		{
			base.Start();
			myCanvasGroup = GetComponent<CanvasGroup>();
			if (null != overrideCanvasGroup)
			{
				myCanvasGroup = overrideCanvasGroup;
			}
			myCanvasGroup.alpha = 0;
		}
		
		/// <summary>
		/// Clamping at 1 makes the loop end exactly at full opacity.
		/// </summary>
		protected override IEnumerator KickoffTransitionOn()
		{
			while (myCanvasGroup.alpha < 1)
			{
				myCanvasGroup.alpha += Time.deltaTime * fadeFactor;
				if (myCanvasGroup.alpha > 1)
				{
					myCanvasGroup.alpha = 1;
				}
				yield return null;
			}
		}
		
		protected override IEnumerator KickoffTransitionOff()
		{
			while (myCanvasGroup.alpha > 0)
			{
				myCanvasGroup.alpha -= Time.deltaTime * fadeFactor;
				yield return null;
			}
		}
	}
}
