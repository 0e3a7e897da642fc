/*
 * Drives crowd cheer intensity from race events and pushes it to every crowd sound controller once
 * per frame. It only sets itself up in game project mode, where it hooks the race relayer's
 * late-start and update events. Late start finds the crowd sound controllers, creates the crowd
 * volume snapshot from the player's settings, and enables updates. Each update reads a target
 * excitement: in burnout mode from an accumulator fed by the focus car's crowd pleasing factor,
 * otherwise from the spotter's cheer timer. It then eases the shared level toward that target and
 * sends it out together with the focus car speed.
 */
using UnityEngine;

using DORNEMEX.AudioSystem;
using DORNEMEX.GameState;
using DORNEMEX.TrackSupport;
using DORNEMEX.Types;

public class DORNEMEXCrowdNoise : MonoBehaviour
{
    private float m_excitement;
    private bool m_enabled;

    private bool m_is_burnout_mode;

    /// <summary>
    /// Works like a velocity and position pair. The crowd pleasing factor raises the velocity, a
    /// constant drain of 0.2 pulls it down, and the position builds up toward MAX_P.
    /// </summary>
    private class BurnoutData
    {
        private float m_v;
        private float m_p;

        private const float MAX_P = 10000.0f;

        public BurnoutData()
        {
        }

        /// <summary>
        /// Steps once per notify_update in burnout mode. For example, with cpf 0, v 0 and p 5, v
        /// becomes -0.2 and p falls 0.2 each step until it drops below 0.1, at which point both
        /// reset to zero. Only a positive velocity is damped by 0.975, and both values are capped.
        /// </summary>
        public void FixedUpdate(float cpf)
        {
            m_v += (cpf);
            m_v += (-0.2f);

            if (m_v > 0.0f)
            {
                m_v *= 0.975f;
            }

            m_p += m_v;
            m_p = DORNEMEXMath.Min(m_p, MAX_P);
            m_v = DORNEMEXMath.Min(m_v, 100.0f);

            if (m_p < 0.1f)
            {
                m_v = 0;
                m_p = 0;
            }
        }

        public float GetExcitement()
        {
            // Excitement is the share of MAX_P that has built up, so p = 5000 gives about 0.5
            // before Map is applied.
            float rl = m_p / MAX_P;
            return DORNEMEXMath.Map(0.0f, 1.0f, 0.0f, 1.0f, rl);
        }

        public void Reset()
        {
            m_v = 0;
            m_p = 0;
        }
    }

    private BurnoutData m_burnout;

    private DORNEMEXCrowdSoundController[] m_crowd_sounds;

    #region DEBUG_VOLUME_CONTROL
    private const string CROWD_LEVEL = "volume_crowd";

    private DORNEMEXAudioEvent m_crowd_snapshot = null;
    private float m_crowd_snapshot_level;
    #endregion

    public DORNEMEXCrowdNoise()
    {
    }

    private void cb_new_race_mode(PhysType.RaceMode rm)
    {
        m_is_burnout_mode = (rm == PhysType.RaceMode.VRM_BURNOUT_MODE);

        // Burnout mode forces the crowd bus to full level; other modes go back to the player's
        // saved crowd level.
        set_crowd_snapshot_level(
            m_is_burnout_mode
            ? 1.0f
            : m_crowd_snapshot_level);

        // A new race mode clears the accumulated burnout, so excitement starts at zero.
        m_burnout.Reset();
    }

    private void notify_late_start()
    {
        m_excitement = 0.0f;

        DORNEMEXGameMaster.GetGlobal().RestartNewRaceModeEvent += cb_new_race_mode;

        m_crowd_sounds = GameObject.FindObjectsOfType<DORNEMEXCrowdSoundController>();

        Settings.Data sd = GSProxy.playerState.GetSettingsData();

        m_crowd_snapshot_level = sd.sfx_crowdLevel;
        // The snapshot is created before set_crowd_snapshot_level, which does nothing while the
        // snapshot is null.
        m_crowd_snapshot = DORNEMEXAudio.raceDayAudio.CreateCrowdSnapshot();

        set_crowd_snapshot_level(m_crowd_snapshot_level);

        m_enabled = true;
    }

    private void Start()
    {
        if (!DORNEMEX.Globals.AppManager.AppRunModeIsGameProject())
        {
            return;
        }

        // m_burnout is only created when not returning early, so OnDestroy uses it as the sign
        // that the relayer events were subscribed.
        m_burnout = new BurnoutData();

        MonoLazySingleton<DORNEMEXRaceMessageRelayer>.Instance.e_OnLateStart += notify_late_start;
        MonoLazySingleton<DORNEMEXRaceMessageRelayer>.Instance.e_OnUpdate += notify_update;
    }

    private void OnDestroy()
    {
        if (m_burnout != null && MonoLazySingleton<DORNEMEXRaceMessageRelayer>.IsInstantiated)
        {
            MonoLazySingleton<DORNEMEXRaceMessageRelayer>.Instance.e_OnLateStart -= notify_late_start;
            MonoLazySingleton<DORNEMEXRaceMessageRelayer>.Instance.e_OnUpdate -= notify_update;
        }

        if (m_crowd_snapshot != null)
        {
            m_crowd_snapshot.Stop(false);
            m_crowd_snapshot.DestroyInstance();
            m_crowd_snapshot = null;
        }
    }

    private void set_crowd_snapshot_level(float v)
    {
        if (m_crowd_snapshot != null)
        {
            m_crowd_snapshot.Play();
            m_crowd_snapshot.SetParameter(CROWD_LEVEL, v);
            m_crowd_snapshot.FlushParameters();
        }
    }

    private float get_spotter_excitement()
    {
        if (DORNEMEXReplayController.GetGlobal().IsPlaybackMode())
        {
            // During replay playback the cheer timer is not read, and the crowd stays at its
            // default level.
            return DORNEMEXCrowdSoundController.DEFAULT_EXCITEMENT;
        }

        float cheerTime = PhysDLL.SpotterGetCheerTimeRemaining();
        if (cheerTime > 2.0f)
        {
            return 1.0f;
        }

        return DORNEMEXCrowdSoundController.DEFAULT_EXCITEMENT;
    }

    private float get_burnout_excitement()
    {
        DORNEMEXGameMaster gms = DORNEMEXGameMaster.GetGlobal();
        int focus_id = gms.GetFocusCar(0);

        DORNEMEXPhysXProvider provider = DORNEMEXPhysXProvider.GetGlobal();
        float cpf = provider.GetCrowdPleasingFactor(focus_id);
        // The accumulator advances only when this is called, that is, on frames that are not
        // paused while burnout mode is on.
        m_burnout.FixedUpdate(cpf);
        return m_burnout.GetExcitement();
    }

    private float get_vehicle_speed()
    {
        DORNEMEXGameMaster gms = DORNEMEXGameMaster.GetGlobal();
        DORNEMEXPhysXProvider provider = DORNEMEXPhysXProvider.GetGlobal();
        float vs_a = provider.GetCarPacket(gms.GetFocusCar(0)).speed;
        float ret = vs_a;
        // In split screen the faster of the two focus cars sets the speed parameter.
        if (Overlay.OverlayHelper.IsSplitscreen())
        {
            float vs_b = provider.GetCarPacket(gms.GetFocusCar(1)).speed;
            ret = DORNEMEXMath.Max(vs_a, vs_b);
        }

        return DORNEMEXRaceDayAudio.KPH(ret);
    }

    private void notify_update()
    {
        if (DORNEMEXPauseController.GetGlobal().IsPaused())
        {
            return;
        }

        if (!m_enabled)
        {
            return;
        }

        float excitement = m_is_burnout_mode
            ? get_burnout_excitement()
            : get_spotter_excitement();

        excitement = DORNEMEXMath.Bound(excitement, 0.0f, 1.0f);
        // Excitement rises at 2 per second and falls at 0.5 per second. Going from 0 to 1 takes
        // 0.5 s, and falling from 1 to the 0.6 default takes 0.8 s.
        float p_excitement = 2.0f * Time.deltaTime;
        float n_excitement = 0.5f * Time.deltaTime;

        if (excitement > m_excitement)
        {
            m_excitement = DORNEMEXMath.Min(m_excitement + p_excitement, excitement);
        }
        else
        {
            m_excitement = DORNEMEXMath.Max(m_excitement - n_excitement, excitement);
        }

        foreach (DORNEMEXCrowdSoundController cs in m_crowd_sounds)
        {
            // get_vehicle_speed is evaluated again for each controller in the array.
            cs.SetParams(m_excitement, get_vehicle_speed());
        }
    }
}
