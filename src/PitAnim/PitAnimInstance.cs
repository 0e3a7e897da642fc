using UnityEngine;

namespace PitAnim
{
    /// <summary>
    /// Stands in for the player's car during a pit stop. Init hides the real car and hands the
    /// child camera's transform to the race camera override. Terminate shows the car again and ends
    /// the override.
    /// </summary>
    public class PitAnimInstance : MonoBehaviour, IPitAnimInstance
    {
        PitAnimFinishedNotifier m_fn;
        int m_viewport_idx;
        Camera m_anim_cam;
        private int m_player_car_idx;
        private GameObject m_real_car;
        System.Action m_external_anim_over_delegate;
        /// <summary>
        /// Seconds spent paused so far. AdjustSpeed subtracts this so that paused time does not
        /// count as animation progress.
        /// </summary>
        float m_time_spent_paused; 
        /// <summary>
        /// -1 means no pause is pending, so a resume without a matching pause adds nothing.
        /// </summary>
        float m_time_at_pause = -1.0f;
        bool m_is_alive = true;

        void IPitAnimInstance.Init(int player_idx)
        {
            m_viewport_idx = Overlay.OverlayHelper.GetDefaultViewportForPlayer(player_idx);

            // ensure all children are active
            DORNEMEXGameMaster gm = DORNEMEXGameMaster.GetGlobal();
            for (int i = 0; i < transform.childCount; ++i)
            {
                GameObject g = transform.GetChild(i).gameObject;
                g.SetActive(true);
            }

            // find cam
            m_anim_cam = GetComponentInChildren<Camera>();

            // init camera override
            RaceCameras.RaceCameraPackage.Instance.BeginOverrideParentTransform(
                m_viewport_idx,
                m_anim_cam.transform);
            // Only the transform is handed to the race camera override, so this camera does not
            // render by itself.
            m_anim_cam.enabled = false;

            // find the callback once the animation is finished
            m_fn = GetComponentInChildren<PitAnimFinishedNotifier>();
            m_fn.e_AnimationOver += cb_animation_over;

            // disable the model car while the animator controls it
            m_player_car_idx = gm.GetPlayerCar(player_idx);
            m_real_car = DORNEMEXPhysXProvider.GetGlobal().GetCarGameObject(m_player_car_idx);
            set_real_car_visible(false);
        }

        void IPitAnimInstance.NotifyPause(bool pause)
        {
            if (pause == false)
            {
                if (m_time_at_pause > 0)
                {
                    m_time_spent_paused += (Time.time - m_time_at_pause);
                }
                m_time_at_pause = -1;
            }
            else
            {
                m_time_at_pause = Time.time;
            }

            // Disabling the Animators freezes every crew animation in place until the resume.
            foreach (Animator pitanim in GetComponentsInChildren<Animator>())
            {
                pitanim.enabled = !pause;
            }
        }

        void IPitAnimInstance.AdjustSpeed(PhysType.LCarPitStopStatus ps_status, float start_time)
        {
            // get the time elasped starting at the start_time and going till now, that we are using the pit wall anim
            float time_passed = Time.time - m_time_spent_paused - start_time;

            // get the longest animation clip from the animation controller
            // there is only one AnimationController so all of these animators 
            // are using the same runtime animation controller
            float longest_anim_clip_length = 0;

            Animator anmtr = m_fn.GetComponent<Animator>();
            RuntimeAnimatorController pitscripted_controller = anmtr.runtimeAnimatorController;
            for (int i = 0; i < pitscripted_controller.animationClips.Length; i++)
            {
                float anim_clip_length = pitscripted_controller.animationClips[i].length;
                longest_anim_clip_length = longest_anim_clip_length < anim_clip_length ? anim_clip_length : longest_anim_clip_length;
            }

            float rpm_rels_time = longest_anim_clip_length;

            // the animation takes the requested pit time, but never longer than the animation itself
            float total_duration = ps_status.total_pit_time >= rpm_rels_time ? rpm_rels_time : ps_status.total_pit_time;

            // get all the animators in this object and its children
            Animator[] anmtrs = GetComponentsInChildren<Animator>();

            // calculate the rate the animation should be played at
            float rate = (rpm_rels_time - time_passed) / total_duration;

            // assign rate to all animators
            for (int i = 0; i < anmtrs.Length; i++)
            { anmtrs[i].speed = rate; }
        }

        void IPitAnimInstance.RegisterAnimOverCallback(System.Action anim_over)
        {
            // Listeners accumulate. All of them fire once in cb_animation_over and are then
            // cleared.
            m_external_anim_over_delegate += anim_over;
        }

        void IPitAnimInstance.Terminate()
        {
            deactivate_camera_override();
            // Skips Destroy if Unity already destroyed the object. The camera override and car
            // visibility are restored either way.
            if (m_is_alive)
            { Destroy(gameObject); }
        }

        void OnDestroy()
        {
            m_is_alive = false;
        }

        void cb_animation_over()
        {
            if (m_external_anim_over_delegate != null)
            {
                m_external_anim_over_delegate();
                m_external_anim_over_delegate = null;
            }
        }

        void deactivate_camera_override()
        {
            set_real_car_visible(true);

            if (m_anim_cam != null && RaceCameras.RaceCameraPackage.isInstantiated)
            {
                RaceCameras.RaceCameraPackage.Instance.EndOverrideParentTransform(m_viewport_idx);
                // Nulling the camera makes a second call skip EndOverrideParentTransform.
                m_anim_cam = null;
            }
        }

        void set_real_car_visible(bool vis)
        {
            // Does nothing before Init has looked up the car.
            if (m_real_car == null)
            { return; }

            DORNEMEX.CarManager.CarInstancePlayer c = m_real_car.GetComponentInChildren<DORNEMEX.CarManager.CarInstancePlayer>();
            c.SetVisibility(DORNEMEX.CarManager.CarInstancePlayer.VIS_REQUESTOR.PIT_ANIM, vis);
            c.MuteEngine(vis == false);
            c.MuteTransmission(vis == false);
        }
    }
}
