/*
 * Marks a TV camera origin and exports its horizontal position (x, z) and camera group as
 * TVCamOriginData.
 */
using NHostData;
using UnityEngine;

public class MGITVCamOrigin : MonoBehaviour {
    [SerializeField] private TVCamGroup m_group;

    public TVCamOriginData CreateData() {
        TVCamOriginData data = new TVCamOriginData();
        data.swap_pos = new CalmeNo.Point2D(transform.position.x, transform.position.z);
        data.tvcam_group = (int)m_group;
        return data;
    }
}
