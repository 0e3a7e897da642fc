/*
 * Describes a scene-placed TV camera, checks its inspector settings and exports them as TVCamData.
 * TVCamProvider calls SanityCheck, then CreateData with a lookup that turns the origin component
 * into an index.
 */
using NHostData;
using UnityEngine;

public class MGITVCamera : MonoBehaviour {
    //
    // Inspector variables
    //

    [SerializeField] private MGITVCamOrigin m_origin;
    [SerializeField] private TVCameraType m_type;
    [SerializeField] private float m_fov;
    [SerializeField] private Transform m_boom;
    [SerializeField] private float m_boom_fov;
    [SerializeField] private bool m_funky_fov;
    [SerializeField] private bool m_shakey;
    [SerializeField] private bool m_rumble;
    [SerializeField] private bool m_hermite_boom;

    //
    // Member functions
    //

    private void panic(string msg, params object[] o) {
    }

    public void SanityCheck() {
        if (m_origin == null) {
            panic("origin is null");
        }

        // Field of view must lie within 0.5 to 179.5.
        if (m_fov < 0.5f || m_fov > 179.5f) {
            panic("fov is out of range");
        }

        if (m_boom != null) {
            // The boom fov is only checked when a boom transform is set.
            if (m_boom_fov < 0.5f || m_boom_fov > 179.5f) {
                panic("BOOM fov is out of range");
            }
        }
    }

    public MGITVCamOrigin GetOrigin() { return m_origin; }
    public Transform GetBoom() { return m_boom; }

    public delegate int get_origin_index_f(MGITVCamOrigin o);
    public TVCamData CreateData(get_origin_index_f get_origin_index) {
        TVCamData data = new TVCamData();
        // The caller's delegate maps the origin to an index; a negative result means it was not
        // found.
        data.origin = get_origin_index(m_origin);
        if (data.origin < 0)
            panic("Can't get origin index");
        data.cam_type = (int)m_type;
        data.pt = new CalmeNo.Point3D(transform.position);
        data.rot = new CalmeNo.Quat(transform.rotation);
        data.fov = m_fov;
        data.is_boom = m_boom != null;
        if (m_boom != null) {
            data.boom_end_pt = new CalmeNo.Point3D(m_boom.position);
            data.boom_end_rot = new CalmeNo.Quat(m_boom.rotation);
            data.boom_end_fov = m_boom_fov;
        } else {
            data.boom_end_pt = data.pt;
            data.boom_end_rot = data.rot;
            data.boom_end_fov = data.fov;
        }
        data.funky_fov = m_funky_fov;
        data.shakey = m_shakey;
        data.rumble = m_rumble;
        data.hermite_boom = m_hermite_boom;
        return data;
    }
}
