/*
 * Serializable list of paint jobs unlocked by challenges, one entry per challenge index, each with
 * a paint job file and display name.
 */
using DORNEMEX;
using UnityEngine;
using System;

namespace DORNEMEX
{
	[Serializable]
	public class ChallengeUnlockList
	{
		[Serializable]
		public class ChallengePaintJobUnlock
		{
			public string PaintJobFile;
			public string PaintJobName;

			public ChallengePaintJobUnlock()
			{
				PaintJobFile = string.Empty;
				PaintJobName = string.Empty;
			}
		}
    
        [SerializeField]
		private ChallengePaintJobUnlock[] m_unlocks;

		public ChallengePaintJobUnlock[] GetUnlocks() { return m_unlocks; }
		/// <summary>
		/// challenge_idx indexes the array directly and must be from 0 to GetTotalLocks() - 1.
		/// </summary>
		public string GetUnlockPaintJobName( int challenge_idx ) { return m_unlocks[ challenge_idx ].PaintJobName; }
		public int GetTotalLocks() { return m_unlocks.Length; }
	}
}
