/*
 * At construction, collects every MGITVCamera and MGITVCamOrigin under the scene object named
 * MGITVCams and serves their exported data by index through ITVCamProvider. Each camera stores its
 * origin as an index into the same origin list that fills m_origin, so TVCamData.origin can be
 * passed straight to GetOrigin. Each entry keeps its GameObject name, which NotifyOnGUI shows for
 * the active TV camera.
 */
using NHostData;
using System.Collections.Generic;
using UnityEngine;

public class TVCamProvider : ITVCamProvider {
    /// <summary>
    /// Pairs exported data with its GameObject name for the debug label.
    /// </summary>
    private class NamePair<T> {
        public string name;
        public T data;

        public NamePair(string name, T data) {
            this.name = name;
            this.data = data;
        }
    }

    private const int INITIAL_CAPACITY = 32;

    private List<NamePair<TVCamData>> m_data;
    private List<NamePair<TVCamOriginData>> m_origin;

    public TVCamProvider() {
        m_data = new List<NamePair<TVCamData>>(INITIAL_CAPACITY);
        m_origin = new List<NamePair<TVCamOriginData>>(INITIAL_CAPACITY);

        var origin = find_objects_with_component<MGITVCamOrigin>();
        var cam = find_objects_with_component<MGITVCamera>();

        // If either kind is missing, both lists stay empty and every lookup returns false.
        if (origin.Count == 0 || cam.Count == 0) {
            return;
        }

        sanity_check_camdata(cam, origin);

        for (int i = 0; i < cam.Count; ++i) {
            // The delegate returns the origin's position in the origin list, or -1 when it is
            // absent.
            NamePair<TVCamData> e = new NamePair<TVCamData>(
                cam[i].name,
                cam[i].CreateData(o => origin.FindIndex(p => p == o))
            );
            m_data.Add(e);
        }

        for (int i = 0; i < origin.Count; ++i) {
            NamePair<TVCamOriginData> e = new NamePair<TVCamOriginData>(
                origin[i].name,
                origin[i].CreateData()
            );
            m_origin.Add(e);
        }
    }

    //
    // Private static functions
    //

    private static void add_objects_with_component<T>(Transform parent, List<T> l) where T : MonoBehaviour {
        // Depth-first pre-order walk: the parent's component is added before its children, so list
        // order follows the hierarchy.
        T t = parent.GetComponent<T>();
        if (t != null) {
            l.Add(t);
        }
        for (int i = 0; i < parent.childCount; ++i) {
            add_objects_with_component(parent.GetChild(i), l);
        }
    }

    private static List<T> find_objects_with_component<T>() where T : MonoBehaviour {
        List<T> res = new List<T>(INITIAL_CAPACITY);
        // Only objects under this root are searched; without it the result is empty.
        GameObject tvcams = GameObject.Find("MGITVCams");
        if (tvcams != null) {
            add_objects_with_component(tvcams.transform, res);
        }
        return res;
    }

    //
    // ITVCamProvider functions
    //

    bool ITVCamProvider.GetOrigin(out TVCamOriginData dst, int idx) {
        // Only the upper bound is checked; an index in range returns the stored data, otherwise a
        // new TVCamOriginData and false.
        bool res = idx < m_origin.Count;
        dst = res ? m_origin[idx].data : new TVCamOriginData();
        return res;
    }

    bool ITVCamProvider.GetData(out TVCamData dst, int idx) {
        bool res = idx < m_data.Count;
        dst = res ? m_data[idx].data : new TVCamData();
        return res;
    }

    private void sanity_check_camdata(List<MGITVCamera> cam, List<MGITVCamOrigin> origin) {
        for (int i = 0; i < cam.Count; ++i) {
            cam[i].SanityCheck();
            // Each camera's origin must be one of the collected origins.
            int j = origin.FindIndex(p => p == cam[i].GetOrigin());
            DORNEMEXDebug.Assert(j >= 0);
        }

        // Every origin must be used by at least one camera, otherwise Panic reports it by name.
        for (int i = 0; i < origin.Count; ++i) {
            bool found = false;
            for (int j = 0; j < cam.Count; ++j) {
                if (cam[j].GetOrigin() == origin[i]) {
                    found = true;
                    break;
                }
            }
            if (!found) {
                DORNEMEXDebug.Panic(string.Format("MGITVCamOrigin({0}) is never used.", origin[i]));
            }
        }
    }

    public void NotifyOnGUI(bool is_tv_cam_active) {
        // Sets the GUI text colour, which stays in effect for later GUI calls.
        GUI.contentColor = Color.black;
        if (is_tv_cam_active) {
            PhysType.TVCamInfo info;
            // Reads TV camera info for index 0 and treats active_camera_index as an index into
            // m_data.
            PhysDLL.CameraGetTVCamInfo(out info, 0);
            if (info.active_camera_index >= 0 && info.active_camera_index < m_data.Count) {
                GUILayout.Label(string.Format("Current TV Cam: {0}", m_data[info.active_camera_index].name));
            } else {
                GUILayout.Label("TV Cam out of range.");
            }
        } else {
            GUILayout.Label("TV Cam is inactive.");
        }
    }
}
