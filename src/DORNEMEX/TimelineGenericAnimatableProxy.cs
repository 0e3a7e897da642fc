/*
 * Gives the base generic proxy an animation target: the light under the scene's sky box, so a
 * timeline can animate scene lighting.
 */
using UnityEngine;

namespace DORNEMEX
{
    public class TimelineGenericAnimatableProxy : BaseTimelineGenericProxy
    {
        public TimelineGenericAnimatableProxy()
        {
        }

        enum AnimatableType
        {
            // Already exists in scene
            SKY_LIGHT = 0,
        }

        [SerializeField] AnimatableType m_type = AnimatableType.SKY_LIGHT;

        /// <summary>
        /// Uses the first DORNEMEXSkyBox found and the first Light on it or its children; returns
        /// null when either is missing.
        /// </summary>
        static GameObject find_skybox_light()
        {
            DORNEMEXSkyBox skybox_go = DORNEMEXSkyBox.FindObjectOfType<DORNEMEXSkyBox>();
            if (skybox_go != null)
            {
                var light = skybox_go.GetComponentInChildren<Light>();
                if (light != null)
                {
                    return light.gameObject;
                }
            }

            return (null);
        }

        protected override GameObject find_target()
        {
            switch (m_type)
            {
                case AnimatableType.SKY_LIGHT:
                    return (find_skybox_light());
            }
            return null;
        }

        public override TrackTypeFlags GetRequiredTracks()
        {
            return (TrackTypeFlags.ANIMATION);
        }
    }
}
