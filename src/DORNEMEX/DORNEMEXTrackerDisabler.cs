/*
 * Deactivates the FPS and memory tracker objects at Start when Policy reports a release build.
 * Either reference is skipped if it is unassigned.
 */
using UnityEngine;

namespace DORNEMEX
{
	public class DORNEMEXTrackerDisabler : MonoBehaviour
	{
		[SerializeField]
		private GameObject m_fpsTracker;

		[SerializeField]
		private GameObject m_memTracker;

		private bool should_disable()
		{
			return Policy.IsReleaseBuild();
		}

		private void Start()
		{
			if (should_disable())
			{
				if (m_fpsTracker != null)
				{
					m_fpsTracker.SetActive(false);
				}
				if (m_memTracker != null)
				{
					m_memTracker.SetActive(false);
				}
			}
		}
	}
}
