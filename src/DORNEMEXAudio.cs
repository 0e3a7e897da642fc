/*
 * Drives per-car tire, suspension and transmission audio from physics packets.
 * DORNEMEXTireSoundController builds one of two setups in Init: a single combined TireSoundPlayer
 * for AI cars (and for every car in splitscreen), or one player per wheel for the player car. Each
 * UpdateState then turns the car packet into TireSoundParams, and each player starts, stops and
 * sets parameters on its surface sounds and a suspension impulse sound.
 * DORNEMEXTransmissionSoundController feeds gear direction, load and in/out RPM to two
 * transmission events. Both need Init before UpdateState, skip every other update for AI cars and
 * register with the global pause controller.
 */
using DORNEMEX.AudioSystem;
using DORNEMEX.TrackSupport;
using UnityEngine;

/// <summary>
/// Pause notifications arrive through IPauseListener once Init registers the component; every
/// public entry point returns early when sound was disabled at Init.
/// </summary>
public class DORNEMEXTireSoundController : MonoBehaviour, IPauseListener {
    //
    // Private consts
    //

    private enum Surface {
        /// <summary>
        /// Ordinal order matters: the AI path keeps the highest value across wheels, so DIRT
        /// outranks ASPHALT and any grounded wheel outranks IN_AIR.
        /// </summary>
        IN_AIR,
        ASPHALT,
        DIRT,
        RUMBLE_STRIP,
    }

    /// <summary>
    /// Order matches the wheel transforms Init passes to make_tire_sound_players, so a wheel's
    /// value also indexes the player car's TireSoundPlayer array; MAX is only the loop bound.
    /// </summary>
    private enum TireLocation {
        LF,
        RF,
        LR,
        RR,
        MAX,
    }

    /// <summary>
    /// One frame's audio inputs for one TireSoundPlayer: either a single wheel or, for AI cars, the
    /// worst case across all four wheels.
    /// </summary>
    private struct TireSoundParams {
        public float vehicle_speed;
        public Surface surface;
        public float wheel_vert_pressure;
        public float wheel_speed_diff;
        public float wheel_slip;
        public float brake_pressure;

        public override string ToString() {
            return string.Concat(
                "surface: ", surface, "\n",
                "vehicle_speed: ", vehicle_speed.ToString("0.00"), "\n",
                "wheel_vert_pressure: ", wheel_vert_pressure.ToString("0.00"), "\n",
                "wheel_speed_diff: ", wheel_speed_diff.ToString("0.00"), "\n",
                "wheel_slip: ", wheel_slip.ToString("0.00"), "\n",
                "brake_pressure: ", brake_pressure.ToString("0.00")
                );
        }
    }

    /// <summary>
    /// Owns the audio events for one sound source: one slot per surface sound, an optional
    /// suspension sound, and the peak-hold state for the suspension impulse.
    /// </summary>
    private class TireSoundPlayer {
        /// <summary>
        /// Seconds for a held impulse of magnitude 1 to fade to 0; each frame subtracts dt / 0.16,
        /// e.g. 0.1 at dt = 0.016.
        /// </summary>
        public const float SUSPENSION_DECAY = 0.16f;

        /// <summary>
        /// Parameter names passed to SetParameter on the audio events.
        /// </summary>
        public const string WHEEL_VERT_PRESSURE = "wheel_vert_pressure";
        public const string WHEEL_SPEED_DIFF = "wheel_speed_dif";
        public const string WHEEL_SPEED_DIFF_ABS = "wheel_speed_dif2";
        public const string WHEEL_SLIP = "wheel_slip";
        public const string BRAKE_PRESSURE = "brake_pressure";
        public const string VEHICLE_SPEED = "vehicle_speed";
        public const string SUSP_COMP_EXP = "susp_compexp_impulse";

        /// <summary>
        /// Number of surface events created, indexed 0 to 4 by casting the loop counter to
        /// SurfaceSound.
        /// </summary>
        private const int SURFACE_SOUND_COUNT = 5;

        /// <summary>
        /// Set by Pause; while true, Update returns before calling Play, so paused sounds are not
        /// restarted.
        /// </summary>
        private bool m_is_paused;
        /// <summary>
        /// Indexed by SurfaceSound value; a slot stays null when the audio system returned no event
        /// for that sound.
        /// </summary>
        private DORNEMEXAudioEvent[] m_per_surface_audio;
        /// <summary>
        /// Only created for non-AI players, so AI players never run the suspension logic.
        /// </summary>
        private DORNEMEXAudioEvent m_susp_audio;

        /// <summary>
        /// Previous frame's wheel_vert_pressure, used to differentiate pressure over time.
        /// </summary>
        private float m_last_wheel_pressure;
        /// <summary>
        /// Signed held suspension impulse, decayed toward 0 every frame.
        /// </summary>
        private float m_last_susp_val;

        /// <summary>
        /// Turns the rate of change of vertical wheel pressure into a signed impulse that is
        /// peak-held, decays linearly, and is sent to the suspension sound.
        /// </summary>
        private void update_suspension(TireSoundParams tsp) {
            if (m_susp_audio != null) {
                float dt = Time.deltaTime;
                float current_p = tsp.wheel_vert_pressure;
                // A near-zero frame time would make the division explode, so the sound is stopped
                // instead; the pressure is still recorded below so the next frame differentiates
                // from current data.
                if (dt > 0.00001f) {
                    float delta_p = current_p - m_last_wheel_pressure;
                    float dp_over_dt = delta_p / dt;

                    // The pressure rate is rescaled with DORNEMEXMath.Map using the bounds -8, 8
                    // and -1, 1.
                    float newapx = DORNEMEXMath.Map(-8, 8, -1, 1, dp_over_dt);
                    float oldval = DORNEMEXMath.Abs(m_last_susp_val);
                    float newval = DORNEMEXMath.Abs(newapx);
                    // Peak hold: a new value only replaces the held one when its magnitude is
                    // larger, so a sharp bump keeps sounding while it decays rather than being
                    // overwritten by smaller readings.
                    if (newval > oldval)
                        m_last_susp_val = newapx;

                    m_susp_audio.Play();
                    m_susp_audio.SetParameter(SUSP_COMP_EXP, m_last_susp_val);
                    m_susp_audio.SetParameter(VEHICLE_SPEED, tsp.vehicle_speed);
                    m_susp_audio.FlushParameters();

                    // Decay works on the magnitude and the sign is restored afterwards; Max with 0
                    // stops it crossing zero. Example: held -0.5 with dt 0.016 gives 0.5 - 0.1 =
                    // 0.4, so the result is -0.4.
                    float dir = m_last_susp_val > 0 ? 1.0f : -1.0f;
                    float decay = SUSPENSION_DECAY;
                    m_last_susp_val = DORNEMEXMath.Max(DORNEMEXMath.Abs(m_last_susp_val) - (dt / decay), 0);
                    m_last_susp_val *= dir;
                } else {
                    m_susp_audio.Stop(false);
                }
                m_last_wheel_pressure = current_p;
            }
        }

        /// <summary>
        /// Creates one event per surface sound and, for the player car only, the suspension event,
        /// attaching each to the given transform and rigidbody.
        /// </summary>
        public void Init(bool is_ai_car, Transform t, Rigidbody r) {
            m_per_surface_audio = new DORNEMEXAudioEvent[SURFACE_SOUND_COUNT];
            for (int i = 0; i < m_per_surface_audio.Length; ++i) {
                DORNEMEXAudioEvent e = DORNEMEXAudio.raceDayAudio.CreateSurfaceSound((SurfaceSound)i, is_ai_car);
                // A missing sound leaves a null slot; Pause, Update and Destroy all skip null
                // slots.
                if (e == null)
                    continue;
                e.AttachToGameObject(t, r);
                m_per_surface_audio[i] = e;
            }

            if (!is_ai_car) {
                m_susp_audio = DORNEMEXAudio.raceDayAudio.CreateSuspensionSound();
                m_susp_audio.AttachToGameObject(t, r);
            }
        }

        /// <summary>
        /// Records the flag for Update and forwards the pause state to every existing event.
        /// </summary>
        public void Pause(bool p) {
            m_is_paused = p;
            System.Array.ForEach(m_per_surface_audio, x => {
                if (x != null) {
                    x.Pause(p);
                }
            });

            if (m_susp_audio != null) {
                m_susp_audio.Pause(p);
            }
        }

        /// <summary>
        /// Plays the events whose surface matches tsp.surface and stops the rest, so an IN_AIR
        /// source stops every surface sound; the roll and skid variants of the current surface play
        /// together.
        /// </summary>
        public void Update(TireSoundParams tsp, bool is_focus, bool is_player) {
            if (m_is_paused)
                return;

            for (int surface_index = 0; surface_index < m_per_surface_audio.Length; ++surface_index) {
                SurfaceSound ss = (SurfaceSound)surface_index;
                DORNEMEXAudioEvent e = m_per_surface_audio[surface_index];
                if (e == null)
                    continue;

                if (!sound_matches_surface(ss, tsp.surface)) {
                    e.Stop(false);
                    continue;
                }

                e.Play();
                e.SetParameter(VEHICLE_SPEED, tsp.vehicle_speed);
                // Brake and vertical pressure are only sent for the per-wheel player sounds.
                if (is_player) {
                    e.SetParameter(BRAKE_PRESSURE, tsp.brake_pressure);
                    e.SetParameter(WHEEL_VERT_PRESSURE, tsp.wheel_vert_pressure);
                }
                // Only skid sounds receive slip and wheel speed difference, the difference sent
                // both signed and as a magnitude.
                if (is_skid(ss)) {
                    e.SetParameter(WHEEL_SPEED_DIFF, tsp.wheel_speed_diff);
                    e.SetParameter(WHEEL_SPEED_DIFF_ABS, DORNEMEXMath.Abs(tsp.wheel_speed_diff));
                    e.SetParameter(WHEEL_SLIP, tsp.wheel_slip);
                }
                e.FlushParameters();
            }

            // Runs after the surface sounds on every unpaused frame and does nothing when there is
            // no suspension event.
            update_suspension(tsp);
        }

        /// <summary>
        /// Stops and releases every event this player owns.
        /// </summary>
        public void Destroy() {
            System.Array.ForEach(m_per_surface_audio, x => {
                if (x != null) {
                    x.Stop(false);
                    x.DestroyInstance();
                }
            });
            if (m_susp_audio != null) {
                m_susp_audio.Stop(false);
                m_susp_audio.DestroyInstance();
            }
        }

        /// <summary>
        /// The held signed impulse from update_suspension; always 0 for AI players, since they have
        /// no suspension event.
        /// </summary>
        public float GetSuspensionValue() {
            return m_last_susp_val;
        }

        /// <summary>
        /// True only when the sound belongs to the given surface; IN_AIR matches no sound.
        /// </summary>
        private static bool sound_matches_surface(SurfaceSound a, Surface b) {
            if (is_asphalt(a) && b == Surface.ASPHALT)
                return true;
            if (is_dirt(a) && b == Surface.DIRT)
                return true;
            if (is_rumblestrip(a) && b == Surface.RUMBLE_STRIP)
                return true;
            return false;
        }

        private static bool is_asphalt(SurfaceSound s) {
            return s == SurfaceSound.ROLL_ASPHALT || s == SurfaceSound.SKID_ASPHALT;
        }

        private static bool is_dirt(SurfaceSound s) {
            return s == SurfaceSound.ROLL_DIRT || s == SurfaceSound.SKID_DIRT;
        }

        /// <summary>
        /// Rumble strips only have a roll variant, so the skid parameters are never sent on them.
        /// </summary>
        private static bool is_rumblestrip(SurfaceSound s) {
            return s == SurfaceSound.ROLL_RUMBLESTRIP;
        }

        private static bool is_skid(SurfaceSound s) {
            return s == SurfaceSound.SKID_DIRT || s == SurfaceSound.SKID_ASPHALT;
        }
    }

    /// <summary>
    /// Signature shared by the AI and player update paths, so Init can pick one of them once.
    /// </summary>
    private delegate void TireSoundUpdateFunc(TireSoundPlayer[] tsplayers, PhysType.LCarPacket cp, bool is_focus);

    //
    // Member variables
    //

    private bool m_is_enabled;
    /// <summary>
    /// True for non-player cars and for every car in splitscreen; selects the combined
    /// single-source path and interlacing.
    /// </summary>
    private bool m_is_ai;
    /// <summary>
    /// One entry for AI cars, four in TireLocation order for the player car; null when sound is
    /// disabled.
    /// </summary>
    private TireSoundPlayer[] m_tire_sound_players;
    /// <summary>
    /// Toggled on every UpdateState, and AI cars skip the call while it is true.
    /// </summary>
    private bool m_interlace_skip;
    /// <summary>
    /// Either do_update_for_ai_car or do_update_for_player_car, fixed in Init.
    /// </summary>
    private TireSoundUpdateFunc m_update_func;

    //
    // Member functions
    //

    public void Init(int car_idx, Transform lf, Transform rf, Transform lr, Transform rr) {
        // When sound is off nothing is built or registered, and the other methods check this flag
        // first.
        m_is_enabled = DORNEMEXProviderManager.GetGlobal().IsSoundEnabled();
        if (!m_is_enabled)
            return;

        // Seeding from index parity staggers the AI cars. Car 0 starts true, its first UpdateState
        // toggles to false and runs; car 1 starts false, toggles to true and skips; the two then
        // alternate.
        m_interlace_skip = (car_idx % 2 == 0);
        // In splitscreen every car, players included, takes the cheaper AI path.
        if (Overlay.OverlayHelper.IsSplitscreen())
            m_is_ai = true;
        else
            m_is_ai = !DORNEMEXGameMaster.GetGlobal().IsPlayerCar(car_idx);

        Rigidbody rb = GetComponent<Rigidbody>();
        // AI cars get a single source on the car body; the player car gets one per wheel in LF,
        // RF, LR, RR order to match TireLocation.
        Transform[] xfs = m_is_ai ?
            new[] { transform } :
            new[] { lf, rf, lr, rr }
        ;
        m_tire_sound_players = make_tire_sound_players(xfs, rb);

        m_update_func = m_is_ai ? do_update_for_ai_car : new TireSoundUpdateFunc(do_update_for_player_car);
        // Registration lets the pause controller call NotifyPauseStatus; OnDestroy unregisters.
        DORNEMEXPauseController.GetGlobal().Register(this);
    }

    public void UpdateState(bool is_focus, bool is_in_car, PhysType.LCarPacket cp) {
        if (!m_is_enabled)
            return;

        // The flag is toggled before the test, so it keeps alternating for player cars too, though
        // only AI cars skip.
        m_interlace_skip = !m_interlace_skip;
        if (m_interlace_skip && m_is_ai)
            return;

        m_update_func(m_tire_sound_players, cp, is_focus);
    }

    /// <summary>
    /// Indexes the player array by the integer value of wt; returns 0 when sound was disabled and
    /// no array was built.
    /// </summary>
    public float GetTireSuspensionImpulseValue(PhysType.WheelType wt) {
        int wti = (int)wt;
        return m_tire_sound_players == null ? 0.0f : m_tire_sound_players[wti].GetSuspensionValue();
    }

    //
    // Private functions
    //

    private void OnDestroy() {
        if (!m_is_enabled)
            return;

        foreach (TireSoundPlayer ts in m_tire_sound_players) {
            if (ts != null)
                ts.Destroy();
        }

        // TryGlobal lets teardown continue when no pause controller exists.
        DORNEMEXPauseController pc = DORNEMEXPauseController.TryGlobal();
        if (pc != null) {
            pc.Unregister(this);
        }
    }

    /// <summary>
    /// Pauses each player; while paused, their Update calls return early.
    /// </summary>
    void IPauseListener.NotifyPauseStatus(bool paused) {
        if (!m_is_enabled)
            return;

        foreach (TireSoundPlayer ts in m_tire_sound_players) {
            ts.Pause(paused);
        }
    }

    //
    // Private static functions
    //

    private static void do_update_for_ai_car(TireSoundPlayer[] tsplayers, PhysType.LCarPacket cp, bool is_focus) {
        // Starts from defaults (surface IN_AIR, every number 0), so each wheel can only raise the
        // values.
        TireSoundParams tsp = new TireSoundParams();
        // The AI path uses the absolute speed, whereas the player path passes cp.speed with its
        // sign.
        tsp.vehicle_speed = DORNEMEX.AudioSystem.DORNEMEXRaceDayAudio.KPH(Mathf.Abs(cp.speed));
        for (int i = 0; i < (int)TireLocation.MAX; ++i) {
            PhysType.LWheelPacket wp = get_wheel_packet((TireLocation)i, cp);
            // use the worst of each tire for audible input
            tsp.surface = (Surface)Mathf.Max((int)tsp.surface, (int)get_tire_sound_surface(ref wp));
            // absmax keeps the signed value with the larger magnitude, e.g. absmax(0.3, -0.5)
            // gives -0.5.
            tsp.wheel_slip = absmax(tsp.wheel_slip, wp.wheel_slip);
            tsp.wheel_speed_diff = absmax(tsp.wheel_speed_diff, convert_speed_diff(wp.wheel_speed_diff));
            tsp.wheel_vert_pressure = Mathf.Max(tsp.wheel_vert_pressure, wp.wheel_vert_pressure);
            tsp.brake_pressure = Mathf.Max(tsp.brake_pressure, wp.brake_pressure);
        }
        // AI cars only have tsplayers[0], which receives the combined values with is_player false.
        tsplayers[0].Update(tsp, is_focus, false);
    }

    /// <summary>
    /// Each wheel's own values go to the TireSoundPlayer at the same index, with is_player true so
    /// brake and vertical pressure are sent.
    /// </summary>
    private static void do_update_for_player_car(TireSoundPlayer[] tsplayers, PhysType.LCarPacket cp, bool is_focus) {
        for (int i = 0; i < (int)TireLocation.MAX; ++i) {
            PhysType.LWheelPacket wp = get_wheel_packet((TireLocation)i, cp);

            TireSoundParams tsp = new TireSoundParams();
            tsp.vehicle_speed = DORNEMEX.AudioSystem.DORNEMEXRaceDayAudio.KPH(cp.speed);
            tsp.surface = get_tire_sound_surface(ref wp);
            tsp.wheel_slip = wp.wheel_slip;
            tsp.wheel_speed_diff = convert_speed_diff(wp.wheel_speed_diff);
            tsp.wheel_vert_pressure = wp.wheel_vert_pressure;
            tsp.brake_pressure = wp.brake_pressure;

            tsplayers[i].Update(tsp, is_focus, true);
        }
    }

    /// <summary>
    /// On equal magnitudes the first argument is kept.
    /// </summary>
    private static float absmax(float a, float b) {
        return Mathf.Abs(a) >= Mathf.Abs(b) ? a : b;
    }

    /// <summary>
    /// Normalises a signed wheel speed difference. For positive input the bounds are 1 to 5 in and
    /// 0 to 1 out; for zero or negative input every bound is negated (-1 to -5 in, 0 to -1 out), so
    /// the result keeps the input's sign.
    /// </summary>
    private static float convert_speed_diff(float mps) {
        const float ONE_GIVEN_MPS = 5.0f;
        const float SIGN_POINT_ZERO_TWO_GIVEN_MPS = 0.2f * ONE_GIVEN_MPS;

        // Zero is treated as negative here.
        float s = mps > 0.0f ? 1.0f : -1.0f;
        float in_max = ONE_GIVEN_MPS * s;
        float in_min = 0.2f * in_max;
        return DORNEMEXMath.Map(in_min, in_max, 0, 1 * s, mps);
    }

    /// <summary>
    /// Bit value 4 of wheel_flags marks ground contact. A grounded wheel is ASPHALT on asphalt,
    /// apron and penalty berm, and DIRT on every other surface type.
    /// </summary>
    private static Surface get_tire_sound_surface(ref PhysType.LWheelPacket wp) {
        if ((wp.wheel_flags & 4) == 0) // is in air
            return Surface.IN_AIR;

        switch (wp.surface) {
            case PhysType.SurfaceType.TERRAIN_ASPHALT:
            case PhysType.SurfaceType.TERRAIN_APRON:
            case PhysType.SurfaceType.TERRAIN_PENALTY_BERM:
                return Surface.ASPHALT;
            default:
                return Surface.DIRT;
        }
    }

    /// <summary>
    /// Any other value, including MAX, yields a default-constructed packet.
    /// </summary>
    private static PhysType.LWheelPacket get_wheel_packet(TireLocation tl, PhysType.LCarPacket cp) {
        switch (tl) {
            case TireLocation.LF: return cp.wheel_lf;
            case TireLocation.RF: return cp.wheel_rf;
            case TireLocation.LR: return cp.wheel_lr;
            case TireLocation.RR: return cp.wheel_rr;
        }
        return new PhysType.LWheelPacket();
    }

    /// <summary>
    /// A one-element transform array is read as an AI car, which matches how Init builds it.
    /// </summary>
    private static TireSoundPlayer[] make_tire_sound_players(Transform[] xfs, Rigidbody r) {
        bool is_ai_car = xfs.Length == 1;
        TireSoundPlayer[] res = new TireSoundPlayer[xfs.Length];
        for (int i = 0; i < res.Length; ++i) {
            res[i] = new TireSoundPlayer();
            res[i].Init(is_ai_car, xfs[i], r);
        }
        return res;
    }
}

/// <summary>
/// Plays the two transmission whine events, IN and OUT, at the car's transmission locator, and
/// applies pause or mute on the race relayer's update event.
/// </summary>
public class DORNEMEXTransmissionSoundController : MonoBehaviour, IPauseListener {
    //
    // Private consts
    //

    private struct TransmissionSoundParams {
        /// <summary>
        /// Inputs for one event; sound selects both the array slot and which RPM parameter name is
        /// used.
        /// </summary>
        public TransmissionSound sound;
        public float trans_load;
        public int trans_dir;
        public float trans_rpm;

        public override string ToString() {
            return string.Concat(
                "transwhine_load: ", trans_load.ToString("0.00").PadRight(5, ' '), "\n",
                "transwhine_direction: ", trans_dir, "\n",
                sound == TransmissionSound.IN ? IN_RPM : OUT_RPM, ": ", trans_rpm.ToString("0.00").PadRight(8, ' ')
                );
        }
    }

    /// <summary>
    /// The IN sound takes IN_RPM and the OUT sound takes OUT_RPM.
    /// </summary>
    private const string IN_RPM = "transwhine_in_RPM";
    private const string OUT_RPM = "transwhine_out_RPM";
    private const string TRANS_LOAD = "transwhine_load";
    private const string TRANS_DIR = "transwhine_direction";

    /// <summary>
    /// Event slots are indexed by the TransmissionSound value 0 or 1.
    /// </summary>
    private const int TRANSMISSION_SOUND_COUNT = 2;

    //
    // Member variables
    //

    private DORNEMEXAudioEvent[] m_audio_events;
    private bool m_is_paused;
    private bool m_is_enabled;
    /// <summary>
    /// Set by Mute and combined with the pause flag in m_should_pause.
    /// </summary>
    private bool m_mute;
    private bool m_is_ai;
    /// <summary>
    /// Same interlacing as the tire controller: seeded from car index parity, toggled each
    /// UpdateState, and the update is skipped while true for AI cars.
    /// </summary>
    private bool m_interlace_skip;

    //
    // Member functions
    //

    public void Init(int car_idx) {
        m_is_enabled = DORNEMEXProviderManager.GetGlobal().IsSoundEnabled();
        if (!m_is_enabled)
            return;

        m_interlace_skip = (car_idx % 2 == 0);
        if (Overlay.OverlayHelper.IsSplitscreen())
            m_is_ai = true;
        else
            m_is_ai = !DORNEMEXGameMaster.GetGlobal().IsPlayerCar(car_idx);

        // Every created event is attached to the TRANSMISSION locator found among the children.
        DORNEMEXCarAudioLocator locator = GetComponentInChildren<DORNEMEXCarAudioLocator>();
        m_audio_events = new DORNEMEXAudioEvent[TRANSMISSION_SOUND_COUNT];
        for (int i = 0; i < m_audio_events.Length; ++i) {
            DORNEMEXAudioEvent e = DORNEMEXAudio.raceDayAudio.CreateTransmissionSound((TransmissionSound)i, m_is_ai);
            // A missing event leaves a null slot, which set_params and pause skip.
            if (e == null) {
                m_audio_events[i] = null;
                continue;
            }
            
            GameObject attachTo = locator.GetLocator(DORNEMEXCarAudioLocator.ComponentType.TRANSMISSION);
            e.AttachToGameObject(attachTo.transform, GetComponent<Rigidbody>());
            m_audio_events[i] = e;
        }
        DORNEMEXPauseController.GetGlobal().Register(this);
    }

    public void Mute(bool mute) {
        m_mute = mute;
    }

    public void UpdateState(bool is_focus, PhysType.LCarPacket cp) {
        if (!m_is_enabled)
            return;

        m_interlace_skip = !m_interlace_skip;
        if (m_interlace_skip && m_is_ai)
            return;

        DORNEMEXGameMaster gm = DORNEMEXGameMaster.TryGlobal();
        if (gm == null)
            return;

        // Reverse, neutral and forward become -1, 0 and 1; e.g. gear 4 gives 1.
        int dir = Mathf.Clamp(cp.gear, -1, 1);
        for (int i = 0; i < TRANSMISSION_SOUND_COUNT; ++i) {
            TransmissionSound ts = (TransmissionSound)i;
            TransmissionSoundParams tsp = new TransmissionSoundParams();
            tsp.sound = ts;
            tsp.trans_load = cp.transwhine_load;
            tsp.trans_dir = dir;
            // Both events share load and direction; only the RPM source differs.
            tsp.trans_rpm = (ts == TransmissionSound.IN) ? cp.transwhine_in_RPM : cp.transwhine_out_RPM;
            set_params(m_audio_events, tsp);
        }
    }

    //
    // Private functions
    //

    private void Awake() {
        // Subscribed in Awake, before Init sets m_is_enabled, so cb_update and OnDestroy check
        // that flag themselves.
        DORNEMEXRaceMessageRelayer.Instance.e_OnUpdate += cb_update;
    }

    private void OnDestroy() {
        // Unsubscribes only while the relayer instance still exists, and does so before the
        // enabled check because the subscription is unconditional.
        if (DORNEMEXRaceMessageRelayer.IsInstantiated)
            DORNEMEXRaceMessageRelayer.Instance.e_OnUpdate -= cb_update;

        if (!m_is_enabled)
            return;

        DORNEMEXPauseController pc = DORNEMEXPauseController.TryGlobal();
        if (pc != null) {
            pc.Unregister(this);
        }

        if (m_audio_events != null) {
            System.Array.ForEach(m_audio_events, x => {
                if (x != null) {
                    x.DestroyInstance();
                }
            });
        }
    }

    /// <summary>
    /// Sounds are paused while the game is paused or the controller is muted.
    /// </summary>
    private bool m_should_pause { get { return m_is_paused || m_mute; } }

    void IPauseListener.NotifyPauseStatus(bool is_paused) {
        // Only records the state; the events are paused or resumed on the next relayer update.
        m_is_paused = is_paused;
    }

    private void pause(bool p) {
        System.Array.ForEach(m_audio_events, x => {
            if (x != null) {
                x.Pause(p);
            }
        });
    }

    private void cb_update() {
        if (!m_is_enabled)
            return;
        // Re-applies the combined pause state on every relayer update, which is where Mute and
        // NotifyPauseStatus take effect.
        pause(m_should_pause);
    }

    //
    // Private static functions
    //

    private static void set_params(DORNEMEXAudioEvent[] audio_events, TransmissionSoundParams tsp) {
        DORNEMEXAudioEvent transmissionSound = audio_events[(int)tsp.sound];
        if (transmissionSound == null)
            return;

        // Neutral stops the event with Stop(true); any other direction plays it and sends load,
        // direction and the matching RPM.
        if (tsp.trans_dir == 0) {
            transmissionSound.Stop(true);
        } else {
            transmissionSound.Play();
            transmissionSound.SetParameter(TRANS_LOAD, tsp.trans_load);
            transmissionSound.SetParameter(TRANS_DIR, tsp.trans_dir);
            transmissionSound.SetParameter(
                tsp.sound == TransmissionSound.IN ? IN_RPM : OUT_RPM,
                tsp.trans_rpm
            );

            transmissionSound.FlushParameters();
        }
    }
}
