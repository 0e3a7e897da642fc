using UnityEngine;

namespace DORNEMEX {
	/// <summary>
	/// Holds one original and one clone at a time; calling replace again loses hold of the earlier
	/// pair.
	/// </summary>
	public class ClonedAnimatorProxyHelper {
		private GameObject m_orig_go;
		private GameObject m_clone_go;

		public ClonedAnimatorProxyHelper()
		{
		}

		public GameObject GetClone()
		{
			return m_clone_go;
		}

		// the original node, a clone version of it with an animator attached
		// to it (if needed), and the object parented to the given target.
		public GameObject ReplaceWithAnimatedClone(
			GameObject go,
			Transform parent)
		{
			if (go == null) {
				return null;
			}

			// The original stays in place but inactive so it can be restored; the clone takes its
			// place in playback.
			m_orig_go = go;
			m_clone_go = Object.Instantiate<GameObject>(m_orig_go);

			m_clone_go.transform.SetParent(parent);

			m_orig_go.SetActive(false);

			var animator = m_clone_go.GetComponent<Animator>();
			if (animator == null) {
				animator = m_clone_go.AddComponent<Animator>();
			}
			// A null controller leaves the Animator free for timeline clips to drive.
			animator.runtimeAnimatorController = null;

			return m_clone_go;
		}

		// Deletes the clone and activates the original.
		// Does NOT parent the original back to anything.
		public GameObject RevertToOriginal()
		{
			if (m_orig_go == null) {
				return null;
			}

			// DestroyImmediate, so the clone is gone at once, even in edit mode, before the
			// original shows again.
			Object.DestroyImmediate(m_clone_go);
			m_orig_go.SetActive(true);

			var r = m_orig_go;
			m_orig_go = null;
			m_clone_go = null;
			return r;
		}
	}
} // end namespace DORNEMEX
