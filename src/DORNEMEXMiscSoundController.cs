using UnityEngine;
using DORNEMEX.AudioSystem;

/// <summary>
/// Plays a car's miscellaneous sounds: starter, gear shifts, front and rear wind, a slipstream
/// snapshot, cabin rattle, AI ducking, bass boost and crash impacts. Init decides whether the car
/// counts as AI. When sound is enabled, it creates each event into a slot of m_misc_events indexed
/// by MiscSoundEvents, plus a small pool of crash sounds. UpdateState then drives every sound from
/// the physics packet. OnCollisionEnter only records the strongest impact in m_crash_event, which
/// the next UpdateState plays and clears. Pause notifications are forwarded to all events, and
/// OnDestroy stops and destroys them.
/// </summary>
public class DORNEMEXMiscSoundController : MonoBehaviour, IPauseListener {
  private enum MiscSoundEvents {
    STARTER,
    SHIFT,
    WIND_FRONT,
    WIND_REAR,
    SLIPSTREAM,
    CABIN_RATTLE,
    AI_DUCKING,
    BASSBOOST,
    MAX
  };

  const float IMPACT_DIVISOR = 14000f;
  const float PLAYER_IMPACT_DIVISOR = 12000f;
  const int CRASH_SOUND_CNT_AI = 4;
  const int CRASH_SOUND_CNT_PLAYER = 6;
  const int INVALID_GEAR = -100;

  const string SPEED = "vehicle_speed";
  const string IMPACT = "impact_impulse";
  const string SLIPSTREAM_INTENSITY = "slipstream_intensity";
  const string SLIPSTREAM_INTENSITY_REAR = "slipstream_intensity_rear";
  const string AI_DUCKING = "ai_group_ducking";
  const string FRONT_SUSP = "susp_compexp_impulse_front";

  /// <summary>
  /// An impulse of -1 marks no pending crash, and HasCrash requires a strictly positive value, so
  /// any real collision replaces the cleared state.
  /// </summary>
  struct CrashEvent {
    public Vector3 position;
    public float impulse;

    public bool HasCrash() { return impulse > 0f; }

    public void Clear() {
      impulse = -1f;
    }
  }

  bool m_is_enabled;
  bool m_is_ai;
  DORNEMEXTireSoundController m_tire_snd_ctrl;

  int m_crash_idx;
  CrashSound[] m_crash_sounds = null;
  CrashEvent m_crash_event;
  int m_last_gear = INVALID_GEAR;
  /// <summary>
  /// A slot stays null when its creation call returns null, and the cabin rattle slot also stays
  /// null for AI cars, so every use checks its slot for null.
  /// </summary>
  DORNEMEXAudioEvent[] m_misc_events = new DORNEMEXAudioEvent[(int)MiscSoundEvents.MAX];

  public void Init(int car_idx) {
    // In splitscreen every car is treated as AI. None of them gets the player impact divisor, the
    // impulse amplification, the six-sound crash pool or the cabin rattle.
    if (Overlay.OverlayHelper.IsSplitscreen()) {
      m_is_ai = true;
    } else {
      m_is_ai = !DORNEMEXGameMaster.GetGlobal().IsPlayerCar(car_idx);
    }
    m_tire_snd_ctrl = GetComponent<DORNEMEXTireSoundController>();
    init();
  }

  public void UpdateState(bool is_focus, bool is_in_car, bool is_starting, int car_idx, PhysType.LCarPacket cp) {
    // Crash sounds run before the cabin update on purpose. The IMPACT value set on the cabin
    // rattle is still pending when update_aero_and_cabin_sounds flushes that event, and it is
    // queued back to 0 afterwards.
    if (!m_is_enabled) {
      return;
    }

    // !crash
    update_crash_sounds(is_focus);

    // !front sound effects
    update_aero_and_cabin_sounds(is_focus, is_in_car, cp);

    // !starter
    update_starter(is_starting);

    // !gear shifts
    update_shifter(is_focus, cp.gear);

    // !ai ducking
    update_ai_ducking(is_focus, is_in_car, car_idx);

    // !bassboost
    if (car_idx == 0) {
      // The snapshot follows a player setting rather than this car's state, so only the controller
      // for car index 0 drives it.
      update_settings_snapshots();
    }
  }

  void OnDestroy() {
    // Nothing was created or registered when sound is disabled, so there is nothing to release.
    if (!m_is_enabled) {
      return;
    }

    // !crash sounds
    foreach (CrashSound c in m_crash_sounds) {
      if (c != null) {
        c.CleanUp();
      }
    }
    m_crash_sounds = null;

    // !others
    foreach (DORNEMEXAudioEvent ae in m_misc_events) {
      if (ae != null) {
        ae.Stop();
        ae.DestroyInstance();
      } 
    }
    m_misc_events = null; 

    var ms = DORNEMEXPauseController.TryGlobal();
    if (ms != null) {
      ms.Unregister(this);
    }
  }

  // Made this non-linear because the volume difference between low and high impacts is more pronounced with FMOD.
  static float amplify_crash_impulse(float imp) {
    // The lower quarter of the input is spread over the lower half of the output. For example, 0.1
    // becomes 0.2, 0.25 becomes 0.5, and 0.625 becomes 0.75.
    if (imp < 0.25f) {
      return DORNEMEXMath.Map(0f, 0.25f, 0f, 0.5f, imp);
    } else {
      return DORNEMEXMath.Map(0.25f, 1f, 0.5f, 1f, imp);
    }
  }

  void OnCollisionEnter(Collision c) {
    if (!m_is_enabled) {
      return;
    }
    GameObject go = c.gameObject;
    if (go != null) {
      // Hits against objects carrying DORNEMEXCustomCollisionSound produce no crash from this
      // controller.
      DORNEMEXCustomCollisionSound cs = go.GetComponent<DORNEMEXCustomCollisionSound>();
      if (cs != null) {
        return;
      }
    }
    ContactPoint contact = c.contacts[0];
    float imp = c.impulse.magnitude;
    if (Mathf.Approximately(0f, imp)) {
      return;
    }
    // The impulse is normalized by a per-type divisor. An impulse of 6000 gives 0.5 for the
    // player, which is amplified to about 0.67, while an AI car gets about 0.43, left linear.
    // Several contacts between two UpdateState calls collapse into one crash, which keeps the
    // strongest contact's point.
    float divisor = m_is_ai ? IMPACT_DIVISOR : PLAYER_IMPACT_DIVISOR;
    float impulse = imp / divisor;
    if (!m_is_ai) {
      impulse = amplify_crash_impulse(impulse);
    }

    // !only play the one with the highest impulse
    if (impulse > m_crash_event.impulse) {
      m_crash_event.impulse = impulse;
      m_crash_event.position = contact.point;
    }
  }

  void init() {
    m_is_enabled = DORNEMEXProviderManager.GetGlobal().IsSoundEnabled();
    if (!m_is_enabled) {
      return;
    }
    DORNEMEXCarAudioLocator cal = GetComponentInChildren<DORNEMEXCarAudioLocator>();
    create_starter_event();
    create_shift_event();
    create_wind_events(cal);
    create_slipstream_event();
    create_ai_ducking_event();
    create_bass_boost_snapshot();
    create_crash_sounds();
    if (!m_is_ai) {
      create_cabin_rattle_event();
    }
    DORNEMEXPauseController.GetGlobal().Register(this);
  }

  void IPauseListener.NotifyPauseStatus(bool is_paused) {
    foreach (DORNEMEXAudioEvent ae in m_misc_events) {
      if (ae != null) {
        ae.Pause(is_paused);
      }
    }
    // Crash pool entries are paused as well; an entry whose event failed to create ignores the
    // call.
    foreach (CrashSound cs in m_crash_sounds) {
      cs.Pause(is_paused);
    }
  }
  
  void update_crash_sounds(bool is_focus) {
    if (m_crash_event.HasCrash()) {
      // !normalize the volume
      float lower = 0f;
      float upper = 1f;
      // Impulses above the divisor give values over 1, so the value is clamped to 0..1 before it
      // reaches the cabin rattle and the crash sound.
      float imp = Mathf.Clamp(m_crash_event.impulse, lower, upper);

      DORNEMEXAudioEvent ae = m_misc_events[(int)MiscSoundEvents.CABIN_RATTLE];
      if (ae != null) {
        ae.SetParameter(IMPACT, imp);
      }
      play_crash_sound(m_crash_event.position, imp, is_focus);
      m_crash_event.Clear();
    }
  }

  static void update_wind_event(DORNEMEXAudioEvent wind_event, string slipstream_rtpc, bool is_focus, float speed, float draft) {
    if (wind_event != null) {
      if (is_focus) {
        wind_event.Play();
        wind_event.SetParameter(SPEED, speed);
        wind_event.SetParameter(slipstream_rtpc, draft * 100f);
        wind_event.FlushParameters();
      } else {
        wind_event.Stop();
      }
    }
  }

  static void safe_stop_event(DORNEMEXAudioEvent ev) {
    if(ev != null) {
      ev.Stop();
    }
  }

  // !also update draft value
  void update_aero_and_cabin_sounds(bool is_focus, bool is_in_car, PhysType.LCarPacket cp) {
    // !wind sounds
    float departure_speed = 400f;
    // Speed is converted to km/h from its absolute value and capped at 400, so reversing still
    // drives the wind and rattle.
    float speed = Mathf.Clamp(DORNEMEXRaceDayAudio.KPH(Mathf.Abs(cp.speed)), 0f, departure_speed);
    float draft = Mathf.Clamp01(DORNEMEXRumbleController.GetAero(cp.draft_gauge, cp.speed));
    bool is_replay = DORNEMEXReplayController.GetGlobal().IsPlaybackMode();
    bool first_person_mode = is_in_car;

    // Slipstream intensity is zeroed under any race flag other than green.
    if(DORNEMEXGameMaster.GetGlobal().GetRaceFlag() != PhysType.RaceFlag.RF_GREEN)
    {
      draft = 0.0f;
    }

    // In replay with an outside camera, both wind loops are stopped. In the car, or during live
    // play, they follow focus instead.
    if (is_replay && !first_person_mode) {
      safe_stop_event(m_misc_events[(int)MiscSoundEvents.WIND_FRONT]);
      safe_stop_event(m_misc_events[(int)MiscSoundEvents.WIND_REAR]); 
    } else {
      // !front and rear wind
      DORNEMEXAudioEvent wind_event = m_misc_events[(int)MiscSoundEvents.WIND_FRONT];
      float draft_gauge_ahead = cp.draft_ahead_pct;
      // A front draft share above 0.5 is stretched from 0.5..0.85 onto 0.5..1, so a share of 0.85
      // already gives full front intensity. The rear sound uses the unstretched 1 -
      // draft_ahead_pct.
      if(draft_gauge_ahead > 0.5f) {
        draft_gauge_ahead = DORNEMEXMath.Map(0.5f, 0.85f, 0.5f, 1f, draft_gauge_ahead);
      }
      float draft_ahead = draft * draft_gauge_ahead;
      update_wind_event(wind_event, SLIPSTREAM_INTENSITY, is_focus, speed, draft_ahead);

      float draft_behind = draft * (1f - cp.draft_ahead_pct);
      wind_event = m_misc_events[(int)MiscSoundEvents.WIND_REAR];
      update_wind_event(wind_event, SLIPSTREAM_INTENSITY_REAR, is_focus, speed, draft_behind);
    }

    DORNEMEXAudioEvent ae = m_misc_events[(int)MiscSoundEvents.SLIPSTREAM];
    if (ae != null) {
      // The slipstream snapshot is never active during replay playback, unlike the wind loops.
      if (is_focus && !is_replay) {
        ae.Play();
        ae.SetParameter(SLIPSTREAM_INTENSITY, draft * 100f);
        ae.FlushParameters();
      } else {
        ae.Stop();
      }
    }

    ae = m_misc_events[(int)MiscSoundEvents.CABIN_RATTLE];
    if (ae != null) {
      if (is_focus) {
        float spring_impulse = calc_front_susp_impulse(m_tire_snd_ctrl);
        ae.Play();
        ae.SetParameter(SPEED, speed);
        ae.SetParameter(FRONT_SUSP, spring_impulse);
        ae.FlushParameters();
        // !for crash sounds
        ae.SetParameter(IMPACT, 0f);
      } else {
        ae.Stop();
      }
    }
  }

  void update_starter(bool is_starting) {
    DORNEMEXAudioEvent ae = m_misc_events[(int)MiscSoundEvents.STARTER];
    // !this forceful event stopping is seeming redundant, but just to make sure that the events are in the right state in case we switch into and 
    // out of replay mode
    if (ae != null && is_starting != ae.isPlaying) {
      if (is_starting) {
        ae.Play();
      } else {
        ae.Stop();
      }
    }
  }

  void update_shifter(bool is_focus, int gear) {
    if(gear == m_last_gear)
    {
      return;
    }

    DORNEMEXAudioEvent ae = m_misc_events[(int)MiscSoundEvents.SHIFT];
    // The first gear seen after creation only replaces INVALID_GEAR in m_last_gear, so no shift
    // sound plays for it. Volume is 0.5 for gear 0 and 1 otherwise, multiplied by 0.6 in focus or
    // 0.2 out of focus; for example, gear 0 out of focus plays at 0.1.
    if (ae != null && m_last_gear != INVALID_GEAR) {
      float volume = gear == 0 ? 0.5f : 1f;
      volume *= is_focus ? 0.6f : 0.2f;
      ae.Play();
      ae.volume = volume;
    }

    m_last_gear = gear;
  }

  // !bassboost
  void update_settings_snapshots() {
    DORNEMEX.GameState.Settings.Data settings_data = DORNEMEX.GameState.GSProxy.playerState.GetSettingsData();
    DORNEMEXAudioEvent ae = m_misc_events[(int)MiscSoundEvents.BASSBOOST];
    if (ae != null) {
      if(settings_data.sfx_bassBoost) {
        ae.Play();
      } else {
        ae.Stop();
      }
    } 
  }

  void update_ai_ducking(bool is_focus, bool is_in_car, int car_idx) {
    float group = 0f;
    bool should_use_snapshot = false;
    DORNEMEXAudioEvent ae = m_misc_events[(int)MiscSoundEvents.AI_DUCKING];
    if (ae == null) {
      return;
    }
    // Ducking applies only in live play for the focused car viewed from inside; in every other
    // case the snapshot is stopped.
    if (!DORNEMEXReplayController.GetGlobal().IsPlaybackMode() && is_focus && is_in_car) {
      // !count the cars within 15 m, up to 8, to drive the AI_DUCKING bus (group) parameter
      int ct = 0;
      // Distances are compared squared against 225, which avoids square roots. Counting stops at
      // 8, so group = ct / 8 stays within 0..1; for example, 3 nearby cars give 0.375.
      float m_sq = DORNEMEXMath.Square(15f);
      DORNEMEXPhysXProvider pp = DORNEMEXPhysXProvider.GetGlobal();
      Vector3 our_pos = pp.GetCarTransform(car_idx).position;
      CarList cl = CarList.GetGlobal();
      int cars = cl.Count();
      int required_ct = 8;
      for (int i = 0; i < cars; i++) {
        if (i == car_idx) {
          continue;
        }
        Vector3 o_pos = pp.GetCarTransform(i).position;
        if ((our_pos - o_pos).sqrMagnitude < m_sq) {
          ct++;
          if (ct >= required_ct) {
            break;
          }
        }
      }
      group = (float)ct / (float)required_ct;
      should_use_snapshot = true;
    }

    if (should_use_snapshot && ae != null) {
      ae.Play();
      ae.SetParameter(AI_DUCKING, group);
      ae.FlushParameters();
    } else {
      ae.Stop();
    }
  }

  // !creation routines
  void create_starter_event() {
    DORNEMEXAudioEvent ae = DORNEMEXAudio.raceDayAudio.CreateStarterSound(m_is_ai);
    if (ae == null) {
      return;
    }
    DORNEMEXCarAudioLocator cal = GetComponentInChildren<DORNEMEXCarAudioLocator>();
    // The starter sound is attached to the engine locator, while the shift and cabin rattle sounds
    // attach to this object.
    ae.AttachToGameObject(cal.GetLocator(DORNEMEXCarAudioLocator.ComponentType.ENGINE));
    m_misc_events[(int)MiscSoundEvents.STARTER] = ae;
  }

  void create_shift_event() {
    DORNEMEXAudioEvent ae = DORNEMEXAudio.raceDayAudio.CreateShiftSound(m_is_ai);
    if (ae == null) {
      return;
    }
    ae.AttachToGameObject(gameObject);
    m_misc_events[(int)MiscSoundEvents.SHIFT] = ae;
  }

  static DORNEMEXAudioEvent create_wind_event(bool is_ai, DORNEMEXRaceDayAudio.WindSoundType t, GameObject go) {
    DORNEMEXAudioEvent ae = DORNEMEXAudio.raceDayAudio.CreateWindSound(is_ai, t);
    if (ae == null) {
      return null;
    }
    ae.AttachToGameObject(go);
    // SPEED starts at 0 so the event has a defined speed before the first UpdateState call.
    ae.SetParameter(SPEED, 0f);
    ae.FlushParameters();
    return ae;
  }

  void create_wind_events(DORNEMEXCarAudioLocator cl) {
    GameObject go = cl.GetLocator(DORNEMEXCarAudioLocator.ComponentType.WIND_FRONT);
    m_misc_events[(int)MiscSoundEvents.WIND_FRONT] = create_wind_event(m_is_ai, DORNEMEXRaceDayAudio.WindSoundType.FRONT, go);
    go = cl.GetLocator(DORNEMEXCarAudioLocator.ComponentType.WIND_REAR);
    m_misc_events[(int)MiscSoundEvents.WIND_REAR] = create_wind_event(m_is_ai, DORNEMEXRaceDayAudio.WindSoundType.REAR, go);
  }

  void create_slipstream_event() {
    m_misc_events[(int)MiscSoundEvents.SLIPSTREAM] = DORNEMEXAudio.raceDayAudio.CreateSlipstreamSnapshot();
  }

  void create_ai_ducking_event() {
    m_misc_events[(int)MiscSoundEvents.AI_DUCKING] = DORNEMEXAudio.raceDayAudio.CreateAIDuckingSnapshot();
  }

  void create_bass_boost_snapshot() {
    m_misc_events[(int)MiscSoundEvents.BASSBOOST] = DORNEMEXAudio.raceDayAudio.CreateBassBoostSnapshot();
  }

  void create_cabin_rattle_event() {
    DORNEMEXAudioEvent ae = DORNEMEXAudio.raceDayAudio.CreateCabinRattle();
    if (ae == null) {
      return;
    }
    ae.AttachToGameObject(gameObject);
    m_misc_events[(int)MiscSoundEvents.CABIN_RATTLE] = ae;
  }

  void create_crash_sounds() {
    m_crash_event = new CrashEvent();
    // Clearing marks that no crash is pending before any collision arrives.
    m_crash_event.Clear();
    m_crash_sounds = new CrashSound[m_is_ai ? CRASH_SOUND_CNT_AI : CRASH_SOUND_CNT_PLAYER];
    for (int i = 0; i < m_crash_sounds.Length; i++) {
      CrashSound cs = new CrashSound();
      cs.Init(transform, m_is_ai);
      m_crash_sounds[i] = cs;
    }
  }

  void play_crash_sound(Vector3 location, float impulse, bool is_focus) {
    // Crash sounds are used round-robin. With six player sounds, the seventh crash restarts slot
    // 0.
    int idx = m_crash_idx++ % m_crash_sounds.Length;
    m_crash_sounds[idx].Play(location, impulse, is_focus);
  }

  class CrashSound {
    DORNEMEXAudioEvent m_ae;
    GameObject m_obj;

    public void Init(Transform parent, bool is_ai) {
      m_ae = DORNEMEXAudio.raceDayAudio.CreateCrashSound(is_ai);
      if (m_ae == null) {
        return;
      }
      // A child object placed at the car's origin carries the event, and the parent's Rigidbody is
      // passed along when attaching. Play later moves this child to the contact point.
      m_obj = new GameObject("CrashSound");
      m_obj.transform.SetParent(parent);
      m_obj.transform.localPosition = Vector3.zero;
      m_ae.AttachToGameObject(m_obj.transform, parent.gameObject.GetComponent<Rigidbody>());
    }

    public void Play(Vector3 position, float impulse, bool is_focus = false) {
      if (m_ae == null) {
        return;
      }
      m_obj.transform.position = position;
      m_ae.Restart();
      m_ae.SetParameter(IMPACT, impulse);
      m_ae.FlushParameters();
    }

    public void Pause(bool p) {
      if (m_ae != null) {
        m_ae.Pause(p);
      }
    }

    public void CleanUp() {
      if (m_ae != null) {
        m_ae.DestroyInstance();
      }
    }
  }

  static float calc_front_susp_impulse(DORNEMEXTireSoundController m_tire_snd_ctrl) {
    if (m_tire_snd_ctrl != null) {
      float left = m_tire_snd_ctrl.GetTireSuspensionImpulseValue(PhysType.WheelType.WHEEL_LF);
      float right = m_tire_snd_ctrl.GetTireSuspensionImpulseValue(PhysType.WheelType.WHEEL_RF);
      // The cabin rattle uses the mean of the left-front and right-front suspension impulses, or 0
      // when there is no tire sound controller.
      return (left + right) / 2f;
    }
    return 0f;
  }
}
