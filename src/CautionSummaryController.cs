/*
 * Fills a fixed set of summary rows with a window of the race leaderboard, centred on the focus
 * car where possible and refreshed every frame. Each row gets the car's place, driver name, laps
 * down, action summary, places changed during this yellow, whether it is the focus car and whether
 * the car's persona is marked as a verified player.
 */
using System;
using UnityEngine;

public class CautionSummaryController : ACautionController
{
    [SerializeField]
    private SummaryRowController[] m_summary_rows;

    private void OnEnable()
    {
        update_rows();
    }

    private void Update()
    {
        update_rows();
    }

    private void update_rows()
    {
        DORNEMEXGameMaster dorneMexGameMaster = DORNEMEXGameMaster.GetGlobal();
        CarList carList = CarList.GetGlobal();
        PhysType.YFLeaderboard leaderboard = default(PhysType.YFLeaderboard);
        PhysDLL.YFGetLeaderboard(out leaderboard);
        // Trims the array to the reported count before sorting, so the sort and the window see
        // only live entries.
        Array.Resize<PhysType.YFLeaderboardElement>(ref leaderboard.e, leaderboard.cnt);
        // Sorts ascending by place, so index 0 is the leader.
        Array.Sort(leaderboard.e, (PhysType.YFLeaderboardElement a, PhysType.YFLeaderboardElement b) => a.place - b.place);
        // If no focus car is found, the window starts at the top.
        int focus_idx = 0;
        for (int i = 0; i < leaderboard.e.Length; i++)
        {
            if (dorneMexGameMaster.IsFocusCar(leaderboard.e[i].car))
            {
                focus_idx = i;
                break;
            }
        }
        // Centres the window and then clamps it. With 5 rows and 10 entries, focus 1 gives -1,
        // then 0 (rows 0–4), and focus 9 gives 7, then 5 (rows 5–9). With fewer entries than rows,
        // the result is 0.
        int first_idx = focus_idx - m_summary_rows.Length / 2;
        first_idx = DORNEMEXMath.iMin(leaderboard.cnt - m_summary_rows.Length, first_idx);
        first_idx = DORNEMEXMath.iMax(0, first_idx);
        for (int j = 0; j < m_summary_rows.Length; j++)
        {
            int entry_idx = j + first_idx;
            if (entry_idx < leaderboard.e.Length)
            {
                PhysType.YFLeaderboardElement entry = leaderboard.e[entry_idx];
                m_summary_rows[j].SetInformation(entry.place, carList[entry.car].driver_name, entry.laps_down, entry.action_summary, entry.place_change_during_this_yellow, dorneMexGameMaster.IsFocusCar(entry.car), carList[entry.car].persona.isVerifiedPlayer);
            }
            else
            {
                // Rows beyond the end of the leaderboard are blanked so that stale entries do not
                // linger.
                m_summary_rows[j].ClearInformation();
            }
        }
    }
}
