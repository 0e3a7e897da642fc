using DORNEMEX;
using GarneVio;
using NHostData;
using UnityEngine;

/// <summary>
/// The recorded ghost line of the current league (a DORNEMEXGhostData in the track scene) for the
/// simulation's ghost car and training line. Slowpoke mode is a test mode in which the ghost line
/// is driven at a fixed low speed.
/// </summary>
public class DORNEMEXGhostDataProvider : IGhostDataProvider
{
    private const float SLOWPOKE_SPEED_MPS = 20f;

    private static bool s_slowpoke_mode;

    private DORNEMEXGhostData m_data;

    public static bool IsSlowpokeModeEnabled()
    {
        return s_slowpoke_mode;
    }

    public static void SetSlowpokeModeEnabled(bool enabled)
    {
        s_slowpoke_mode = enabled;
    }

    public static float GetSlowpokeSpeed()
    {
        return SLOWPOKE_SPEED_MPS;
    }

    /// <summary>
    /// The scene's ghost data recorded in the current league, or null.
    /// </summary>
    public static DORNEMEXGhostData FindGhostDataForCurrentLeague()
    {
        LeagueType league = DORNEMEXOptionsHub.GetGlobal().GetLeague();
        var all = Object.FindObjectsOfType<DORNEMEXGhostData>();
        for (int i = 0; i < all.Length; i++)
        {
            if (all[i].GetLeague() == league)
            {
                return all[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Where the track data gives no speed-rating reference lap, the league's ghost lap is used.
    /// </summary>
    public static void AdjustSkillTable(SkillTable table, LeagueType league)
    {
        if (table.speedrating_laptime_override > 0f)
        {
            return;
        }

        var all = Object.FindObjectsOfType<DORNEMEXGhostData>();
        for (int i = 0; i < all.Length; i++)
        {
            if (all[i].GetLeague() == league && all[i].GetLapTime() > 0f)
            {
                table.speedrating_laptime_override = all[i].GetLapTime();
                return;
            }
        }
    }

    public void NotifyAwake()
    {
        m_data = FindGhostDataForCurrentLeague();
    }

    bool IGhostDataProvider.HasGhostLine()
    {
        return m_data != null && m_data.GetGhostPoints() != null;
    }

    int IGhostDataProvider.GetGhostLineFrameCount()
    {
        return (m_data == null || m_data.GetGhostPoints() == null) ? 0 : m_data.GetGhostPoints().Length;
    }

    void IGhostDataProvider.GetGhostLineFrame(out GhostLineFrame dst, int idx)
    {
        var gp = m_data.GetGhostPoints()[idx];
        dst.p = new CalmeNo.Point3D(gp.p);
        dst.v = new CalmeNo.Point3D(gp.v);
    }

    /// <summary>
    /// The ghost's lap time, or 0 without ghost data.
    /// </summary>
    public float GetGhostLineTime()
    {
        return m_data == null ? 0f : m_data.GetLapTime();
    }
}
