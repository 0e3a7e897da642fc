/*
 * Plays one looping grandstand crowd sound for this object and keeps it on the stand's outline at
 * the point nearest the camera. The stand outline is made of serialized line segments. On the
 * relayer's start callback the segments get their lengths, and a CrowdCheer audio object is
 * created only if at least one segment exists. Each update projects every viewport camera onto the
 * segments and moves the sound to the chosen point. Excitement and speed come in from outside
 * through SetParams, and pause events reach the sound through the pause controller registration.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DORNEMEX.AudioSystem;
using DORNEMEX.TrackSupport;
using DORNEMEX.Types;
using RaceCameras;

public class DORNEMEXCrowdSoundController : MonoBehaviour, IPauseListener
{
    private const string SMALL_CROWD_EVENT = "event:/Raceday/environment/crowd/crowd_grandstand_sml";
    private const string MEDIUM_CROWD_EVENT = "event:/Raceday/environment/crowd/crowd_grandstand_med";
    private const string LARGE_CROWD_EVENT = "event:/Raceday/environment/crowd/crowd_grandstand_lrg";

    [Serializable]
    public class LineSegment
    {
        [SerializeField]
        private Vector3 m_a;
        [SerializeField]
        private Vector3 m_b;

        /// <summary>
        /// Not serialized, so a deserialized segment has no length until Init or SetPoints runs.
        /// The floor of 0.1 keeps Project from dividing by zero.
        /// </summary>
        private float m_length;

        public LineSegment(Vector3 a, Vector3 b)
        {
            SetPoints(a, b);
        }

        private void set_length()
        {
            m_length = (m_b - m_a).magnitude;
            m_length = DORNEMEXMath.Max(m_length, 0.1f);
        }

        public void Init()
        {
            set_length();
        }

        public void SetPoints(Vector3 a, Vector3 b)
        {
            m_a = a;
            m_b = b;
            set_length();
        }

        public void GetPoints(out Vector3 a, out Vector3 b)
        {
            a = m_a;
            b = m_b;
        }

        /// <summary>
        /// Returns the nearest point on the segment, clamped to its ends. With a = (0,0,0), b =
        /// (10,0,0) and p = (4,3,0): length 10, dot = 4, d = 0.4, result (4,0,0). A p beyond b
        /// clamps d to 1 and returns b.
        /// </summary>
        public Vector3 Project(Vector3 p)
        {
            Vector3 ab = m_b - m_a;
            Vector3 ap = p - m_a;

            float d = Vector3.Dot(ab / m_length, ap);
            d = DORNEMEXMath.Bound(d / m_length, 0.0f, 1.0f);
            return m_a + (d * ab);
        }
    }


    [SerializeField]
    private CrowdSize m_crowd_size = CrowdSize.LARGE;
    public List<LineSegment> lines = new List<LineSegment>();

    public enum CrowdSize
    {
        SMALL,
        MEDIUM,
        LARGE,
    }

    /// <summary>
    /// Also used by DORNEMEXCrowdNoise as the level the crowd falls back to outside burnout and
    /// spotter cheers.
    /// </summary>
    public const float DEFAULT_EXCITEMENT = 0.6f;

    private class CrowdCheer
    {
        private const string CROWD_EXCITEMENT = "crowd_excitement";
        private const string VEHICLE_SPEED = "vehicle_speed";

        private DORNEMEXAudioEvent m_event;

        private GameObject m_location;
        private Transform m_xf;

        private CrowdSize m_size;

        /// <summary>
        /// Creates a child object at the parent's origin that carries the started audio event.
        /// Outside game project mode it is set at once to full excitement and a speed of 400;
        /// otherwise it starts at the given excitement and zero speed.
        /// </summary>
        public CrowdCheer(CrowdSize size, Transform parent, float excitement)
        {
            m_size = size;
            m_location = new GameObject();
            m_xf = m_location.transform;
            m_xf.SetParent(parent);
            m_xf.localPosition = new UnityEngine.Vector3(0, 0, 0);
            m_location.name = "CrowdCheer";
            m_event = new DORNEMEXAudioEvent();
            m_event.CreateInstance(get_event_string(m_size), DORNEMEXAudioEvent.CallbackMode.DISABLED);
            m_event.Play();
            m_event.AttachToGameObject(m_location);
            if (!DORNEMEX.Globals.AppManager.AppRunModeIsGameProject())
            {
                SetParams(1.0f, 400.0f);
            }
            else
            {
                SetParams(excitement, 0.0f);
            }
        }

        public void Pause(bool p)
        {
            m_event.Pause(p);
        }

        public void SetLocation(Vector3 p)
        {
            m_xf.position = p;
        }

        public void SetParams(float excitement, float vehicle_speed)
        {
            if (params_enabled())
            {
                m_event.SetParameter(CROWD_EXCITEMENT, excitement);
                m_event.SetParameter(VEHICLE_SPEED, vehicle_speed);
                m_event.FlushParameters();
            }
        }
    }

    private CrowdCheer m_cheer;

    private static bool params_enabled()
    {
        return true;
    }

    public void SetParams(float excitement, float vehicle_speed)
    {
        if (m_cheer != null)
        {
            m_cheer.SetParams(excitement, vehicle_speed);
        }
    }

    private bool m_should_show_debug_gizmos = false;
    public void ShowDebugGizmos(bool show)
    {
        m_should_show_debug_gizmos = show;
    }

    private bool m_enabled = false;

    private void Start()
    {
        MonoLazySingleton<DORNEMEXRaceMessageRelayer>.Instance.e_OnStart += cb_start;
        MonoLazySingleton<DORNEMEXRaceMessageRelayer>.Instance.e_OnUpdate += cb_update;
    }

    void OnDrawGizmos()
    {
        if (!m_should_show_debug_gizmos)
        {
            return;
        }

        Vector3 p = BaseMonoSingleton<RaceCameraPackage, RaceCameraPackage>.Instance.GetCamera(0).transform.position;

        foreach (DORNEMEXCrowdSoundController.LineSegment line in lines)
        {
            Gizmos.color = Color.green;
            Vector3 l = line.Project(p);
            Gizmos.DrawSphere(l, 5.0f);

            Gizmos.color = Color.blue;
            Gizmos.DrawLine(l, p);
        }

        Gizmos.color = Color.yellow;
        Gizmos.DrawSphere(get_closest_projection(p), 8.0f);
    }

    private void cb_start()
    {
        int line_count = lines.Count;
        // With no segments nothing is created, and cb_update returns early. get_closest_projection
        // reads lines[0], so it must not run on an empty list.
        m_enabled = (line_count > 0);

        for (int i = 0; i < line_count; ++i)
        {
            lines[i].Init();
        }

        DORNEMEXGameMaster g = DORNEMEXGameMaster.TryGlobal();
        if (m_enabled)
        {
            m_cheer = new CrowdCheer(m_crowd_size, transform, DEFAULT_EXCITEMENT);
        }

        // TryGlobal may return null, and NotifyPauseStatus also checks m_cheer, since the cheer
        // may not exist.
        DORNEMEXPauseController pc = DORNEMEXPauseController.TryGlobal();
        // TryGlobal may return null; registration is skipped when no controller exists.
        if (pc != null)
        {
            pc.Register(this);
        }
    }

    private void cb_update()
    {
        if (!m_enabled)
        {
            return;
        }

        int vp_count = DORNEMEXGameMaster.GetGlobal().GetCurrentViewportCount();
        switch (vp_count)
        {
            case 1:
                {
                    Vector3 p = BaseMonoSingleton<RaceCameraPackage, RaceCameraPackage>.Instance.GetCamera(0).transform.position;
                    m_cheer.SetLocation(get_closest_projection(p));
                }
                break;

            default:
                {
                    // The pick starts at a distant placeholder. A camera's projection replaces it
                    // when that projection is nearer to the camera than the current pick is.
                    Vector3 closest = new Vector3(10000.0f, 10000.0f, 10000.0f);
                    for (int i = 0; i < vp_count; ++i)
                    {
                        Vector3 p = BaseMonoSingleton<RaceCameraPackage, RaceCameraPackage>.Instance.GetCamera(i).transform.position;
                        Vector3 cp = get_closest_projection(p);
                        if (square_distance(p, cp) < square_distance(p, closest))
                        {
                            closest = cp;
                        }
                    }
                    m_cheer.SetLocation(closest);

                }
                break;
        }

    }

    private static string get_event_string(CrowdSize size)
    {
        switch (size)
        {
            case CrowdSize.SMALL:
                return SMALL_CROWD_EVENT;
            case CrowdSize.MEDIUM:
                return MEDIUM_CROWD_EVENT;
            case CrowdSize.LARGE:
                return LARGE_CROWD_EVENT;
            default:
                break;
        }

        // An unknown size yields null as the event path.
        return null;
    }

    void IPauseListener.NotifyPauseStatus(bool p)
    {
        if (m_cheer != null)
        {
            m_cheer.Pause(p);
        }
    }

    private Vector3 get_closest_projection(Vector3 p)
    {
        // Needs at least one segment; cb_start makes sure of this before any update uses it.
        Vector3 ret = lines[0].Project(p);
        if (lines.Count > 1)
        {
            float least = square_distance(ret, p);

            for (int i = 1; i < lines.Count; ++i)
            {
                Vector3 candidate = lines[i].Project(p);
                float candidate_dist = square_distance(candidate, p);
                // Because of the <= comparison, the later segment wins when two are equally near.
                if (candidate_dist <= least)
                {
                    least = candidate_dist;
                    ret = candidate;
                }
            }
        }

        return ret;
    }

    /// <summary>
    /// Only x and z are compared, so height differences between the camera and the stand do not
    /// affect the choice.
    /// </summary>
    private float square_distance(Vector3 a, Vector3 b)
    {
        float dx = b.x - a.x;
        float dz = b.z - a.z;
        return (dx * dx) + (dz * dz);
    }
}
