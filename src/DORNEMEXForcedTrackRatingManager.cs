/*
 * Lets a debug menu step through a fixed table of forced track ratings. Each step pushes the
 * chosen rating to the track rating controller and reloads AI skill from the resulting effective
 * rating.
 */
using CalmeNo;
using UnityEngine;

public class DORNEMEXForcedTrackRatingManager
{
    public DORNEMEXForcedTrackRatingManager()
	{
    }
	private int m_current_idx;

    private int[] m_forced_track_rating_table =
	{
		-1,		//	NO OVERRIDE
		85,
		90,
		95,
		100,
		105
	};

	public int GetRating()
	{
		return m_forced_track_rating_table[m_current_idx];
	}

	public void CycleRating(int dir)
	{
		int sz=m_forced_track_rating_table.Length;
		// Adding sz keeps a step of -1 from going negative; for example, index 0 with dir -1 gives
		// (0+6-1)%6=5, which is 105.
		m_current_idx=(m_current_idx+sz+dir)%sz;

		DORNEMEXTrackRatingController trc=DORNEMEXOptionsHub.GetGlobal().GetTrackRatingController();
		// Only positive entries count as forced, so the -1 entry turns forcing off.
		trc.SetIsForced(m_forced_track_rating_table[m_current_idx]>0);
		trc.SetForcedRating(m_forced_track_rating_table[m_current_idx]);

		bool pre_race=false;
		trc.UpdateEffectiveRating(pre_race);

		//	Since this is a Debug Menu feature, re-init the AI right away!
		DORNEMEXGameMaster.GetGlobal().ReloadAiSkill(DORNEMEXOptionsHub.GetGlobal().GetTrackRatingController().GetEffectiveRating());
	}
}
