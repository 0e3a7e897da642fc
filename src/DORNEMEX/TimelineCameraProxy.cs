/*
 * Clones a cutscene camera for a timeline and drives the clone through the proxy's animation
 * track. It picks race intro clips and a parent object from the current race state. Initialize
 * first swaps the animation clips for ones from the race intro library, chosen by segment and, for
 * story segments, by the place of the story's target car. It then creates an inactive fade helper
 * and calls acquire_camera. acquire_camera clones the camera under the chosen parent, binds the
 * clone to the animation track and builds activation tracks whose clips follow the animation
 * clips. release_camera undoes the bindings, tracks and clone, and Refresh, PreSave and PostSave
 * pair it with the acquire steps.
 */
using DORNEMEX.VictorySequenceManager;
using UnityEngine;
using UnityEngine.Timeline;

namespace DORNEMEX
{
    public class TimelineCameraProxy : BaseTimelineTargetProxy
    {
        public TimelineCameraProxy()
        {
        }

        /// <summary>
        /// Which part of the race intro this shot belongs to; it picks the clip set and the default
        /// parenting. STORY_1 to STORY_3 map to active race stories 0 to 2 by subtracting one from
        /// the enum value.
        /// </summary>
        public enum RaceIntroSegment
        {
            NONE = 0,
            STORY_1,
            STORY_2,
            STORY_3,
            FINAL,
            INTRO,
            LONG_INTRO,
        }

        /// <summary>
        /// CAR_X is the car in place ParentingData.car + 1, PLAYER_0 is the car returned by
        /// GetPlayerCarOrAnyCar(0), and STORY_n is the target car of active story n - 1.
        /// </summary>
        public enum ParentingTarget
        {
            NONE = 0,
            CAR_X,
            PLAYER_0,
            STORY_1,
            STORY_2,
            STORY_3,
        }

        /// <summary>
        /// DEFAULT defers to the segment defaults. STATIC parents the clone to this proxy and uses
        /// the target only for its starting transform. ATTACHED parents the clone to the target
        /// itself.
        /// </summary>
        public enum ParentingBehavior
        {
            DEFAULT = 0,
            STATIC,
            ATTACHED,
        }

        [System.Serializable] public struct ParentingData
        {
            public ParentingBehavior behavior;
            public ParentingTarget target;
            /// <summary>
            /// Zero-based place offset, read only for CAR_X: 0 means the car in first place.
            /// </summary>
            public int car;
        }

        const int VIEWPORT = 0;

        /// <summary>
        /// First and last story segments in the enum.
        /// </summary>
        public const RaceIntroSegment STORY_FIRST = RaceIntroSegment.STORY_1;
        public const RaceIntroSegment STORY_LAST = RaceIntroSegment.STORY_3;

        [SerializeField] RaceIntroSegment m_raceIntroSegment;
        /// <summary>
        /// Inspector override; while its behavior is DEFAULT, get_parenting_data replaces it with
        /// the defaults for m_raceIntroSegment.
        /// </summary>
        [SerializeField] ParentingData m_parentingData = new ParentingData();

        /// <summary>
        /// Fixed switch that Initialize checks together with
        /// CutSceneSupport.disableRandomizingRaceIntroClips before replacing clips.
        /// </summary>
        static bool please_randomize_clips()
        {
            return true;
        }

        #region Parenting Helpers

        /// <summary>
        /// Linear scan over car indices 0 to car_count - 1 for the car whose place equals pos;
        /// returns -1 when no car holds that place.
        /// </summary>
        static int find_car_by_pos(DORNEMEXPhysXProvider px, int pos, int car_count)
        {
            for (int i = 0; i < car_count; i++)
            {
                if (px.GetCarPlace(i) == pos)
                {
                    return (i);
                }
            }

            return (-1);
        }

        static GameObject get_car_go_by_pos(DORNEMEXPhysXProvider px, int pos, int car_count)
        {
            // The place is clamped before the search. The upper bound is car_count, the last
            // place.
            pos = DORNEMEXMath.iBound(pos, 1, car_count);

            var car_idx = find_car_by_pos(px, pos, car_count);
            return px.GetCarGameObject(car_idx);
        }

        /// <summary>
        /// Transform of the car in place 1 among all racing cars.
        /// </summary>
        static Transform get_leader_xform()
        {
            var px = DORNEMEXPhysXProvider.GetGlobal();
            var cl = CarList.GetGlobal();

            var go = get_car_go_by_pos(px, 1, cl.GetRacingCarCount());

            return go.transform;
        }

        /// <summary>
        /// Story segments attach to their story's car, FINAL attaches to the player's car, and
        /// INTRO starts static at car 0, which is place 1. NONE, LONG_INTRO and any other value
        /// stay static with no target. The car field stays 0 unless a case sets it.
        /// </summary>
        static ParentingData get_default_parenting_data_for_segment(RaceIntroSegment ris)
        {
            ParentingData pd;

            pd = new ParentingData();

            switch (ris)
            {
                case RaceIntroSegment.NONE:
                    pd.behavior = ParentingBehavior.STATIC;
                    pd.target = ParentingTarget.NONE;
                    break;
                case RaceIntroSegment.STORY_1:
                    pd.behavior = ParentingBehavior.ATTACHED;
                    pd.target = ParentingTarget.STORY_1;
                    break;
                case RaceIntroSegment.STORY_2:
                    pd.behavior = ParentingBehavior.ATTACHED;
                    pd.target = ParentingTarget.STORY_2;
                    break;
                case RaceIntroSegment.STORY_3:
                    pd.behavior = ParentingBehavior.ATTACHED;
                    pd.target = ParentingTarget.STORY_3;
                    break;
                case RaceIntroSegment.FINAL:
                    pd.behavior = ParentingBehavior.ATTACHED;
                    pd.target = ParentingTarget.PLAYER_0;
                    break;
                case RaceIntroSegment.INTRO:
                    pd.behavior = ParentingBehavior.STATIC;
                    pd.target = ParentingTarget.CAR_X;
                    pd.car = 0;
                    break;
                default:
                    pd.behavior = ParentingBehavior.STATIC;
                    pd.target = ParentingTarget.NONE;
                    break;
            }

            return (pd);
        }

        /// <summary>
        /// Clamps the index to the active story range. With 2 active stories, STORY_3 asks for
        /// index 2 and gets 1, so it reuses the second story's car. With no active stories the
        /// upper bound is -1, so callers check the count first, as get_race_story_target_xf does.
        /// </summary>
        static int bounded_story_idx(int story_idx)
        {
            var num_active_stories = RaceStoryManager.Instance.GetNumActiveStories();

            return (DORNEMEXMath.iBound(story_idx, 0, num_active_stories - 1));
        }

        /// <summary>
        /// Returns null when no story is active; get_parent_obj then falls back to the proxy's own
        /// object.
        /// </summary>
        static Transform get_race_story_target_xf(int story_idx)
        {
            var num_active_stories = RaceStoryManager.Instance.GetNumActiveStories();

            if (num_active_stories > 0)
            {
                var i = bounded_story_idx(story_idx);
                var rs = RaceStoryManager.Instance.GetActiveStory(i);

                return (DORNEMEXPhysXProvider.GetGlobal().GetCarGameObject(rs.GetTargetCar()).transform);
            }

            return (null);
        }

        /// <summary>
        /// Starting transform for a STATIC clone. NONE gives null, and so do story targets when no
        /// story is active.
        /// </summary>
        static Transform get_target_xf(ParentingData pd)
        {
            var px = DORNEMEXPhysXProvider.GetGlobal();

            Transform xf = null;

            switch (pd.target)
            {
                case ParentingTarget.NONE:
                    break;
                case ParentingTarget.CAR_X:
                    {
                        // pd.car is bounded to 0..car count and turned into a one-based place, and
                        // get_car_go_by_pos clamps it again. Example with 8 cars: car 0 gives
                        // place 1, while car 8 gives place 9, which is clamped back to 8.
                        var car_idx = DORNEMEXMath.iBound(pd.car, 0, CarList.GetGlobal().GetRacingCarCount());
                        xf = get_car_go_by_pos(px, car_idx + 1, CarList.GetGlobal().GetRacingCarCount()).transform;
                    }
                    break;
                case ParentingTarget.PLAYER_0:
                    xf = px.GetCarGameObject(DORNEMEXGameMaster.GetGlobal().GetPlayerCarOrAnyCar(0)).transform;
                    break;
                case ParentingTarget.STORY_1:
                    xf = get_race_story_target_xf(0);
                    break;
                case ParentingTarget.STORY_2:
                    xf = get_race_story_target_xf(1);
                    break;
                case ParentingTarget.STORY_3:
                    xf = get_race_story_target_xf(2);
                    break;
            }

            return (xf);
        }

        /// <summary>
        /// The inspector data wins unless its behavior is DEFAULT. The segment defaults always set
        /// STATIC or ATTACHED.
        /// </summary>
        ParentingData get_parenting_data()
        {
            var pd = m_parentingData;

            if (pd.behavior == ParentingBehavior.DEFAULT)
            {
                pd = get_default_parenting_data_for_segment(m_raceIntroSegment);
            }

            return (pd);
        }

        /// <summary>
        /// STATIC keeps the clone on this proxy. ATTACHED resolves the target to a car object, and
        /// story targets fall back to this proxy when no story is active.
        /// </summary>
        GameObject get_parent_obj()
        {
            var px = DORNEMEXPhysXProvider.GetGlobal();
            var gm = DORNEMEXGameMaster.GetGlobal();
            var pd = get_parenting_data();

            switch (pd.behavior)
            {
                case ParentingBehavior.DEFAULT:
                case ParentingBehavior.STATIC:
                    // attach to self (by default, or if told to)
                    return gameObject;
                case ParentingBehavior.ATTACHED:
                    switch (pd.target)
                    {
                        case ParentingTarget.NONE:
                            return (gameObject);
                        case ParentingTarget.CAR_X:
                            {
                                var car_idx = DORNEMEXMath.iBound(pd.car, 0, CarList.GetGlobal().GetRacingCarCount());
                                return get_car_go_by_pos(px, car_idx + 1, CarList.GetGlobal().GetRacingCarCount());
                            }
                        case ParentingTarget.PLAYER_0:
                            {
                                var car_idx = gm.GetPlayerCarOrAnyCar(0);
                                return px.GetCarGameObject(car_idx);
                            }
                        case ParentingTarget.STORY_1:
                            return (get_race_story_target_xf(0)?.gameObject ?? gameObject);
                        case ParentingTarget.STORY_2:
                            return (get_race_story_target_xf(1)?.gameObject ?? gameObject);
                        case ParentingTarget.STORY_3:
                            return (get_race_story_target_xf(2)?.gameObject ?? gameObject);
                        default:
                            return gameObject;
                    }
                default:
                    return gameObject;
            }
        }

        #endregion

        /// <summary>
        /// Clone made by acquire_camera and destroyed in release_camera.
        /// </summary>
        GameObject m_cloned_camera_obj;

        /// <summary>
        /// Activation tracks rebuilt on each acquire_camera. The camera track switches the clone on
        /// for each whole shot, and the fader track switches m_fade_obj on over the tail of each
        /// shot.
        /// </summary>
        ActivationTrack m_fader_act_track;
        ActivationTrack m_cam_act_track;
        /// <summary>
        /// Inactive child carrying a TimelineFadeObject. It is created in Initialize when missing
        /// and destroyed in PrepForDestruction.
        /// </summary>
        GameObject m_fade_obj;

        #region Misc Helpers

        /// <summary>
        /// Creates a track of type T and copies the timing of each clip on the proxy's animation
        /// track into a default clip on it. With span_clips, each new clip covers only the last
        /// FadeDuration plus 0.66 s of its shot. Example: a clip at 10 s lasting 5 s with a fade
        /// duration of 0.5 s yields a clip starting at 13.84 s and lasting 1.16 s. Returns null if
        /// the track cannot be created, and a track with no clips if there is no animation track.
        /// </summary>
        T make_matching_track<T>(string name, bool span_clips) where T : TrackAsset, new()
        {
            var fd = VSFade.FadeDuration();
            var tfw = TimelineFadeObject.GetWaitTime();

            var t = create_track<T>(name);
            if (t != null)
            {
                var at = find_proxy_child<AnimationTrack>();
                if (at != null)
                {
                    var clips = at.GetClips();

                    foreach (var c in clips)
                    {
                        var c_new = t.CreateDefaultClip();

                        if (span_clips)
                        {
                            c_new.start = c.start + c.duration - fd - tfw;
                            c_new.duration = fd + tfw;
                        }
                        else
                        {
                            c_new.start = c.start;
                            c_new.duration = c.duration;
                        }
                    }
                }

                return (t);
            }

            return ((T)null);
        }

        #endregion

        #region Camera Cloning

        void acquire_camera()
        {
            var pd = get_parenting_data();

            // Only STATIC needs a starting transform; an ATTACHED clone takes its pose from its
            // parent.
            var init_xf = pd.behavior == ParentingBehavior.STATIC ? get_target_xf(pd) : (Transform)null;
            var clone = (GameObject)CutSceneCameraCloner.CloneCamera(this.name, get_parent_obj().transform, init_xf);
            // A failed clone returns here, before any existing track is touched.
            if (clone == null)
            {
                return;
            }

            // Every activation track on the proxy is removed, not only the two fields, so tracks
            // left by an earlier acquire are dropped before new ones are built.
            this.delete_all_tracks_of_type<ActivationTrack>();

            var clone_anim = CutSceneCameraCloner.GetAnimatableClone(clone);
            var clone_activator = CutSceneCameraCloner.GetActivatableClone(clone);

            // The animation track drives the animatable part of the clone, and the camera
            // activation track below switches the activatable part.
            bind_object_to_timeline<AnimationTrack>(clone_anim);

            if (m_cam_act_track != null)
            {
                delete_track(m_cam_act_track);
                m_cam_act_track = null;
            }

            m_cam_act_track = make_matching_track<ActivationTrack>("CameraActivation", span_clips: false);
            bind_object_to_timeline(m_cam_act_track, clone_activator);

            // With fade objects disabled, no fader track is made.
            if (!CutSceneSupport.disableCameraFadeObjects)
            {
                if (m_fader_act_track != null)
                {
                    delete_track(m_fader_act_track);
                    m_fader_act_track = null;
                }

                m_fader_act_track = make_matching_track<ActivationTrack>("FaderActivation", span_clips: true);
                // m_fade_obj is created in Initialize before this runs; without it the fader track
                // stays unbound.
                if ((m_fader_act_track != null) && (m_fade_obj != null))
                {
                    bind_object_to_timeline(m_fader_act_track, m_fade_obj);
                }
            }

            m_cloned_camera_obj = clone;
        }

        /// <summary>
        /// Reverses acquire_camera: unbinds both track types, deletes the generated activation
        /// tracks and destroys the clone.
        /// </summary>
        void release_camera()
        {
            this.unbind_tracks_in_timeline<AnimationTrack>();
            this.unbind_tracks_in_timeline<ActivationTrack>();

            if (m_fader_act_track != null)
            {
                delete_track(m_fader_act_track);
                m_fader_act_track = null;
            }

            if (m_cam_act_track != null)
            {
                delete_track(m_cam_act_track);
                m_cam_act_track = null;
            }

            if (m_cloned_camera_obj != null)
            {
                DestroyImmediate(m_cloned_camera_obj);
            }
        }

        #endregion

        #region Race Intro Support

        /// <summary>
        /// Story segments subtract one to get the active story index, then pick a set by the target
        /// car's place within thirds of the field. With 10 racing cars a third is 3, so places
        /// below 3 give FRONT_PACK, 3 to 5 give MID_PACK and 6 or more give REAR_PACK. Fewer than 3
        /// cars make the third 0, so every car gets REAR_PACK. A story index at or past the active
        /// count, or a null story, gives INVALID.
        /// </summary>
        static RaceIntroClipLibrary.ClipSetType get_clip_set_type_for_segment(RaceIntroSegment seg)
        {
            switch (seg)
            {
                case RaceIntroSegment.INTRO:
                    return RaceIntroClipLibrary.ClipSetType.INTRO;
                case RaceIntroSegment.FINAL:
                    return RaceIntroClipLibrary.ClipSetType.FINAL;
                default:
                    {
                        var story_idx = ((int)seg) - 1;
                        var num_active_stories = RaceStoryManager.Instance.GetNumActiveStories();

                        if (story_idx < num_active_stories)
                        {
                            var rs = RaceStoryManager.Instance.GetActiveStory(story_idx);
                            if (rs != null)
                            {
                                var car_idx = rs.GetTargetCar();
                                var px = DORNEMEXPhysXProvider.GetGlobal();
                                var position_idx = px.GetCarPlace(car_idx);
                                var cl = CarList.GetGlobal();
                                var n_cars = cl.GetRacingCarCount();
                                var n_cars_per_third = n_cars / 3;

                                if (position_idx < n_cars_per_third)
                                {
                                    return RaceIntroClipLibrary.ClipSetType.FRONT_PACK;
                                }
                                else if (position_idx < (n_cars_per_third * 2))
                                {
                                    return RaceIntroClipLibrary.ClipSetType.MID_PACK;
                                }
                                else
                                {
                                    return RaceIntroClipLibrary.ClipSetType.REAR_PACK;
                                }
                            }
                        }
                    }
                    break;
            }

            return RaceIntroClipLibrary.ClipSetType.INVALID;
        }

        /// <summary>
        /// Each old clip is swapped for a library clip of the chosen set, and the library is asked
        /// once per clip. An INVALID set leaves the track untouched.
        /// </summary>
        void set_race_intro_clips()
        {
            var clip_set_type = get_clip_set_type_for_segment(m_raceIntroSegment);
            if (clip_set_type != RaceIntroClipLibrary.ClipSetType.INVALID)
            {
                var at = find_proxy_child<AnimationTrack>();
                if (at != null)
                {
                    // Replace the clips within at. Preserves clip start time and duration.

                    var old_clips = at.GetClips();
                    foreach (var c in old_clips)
                    {
                        var new_clip = at.CreateClip(CutSceneManager.Instance.GetRaceIntroClip(clip_set_type));

                        new_clip.start = c.start;
                        new_clip.duration = c.duration;

                        var timeline = get_timeline();
                        timeline.DeleteClip(c);
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Only the fader activation track is deleted here.
        /// </summary>
        void OnDestroy()
        {
            if (m_fader_act_track != null)
            {
                delete_track(m_fader_act_track);
            }
        }

        public RaceIntroSegment GetRaceIntroSegment()
        {
            return m_raceIntroSegment;
        }

        public AnimationTrack GetAnimationTrack()
        {
            return find_proxy_child<AnimationTrack>();
        }

        #region Base Implementation

        public override TrackTypeFlags GetRequiredTracks()
        {
            return TrackTypeFlags.ANIMATION;
        }

        /// <summary>
        /// Clip replacement runs before acquire_camera so that the activation tracks copy the
        /// timing of the new clips.
        /// </summary>
        public override void Initialize()
        {
            if (!please_randomize_clips() || CutSceneSupport.disableRandomizingRaceIntroClips || m_raceIntroSegment == RaceIntroSegment.NONE)
            {
                // Do not alter clip
            }
            else
            {
                set_race_intro_clips();
            }

            // The helper is created only when missing and is kept across Refresh. Because it
            // starts inactive, TimelineFadeObject.OnEnable, which starts the fade, runs only when
            // the fader track enables it.
            if (m_fade_obj == null)
            {
                m_fade_obj = new GameObject("Camera Fade Helper");

                // add empty parent so we know what grounds it
                m_fade_obj.transform.SetParent(this.transform);

                // start inactive until triggered
                m_fade_obj.SetActive(false);
                var tfo = m_fade_obj.AddComponent<TimelineFadeObject>();
                tfo.Initialize();
            }

            acquire_camera();
        }

        public override void PrepForDestruction()
        {
            if (m_fade_obj != null)
            {
                DestroyImmediate(m_fade_obj);
                m_fade_obj = null;
            }

            release_camera();
        }

        /// <summary>
        /// Rebuilds the camera without picking new clips or recreating the fade helper.
        /// </summary>
        public override void Refresh()
        {
            release_camera();
            find_bound_tracks();
            acquire_camera();
        }

        /// <summary>
        /// Tears down the fade helper, clone and generated tracks before a save. PostSave rebuilds
        /// them through Initialize, which also picks clips again unless randomizing is disabled.
        /// </summary>
        public override void PreSave()
        {
            PrepForDestruction();
        }

        public override void PostSave()
        {
            Initialize();
        }

        #endregion
    }
}
