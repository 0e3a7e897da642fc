/*
 * Stores one recorded lap as a loop of position and velocity points kept in this object's local
 * space, together with a lap time and a league, all serialized by Unity. Points are cloned and
 * moved into local space when set, then cloned and moved back to world space when read, so the
 * caller's arrays are never changed. NotifyRecordedData stores new data and then raises
 * NewRecordedData. The static helpers turn a closed loop of points into strip vertices and
 * triangle indices for a mesh.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DORNEMEX;

public class DORNEMEXGhostData : MonoBehaviour
{
    public delegate void f_NewRecordedData();

    public event f_NewRecordedData NewRecordedData;

    /// <summary>
    /// Positions and velocities here are local to this transform; GetGhostPoints converts them back
    /// to world space.
    /// </summary>
    [SerializeField]
    private List<GhostPoint> m_p;

    [SerializeField]
    private float m_laptime;

    [SerializeField]
    private LeagueType m_league;

    [Serializable]
    public class GhostPoint
    {
        public Vector3 p;

        public Vector3 v;

        public GhostPoint(Vector3 loc, Vector3 vel)
        {
            p = loc;
            v = vel;
        }

        public void XFormToLocal(Transform t)
        {
            p = t.InverseTransformPoint(p);
            v = t.InverseTransformVector(v);
        }

        public void XFormToWorld(Transform t)
        {
            p = t.TransformPoint(p);
            v = t.TransformVector(v);
        }

        public GhostPoint Clone()
        {
            return new GhostPoint(p, v);
        }
    }

    public void SetPoints(GhostPoint[] p)
    {
        // Replaces any earlier points; each input is cloned first, so the caller's array stays in
        // world space.
        m_p = new List<GhostPoint>(p.Length);
        for (int i = 0; i < p.Length; i++)
        {
            GhostPoint g = p[i].Clone();
            g.XFormToLocal(transform);
            m_p.Add(g);
        }
    }

    public void SetLeague(LeagueType league)
    {
        m_league = league;
    }

    public void SetData(GhostPoint[] p, float laptime, LeagueType league)
    {
        SetPoints(p);
        m_laptime = laptime;
        m_league = league;
    }

    //assumed the last and first Data points can be connected by a straight
    //line (i.e. don't use this unless you are sure
    //this is true.
    public float CalculateLength()
    {
        // Starting from the last point closes the loop: for points A, B, C the sum is CA + AB +
        // BC.
        if (m_p == null || m_p.Count < 2)
        {
            return 0;
        }

        float total_length = 0;
        Vector3 old_pos = m_p[m_p.Count - 1].p;
        for (int i = 0; i < m_p.Count; ++i)
        {
            Vector3 new_pos = m_p[i].p;
            total_length += (new_pos - old_pos).magnitude;
            old_pos = new_pos;
        }

        return total_length;
    }

    public float CalculateLapTime()
    {
        if (m_p == null || m_p.Count < 2)
        {
            return 0;
        }

        float total_time = 0;
        GhostPoint prev_point = m_p[m_p.Count - 1];
        for (int i = 0; i < m_p.Count; ++i)
        {
            GhostPoint cur_point = m_p[i];
            float dist = (cur_point.p - prev_point.p).magnitude;
            // Each segment's time is its length divided by the average speed at its two ends,
            // including the closing segment from last to first.
            float speed = (cur_point.v.magnitude + prev_point.v.magnitude) / 2;
            total_time += dist / speed;
            prev_point = cur_point;
        }

        return total_time;
    }

    public void SetLapTimeToCalculatedValue()
    {
        m_laptime = CalculateLapTime();
    }

    //------------------------- Points to Mesh Conversion ----------------------

    public void NotifyRecordedData(GhostPoint[] p, float laptime, LeagueType league)
    {
        SetData(p, laptime, league);

        // The data is stored before the event is raised, so handlers already see the new points.
        if (NewRecordedData != null)
            NewRecordedData();
    }

    /// <summary>
    /// Point i owns vertices 2i (left side) and 2i+1 (right side). The strip wraps by starting from
    /// the last pair: with 6 vertices, the first triangles are (4,5,0) and (0,5,1). An odd count
    /// drops the final vertex.
    /// </summary>
    public static void EnumerateStripTris(int strip_vert_count, Action<int, int, int> tri_f)
    {
        int half_strip_vert_count = strip_vert_count / 2;

        int prev_prev_vert = (half_strip_vert_count - 1) * 2;
        int prev_vert = 1 + (half_strip_vert_count - 1) * 2;
        for (int i = 0; i < half_strip_vert_count; ++i)
        {
            int cur_prev_vert = i * 2;
            int cur_vert = 1 + i * 2;
            tri_f(prev_prev_vert, prev_vert, cur_prev_vert);
            tri_f(cur_prev_vert, prev_vert, cur_vert);
            prev_prev_vert = cur_prev_vert;
            prev_vert = cur_vert;
        }
    }

    public static void EnumerateStripVerts(GhostPoint[] l, float width, Action<Vector3, float, float, bool> vert_f)
    {
        float dist = 0;

        Vector3 prev_pos = l[l.Length - 1].p;
        // Runs Length+1 times, so point 0 is emitted again at the end with dist equal to the full
        // loop length.
        for (int i = 0; i <= l.Length; ++i)
        {
            int point_index = i % l.Length;
            Vector3 cur_pos = l[point_index].p;

            // The first forward vector points from the last point to the first, and height is
            // ignored so the strip stays level.
            Vector3 forward = cur_pos - prev_pos;
            forward.y = 0;
            forward = forward.normalized;

            // Horizontal perpendicular to forward; the true and false vertices sit half the width
            // to either side of it.
            Vector3 left = new Vector3(forward.z, 0, -forward.x);

            float speed = l[point_index].v.magnitude;

            vert_f(l[point_index].p + left * width / 2, dist, speed, true);
            vert_f(l[point_index].p - left * width / 2, dist, speed, false);

            dist += (cur_pos - prev_pos).magnitude;
            prev_pos = cur_pos;
        }
    }

    /// <summary>
    /// Returns null rather than an empty array when no points are stored.
    /// </summary>
    public GhostPoint[] GetGhostPoints()
    {
        if (m_p == null || m_p.Count == 0)
            return null;

        GhostPoint[] arr = new GhostPoint[m_p.Count];
        for (int i = 0; i < m_p.Count; i++)
        {
            arr[i] = m_p[i].Clone();
            arr[i].XFormToWorld(transform);
        }
        return arr;
    }

    public float GetLapTime()
    {
        return m_laptime;
    }

    public LeagueType GetLeague()
    {
        return m_league;
    }
}
