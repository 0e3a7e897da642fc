using UnityEngine;
using System.Collections.Generic;

namespace DORNEMEX {
[CreateAssetMenu(fileName = "NewRaceIntroClipLib.asset", menuName = "DORNEMEX/Clip Library")]
public class RaceIntroClipLibrary : ScriptableObject {
	[System.Serializable]
	public class ClipSet {
		[SerializeField]
		private List<AnimationClip> m_clips = new List<AnimationClip>();

		private List<int> m_used;

		/// <summary>
		/// Picks an unused clip at random until all are used, then picks any clip at random; an
		/// empty list throws.
		/// </summary>
		public AnimationClip GetFreshClip()
		{
			if (m_used == null) {
				m_used = new List<int>(m_clips.Count);
			}

			var avail = new List<int>(m_clips.Count);

			for (int i = 0; i < m_clips.Count; i++) {
				if (m_used.Contains(i) == false) {
					avail.Add(i);
				}
			}

			int pick = 0;

			if (avail.Count == 0) {
				// We've already used them all, so just grab a random one.
				pick = Random.Range(0, m_clips.Count);
			}
			else {
				int av = Random.Range(0, avail.Count);
				pick = avail[av];
				m_used.Add(pick);
			}

			return m_clips[pick];
		}

		public void Reset()
		{
			// Dropping the list makes every clip fresh again.
			m_used = null;
		}
	} // end class ClipSet

	/// <summary>
	/// Values are indexes into m_clipSets, so the order must match the serialized array.
	/// </summary>
	public enum ClipSetType {
		INTRO = 0,

		FINAL = 1,

		FRONT_PACK = 2,

		MID_PACK = 3,

		REAR_PACK = 4,

		// Keep this one at the bottom
		INVALID = 5
	}

	// Make sure size matches ClipSetType
	[SerializeField, Header("0: Intro 1: Final 2: Front Pack 3: Mid Pack 4: Rear Pack")]
	private RaceIntroClipLibrary.ClipSet[] m_clipSets;

	public RaceIntroClipLibrary.ClipSet GetClipSet(ClipSetType type)
	{
		int ti = (int)type;
		// No bounds check; INVALID or a short array throws.
		return m_clipSets[ti];
	}

	public void Reset()
	{
		for (int i = 0; i < m_clipSets.Length; i++) {
			m_clipSets[i].Reset();
		}
	}
} // end class RaceIntroClipLibrary
} // end namespace DORNEMEX
