/*
 * Stores an editable polyline in the object's local space and turns it into centerline nodes with
 * widths. The editing methods take and return world positions and convert them through the
 * transform, so the stored points follow the object when it moves. CreateLinePoints makes one node
 * for each interior point from the midpoints of its two adjacent segments. It estimates the width
 * as twice the horizontal distance from the original point to the line through those midpoints.
 * CreateNodeArray flattens the nodes to 2D using x and z. Awake or StartEditing creates the list
 * before any edit.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections.ObjectModel;

public class DORNEMEXCenterline : MonoBehaviour {

    /// <summary>
    /// A world-space node position and its full width across the track.
    /// </summary>
    public class LinePoint {
        public Vector3 p;
        public float width;

        public LinePoint(Vector3 _p, float w) {
            p = _p;
            width = w;
        }
    }

    // this messes things up and makes the Road Course work really bad
    static private bool ShouldPostprocessToConstantWidth() {
        return false;
    }

    [SerializeField]
    List<Vector3> m_p;

    /// <summary>
    /// Horizontal distance in the XZ plane; height is ignored.
    /// </summary>
    private static float distance_2d(Vector3 a, Vector3 b) {
        Vector3 a_copy = new Vector3(a.x - b.x, 0f, a.z - b.z);
        return a_copy.magnitude;
    }

    void maybe_create_list() {
        if (m_p == null)
            m_p = new List<Vector3>();
    }

    void Awake() {
        maybe_create_list();
    }

    public void StartEditing() {
        maybe_create_list();
    }

    /// <summary>
    /// Returns null below two points; otherwise n points give n - 2 nodes, so two points give an
    /// empty array.
    /// </summary>
    public LinePoint[] CreateLinePoints() {
        if (m_p.Count < 2)
            return null;

        List<LinePoint> lp = new List<LinePoint>(m_p.Count);

        Vector3 prev = new Vector3(0,0,0);

        for (int i = 1; i < m_p.Count; i++) {
            // Midpoint of one segment, converted to world space after averaging.
            Vector3 ave_of_two = (m_p[i - 1] + m_p[i]) * 0.5f;

            Vector3 this_position = xform_to_world(ave_of_two);

            if (i > 1) {
                // Node position is the average of two consecutive segment midpoints, which equals
                // (a + 2b + c) / 4 for the three points a, b, c.
                Vector3 average_of_three = (this_position + prev) * 0.5f;

                float  average_width;

                {
                    // Projects the shared point onto the line through the two midpoints; if they
                    // coincide, P1 normalizes to zero and the width falls back to twice the
                    // distance from prev.
                    Vector3 P1 = this_position - prev;
                    Vector3 P2 = xform_to_world( m_p[i-1] ) - prev;
                    float d = Vector3.Dot( P1.normalized, P2 );
                    Vector3 p3 = prev + P1.normalized * d;
                    average_width = distance_2d( p3, xform_to_world( m_p[i-1] )) * 2.0f;
                }

                lp.Add(new LinePoint(average_of_three, average_width));
            }

            prev = this_position;
        }


        // assumes m_p has at least 2 points
        if (ShouldPostprocessToConstantWidth()) {
            float min_width = float.MaxValue;

            for (int i = 0; i < lp.Count; i++)
                min_width = DORNEMEXMath.Min(lp[i].width, min_width);

            Vector3 pbefore = lp[lp.Count - 1].p;

            for (int i = 0; i < lp.Count; i++) {
                Vector3 dir = lp[i].p - pbefore;
                Vector3 perp = new Vector3(-dir.z, 0, dir.x).normalized;

                float going_to_add_to_width = lp[i].width - min_width;

                pbefore = lp[i].p;

                lp[i].p = lp[i].p + perp * going_to_add_to_width * 0.5f;
                lp[i].width = min_width;
            }
        }

        return lp.ToArray();
    }


    /// <summary>
    /// Packs the world x and z into the 2D node position; returns null when CreateLinePoints does.
    /// </summary>
    public NHostData.CenterLineNode[] CreateNodeArray() {
        LinePoint[] array = CreateLinePoints();

        if (array == null)
            return null;

        NHostData.CenterLineNode[] result = new NHostData.CenterLineNode[array.Length];

        for (int i = 0; i < array.Length; i++) {
            result[i] = new NHostData.CenterLineNode();
            result[i].p.x = array[i].p.x;
            result[i].p.y = array[i].p.z;
            result[i].width = array[i].width;
        }

        return result;
    }

    Vector3 xform_to_local(Vector3 v) {
        return transform.InverseTransformPoint(v);
    }

    Vector3 xform_to_world(Vector3 v) {
        return transform.TransformPoint(v);
    }

    /// <summary>
    /// All editing entry points take world positions and store local ones.
    /// </summary>
    public void InsertPoint(int idx, Vector3 v) {
        Vector3 v_local = xform_to_local(v);

        m_p.Insert(idx, v_local);
    }

    public void ClearPoints() {
        m_p.Clear();
    }

    /// <summary>
    /// Returns the index of the new point, which is the last one.
    /// </summary>
    public int AddPoint(Vector3 v) {
        Vector3 v_local = xform_to_local(v);

        m_p.Add(v_local);

        return m_p.Count - 1;
    }

    public void SetPoint(int idx, Vector3 v) {
        Vector3 v_local = xform_to_local(v);

        m_p[idx] = v_local;
    }

    public void RemovePoint(int idx) {
        m_p.RemoveAt(idx);
    }

    // world coords
    public ReadOnlyCollection<Vector3> GetPointList() {
        // Builds a fresh converted copy, so changes to the returned list never reach m_p.
        List<Vector3> ret = new List<Vector3>(m_p.Count);

        for (int i = 0; i < m_p.Count; i++)
            ret.Add(xform_to_world(m_p[i]));

        return ret.AsReadOnly();
    }

    /// <summary>
    /// Lists with fewer than 100 points stay as they are.
    /// </summary>
    public void ReducePointCount() {
        if (m_p != null && m_p.Count < 100)
            return;

        List<Vector3> new_list = new List<Vector3>(m_p.Count / 2);

        for (int i = 0; i < m_p.Count; i++) {
            // Drops two of every four points, keeping indices where i & 3 is 2 or 3: from 0 to 7
            // it keeps 2, 3, 6 and 7.
            if ((i & 3) < 2)
                continue;

            new_list.Add(m_p[i]);
        }

        m_p = new_list;
    }

}
