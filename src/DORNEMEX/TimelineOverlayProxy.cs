/*
 * Shows a named cutscene overlay while this proxy's object is active, with the timeline's
 * activation track switching the object on and off. OnEnable sets the overlay's focused car and
 * makes the overlay visible; OnDisable hides it. Initialize looks up the overlay, binds the track
 * and starts the object inactive. Refresh and the save hooks rebind the track.
 */
using Overlay;
using DORNEMEX.VictorySequenceManager;
using UnityEngine;

namespace DORNEMEX
{
    public class TimelineOverlayProxy : BaseTimelineTargetProxy
    {
        public TimelineOverlayProxy()
        {
        }

        public static readonly string NONE = "None";

        CutSceneOverlay m_cs;

        [SerializeField] string m_overlay_name = NONE;
        [SerializeField, HideInInspector] string m_base_name = string.Empty;

        [SerializeField] VSSelectDriver.FocusType m_focus;

        /// <summary>
        /// Renames the object to the base name plus the overlay name in brackets, then hides the
        /// overlay so it shows only while the track holds the object active.
        /// </summary>
        void bind_track()
        {
            this.name = string.Format("{0} [{1}]", m_base_name, m_overlay_name);

            this.bind_object_to_timeline<UnityEngine.Timeline.ActivationTrack>(this.gameObject);

            this.set_active(false);
        }

        void unbind_tracks()
        {
            this.unbind_tracks_in_timeline<UnityEngine.Timeline.ActivationTrack>();
        }

        /// <summary>
        /// Does nothing when no CutSceneOverlay was found or the overlay name is "None". The focus
        /// is set before showing so the overlay opens on the chosen car.
        /// </summary>
        void set_active(bool active)
        {
            if (m_cs != null)
            {
                if ((m_overlay_name != NONE))
                {
                    if(active)
                    {
                        m_cs.MaybeSetFocusedCar(m_overlay_name, m_focus);
                    }
                    m_cs.SetVisibility(m_overlay_name, active);
                }
            }
        }

        public VSSelectDriver.FocusType GetFocusType()
        {
            return (m_focus);
        }

        void OnEnable()
        {
            set_active(true);
        }

        void OnDisable()
        {
            set_active(false);
        }

        public override TrackTypeFlags GetRequiredTracks()
        {
            return (TrackTypeFlags.ACTIVATION);
        }

        public override void SetName(string n)
        {
            m_base_name = n;
            base.SetName(n);
        }

        public override void Initialize()
        {
            m_cs = CutSceneOverlay.TryGlobal();

            bind_track();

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

            bind_track();
        }

        public override void PreSave()
        {
            unbind_tracks();
        }

        public override void PostSave()
        {
            bind_track();
        }
    }
}
