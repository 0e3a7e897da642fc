using CalmeNo;
using NHostData;
using UnityEngine;

/// <summary>
/// The track's center line for the simulation, read from the scene's DORNEMEXCenterline
/// ("PhysDLLData/Centerline"). The line is closed; the start/finish line crosses it at node 0.
/// Without a center line in the scene it has no nodes and zero length.
/// </summary>
public class DORNEMEXCenterlineProvider : ICenterLineProvider
{
    private const string CENTERLINE_OBJECT = "PhysDLLData/Centerline";

    private CenterLineNode[] m_nodes = new CenterLineNode[0];

    public void NotifyAwake()
    {
        var cl = DORNEMEXUtil.FindObjectComponent<DORNEMEXCenterline>(CENTERLINE_OBJECT);
        if (cl == null)
        {
            return;
        }

        var nodes = cl.CreateNodeArray();
        if (nodes != null)
        {
            m_nodes = nodes;
        }
    }

    public float GetLineLength()
    {
        float len = 0f;
        for (int i = 0; i < m_nodes.Length; i++)
        {
            len += CalmeNo.Util.DistanceBetween(m_nodes[i].p, m_nodes[(i + 1) % m_nodes.Length].p);
        }
        return len;
    }

    /// <summary>
    /// World-space bounds of the line's nodes (on the ground plane, y = 0).
    /// </summary>
    public Bounds GetBounds()
    {
        if (m_nodes.Length == 0)
        {
            return new Bounds(Vector3.zero, Vector3.zero);
        }

        var b = new Bounds(new Vector3(m_nodes[0].p.x, 0f, m_nodes[0].p.y), Vector3.zero);
        for (int i = 1; i < m_nodes.Length; i++)
        {
            b.Encapsulate(new Vector3(m_nodes[i].p.x, 0f, m_nodes[i].p.y));
        }
        return b;
    }

    int ICenterLineProvider.GetNodeCount()
    {
        return m_nodes.Length;
    }

    void ICenterLineProvider.GetNode(out CenterLineNode dst, int idx)
    {
        dst = m_nodes[idx];
    }

    /// <summary>
    /// Across the track at node 0: from its left edge to its right edge.
    /// </summary>
    void ICenterLineProvider.GetSFLine(out Segment2D sf)
    {
        sf = new Segment2D();
        if (m_nodes.Length < 2)
        {
            return;
        }

        Point2D p = m_nodes[0].p;
        Point2D dir = CalmeNo.Util.Normalize(new Point2D(m_nodes[1].p.x - p.x, m_nodes[1].p.y - p.y));
        Point2D right = CalmeNo.Util.TurnRight(dir);
        float half = m_nodes[0].width * 0.5f;
        sf.a = Point2D.AddScaled(p, right, -half);
        sf.b = Point2D.AddScaled(p, right, half);
    }
}
