/*
 * Turns per-frame driving effects into two rumble strengths per controller and sends them once per
 * frame. SetRumble, which may run several times in a frame for one controller, folds berm, impact,
 * skid, offroad and draft inputs into r1 and r2 and merges them into that controller's pending
 * values through DORNEMEXMath.AbsMax; Update pushes the pending values to the controls and clears
 * them. Pausing or disabling sends zeros, and SetRumble is ignored until Start has found the pause
 * controller and built the controller table.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using DORNEMEX;
using static DORNEMEX.Util;
using DORNEMEX.Types;
using DORNEMEX.Input;
using DORNEMEX.TrackSupport;

using IPlayerControls = DORNEMEX.Input.IPlayerControls;

public class DORNEMEXRumbleController : MonoLazySingleton<DORNEMEXRumbleController>, IPauseListener {
    class controller_info {
        public IPlayerControls pc;
        public float r1, r2;

        public controller_info() {
        }

        public void Set(float r1, float r2) {
            this.r1 = DORNEMEXMath.AbsMax(this.r1, r1);
            this.r2 = DORNEMEXMath.AbsMax(this.r2, r2);
        }

        public void Clear() {
            r1 = r2 = 0;
        }

        /// <summary>
        /// Sends the accumulated strengths, then zeroes them so the next frame starts from nothing.
        /// </summary>
        public void Flush() {
            pc.SetRumble(r1, r2);

            Clear();
        }
    }

    const float DRAFT_K = 0.275f;
    const float MIN_DRAFT_V = 44.7f;
    const float MAX_DRAFT_V = 90.0f;
    bool m_is_paused;
    controller_info[] m_controller;

    void clear_rumble() {
        for (int i = 0; i < m_controller.Length; ++i) {
            m_controller[i].Clear();
            m_controller[i].Flush();
        }
    }

    /// <summary>
    /// Any value below 1.75e-4, including every negative value, becomes 0.
    /// </summary>
    static float snap_to_zero(float f) {
        if (f < 1.75e-4f) {
     	    				          return 0;
	    }
	    return f;
    }

    /// <summary>
    /// Impact contributes up to 0.8 and offroad plus berm up to 0.2, and the sum is halved, so r1
    /// tops out at 0.5; impact 1.5 with offroad 0.2 gives (0.6 + 0.1) * 0.5 = 0.35. Results under
    /// 0.05 become 0.
    /// </summary>
    static float calc_r1(float berm, float impact, float skid, float offroad) {
        float r1 = 0.0f;

        r1 += Mathf.Clamp(impact * 0.4f, 0.0f, 0.8f);
        r1 += Mathf.Clamp(offroad * 0.5f + berm, 0.0f, 0.2f);
        r1 *= 0.5f;

        if (r1 < 0.05f) {
     	    r1 = 0.0f;
	    }

        return r1;
    }

    /// <summary>
    /// Aero and skid each add at most 0.25 before scaling by 0.8, so r2 lies in 0..0.4, with
    /// results under 0.05 set to 0.
    /// </summary>
    static float calc_r2(float aero, float skid) {
        float r2 = 0.0f;

        r2 += Mathf.Clamp(aero, 0.0f, 0.25f);
        r2 += Mathf.Clamp(skid, 0.0f, 0.25f);
        r2 *= 0.8f;

        if (r2 < 0.05f ) {
     	    r2 = 0.0f;
	    }

        return r2;
    }

    public void SetRumble(int controller_idx, float berm, float impact, float skid, float offroad, float draft_gauge, float car_speed) {
        if (m_is_paused) {
            return;
        }

        if (m_controller == null) {
            return;
        }

        var pps = DORNEMEX.GameState.GSProxy.playerState.GetPerPlayerSettingsData(controller_idx);
        // With rumble disabled the surface inputs are zeroed, but aero still follows the separate
        // draft-rumble setting.
        if (pps.rumbleEnabled == 0) {
            berm    = 0.0f;
            impact  = 0.0f;
            skid    = 0.0f;
            offroad = 0.0f;
        }
	
        float aero = get_controller_aero(controller_idx, draft_gauge, car_speed);

        impact = Mathf.Abs(impact);

        //Kills numerical instabilities at 0 with set values, where 0 values cause phantom shaking.
        berm    = snap_to_zero(berm);	        // jitter -0.001
        impact  = snap_to_zero(impact);	        // -0.005
        skid    = snap_to_zero(skid);	        // -0.00002
        offroad = snap_to_zero(offroad);

        float r1 = calc_r1(berm, impact, skid, offroad);
        float r2 = calc_r2(aero, skid);

        m_controller[controller_idx].Set(r1, r2);
    }

    System.Collections.IEnumerator Start() {
        {
            DORNEMEXPauseController pc = null;
            do {
                yield return null;
                pc = DORNEMEXPauseController.TryGlobal();
            } while (pc == null);
            pc.Register(this);
        }

        // At least one entry even when no players are counted; SetRumble indexes this array
        // directly with controller_idx.
        m_controller = new controller_info[DORNEMEXMath.iMax(1, CarList.GetGlobal().CountPlayers())];
        for (int i = 0; i < m_controller.Length; ++i) {
            m_controller[i]    = new controller_info();
            m_controller[i].pc = DORNEMEX.InputSys.Global().GetPlayerControls(i);
        }
    }

    void Update() {
        if (m_controller == null) {
            return;
        }

        // flush out rumble simply because we don't use FEController, and fecontroller causes entire victory scene to fail
        for (int i = 0; i < m_controller.Length; ++i) {
            m_controller[i].Flush();
            m_controller[i].Clear();
        }
    }

    void OnDisable() {
        clear_rumble();
    }

    public static float GetAero(float draft, float car_speed) {
        float drag_strength = draft * DRAFT_K;

        // Rises linearly from 0 at speed 44.7 to 1 at speed 90; draft 1 at speed 67.35 gives 0.275
        // * 0.5 = 0.1375.
        float speed_scalar = Mathf.Clamp01((car_speed - MIN_DRAFT_V) / (MAX_DRAFT_V - MIN_DRAFT_V));

        return drag_strength * speed_scalar;
    }

    static float get_controller_aero(int controller_idx, float draft_gauge, float speed) {
        var pps = DORNEMEX.GameState.GSProxy.playerState.GetPerPlayerSettingsData(controller_idx);
        if (pps.draftRumbleEnabled == 0) {
            return 0.0f;
        }

        float aero = GetAero(draft_gauge, speed);
        // That 0.1375 becomes about 0.041 here, which on its own yields r2 = 0.033 in calc_r2 and
        // is snapped to 0 there.
        return aero * 0.3f;
    }

    void IPauseListener.NotifyPauseStatus(bool is_paused) {
        m_is_paused = is_paused;
        if (is_paused) {
            clear_rumble();
        }
    }
}  // public class DORNEMEXRumbleController
