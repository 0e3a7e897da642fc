/*
 * Shows a scrollable window of the race leaderboard during cautions, with one LeaderRowController
 * per visible row. Each frame it reads the leaderboard from the physics library and sorts it by
 * place. It then positions the window around the focus car's row, shifted by m_shift_window, which
 * Up and Down input change and clamp_shift_window keeps inside the list. In split screen no single
 * row is used; instead the initial shift is the best place among the focus cars.
 */
using System;

using UnityEngine;

using Overlay;

public class CautionLeaderboardController : ACautionController {
    [SerializeField] private LeaderRowController[]      m_leader_rows;

    private int                                         m_shift_window;



    private static bool is_split_screen() {
        return DORNEMEXGameMaster.GetGlobal().GetPlayerCount() > 1;
    }
    /// <summary>
    /// Returns the smallest place among focus cars, or the entry count when none is a focus car.
    /// </summary>
    private static int get_place_of_leading_focus_car() {
        DORNEMEXGameMaster       gm = DORNEMEXGameMaster.GetGlobal();

        PhysType.YFLeaderboard  l;
        PhysDLL.YFGetLeaderboard(out l);

        int     place = l.cnt;

        for (int i=0; i<l.cnt; i++) {
            if (gm.IsFocusCar(l.e[i].car)) {
                place = DORNEMEXMath.iMin(place, l.e[i].place);
            }
        }

        return place;
    }


    private void    Update() {
        update_rows();
    }

    private void    OnEnable() {
        if (is_split_screen()) {
            m_shift_window = get_place_of_leading_focus_car();
        }
        else {
            m_shift_window = 0;
        }

        update_rows();
    }

    /// <summary>
    /// Up moves the window toward the leader and Down toward the back; bounds are applied on the
    /// next update_rows through clamp_shift_window.
    /// </summary>
    public void     ButtonPress(OverlayMessage b) {
        switch (b.msg) {
            case Message.Up:
            case Message.AnalogUp:      --m_shift_window; break;

            case Message.Down:
            case Message.AnalogDown:    ++m_shift_window; break;

            default:                    break;
        }
    }
    /// <summary>
    /// Centres the window on focus_idx; for example, with 7 rows, focus_idx 10 and no shift, the
    /// window starts at index 7.
    /// </summary>
    private int      get_start_idx(int focus_idx) {
        return (m_shift_window + focus_idx) - m_leader_rows.Length/2;
    }
    /// <summary>
    /// First pulls the window back so it does not run past the last entry, then forward so it does
    /// not start before 0. For example, with 20 entries, 7 rows and a start of 16, the shift drops
    /// by 3 so the window starts at 13. The second check wins, so a list shorter than the row count
    /// starts at 0.
    /// </summary>
    private void     clamp_shift_window(int focus_idx, int result_cnt) {
        int     start_idx = get_start_idx(focus_idx);

        if (start_idx > result_cnt - m_leader_rows.Length) {
            m_shift_window -= start_idx - (result_cnt - m_leader_rows.Length);
        }

        start_idx = get_start_idx(focus_idx);

        if (start_idx < 0) {
            m_shift_window -= start_idx;
        }
    }
    private void     update_rows() {
        DORNEMEXGameMaster   gm = DORNEMEXGameMaster.GetGlobal();

        PhysType.YFLeaderboard  leaders;
        PhysDLL.YFGetLeaderboard(out leaders);

        // Trim down to properly sized array
        Array.Resize(ref leaders.e, leaders.cnt);

        // Sort by place
        Array.Sort(leaders.e, ((PhysType.YFLeaderboardElement a, PhysType.YFLeaderboardElement b) => a.place - b.place));

        // Stays 0 in split screen, and also when the focus car is not in the leaderboard, so the
        // window then depends on m_shift_window alone.
        int focus_idx = 0;

        //if we are not in split, then we need to depend on Focus Cars
        //every race, we have at minimum, put the player in focus, even if they aren't in the race, so, we need to "clamp_shift_window" on that instead if they are not in the race
        if(!is_split_screen())
        {
            int     focus_car_id0 = gm.GetFocusCar(0);
            for (int i=0; i<leaders.e.Length; i++) {
                if (leaders.e[i].car == focus_car_id0) {
                    focus_idx = i;
                    break;
                }
            }
        }

        clamp_shift_window(focus_idx, leaders.cnt);

        int     start_idx = get_start_idx(focus_idx);
        
        // Holds because clamp_shift_window always ends with the start index at 0 or more.
        DORNEMEXDebug.Assert((start_idx >= 0));

        
        CarList     car_list = CarList.GetGlobal();

        for (int i=0; i<m_leader_rows.Length; i++) {
            int     test_idx = start_idx + i;
            // Rows past the end of the leaderboard are cleared rather than left showing earlier
            // data.
            if (test_idx < leaders.cnt) {
                PhysType.YFLeaderboardElement   e = leaders.e[test_idx];

                m_leader_rows[i].SetInformation(e.place, 
                                                car_list[e.car].driver_name, 
                                                e.laps_down, 
                                                e.intends_to_pit, 
                                                e.action_summary,
                                                gm.IsFocusCar(e.car),
                                                car_list[e.car].persona.isVerifiedPlayer);
            }
            else {
                m_leader_rows[i].ClearInformation();
            }
        }
    }
}
