/*
 * Turns the raw state of all input devices tied to one player into game-level digital and analog
 * controls, once per update. UpdateState swaps the current and previous control snapshots, merges
 * every associated device's state into the current one, and then runs convert_current_controls,
 * which applies button maps, deadzones, steering smoothing and pedal and steering curves.
 * StorePrevState then derives one-shot "hit" flags and auto-repeat for UI directions by comparing
 * against the snapshot saved at the previous StorePrevState call. Associating or removing devices
 * refreshes the cached primary device and wheel info. On PC that cache is also refreshed at the
 * start of every UpdateState.
 */
using UnityEngine;
using DORNEMEX.GameState;

using System;
using System.Collections.Generic; // List
using static DORNEMEX.GameState.Settings;

namespace DORNEMEX.Input {
  // The principle behind this code is this:
  // Rather then use Unity's input system which is frequently read and could lead to aliasing of its
  // values when read by multiple entities, we aggregate some values of use that are read at known points in the game.
  // This way things can simply call the current key or analog value and get it's correct values.
  // We keep the current, previous and last UI states so that presses and auto-repeat can be detected.
  public class PlayerControls : IPlayerControls {
    /// <summary>
    /// Tuning bands for the settings curves. Each setting in [0, 1] picks a value from the MIN..MID
    /// band when it is below 0.5 and from the MID..MAX band otherwise.
    /// </summary>
    private static class Consts {
      // Wheel-related constants:
      public const float DESIRED_ANGLE = 180.0f;
      /// <summary>
      /// Lower bound of the user steering-range band in degrees. It applies when wheelSteeringRange
      /// is below 0.5, and MID_ANGLE..MAX_ANGLE applies from 0.5 up.
      /// </summary>
      public const float MIN_ANGLE = 90.0f;
      public const float MID_ANGLE = 180.0f;
      public const float MAX_ANGLE = 360.0f;

      /// <summary>
      /// Throttle band. The nonwheel throttle path in this class passes the BRAKE_* values instead
      /// of these.
      /// </summary>
      public const float THROTTLE_MIN = 0.6f;
      public const float THROTTLE_MID = 0.9f;
      public const float THROTTLE_MAX = 1.0f;

      /// <summary>
      /// Band for the pedal full-travel point on non-wheel devices, used by
      /// tweak_pedal_for_nonwheel.
      /// </summary>
      public const float BRAKE_MIN = 0.6f;
      public const float BRAKE_MID = 0.9f;
      public const float BRAKE_MAX = 1.0f;

      /// <summary>
      /// Wheel brake full-travel band, passed to tweak_pedal_for_wheel with the inverted brake
      /// sensitivity.
      /// </summary>
      public const float WHEEL_BRAKE_MIN = 0.4f;
      public const float WHEEL_BRAKE_MID = 0.8f;
      public const float WHEEL_BRAKE_MAX = 1.0f;

      /// <summary>
      /// Wheel throttle full-travel band, passed to tweak_pedal_for_wheel with the inverted
      /// throttle sensitivity.
      /// </summary>
      public const float WHEEL_THROTTLE_MIN = 0.5f;
      public const float WHEEL_THROTTLE_MID = 0.8f;
      public const float WHEEL_THROTTLE_MAX = 1.0f;

      // Controller-related constants:
      public const float STEER_K_MIN = 0.025f;
      /// <summary>
      /// Interpolation-factor band used only by apply_steering_rate_old.
      /// </summary>
      public const float STEER_K_MID = 0.1f;
      public const float STEER_K_MAX = 1.00f;

      /// <summary>
      /// Multiplier band for the turn rate in apply_steering_rate. At a gamepadSteeringSpeed of
      /// 0.5, the multiplier is the MID value.
      /// </summary>
      public const float STEER_SPEED_MIN = 0.25f;
      public const float STEER_SPEED_MID = 0.833f;
      public const float STEER_SPEED_MAX = 2.00f;
    }

    /// <summary>
    /// One snapshot of a player's input: virtualControls holds the merged raw device state, and
    /// gameControls holds what convert_current_controls derives from it.
    /// </summary>
    public class Controls {
      public VirtualControllerState virtualControls = new VirtualControllerState();
      public GameControllerState gameControls = new GameControllerState();

      /// <summary>
      /// Clears both halves so the snapshot can be refilled from devices without carrying over
      /// stale presses.
      /// </summary>
      public void Clear() {
        virtualControls.Clear();
        gameControls.Clear();
      }

      /// <summary>
      /// Copies field by field into this instance, so the two Controls objects stay separate and
      /// later swaps do not alias them.
      /// </summary>
      public void Copy(Controls c) {
        virtualControls.Copy(c.virtualControls);
        gameControls.Copy(c.gameControls);
      }
    }
    /// <summary>
    /// Number of digital button layouts built by init_gamepad_maps. get_digital_gamepad_map falls
    /// back to index 0 for any index at or above this.
    /// </summary>
    private const int GAMEPAD_MAP_COUNT = 2;

    /// <summary>
    /// Scratch state that is cleared and refilled for each device in UpdateState before being
    /// merged into the current snapshot.
    /// </summary>
    private VirtualControllerState m_dev_state_buffer = new VirtualControllerState();

    /// <summary>
    /// Devices associated with this player, in association order. The order decides which device
    /// counts as primary and which wheel is used.
    /// </summary>
    private readonly List<IMGIInputDevice> m_devices;
    private readonly int m_player_idx;

    /// <summary>
    /// Per game control, whether it counts as hit during the current UI step. StorePrevState
    /// recomputes it and ClearButtonHits resets it.
    /// </summary>
    bool[] m_button_hit = new bool[(int)GameDigitalControlType.NUM_CONTROLS];
    /// <summary>
    /// Marker meaning "no auto-repeat timer armed". Any real time compares as greater than or equal
    /// to it.
    /// </summary>
    const float INVALID_REPEAT = -9999f;
    /// <summary>
    /// Per game control, the realtimeSinceStartup value at which the next auto-repeat hit fires. It
    /// holds INVALID_REPEAT while the control is up.
    /// </summary>
    float[] m_repeat_times = new float[(int)GameDigitalControlType.NUM_CONTROLS];

    /// <summary>
    /// Table from each game digital control to the controller button that triggers it. It is
    /// indexed by the enum's integer value.
    /// </summary>
    class GamepadMap {
      ControllerDigitalControlType[] m_cons;

      public GamepadMap(int size) {
        m_cons = new ControllerDigitalControlType[size];
      }

      /// <summary>
      /// Casts the enum to an index, so only controls below NUM_CONTROLS are valid. Unassigned
      /// entries hold the enum's zero value.
      /// </summary>
      public ControllerDigitalControlType this[GameDigitalControlType i] {
        get { return m_cons[(int)i]; }
        set { m_cons[(int)i] = value; }
      }
    }

    /// <summary>
    /// Filled by init_gamepad_maps. Slot 0 is the default layout, and slot 1 is used for wheels, or
    /// when chosen by gamepadConfiguration, on non-PC platforms.
    /// </summary>
    GamepadMap[] m_gamepad_maps;

    /// <summary>
    /// Set by cache_device_info from the first device in m_devices that reports IsWheel. The angle
    /// is that device's GetWheelSteeringRange, or 0 without a wheel.
    /// </summary>
    bool m_has_wheel;
    float m_wheel_steering_angle;
    IMGIInputDevice m_primary_device;

    /// <summary>
    /// curControls holds the state built this update and lastControls the previous update.
    /// lastUIControls holds the state at the last StorePrevState, so hits are measured per UI step,
    /// not per input update.
    /// </summary>
    Controls curControls, lastControls, lastUIControls;

    /// <summary>
    /// Smoothed magnitude of recent steering change, kept between calls of apply_steering_rate and
    /// exposed through GetSteerAcc.
    /// </summary>
    float m_steer_acc;
    float m_steer_v;

    /// <summary>
    /// Stays null unless should_enable_macro_recorder returns true. While null, UpdateState passes
    /// device input through unchanged.
    /// </summary>
    MacroRecorder m_macro;

    /// <summary>
    /// Sets every repeat timer to INVALID_REPEAT so no control starts with an armed auto-repeat,
    /// and builds the button maps before the first conversion needs them.
    /// </summary>
    public PlayerControls(int player_idx) {
      m_devices = new List<IMGIInputDevice>();
      m_player_idx = player_idx;

      // should_enable_macro_recorder returns false, so m_macro stays null for every instance built
      // here.
      if (should_enable_macro_recorder()) {
        m_macro = new MacroRecorder();
      }

      // Three separate snapshots are needed because UpdateState swaps cur and last by reference,
      // while lastUIControls is only copied into.
      curControls = new Controls();
      lastControls = new Controls();
      lastUIControls = new Controls();

      for (int i = 0; i < m_repeat_times.Length; ++i) {
        m_repeat_times[i] = INVALID_REPEAT;
      }

      init_gamepad_maps();
    }

    /// <summary>
    /// Decides whether the constructor creates a MacroRecorder. It returns a constant false.
    /// </summary>
    static bool should_enable_macro_recorder() {
      return false;
    }

    /// <summary>
    /// Reads this player's settings from the global player state on each call, so settings changes
    /// take effect on the next conversion.
    /// </summary>
    private static PerPlayerSettings get_settings_data(int player_idx) {
      return GameState.GSProxy.playerState.GetPerPlayerSettingsData(player_idx);
    }

    /// <summary>
    /// Shapes an axis value with a power curve while keeping its sign. For example, 0.5 with
    /// exponent 2 gives 0.25 (a softer centre), and 0.5 with exponent 0.5 gives about 0.707 (a
    /// sharper centre).
    /// </summary>
    private static float apply_pow_sensitivity(float val, float sensitivity,
                                                float min, float mid, float max) {
      float sensitivity_k = mid;
      // The exponent comes from the mid..max band at 0.5 and above and from the min..mid band
      // below, so 0.5 is the point where both bands meet at mid.
      if (sensitivity >= 0.5f) {
        sensitivity_k = DORNEMEXMath.Map(0.5f, 1f, mid, max, sensitivity);
      } else {
        sensitivity_k = DORNEMEXMath.Map(0, 0.5f, min, mid, sensitivity);
      }
      // Mathf.Pow of a negative base with a fractional exponent is NaN, so the magnitude is curved
      // and the sign restored afterwards. An input of 0 yields 0.
      float sign = val < 0 ? -1 : 1;
      val = Mathf.Abs(val);
      return Mathf.Pow(val, sensitivity_k) * sign;
    }

    /// <summary>
    /// Gamepad steering curve. The passed min (4.0) is larger than the max (0.2), so the exponent
    /// bands run from strong softening down to boosting.
    /// </summary>
    private static float apply_pow_sensitivity_for_nonwheel(float val, float sensitivity) {
      return apply_pow_sensitivity(val, sensitivity, 4.0f, 1.9f, 0.2f);
    }

    /// <summary>
    /// Wheel steering curve. Its mid exponent is 1.0, where Pow leaves the value unchanged.
    /// </summary>
    private static float apply_pow_sensitivity_for_wheel(float val, float sensitivity) {
      return apply_pow_sensitivity(val, sensitivity, 2.5f, 1.0f, 0.2f);
    }

    // Deprecated, uses linear interpolation instead of acceleration:
    private static float apply_steering_rate_old(float val, float old_val, float rate) {
      // Blend factor for the lerp below. Its bands come from the STEER_K_* constants and are split
      // at a rate of 0.5.
      float t = 0f;
      float sensitivity = rate;
      if (sensitivity > 0.5f) {
        t = DORNEMEXMath.Map(0.5f, 1f, Consts.STEER_K_MID, Consts.STEER_K_MAX, sensitivity);
      } else {
        t = DORNEMEXMath.Map(0, 0.5f, Consts.STEER_K_MIN, Consts.STEER_K_MID, sensitivity);
      }
      // Moves a fraction t of the way from the old to the new value. For example, old 0, target 1
      // and t 0.1 give 0.1, then 0.19 on the next call.
      return ((val - old_val) * t) + old_val;
    }

    // Converts discrete frame input into smooth acceleration curve:
    private float apply_steering_rate(float val, float old_val, float rate) {
      // Steps the steering from old_val toward val by an amount that depends on the turn rate, the
      // fixed timestep and a smoothed measure of how far the input jumped. sign carries the
      // direction of the requested change.
      float delta_val = val - old_val;
      float sign = 1.0f;
      if (delta_val < 0f) {
        sign = -1f;
      }
      float delta_val_abs = Mathf.Abs(delta_val);

      // Moving toward 0 means throttling off, rate should remain relatively constant:
      bool is_returning = Mathf.Abs(val) < Mathf.Abs(old_val);

      // The new acceleration sample is the size of this frame's requested jump. It can reach 2
      // when the input flips from -1 to 1.
      float old_steer_acc = m_steer_acc;
      float new_steer_acc = delta_val_abs;

      // Assumes sensitivity = 0.5 is a reasonable default, but this can be tweaked from [0.25 - 2.0]:
      float sensitivity = rate;
      // The turn-rate multiplier comes from the STEER_SPEED_* bands, split at a rate of 0.5.
      float sensitivity_k = 1f;
      if (sensitivity < 0.5f) {
        sensitivity_k = DORNEMEXMath.Map(0f, 0.5f, Consts.STEER_SPEED_MIN, Consts.STEER_SPEED_MID, sensitivity);
      } else {
        sensitivity_k = DORNEMEXMath.Map(0.5f, 1f, Consts.STEER_SPEED_MID, Consts.STEER_SPEED_MAX, sensitivity);
      }

      // When the stick heads back toward centre, the acceleration tracks the new sample fully and
      // the turn rate is higher (10 vs 5.5). Release is faster than turn-in.
      float interp_factor = is_returning ? 1f : 0.25f;    // blending factor controls how fast old/new steer acc interpolates
      // Example: moving away from centre at a rate of 0.5 gives a multiplier of STEER_SPEED_MID
      // (0.833), so turn_rate = 5.5 * 0.833, about 4.58 per second.
      float turn_rate = (is_returning ? 10f : 5.5f) * sensitivity_k;

      // When the InputParamTester singleton exists, its fields replace both the blend factor and
      // the full turn rate, and the sensitivity multiplier is not applied.
      if (InputParamTester.isInstantiated) {
        // Debug:
        InputParamTester debugger = InputParamTester.Instance;
        interp_factor = is_returning ? debugger.returnLerpFactor : debugger.lerpFactor;
        turn_rate = is_returning ? debugger.returnSteerRate : debugger.steerRate;
      }

      // Apply acceleration/turn rate:
      m_steer_acc = DORNEMEXMath.Interpolate(old_steer_acc, new_steer_acc, interp_factor);
      // The result is limited to the span between the previous and requested value, so a step can
      // never overshoot the target or move the other way.
      float upper_limit_val = Mathf.Max(old_val, val);
      float lower_limit_val = Mathf.Min(old_val, val);
      // The step size per call is based on Time.fixedDeltaTime. With a 0.02 s step and turn_rate
      // 4.58, angle_delta is about 0.092 before scaling by actual_delta.
      float angle_delta = turn_rate * Time.fixedDeltaTime;
      // m_steer_acc is passed over the input range 0..2 (the largest possible jump) with output
      // range 0..1, as the fraction of angle_delta to apply.
      float actual_delta = DORNEMEXMath.Map(0f, 2f, 0f, 1f, m_steer_acc);

      return DORNEMEXMath.Bound(old_val + (angle_delta * sign * actual_delta), lower_limit_val, upper_limit_val);
    }

    /// <summary>
    /// Returns the acceleration term left by the most recent nonwheel steering update. It stays at
    /// its last value while a wheel is in use.
    /// </summary>
    public float GetSteerAcc() {
      return m_steer_acc;
    }

    /// <summary>
    /// Gamepad steering pipeline: first the power curve from steeringSensitivity, then rate
    /// limiting from gamepadSteeringSpeed against the previous output.
    /// </summary>
    private float tweak_steering_for_nonwheel(float val, float old_val) {
      // Convert data types / set up player-specific settings:
      var settings = get_settings_data(m_player_idx);
      float sensitivity = settings.steeringSensitivity;
      float rate = settings.gamepadSteeringSpeed;

      // The curve runs before the rate limit, so the rate limiter chases the already shaped
      // target.
      val = apply_pow_sensitivity_for_nonwheel(val, sensitivity);
      // old_val is last update's final STEER output, so the smoothing state lives partly in
      // lastControls and partly in m_steer_acc.
      val = apply_steering_rate(val, old_val, rate);
      return val;
    }

    /// <summary>
    /// Maps a wheel's physical rotation range onto the user's chosen range, then applies the wheel
    /// power curve from wheelSteeringSensitivity.
    /// </summary>
    private float tweak_steering_for_wheel(float val, float wheel_angle) {
      var settings = get_settings_data(m_player_idx);
      float sensitivity = settings.wheelSteeringSensitivity;

      float steering_range = settings.wheelSteeringRange;

      // user_angle lies between MIN_ANGLE and MID_ANGLE for steering_range below 0.5, and between
      // MID_ANGLE and MAX_ANGLE from 0.5.
      float user_angle = Consts.DESIRED_ANGLE;
      if (steering_range >= 0.5) {
        user_angle = DORNEMEXMath.Map(0.5f, 1, Consts.MID_ANGLE, Consts.MAX_ANGLE, steering_range);
      } else {
        user_angle = DORNEMEXMath.Map(0, 0.5f, Consts.MIN_ANGLE, Consts.MID_ANGLE, steering_range);
      }

      // Only a wheel whose reported range exceeds the user angle is rescaled. For example, a 900
      // degree wheel with a 180 degree user angle scales by 5, so an input of 0.1 becomes 0.5.
      if (wheel_angle > user_angle) {
        val = (wheel_angle / user_angle) * val;
      }
      // The rescale can exceed full lock (0.3 * 5 = 1.5), so the value is clamped to [-1, 1]
      // before the curve.
      val = Mathf.Clamp(val, -1f, 1f);
      // A wheel with range 0 (for example, no wheel cached) skips the rescale and only gets the
      // curve.
      return apply_pow_sensitivity_for_wheel(val, sensitivity);
    }

    /// <summary>
    /// Gamepad trigger path. It uses the same full-travel mapping as wheel pedals, with the band
    /// passed in by the caller.
    /// </summary>
    private static float tweak_pedal_for_nonwheel(float val, float sensitivity, float min, float mid, float max) {
      // Same as wheel accelerator
      return tweak_pedal_for_wheel(val, sensitivity, min, mid, max);
    }

    private static float tweak_brake_for_nonwheel(float val, float sensitivity) {
      return tweak_pedal_for_nonwheel(val, sensitivity,
                                      Consts.BRAKE_MIN, Consts.BRAKE_MID, Consts.BRAKE_MAX);
    }

    private static float tweak_throttle_for_nonwheel(float val, float sensitivity) {
      return tweak_pedal_for_nonwheel(val, sensitivity,
                                      Consts.BRAKE_MIN, Consts.BRAKE_MID, Consts.BRAKE_MAX);
    }

    /// <summary>
    /// Remaps pedal travel so that a chosen travel point (new_max) already gives full output.
    /// </summary>
    private static float tweak_pedal_for_wheel(float val, float sensitivity, float min, float mid, float max) {
      float new_max = 1f;
      // Sensitivity is inverted, so a higher sensitivity gives a lower inverse value. That picks
      // new_max from the lower band and reaches full output with less travel.
      float inverse_sensitivity = 1f - sensitivity;
      if (inverse_sensitivity >= 0.5f) {
        new_max = DORNEMEXMath.Map(0.5f, 1, mid, max, inverse_sensitivity);
      } else {
        new_max = DORNEMEXMath.Map(0f, 0.5f, min, mid, inverse_sensitivity);
      }

      // Pedal travel 0..new_max is passed as the input range, and output range 0..1. For example,
      // with new_max 0.8, pressing 80% of the way is meant to give full output.
      return DORNEMEXMath.Map(0f, new_max, 0f, 1f, val);
    }

    /// <summary>
    /// Wheel throttle uses the WHEEL_THROTTLE_* band with wheelThrottleSensitivity.
    /// </summary>
    private static float tweak_throttle_for_wheel(float val, float sensitivity) {
      return tweak_pedal_for_wheel(val, sensitivity,
                                  Consts.WHEEL_THROTTLE_MIN, Consts.WHEEL_THROTTLE_MID, Consts.WHEEL_THROTTLE_MAX);
    }

    /// <summary>
    /// Wheel brake uses the WHEEL_BRAKE_* band with wheelBrakeSensitivity.
    /// </summary>
    private static float tweak_brake_for_wheel(float val, float sensitivity) {
      return tweak_pedal_for_wheel(val, sensitivity,
                                  Consts.WHEEL_BRAKE_MIN, Consts.WHEEL_BRAKE_MID, Consts.WHEEL_BRAKE_MAX);
    }

    /// <summary>
    /// Analog axes may drive digital UI directions on every non-wheel device and on any device on
    /// PC. Only a wheel on a non-PC platform is excluded.
    /// </summary>
    private static bool allow_analog_digital_controls(bool is_wheel) {
      return (!is_wheel || PlatformProxy.platformFeatures.GetPlatformType().isPC);
    }

    /// <summary>
    /// A scroll direction is pressed if its mapped button is down or, when analog use is allowed,
    /// if either analog axis passes ana_test.
    /// </summary>
    private static bool is_ui_scroll_pressed(bool is_wheel, VirtualControllerState vstate,
                              ControllerDigitalControlType dig, ControllerAnalogControlType ana, ControllerAnalogControlType ana2,
                              Func<float, bool> ana_test) {
      bool pressed = vstate.GetButton(dig);
      // The analog axes are read only when the digital button is up, so a pressed button
      // short-circuits the check.
      if (!pressed && allow_analog_digital_controls(is_wheel)) {
        pressed |= ana_test(vstate.GetAnalog(ana)) || ana_test(vstate.GetAnalog(ana2));
      }
      return pressed;
    }

    /// <summary>
    /// Writes three related game buttons from one direction: the digital source alone, the analog
    /// test alone, and their OR as the merged control.
    /// </summary>
    private static void set_directional_button(GameControllerState dst, VirtualControllerState src, bool enable_analog,
                                                GameDigitalControlType dst_analog,
                                                GameDigitalControlType dst_digital,
                                                GameDigitalControlType dst_merged,
                                                ControllerDigitalControlType src_digital,
                                                ControllerAnalogControlType src_analog,
                                                ControllerAnalogControlType src_analog2,
                                                Func<float, bool> ana_test) {
      bool pressed = src.GetButton(src_digital);
      // With analog disabled, pressed_ana is false, so the merged control reduces to the digital
      // button.
      bool pressed_ana = enable_analog && (ana_test(src.GetAnalog(src_analog)) || ana_test(src.GetAnalog(src_analog2)));

      dst.SetButton(dst_digital, pressed);
      dst.SetButton(dst_analog, pressed_ana);
      // All three are repeatable in is_control_repeatable, so each gets its own hit and
      // auto-repeat tracking.
      dst.SetButton(dst_merged, pressed_ana || pressed);
    }

    /// <summary>
    /// Returns whichever value is further from zero. On equal magnitude it returns b, so
    /// abs_max(0.5, -0.5) gives -0.5.
    /// </summary>
    private float abs_max(float a, float b) {
      if (Mathf.Abs(a) > Mathf.Abs(b)) {
        return a;
      }
      return b;
    }

    /// <summary>
    /// Lets digital buttons override an analog axis: min forces -1, max forces 1, and min wins if
    /// both are held. It returns false and leaves val untouched when neither is held.
    /// </summary>
    private bool apply_digital_analog_vals(bool min, bool max, ref float val) {
      if (min) {
        val = -1;
      } else if (max) {
        val = 1;
      } else {
        return false;
      }
      return true;
    }

    /// <summary>
    /// Rescales the range beyond the deadzone to start from zero, on either side of centre.
    /// Negative values use the mirrored range -deadzone..-1 with output 0..-1.
    /// </summary>
    private float apply_deadzone(float val, float deadzone) {
      float min = deadzone;
      float max = 1f;
      // Exactly 0 takes the positive branch. Clutch, for example, is 0 when passed in here.
      if (val < 0) {
        min = -deadzone;
        max = -1f;
      }
      val = DORNEMEXMath.Map(min, max, 0, max, val);
      return val;
    }

    /// <summary>
    /// Picks the button layout for this update. On PC it is always slot 0.
    /// </summary>
    GamepadMap get_digital_gamepad_map() {
      int idx = 0;
      // On other platforms a wheel forces slot 1. Otherwise the player's gamepadConfiguration
      // setting selects the slot.
      if (!PlatformProxy.platformFeatures.GetPlatformType().isPC)
      {
          if (has_wheel()) {
              idx = 1;
          } else {
              var settings = GameState.GSProxy.playerState.GetPerPlayerSettingsData(  m_player_idx);
              idx = settings.gamepadConfiguration;
          }
      }
      // A configuration at or above the number of built layouts (2) falls back to the default
      // layout.
      if (idx >= m_gamepad_maps.Length) {
        idx = 0;
      }
      return m_gamepad_maps[idx];
    }

    /// <summary>
    /// Fills curControls.gameControls from curControls.virtualControls. It needs the device cache,
    /// the settings and lastControls (for steering smoothing) to be current.
    /// </summary>
    private void convert_current_controls() {
      var game = curControls.gameControls;
      var virt = curControls.virtualControls;

      bool is_wheel = has_wheel();
      float wheel_angle = get_steering_angle();

      var gp_map = get_digital_gamepad_map();

      var settings = get_settings_data(m_player_idx);
      float deadzone_steering = settings.deadzoneSteering;
      float deadzone_throttle = settings.deadzoneThrottle;
      float deadzone_brake = settings.deadzoneBrake;
      float deadzone_clutch = settings.deadzoneClutch;

      // Non-wheel devices ignore the pedal deadzone settings and use a fixed 0.01, and their
      // steering uses gamepadSteeringDeadzone instead of deadzoneSteering.
      if (!is_wheel) {
        deadzone_throttle = deadzone_brake = 0.01f;
        deadzone_steering = settings.gamepadSteeringDeadzone;
      }

      // Camera and UI analogs always use deadzoneSteering, even on gamepads.
      float deadzone_camera = settings.deadzoneSteering;

      // Computed once so every directional and scroll check in this update agrees on whether
      // analog input may drive them.
      bool allow_analog_digital = allow_analog_digital_controls(is_wheel);

      // dpads:
      set_directional_button(game, virt, allow_analog_digital,
                              GameDigitalControlType.UI_ANALOG_UP, GameDigitalControlType.UI_DIGITAL_UP, GameDigitalControlType.UI_UP,
                              gp_map[GameDigitalControlType.UI_DIGITAL_UP], ControllerAnalogControlType.L_STICK_Y, ControllerAnalogControlType.UI_UPDOWN,
                              (a) => { return a > 0.7f; });
      // Each direction combines the mapped dpad button with the left stick or a dedicated UI axis.
      // Analog counts only beyond 0.7 in the tested direction.
      set_directional_button(game, virt, allow_analog_digital,
                              GameDigitalControlType.UI_ANALOG_DOWN, GameDigitalControlType.UI_DIGITAL_DOWN, GameDigitalControlType.UI_DOWN,
                              gp_map[GameDigitalControlType.UI_DIGITAL_DOWN], ControllerAnalogControlType.L_STICK_Y, ControllerAnalogControlType.UI_UPDOWN,
                              (a) => { return a < -0.7f; });
      set_directional_button(game, virt, allow_analog_digital,
                              GameDigitalControlType.UI_ANALOG_LEFT, GameDigitalControlType.UI_DIGITAL_LEFT, GameDigitalControlType.UI_LEFT,
                              gp_map[GameDigitalControlType.UI_DIGITAL_LEFT], ControllerAnalogControlType.L_STICK_X, ControllerAnalogControlType.UI_LEFTRIGHT,
                              (a) => { return a < -0.7f; });
      set_directional_button(game, virt, allow_analog_digital,
                              GameDigitalControlType.UI_ANALOG_RIGHT, GameDigitalControlType.UI_DIGITAL_RIGHT, GameDigitalControlType.UI_RIGHT,
                              gp_map[GameDigitalControlType.UI_DIGITAL_RIGHT], ControllerAnalogControlType.L_STICK_X, ControllerAnalogControlType.UI_LEFTRIGHT,
                              (a) => { return a > 0.7f; });

      // mapped digitals:
      game.SetButton(GameDigitalControlType.UI_ACCEPT,        virt.GetButton(gp_map[GameDigitalControlType.UI_ACCEPT]) || virt.GetButton(ControllerDigitalControlType.UI_ACCEPT));
      // Most game buttons are the OR of the layout's mapped button and a fixed controller button,
      // so devices that report UI_ACCEPT-style buttons directly work with either layout.
      // Skip-animation shares the fixed UI_ACCEPT button with accept.
      game.SetButton(GameDigitalControlType.UI_SKIP_ANIMATION, virt.GetButton(gp_map[GameDigitalControlType.UI_SKIP_ANIMATION]) || virt.GetButton(ControllerDigitalControlType.UI_ACCEPT));
      game.SetButton(GameDigitalControlType.UI_CANCEL,        virt.GetButton(gp_map[GameDigitalControlType.UI_CANCEL]) || virt.GetButton(ControllerDigitalControlType.UI_CANCEL));
      game.SetButton(GameDigitalControlType.UI_ALT_1,         virt.GetButton(gp_map[GameDigitalControlType.UI_ALT_1]) || virt.GetButton(ControllerDigitalControlType.UI_ALT1));
      game.SetButton(GameDigitalControlType.UI_ALT_2,         virt.GetButton(gp_map[GameDigitalControlType.UI_ALT_2]) || virt.GetButton(ControllerDigitalControlType.UI_ALT2));
      game.SetButton(GameDigitalControlType.UI_START,         virt.GetButton(gp_map[GameDigitalControlType.UI_START]) || virt.GetButton(ControllerDigitalControlType.UI_START));
      // Select and help come only from the layout map, with no fixed controller button fallback.
      game.SetButton(GameDigitalControlType.UI_SELECT,        virt.GetButton(gp_map[GameDigitalControlType.UI_SELECT]));
      game.SetButton(GameDigitalControlType.UI_NEXT_PAGE,     virt.GetButton(gp_map[GameDigitalControlType.UI_NEXT_PAGE]) || virt.GetButton(ControllerDigitalControlType.UI_NEXT_PAGE));
      game.SetButton(GameDigitalControlType.UI_PREV_PAGE,     virt.GetButton(gp_map[GameDigitalControlType.UI_PREV_PAGE]) || virt.GetButton(ControllerDigitalControlType.UI_PREV_PAGE));

      // Scrolling shares the left stick Y axis with the up/down directions but adds the UI_SCROLL
      // axis, with the same 0.7 threshold.
      game.SetButton(GameDigitalControlType.UI_SCROLL_UP,     is_ui_scroll_pressed(is_wheel, virt, gp_map[GameDigitalControlType.UI_SCROLL_UP], ControllerAnalogControlType.L_STICK_Y, ControllerAnalogControlType.UI_SCROLL, (a) => { return a > 0.7f; } ));
      game.SetButton(GameDigitalControlType.UI_SCROLL_DOWN,   is_ui_scroll_pressed(is_wheel, virt, gp_map[GameDigitalControlType.UI_SCROLL_DOWN], ControllerAnalogControlType.L_STICK_Y, ControllerAnalogControlType.UI_SCROLL, (a) => { return a < -0.7f; } ));

      game.SetButton(GameDigitalControlType.PAUSE,            virt.GetButton(gp_map[GameDigitalControlType.PAUSE]) || virt.GetButton(ControllerDigitalControlType.PAUSE));
      game.SetButton(GameDigitalControlType.TOGGLE_MIRROR,    virt.GetButton(gp_map[GameDigitalControlType.TOGGLE_MIRROR]) || virt.GetButton(ControllerDigitalControlType.TOGGLE_MIRROR));
      game.SetButton(GameDigitalControlType.RACE_INFO,        virt.GetButton(gp_map[GameDigitalControlType.RACE_INFO]) || virt.GetButton(ControllerDigitalControlType.RACE_INFO));
      game.SetButton(GameDigitalControlType.CAR_INFO,         virt.GetButton(gp_map[GameDigitalControlType.CAR_INFO]) || virt.GetButton(ControllerDigitalControlType.CAR_INFO));
      game.SetButton(GameDigitalControlType.CHANGE_VIEW,      virt.GetButton(gp_map[GameDigitalControlType.CHANGE_VIEW]) || virt.GetButton(ControllerDigitalControlType.CHANGE_VIEW));
      game.SetButton(GameDigitalControlType.SHIFT_UP,         virt.GetButton(gp_map[GameDigitalControlType.SHIFT_UP]) || virt.GetButton(ControllerDigitalControlType.SHIFT_UP));
      game.SetButton(GameDigitalControlType.SHIFT_DOWN,       virt.GetButton(gp_map[GameDigitalControlType.SHIFT_DOWN]) || virt.GetButton(ControllerDigitalControlType.SHIFT_DOWN));
      game.SetButton(GameDigitalControlType.HELP,             virt.GetButton(gp_map[GameDigitalControlType.HELP]));

      // The shifter gates bypass the layout map and read their controller buttons one-to-one.
      game.SetButton(GameDigitalControlType.FREE_SHIFT_R,     virt.GetButton(ControllerDigitalControlType.SHIFT_R));
      game.SetButton(GameDigitalControlType.FREE_SHIFT_1,     virt.GetButton(ControllerDigitalControlType.SHIFT_1));
      game.SetButton(GameDigitalControlType.FREE_SHIFT_2,     virt.GetButton(ControllerDigitalControlType.SHIFT_2));
      game.SetButton(GameDigitalControlType.FREE_SHIFT_3,     virt.GetButton(ControllerDigitalControlType.SHIFT_3));
      game.SetButton(GameDigitalControlType.FREE_SHIFT_4,     virt.GetButton(ControllerDigitalControlType.SHIFT_4));
      game.SetButton(GameDigitalControlType.FREE_SHIFT_5,     virt.GetButton(ControllerDigitalControlType.SHIFT_5));

      // Blimp bumpers also accept the plain bumpers, while the blimp dpad reads only the dpad
      // buttons.
      game.SetButton(GameDigitalControlType.BLIMP_R_BUMPER,      virt.GetButton(ControllerDigitalControlType.R_BUMPER) || virt.GetButton(ControllerDigitalControlType.BLIMP_R_BUMPER));
      game.SetButton(GameDigitalControlType.BLIMP_L_BUMPER,      virt.GetButton(ControllerDigitalControlType.L_BUMPER) || virt.GetButton(ControllerDigitalControlType.BLIMP_L_BUMPER));
      game.SetButton(GameDigitalControlType.BLIMP_DPAD_LEFT,     virt.GetButton(ControllerDigitalControlType.DPAD_LEFT));
      game.SetButton(GameDigitalControlType.BLIMP_DPAD_RIGHT,    virt.GetButton(ControllerDigitalControlType.DPAD_RIGHT));
      game.SetButton(GameDigitalControlType.BLIMP_DPAD_UP,       virt.GetButton(ControllerDigitalControlType.DPAD_UP));
      game.SetButton(GameDigitalControlType.BLIMP_DPAD_DOWN,     virt.GetButton(ControllerDigitalControlType.DPAD_DOWN));

      game.SetButton(GameDigitalControlType.REPLAY_FF,              virt.GetButton(gp_map[GameDigitalControlType.REPLAY_FF]) || virt.GetButton(ControllerDigitalControlType.REPLAY_FF));
      game.SetButton(GameDigitalControlType.REPLAY_REW,             virt.GetButton(gp_map[GameDigitalControlType.REPLAY_REW]) || virt.GetButton(ControllerDigitalControlType.REPLAY_REW));
      game.SetButton(GameDigitalControlType.REPLAY_PAUSE,           virt.GetButton(gp_map[GameDigitalControlType.REPLAY_PAUSE]) || virt.GetButton(ControllerDigitalControlType.REPLAY_PAUSE));
      game.SetButton(GameDigitalControlType.REPLAY_CHANGE_VIEW,     virt.GetButton(gp_map[GameDigitalControlType.REPLAY_CHANGE_VIEW]) || virt.GetButton(ControllerDigitalControlType.REPLAY_CHANGE_VIEW));
      game.SetButton(GameDigitalControlType.REPLAY_TOGGLE_OVERLAYS, virt.GetButton(gp_map[GameDigitalControlType.REPLAY_TOGGLE_OVERLAYS]) || virt.GetButton(ControllerDigitalControlType.REPLAY_TOGGLE_OVERLAYS));
      game.SetButton(GameDigitalControlType.REPLAY_TOGGLE_MUSIC,    virt.GetButton(gp_map[GameDigitalControlType.REPLAY_TOGGLE_MUSIC]) || virt.GetButton(ControllerDigitalControlType.REPLAY_TOGGLE_MUSIC));

      // analogs:
      // basically, check for analog inputs from both analog and digital sources, pick the larger one:
      var steering = virt.GetAnalog(ControllerAnalogControlType.L_STICK_X);
      // Digital steer buttons take priority. Only when neither is held does the stick compete with
      // the STEERING axis on magnitude.
      if (!apply_digital_analog_vals(virt.GetButton(ControllerDigitalControlType.DIG_STEER_LEFT),
                                      virt.GetButton(ControllerDigitalControlType.DIG_STEER_RIGHT),
                                      ref steering)) {
        steering = abs_max( steering, virt.GetAnalog(ControllerAnalogControlType.STEERING) );
      }

      // A held digital throttle or brake forces full input before the deadzone and curves are
      // applied.
      var throttle = virt.GetAnalog(ControllerAnalogControlType.R_TRIGGER);
      if (virt.GetButton(ControllerDigitalControlType.DIG_THROTTLE)) {
        throttle = 1;
      }
      var brake = virt.GetAnalog(ControllerAnalogControlType.L_TRIGGER);
      if (virt.GetButton(ControllerDigitalControlType.DIG_BRAKE)) {
        brake = 1;
      }

      // Clutch starts at 0 and only the wheel shifter path below replaces it. That replacement
      // happens after the deadzone step, so the pedal value skips the deadzone.
      float clutch = 0f;
      var look = virt.GetAnalog(ControllerAnalogControlType.R_STICK_X);
      if (!apply_digital_analog_vals(virt.GetButton(ControllerDigitalControlType.DIG_LOOK_LEFT),
                                      virt.GetButton(ControllerDigitalControlType.DIG_LOOK_RIGHT), ref look)) {
        look = abs_max( look, virt.GetAnalog(ControllerAnalogControlType.LOOK_LEFT_RIGHT) );
      }

      // Look-back is the min (-1) side and look-forward the max (+1) side of this axis.
      var look_fwd = virt.GetAnalog(ControllerAnalogControlType.R_STICK_Y);
      if (!apply_digital_analog_vals(virt.GetButton(ControllerDigitalControlType.DIG_LOOK_BACK),
                                      virt.GetButton(ControllerDigitalControlType.DIG_LOOK_FWD), ref look_fwd)) {
        look_fwd  = abs_max( look_fwd, virt.GetAnalog(ControllerAnalogControlType.LOOK_FWD_BACK) );
      }

      // extra analogs:

      // mapper furthest from zero:
      var ui_lr = virt.GetAnalog(ControllerAnalogControlType.R_STICK_X);
      // The right stick X feeds look, UI rotation and the replay shuttle at the same time. Which
      // one acts depends on the game state reading them.
      ui_lr = abs_max( ui_lr, virt.GetAnalog(ControllerAnalogControlType.UI_ROTATE_LEFT_RIGHT) );

      // mapper furthest from zero:
      var ui_fb = virt.GetAnalog(ControllerAnalogControlType.R_STICK_Y);
      ui_fb = abs_max( ui_fb, virt.GetAnalog(ControllerAnalogControlType.UI_ZOOM_IN_OUT) );

      // apply deadzone first
      steering = apply_deadzone(steering, deadzone_steering);

      // Throttle and brake are 0..1, so only the positive deadzone branch applies to them.
      throttle = apply_deadzone(throttle, deadzone_throttle);
      brake   = apply_deadzone(brake, deadzone_brake);
      clutch  = apply_deadzone(clutch, deadzone_clutch);

      look    = apply_deadzone(look, deadzone_camera);
      look_fwd = apply_deadzone(look_fwd, deadzone_camera);

      ui_lr    = apply_deadzone(ui_lr, deadzone_camera);
      ui_fb    = apply_deadzone(ui_fb, deadzone_camera);

      // Looking back wins over sideways looks, so at most one of back, left or right is set from
      // the right stick in an update.
      bool look_back = (look_fwd < -0.7f);
      game.SetButton(GameDigitalControlType.LOOK_BACK, look_back);
      game.SetButton(GameDigitalControlType.LOOK_LEFT,  (look < -0.7f && !look_back));
      game.SetButton(GameDigitalControlType.LOOK_RIGHT, (look > 0.7f && !look_back));

      // apply 'tweaks', which are curves, and such
      if (is_wheel) {
        // Wheels skip steering smoothing because their steering is positional. The pedals use
        // wheel-specific bands.
        steering = tweak_steering_for_wheel(steering, wheel_angle);
        throttle = tweak_throttle_for_wheel(throttle, settings.wheelThrottleSensitivity);
        brake    = tweak_brake_for_wheel(brake, settings.wheelBrakeSensitivity);

        // Clutch is read only for an H-shifter with the clutch enabled and manual transmission.
        // Otherwise it stays 0.
        bool shifter_mode = (settings.wheelShiftType == ShiftType.SHIFTER);
        if (shifter_mode && settings.wheelClutchOn && !settings.automaticTransmission) {
          clutch = virt.GetAnalog(ControllerAnalogControlType.CLUTCH_PEDAL);
          if (virt.GetButton(ControllerDigitalControlType.DIG_CLUTCH)) {
            clutch = 1;
          }
        }
      } else {
        // lastControls holds the previous update's converted state because UpdateState swaps
        // before calling this.
        var cur = lastControls.gameControls;
        float old_steering = cur.GetAnalog(GameAnalogControlType.STEER);
        steering = tweak_steering_for_nonwheel(steering, old_steering);
        throttle = tweak_throttle_for_nonwheel(throttle, settings.throttleSensitivity);
        brake    = tweak_brake_for_nonwheel(brake, settings.brakeSensitivity);
      }

      game.SetAnalog(GameAnalogControlType.UI_ROTATE_LEFT_RIGHT, ui_lr);
      game.SetAnalog(GameAnalogControlType.UI_ZOOM_IN_OUT, ui_fb);
      game.SetAnalog(GameAnalogControlType.STEER, steering);
      // Splits the signed steering into two one-sided channels: STEER_LEFT uses input range 0..-1
      // and STEER_RIGHT uses 0..1, each with output range 0..1.
      game.SetAnalog(GameAnalogControlType.STEER_LEFT, DORNEMEXMath.Map(0, -1, 0, 1, steering));
      game.SetAnalog(GameAnalogControlType.STEER_RIGHT, DORNEMEXMath.Map(0, 1, 0, 1, steering));
      game.SetAnalog(GameAnalogControlType.THROTTLE, throttle);
      game.SetAnalog(GameAnalogControlType.BRAKE, brake);
      game.SetAnalog(GameAnalogControlType.CLUTCH, clutch);
      game.SetAnalog(GameAnalogControlType.LOOK, look);
      game.SetAnalog(GameAnalogControlType.LOOK_LEFT, DORNEMEXMath.Map(0, -1, 0, 1, look));
      game.SetAnalog(GameAnalogControlType.LOOK_RIGHT, DORNEMEXMath.Map(0, 1, 0, 1, look));
      game.SetAnalog(GameAnalogControlType.LOOK_FWD_BACK, look_fwd);

      // Blimp channels use the raw virtual axes, without deadzones or curves, and the sticks take
      // whichever source is further from zero.
      game.SetAnalog(GameAnalogControlType.BLIMP_R_TRIGGER,      virt.GetAnalog(ControllerAnalogControlType.R_TRIGGER));
      game.SetAnalog(GameAnalogControlType.BLIMP_L_TRIGGER,      virt.GetAnalog(ControllerAnalogControlType.L_TRIGGER));
      game.SetAnalog(GameAnalogControlType.BLIMP_L_STICK_X,      abs_max( virt.GetAnalog(ControllerAnalogControlType.L_STICK_X),    virt.GetAnalog(ControllerAnalogControlType.BLIMP_L_STICK_X) ));
      game.SetAnalog(GameAnalogControlType.BLIMP_L_STICK_Y,      abs_max( virt.GetAnalog(ControllerAnalogControlType.L_STICK_Y),    virt.GetAnalog(ControllerAnalogControlType.BLIMP_L_STICK_Y) ));
      game.SetAnalog(GameAnalogControlType.BLIMP_R_STICK_X,      abs_max( virt.GetAnalog(ControllerAnalogControlType.R_STICK_X),    virt.GetAnalog(ControllerAnalogControlType.BLIMP_R_STICK_X) ));
      game.SetAnalog(GameAnalogControlType.BLIMP_R_STICK_Y,      abs_max( virt.GetAnalog(ControllerAnalogControlType.R_STICK_Y),    virt.GetAnalog(ControllerAnalogControlType.BLIMP_R_STICK_Y) ));

      var replay_shuttle = 0f;
      // The digital shuttle buttons override with -1 or 1. Otherwise the right stick X competes
      // with the REPLAY_SHUTTLE axis on magnitude.
      if (!apply_digital_analog_vals(virt.GetButton(ControllerDigitalControlType.DIG_REPLAY_SHUTTLE_LEFT),
                                      virt.GetButton(ControllerDigitalControlType.DIG_REPLAY_SHUTTLE_RIGHT),
                                      ref replay_shuttle)) {
        replay_shuttle = abs_max( virt.GetAnalog(ControllerAnalogControlType.R_STICK_X),
                                  virt.GetAnalog(ControllerAnalogControlType.REPLAY_SHUTTLE) );
      }
      game.SetAnalog(GameAnalogControlType.REPLAY_SHUTTLE, replay_shuttle);
    }

    /// <summary>
    /// Refreshes the primary-device and wheel cache from m_devices. Both searches stop at the first
    /// match in list order.
    /// </summary>
    private void cache_device_info() {
      m_primary_device = null;
      for (int i = 0; i < m_devices.Count; ++i) {
        if (m_devices[i].IsPrimaryDevice()) {
          m_primary_device = m_devices[i];
          break;
        }
      }

      // The wheel angle is reset together with the flag, so a removed wheel does not leave its old
      // range behind.
      m_has_wheel = false;
      m_wheel_steering_angle = 0;
      for (int i = 0; i < m_devices.Count; ++i) {
        if (m_devices[i].IsWheel()) {
          m_has_wheel = true;
          m_wheel_steering_angle = m_devices[i].GetWheelSteeringRange();
          break;
        }
      }
    }


    /// <summary>
    /// Reads the cached value. It is only as current as the last cache_device_info call.
    /// </summary>
    bool has_wheel() {
      return m_has_wheel;
    }

    float get_steering_angle() {
      return m_wheel_steering_angle;
    }

    /// <summary>
    /// Builds the two button layouts. Both must exist before get_digital_gamepad_map indexes into
    /// them.
    /// </summary>
    void init_gamepad_maps() {
      m_gamepad_maps = new GamepadMap[GAMEPAD_MAP_COUNT];

      // Slot 0 layout: the bumpers drive page changes, mirror and view, and the north and west
      // face buttons shift.
      GamepadMap gp = new GamepadMap((int)GameDigitalControlType.NUM_CONTROLS);
      gp[GameDigitalControlType.UI_DIGITAL_UP] =       ControllerDigitalControlType.DPAD_UP;
      gp[GameDigitalControlType.UI_DIGITAL_DOWN] =     ControllerDigitalControlType.DPAD_DOWN;
      gp[GameDigitalControlType.UI_DIGITAL_LEFT] =     ControllerDigitalControlType.DPAD_LEFT;
      gp[GameDigitalControlType.UI_DIGITAL_RIGHT] =    ControllerDigitalControlType.DPAD_RIGHT;
      gp[GameDigitalControlType.UI_ACCEPT] =           ControllerDigitalControlType.SOUTH;
      gp[GameDigitalControlType.UI_SKIP_ANIMATION] =   ControllerDigitalControlType.SOUTH;
      gp[GameDigitalControlType.UI_CANCEL] =           ControllerDigitalControlType.EAST;
      gp[GameDigitalControlType.UI_ALT_1] =            ControllerDigitalControlType.WEST;
      gp[GameDigitalControlType.UI_ALT_2] =            ControllerDigitalControlType.NORTH;
      gp[GameDigitalControlType.UI_START] =            ControllerDigitalControlType.START;
      gp[GameDigitalControlType.UI_SELECT] =           ControllerDigitalControlType.SELECT;
      gp[GameDigitalControlType.UI_NEXT_PAGE] =        ControllerDigitalControlType.R_BUMPER;
      gp[GameDigitalControlType.UI_PREV_PAGE] =        ControllerDigitalControlType.L_BUMPER;
      gp[GameDigitalControlType.UI_SCROLL_UP] =        ControllerDigitalControlType.DPAD_UP;
      gp[GameDigitalControlType.UI_SCROLL_DOWN] =      ControllerDigitalControlType.DPAD_DOWN;
      gp[GameDigitalControlType.PAUSE] =               ControllerDigitalControlType.START;
      gp[GameDigitalControlType.TOGGLE_MIRROR] =       ControllerDigitalControlType.L_BUMPER;
      gp[GameDigitalControlType.RACE_INFO] =           ControllerDigitalControlType.SOUTH;
      gp[GameDigitalControlType.CAR_INFO] =            ControllerDigitalControlType.EAST;
      gp[GameDigitalControlType.CHANGE_VIEW] =         ControllerDigitalControlType.R_BUMPER;
      gp[GameDigitalControlType.SHIFT_UP] =            ControllerDigitalControlType.NORTH;
      gp[GameDigitalControlType.SHIFT_DOWN] =          ControllerDigitalControlType.WEST;
      gp[GameDigitalControlType.HELP] =                ControllerDigitalControlType.SELECT;

      gp[GameDigitalControlType.REPLAY_FF] =           ControllerDigitalControlType.R_BUMPER;
      gp[GameDigitalControlType.REPLAY_REW] =          ControllerDigitalControlType.L_BUMPER;
      gp[GameDigitalControlType.REPLAY_PAUSE] =        ControllerDigitalControlType.SOUTH;
      gp[GameDigitalControlType.REPLAY_CHANGE_VIEW] =  ControllerDigitalControlType.WEST;
      gp[GameDigitalControlType.REPLAY_TOGGLE_OVERLAYS] =  ControllerDigitalControlType.START;
      gp[GameDigitalControlType.REPLAY_TOGGLE_MUSIC] =  ControllerDigitalControlType.SELECT;

      m_gamepad_maps[0] =  gp;

      // Slot 1 layout: the same UI mapping, but the bumpers shift gears and the north and west
      // face buttons take mirror and view.
      gp = new GamepadMap((int)GameDigitalControlType.NUM_CONTROLS);
      gp[GameDigitalControlType.UI_DIGITAL_UP] =       ControllerDigitalControlType.DPAD_UP;
      gp[GameDigitalControlType.UI_DIGITAL_DOWN] =     ControllerDigitalControlType.DPAD_DOWN;
      gp[GameDigitalControlType.UI_DIGITAL_LEFT] =     ControllerDigitalControlType.DPAD_LEFT;
      gp[GameDigitalControlType.UI_DIGITAL_RIGHT] =    ControllerDigitalControlType.DPAD_RIGHT;
      gp[GameDigitalControlType.UI_ACCEPT] =           ControllerDigitalControlType.SOUTH;
      gp[GameDigitalControlType.UI_SKIP_ANIMATION] =   ControllerDigitalControlType.SOUTH;
      gp[GameDigitalControlType.UI_CANCEL] =           ControllerDigitalControlType.EAST;
      gp[GameDigitalControlType.UI_ALT_1] =            ControllerDigitalControlType.WEST;
      gp[GameDigitalControlType.UI_ALT_2] =            ControllerDigitalControlType.NORTH;
      gp[GameDigitalControlType.UI_START] =            ControllerDigitalControlType.START;
      gp[GameDigitalControlType.UI_SELECT] =           ControllerDigitalControlType.SELECT;
      gp[GameDigitalControlType.UI_NEXT_PAGE] =        ControllerDigitalControlType.R_BUMPER;
      gp[GameDigitalControlType.UI_PREV_PAGE] =        ControllerDigitalControlType.L_BUMPER;
      gp[GameDigitalControlType.UI_SCROLL_UP] =        ControllerDigitalControlType.DPAD_UP;
      gp[GameDigitalControlType.UI_SCROLL_DOWN] =      ControllerDigitalControlType.DPAD_DOWN;
      gp[GameDigitalControlType.PAUSE] =               ControllerDigitalControlType.START;
      gp[GameDigitalControlType.TOGGLE_MIRROR] =       ControllerDigitalControlType.NORTH;
      gp[GameDigitalControlType.RACE_INFO] =           ControllerDigitalControlType.SOUTH;
      gp[GameDigitalControlType.CAR_INFO] =            ControllerDigitalControlType.EAST;
      gp[GameDigitalControlType.CHANGE_VIEW] =         ControllerDigitalControlType.WEST;
      gp[GameDigitalControlType.SHIFT_UP] =            ControllerDigitalControlType.R_BUMPER;
      gp[GameDigitalControlType.SHIFT_DOWN] =          ControllerDigitalControlType.L_BUMPER;
      gp[GameDigitalControlType.HELP] =                ControllerDigitalControlType.SELECT;

      gp[GameDigitalControlType.REPLAY_FF] =            ControllerDigitalControlType.R_BUMPER;
      gp[GameDigitalControlType.REPLAY_REW] =           ControllerDigitalControlType.L_BUMPER;
      gp[GameDigitalControlType.REPLAY_PAUSE] =         ControllerDigitalControlType.SOUTH;
      gp[GameDigitalControlType.REPLAY_CHANGE_VIEW] =   ControllerDigitalControlType.WEST;
      gp[GameDigitalControlType.REPLAY_TOGGLE_OVERLAYS] =  ControllerDigitalControlType.START;
      gp[GameDigitalControlType.REPLAY_TOGGLE_MUSIC] =  ControllerDigitalControlType.SELECT;

      m_gamepad_maps[1] = gp;
    }

    /// <summary>
    /// Only UI direction controls auto-repeat while held. All other buttons give one hit per press.
    /// </summary>
    private static bool is_control_repeatable(GameDigitalControlType c) {
      switch (c) {
        case GameDigitalControlType.UI_UP:
        case GameDigitalControlType.UI_DOWN:
        case GameDigitalControlType.UI_LEFT:
        case GameDigitalControlType.UI_RIGHT:
        // Hat UI dpad:
        case GameDigitalControlType.UI_DIGITAL_UP:
        case GameDigitalControlType.UI_DIGITAL_DOWN:
        case GameDigitalControlType.UI_DIGITAL_LEFT:
        case GameDigitalControlType.UI_DIGITAL_RIGHT:

        // Analog UI dpad:
        case GameDigitalControlType.UI_ANALOG_UP:
        case GameDigitalControlType.UI_ANALOG_DOWN:
        case GameDigitalControlType.UI_ANALOG_LEFT:
        case GameDigitalControlType.UI_ANALOG_RIGHT:
          return true;
        default:
          return false;
      }
    }

    /// <summary>
    /// Runs the callback on each associated device in list order.
    /// </summary>
    void for_all_devices(Action<IMGIInputDevice> f) {
      for (int i = 0; i < m_devices.Count; ++i) {
        f(m_devices[i]);
      }
    }

    // IPlayerControls:
    public void UpdateState() {
      // On PC the device cache is refreshed every update, so wheels and primary devices can change
      // without an association call. Elsewhere it changes only on association changes.
      if (PlatformProxy.platformFeatures.GetPlatformType().isPC)
      {
          cache_device_info();
      }

      // Swaps references so the previous update's snapshot becomes lastControls. The old snapshot
      // object is reused and cleared as the new current one.
      var c = lastControls; lastControls = curControls; curControls = c;
      curControls.Clear();
      // Each device's state is written into the shared buffer and merged in turn, so all devices
      // of the player contribute to one virtual state.
      for (int i = 0; i < m_devices.Count; ++i) {
        m_dev_state_buffer.Clear();
        m_devices[i].GetState(ref m_dev_state_buffer);
        curControls.virtualControls.Merge(m_dev_state_buffer);
      }

      // The recorder sees the merged device state and returns the state to use in its place.
      if (m_macro != null) {
        curControls.virtualControls = m_macro.Update(curControls.virtualControls);
      }

      // Conversion must come after the swap and merge, because it reads both the fresh virtual
      // state and last update's STEER.
      convert_current_controls();

    }

    /// <summary>
    /// Computes this UI step's hits and then records the current state as the UI baseline. It
    /// should follow UpdateState so it compares fresh input.
    /// </summary>
    public void StorePrevState() {
      // Save which controls were 'pressed' relative to last UI state:
      for (int i = 0; i < (int)GameDigitalControlType.NUM_CONTROLS; ++i) {
        m_button_hit[i] = curControls.gameControls.GetButton( (GameDigitalControlType)i ) &&
                          !lastUIControls.gameControls.GetButton( (GameDigitalControlType)i );
      }

      // Real time is used, so repeat timing keeps running when game time is scaled or paused.
      float time_now = Time.realtimeSinceStartup;

      // Auto-repeat hits for held repeatable controls:
      for (int i = 0; i < (int)GameDigitalControlType.NUM_CONTROLS; ++i) {
        GameDigitalControlType c = (GameDigitalControlType)i;
        // Example: a direction pressed at t = 10.0 hits at once through the edge check above, then
        // arms 10.3. If held, it hits again at 10.3, 10.4, 10.5 and so on, as often as this method
        // runs.
        if (is_control_repeatable(c)) {
             if (curControls.gameControls.GetButton(c)) {
                // A new press arms the first repeat 0.3 s ahead. The edge-detected hit above
                // covers the press itself.
                if (!lastUIControls.gameControls.GetButton(c)) {
                  m_repeat_times[i] = time_now + 0.3f;
               } else if (time_now >= m_repeat_times[i]) {
                 m_button_hit[i] = true;
                 m_repeat_times[i] = time_now + 0.1f;
               }
             } else {
              // Releasing disarms the timer so the next press starts a fresh delay.
              m_repeat_times[i] = INVALID_REPEAT;
             }
        }
      }

      // The copy, not a swap, keeps lastUIControls separate from the two objects UpdateState
      // swaps.
      lastUIControls.Copy(curControls);
    }

    /// <summary>
    /// Notifies the device before removing it, then refreshes the cache so a removed primary device
    /// or wheel is no longer reported.
    /// </summary>
    public void DeassociateDevice(IMGIInputDevice d) {
      d.OnUnassociated();
      m_devices.Remove(d);
      cache_device_info();
    }

    /// <summary>
    /// Triggers and the clutch pedal are one-sided (0..1), and every other analog type is centred
    /// (-1..1).
    /// </summary>
    public static void GetAnalogRange(ControllerAnalogControlType t, out float min, out float max) {
      switch (t) {
      case ControllerAnalogControlType.L_TRIGGER:
      case ControllerAnalogControlType.R_TRIGGER:
      case ControllerAnalogControlType.CLUTCH_PEDAL:
          min = 0;
          max = 1;
          break;
      default:
          min = -1;
          max = 1;
          break;
      }
    }

    /// <summary>
    /// Adds the device, tells it which player owns it, and refreshes the cache so HasWheel and
    /// GetPrimaryDevice reflect it at once.
    /// </summary>
    void IPlayerControls.AssociateDevice(IMGIInputDevice d) {
      m_devices.Add(d);
      d.OnAssociated(m_player_idx);
      cache_device_info();
    }

    /// <summary>
    /// Compares with the list's default equality for the device type.
    /// </summary>
    bool IPlayerControls.HasAssociatedDevice(IMGIInputDevice d) {
      return m_devices.Contains(d);
    }

    /// <summary>
    /// With ignore_persistence every device is removed. Otherwise only devices that do not persist
    /// their association are removed.
    /// </summary>
    void IPlayerControls.ClearAssociatedDevices(bool ignore_persistence) {
      if (ignore_persistence) {
        // The loop runs backwards because DeassociateDevice removes from m_devices, and lower
        // indices stay valid as the list shrinks.
        for (int i = m_devices.Count - 1; i >= 0; --i) {
          DeassociateDevice(m_devices[i]);
        }
      } else {
        for (int i = m_devices.Count - 1; i >= 0; --i) {
          var d = m_devices[i];
          if (!d.DoesPersistAssociation()) {
            DeassociateDevice(d);
          }
        }
      }
      // DeassociateDevice already refreshes the cache per device. This call also covers the case
      // where nothing was removed.
      cache_device_info();
    }

    /// <summary>
    /// Returns the live current snapshot, which the next UpdateState clears and refills.
    /// </summary>
    IGameControllerState IPlayerControls.GetGameControllerState() {
      return curControls.gameControls;
    }

    /// <summary>
    /// Reports nothing while the global UI input is disabled.
    /// </summary>
    bool IPlayerControls.ButtonDown(GameDigitalControlType c) {
      if (!InputSys.Global().IsUIEnabled()) {
        return false;
      }
      // The members are explicit interface implementations, so the call has to go through an
      // IPlayerControls reference.
      IPlayerControls self = this;
      return self.ButtonDownIgnoringUIEnabled(c);
    }

    bool IPlayerControls.ButtonHit(GameDigitalControlType c) {
      if(!InputSys.Global().IsUIEnabled()) {
        return false;
      }

      IPlayerControls self = this;
      return self.ButtonHitIgnoringUIEnabled(c);
    }

    /// <summary>
    /// Reads the flag computed by the last StorePrevState, whether or not UI input is enabled.
    /// </summary>
    bool IPlayerControls.ButtonHitIgnoringUIEnabled(GameDigitalControlType c) {
      return m_button_hit[(int)c];
    }

    /// <summary>
    /// Reads the current converted state directly, so it reflects the latest UpdateState rather
    /// than the last UI step.
    /// </summary>
    bool IPlayerControls.ButtonDownIgnoringUIEnabled(GameDigitalControlType c) {
      return curControls.gameControls.GetButton(c);
    }

    /// <summary>
    /// Null when no associated device reported IsPrimaryDevice at the last cache refresh.
    /// </summary>
    IMGIInputDevice IPlayerControls.GetPrimaryDevice() {
      return m_primary_device;
    }

    bool IPlayerControls.HasPrimaryDevice() {
      return (m_primary_device != null);
    }

    bool IPlayerControls.HasWheel() {
      return has_wheel();
    }

    /// <summary>
    /// ORs every device's capability flags together. With no devices the result is DeviceCaps.NONE.
    /// </summary>
    DeviceCaps IPlayerControls.GetAllDeviceCaps() {
      var all_devs = DeviceCaps.NONE;
      int nd = m_devices.Count;
      for (int i = 0; i < nd; ++i) {
        all_devs = all_devs | m_devices[i].GetCaps();
      }
      return all_devs;
    }

    /// <summary>
    /// Forwards the same force value to every associated device. Each device decides whether it can
    /// use it.
    /// </summary>
    void IPlayerControls.SetForceFeedback(float force) {
      for (int i = 0; i < m_devices.Count; ++i) {
        var d = m_devices[i];
        d.SetForceFeedback(force);
      }
    }

    /// <summary>
    /// Both rumble values go to each associated device unchanged.
    /// </summary>
    void IPlayerControls.SetRumble(float rumble1, float rumble2) {
      for (int i = 0; i < m_devices.Count; ++i) {
        var d = m_devices[i];
        d.SetRumble(rumble1, rumble2);
      }
    }

    /// <summary>
    /// Passes the same telemetry object to each device in list order.
    /// </summary>
    void IPlayerControls.UpdateTelemetry(TelemetryData data) {
      for (int i = 0; i < m_devices.Count; ++i) {
        var d = m_devices[i];
        d.UpdateTelemetry(data);
      }
    }

    /// <summary>
    /// Only the track enter and leave events are forwarded. Any other event value does nothing.
    /// </summary>
    void IPlayerControls.NotifyEvent(PlayerControlsEvent e) {
      switch (e) {
      case PlayerControlsEvent.ENTER_TRACK:
        for_all_devices( (x) => { x.OnEnterTrack(); } );
        break;
      case PlayerControlsEvent.LEAVE_TRACK:
        for_all_devices( (x) => { x.OnLeaveTrack(); } );
        break;
      }
    }

    /// <summary>
    /// Suppresses hits until each control is seen up again. Marking every button down in the UI
    /// baseline means a button still held gives no edge hit at the next StorePrevState.
    /// </summary>
    void IPlayerControls.ClearButtonHits() {
      for (int i = 0; i < (int)GameDigitalControlType.NUM_CONTROLS; ++i) {
        // The baseline is reset by the copy at the end of the next StorePrevState, so this only
        // affects that one comparison.
        lastUIControls.gameControls.SetButton((GameDigitalControlType)i, true);
        m_button_hit[i] = false;
      }
    }
  }
}
