/*
 * Overrides the global shadow distance while its object is active, with the timeline's activation
 * track switching the object. OnEnable saves the current distance and cascade split, then applies
 * 5000, 100 or 50 units for FAR, NEAR or CLOSEUP. OnDisable puts the saved values back. The object
 * is kept inactive outside the track, so the override lasts only for the clips.
 */
using UnityEngine;
using UnityEngine.Timeline;

namespace DORNEMEX
{
    public class TimelineShadowDistanceProxy : BaseTimelineTargetProxy
    {
        enum ShadowDistType
        {
            FAR = 0,
            NEAR,
            CLOSEUP,
        };

        const float FAR_DIST = 5000;
        const float NEAR_DIST = 100;
        const float CLOSEUP_DIST = 50;
        /// <summary>
        /// Marks that no distance is saved.
        /// </summary>
        const float INACTIVE_DIST = -9999;

        [SerializeField] ShadowDistType m_shadowDistance;

        float m_old_dist = INACTIVE_DIST;
        /// <summary>
        /// For FAR, the first three cascades end at 50, 100 and 750 units, which are 1%, 2% and 15%
        /// of 5000.
        /// </summary>
        readonly Vector3 FAR_CASCADES = new Vector3(0.01f, 0.02f, 0.15f);
        Vector3 m_old_cascades;

        static float get_reqd_dist(ShadowDistType t)
        {
            switch (t)
            {
                case ShadowDistType.FAR:
                    return (FAR_DIST);
                case ShadowDistType.NEAR:
                    return (NEAR_DIST);
                case ShadowDistType.CLOSEUP:
                    return (CLOSEUP_DIST);
                default:
                    // Fallback for values outside the enum.
                    return (500f);
            }
        }

        void set_active(bool b)
        {
            this.gameObject.SetActive(b);
        }

        void bind_tracks()
        {
            this.bind_object_to_timeline<ActivationTrack>(this.gameObject);

            this.set_active(false);
        }

        void unbind_tracks()
        {
            this.unbind_tracks_in_timeline<ActivationTrack>();

            this.set_active(false);
        }

        void OnEnable()
        {
            m_old_dist = QualitySettings.shadowDistance;
            m_old_cascades = QualitySettings.shadowCascade4Split;

            var new_dist = get_reqd_dist(m_shadowDistance);
            QualitySettings.shadowDistance = new_dist;

            if(m_shadowDistance == ShadowDistType.FAR)
            {
                //we need to modify the shadow cascade too to keep the shadow buffer resolution
                QualitySettings.shadowCascade4Split = FAR_CASCADES;
            }
        }

        void OnDisable()
        {
            // Only a positive saved distance is restored, because INACTIVE_DIST means OnEnable has
            // not run since the last restore. The marker is set again afterwards, so a second
            // OnDisable leaves the distance alone.
            if (m_old_dist > 0)
            {
                QualitySettings.shadowDistance = m_old_dist;
            }
            QualitySettings.shadowCascade4Split = m_old_cascades;
            m_old_dist = INACTIVE_DIST;
        }

        public override TrackTypeFlags GetRequiredTracks()
        {
            return (TrackTypeFlags.ACTIVATION);
        }

        public override void Initialize()
        {
            bind_tracks();

            this.gameObject.SetActive(false);
        }

        public override void PrepForDestruction()
        {
            unbind_tracks();

            this.gameObject.SetActive(false);
        }

        public override void Refresh()
        {
            unbind_tracks();

            find_bound_tracks();

            bind_tracks();
        }

        public override void PreSave()
        {
            unbind_tracks();
        }

        public override void PostSave()
        {
            bind_tracks();
        }
    }
}
