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

    /// <summary>
    /// Shows a window of rows centred on the focus car where possible.
    /// </summary>
    private void update_rows()
    {
        DORNEMEXGameMaster dorneMexGameMaster = DORNEMEXGameMaster.GetGlobal();
        CarList carList = CarList.GetGlobal();
        PhysType.YFLeaderboard leaderboard = default(PhysType.YFLeaderboard);
        PhysDLL.YFGetLeaderboard(out leaderboard);
        // The returned array can be larger than cnt; trimming to cnt keeps unused slots out of the
        // sort.
        Array.Resize<PhysType.YFLeaderboardElement>(ref leaderboard.e, leaderboard.cnt);
        Array.Sort(leaderboard.e, (PhysType.YFLeaderboardElement a, PhysType.YFLeaderboardElement b) => a.place - b.place);
        // If no focus car is found, the window starts at the leader.
        int num = 0;
        for (int i = 0; i < leaderboard.e.Length; i++)
        {
            if (dorneMexGameMaster.IsFocusCar(leaderboard.e[i].car))
            {
                num = i;
                break;
            }
        }
        // With 5 rows, 20 cars and the focus at index 18, 18 - 2 = 16 is clamped to 20 - 5 = 15,
        // so the last row is the last car.
        int num2 = num - m_summary_rows.Length / 2;
        num2 = DORNEMEXMath.iMin(leaderboard.cnt - m_summary_rows.Length, num2);
        // Applied after the upper clamp, so a field smaller than the row count starts at 0 and the
        // extra rows are cleared.
        num2 = DORNEMEXMath.iMax(0, num2);
        for (int j = 0; j < m_summary_rows.Length; j++)
        {
            int num3 = j + num2;
            if (num3 < leaderboard.e.Length)
            {
                PhysType.YFLeaderboardElement yFLeaderboardElement = leaderboard.e[num3];
                m_summary_rows[j].SetInformation(yFLeaderboardElement.place, carList[yFLeaderboardElement.car].driver_name, yFLeaderboardElement.laps_down, yFLeaderboardElement.action_summary, yFLeaderboardElement.place_change_during_this_yellow, dorneMexGameMaster.IsFocusCar(yFLeaderboardElement.car), carList[yFLeaderboardElement.car].persona.isVerifiedPlayer);
            }
            else
            {
                m_summary_rows[j].ClearInformation();
            }
        }
    }
}
