/*
 * Gives the base generic proxy an activation target: the flag-waving crowd meshes in the scene,
 * gathered under one container object. The timeline then switches every waver on or off at once by
 * toggling that container.
 */
using UnityEngine;
using UnityEngine.Timeline;

namespace DORNEMEX
{
    public class TimelineGenericActivatableProxy : BaseTimelineGenericProxy
    {
        public TimelineGenericActivatableProxy()
        {
        }

        enum ActivatableType
        {
            // Already exists in scene
            STATIC_FLAG_WAVERS = 0,
        }

        [SerializeField] ActivatableType m_type = ActivatableType.STATIC_FLAG_WAVERS;

        /// <summary>
        /// True when the name starts with any listed stem, ignoring case.
        /// </summary>
        static bool name_indicates_waver(string name)
        {
            string[] wavers =
            {
                "flagwaver",
                "CrowdMale_Body01_Dirt",
            };

            for (int i = 0; i < wavers.Length; i++)
            {
                var waver = wavers[i].ToLower();
                if (name.ToLower().StartsWith(waver))
                {
                    return (true);
                }
            }

            return (false);
        }

        /// <summary>
        /// Finds the container by name or creates it, then moves every scene object that has both a
        /// MeshFilter and a waver name under it. Later calls reuse the same container and reparent
        /// already-moved objects to it again. FindObjectsOfType returns only active objects, so
        /// inactive wavers are not gathered.
        /// </summary>
        static GameObject find_flag_wavers()
        {
            var all_objects = FindObjectsOfType(typeof(GameObject)) as GameObject[];

            /* collect all the flag waving objects in the scene and move them under one parent */
            const string rn = "Flagwavers (relocated in hierarchy)";
            var relocated_waver_go = GameObject.Find(rn);
            if (relocated_waver_go == null)
            {
                relocated_waver_go = new GameObject(rn);
            }

            if (all_objects != null)
            {
                for (int i = 0; i < all_objects.Length; i++)
                {
                    if ((all_objects[i].GetComponent<MeshFilter>() != null) &&
                        (name_indicates_waver(all_objects[i].name)))
                    {
                        all_objects[i].transform.SetParent(relocated_waver_go.transform);
                    }
                }
            }

            return (relocated_waver_go);
        }

        protected override GameObject find_target()
        {
            switch (m_type)
            {
                case ActivatableType.STATIC_FLAG_WAVERS:
                    return (find_flag_wavers());
            }
            return null;
        }

        public override TrackTypeFlags GetRequiredTracks()
        {
            return (TrackTypeFlags.ACTIVATION);
        }
    }
}
