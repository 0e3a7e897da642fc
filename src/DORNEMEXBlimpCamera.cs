/*
 * Moves a free-flying camera from player 0's controller once per call: holding the left bumper
 * turns the left stick's Y axis into fratio, otherwise the sticks and D-pad set translation and
 * rotation steps. Those steps live in m_v and m_rot_v between calls, are replaced while input is
 * active and shrink by 0.8 per call once it stops, and go to PhysDLL.CameraMoveBlimpCamera every
 * call. Init zeroes them.
 */
using UnityEngine;

public class DORNEMEXBlimpCamera
{
    Vector3 m_v;
    Vector3 m_rot_v;

    public DORNEMEXBlimpCamera()
    {
    }

    /// <summary>
    /// Rescales a stick reading and keeps its sign; with Map taking the input range 0.2..1 to the
    /// output range 0..1, -0.6 gives -1 * 0.5 = -0.5 and full deflection stays at 1.
    /// </summary>
    static float deadspot_adjust(float f)
    {
        return DORNEMEXMath.SignOf(f) * DORNEMEXMath.Map(0.2f, 1f, 0f, 1f, DORNEMEXMath.Abs(f));
    }


    public void Init()
    {
        m_v = m_rot_v = Vector3.zero;
    }

    /// <summary>
    /// The negative button is checked first, so holding both gives -mag.
    /// </summary>
    static float get_button_pair_as_analog(DORNEMEX.Input.IGameControllerState s, DORNEMEX.Input.GameDigitalControlType neg_ctl, DORNEMEX.Input.GameDigitalControlType pos_ctl, float mag)
    {
        if (s.GetButton(neg_ctl)) return -mag;
        if (s.GetButton(pos_ctl)) return mag;
        return 0;
    }

    /// <summary>
    /// Each trigger scales from 1 at rest toward its end value when fully pressed, and the two
    /// factors multiply: with min 0.2 and max 15, no triggers give 1, full left 0.2, full right 15,
    /// both 3.
    /// </summary>
    static float trigger_scale(DORNEMEX.Input.IGameControllerState s, float min, float max)
    {
        float ls = DORNEMEXMath.Map(0f, 1f, 1f, min, s.GetAnalog(DORNEMEX.Input.GameAnalogControlType.BLIMP_L_TRIGGER));
        float rs = DORNEMEXMath.Map(0f, 1f, 1f, max, s.GetAnalog(DORNEMEX.Input.GameAnalogControlType.BLIMP_R_TRIGGER));
        return ls * rs;
    }

    /// <summary>
    /// Returns false, so update_blimp_pos always takes its second stick layout.
    /// </summary>
    static bool use_dornemex_blimpcam_controls()
    {
        return false;
    }

    /// <summary>
    /// Frame time, scaled by the triggers between 0.2 and 20, times the adjusted left stick Y; at
    /// 60 fps with full stick and full right trigger that is about 0.0167 * 20 = 0.33.
    /// </summary>
    static float get_dfov(DORNEMEX.Input.IGameControllerState s)
    {
        float dt = Time.deltaTime * DORNEMEXBlimpCamera.trigger_scale(s, 0.2f, 20f);
        return dt * deadspot_adjust(s.GetAnalog(DORNEMEX.Input.GameAnalogControlType.BLIMP_L_STICK_Y));
    }

    void update_blimp_pos(DORNEMEX.Input.IGameControllerState s)
    {
        float xin, yin, zin, rxin, ryin, rzin;
        if (use_dornemex_blimpcam_controls())
        {
            xin = deadspot_adjust(s.GetAnalog(DORNEMEX.Input.GameAnalogControlType.BLIMP_L_STICK_X));
            zin = deadspot_adjust(s.GetAnalog(DORNEMEX.Input.GameAnalogControlType.BLIMP_L_STICK_Y));
            yin = get_button_pair_as_analog(s, DORNEMEX.Input.GameDigitalControlType.BLIMP_DPAD_DOWN, DORNEMEX.Input.GameDigitalControlType.BLIMP_DPAD_UP, 1f);

            rxin = deadspot_adjust(s.GetAnalog(DORNEMEX.Input.GameAnalogControlType.BLIMP_R_STICK_X));
            ryin = deadspot_adjust(s.GetAnalog(DORNEMEX.Input.GameAnalogControlType.BLIMP_R_STICK_Y));
            rzin = get_button_pair_as_analog(s, DORNEMEX.Input.GameDigitalControlType.BLIMP_DPAD_RIGHT, DORNEMEX.Input.GameDigitalControlType.BLIMP_DPAD_LEFT, 0.5f);
        }
        else
        {
            xin = deadspot_adjust(s.GetAnalog(DORNEMEX.Input.GameAnalogControlType.BLIMP_R_STICK_X));
            zin = deadspot_adjust(s.GetAnalog(DORNEMEX.Input.GameAnalogControlType.BLIMP_R_STICK_Y));
            yin = deadspot_adjust(s.GetAnalog(DORNEMEX.Input.GameAnalogControlType.BLIMP_L_STICK_Y));
            rxin = deadspot_adjust(s.GetAnalog(DORNEMEX.Input.GameAnalogControlType.BLIMP_L_STICK_X));
            ryin = get_button_pair_as_analog(s, DORNEMEX.Input.GameDigitalControlType.BLIMP_DPAD_DOWN, DORNEMEX.Input.GameDigitalControlType.BLIMP_DPAD_UP, 1f);
            rzin = get_button_pair_as_analog(s, DORNEMEX.Input.GameDigitalControlType.BLIMP_DPAD_RIGHT, DORNEMEX.Input.GameDigitalControlType.BLIMP_DPAD_LEFT, 0.5f);
        }

        float dt = Time.deltaTime;
        Vector3 v = new Vector3(xin, yin, zin);
        // A squared length above 0.001 (length about 0.032) counts as input; the new step replaces
        // m_v rather than adding to it, so no speed builds up while the stick is held.
        if (v.sqrMagnitude > 0.001f)
        {
            float sc = 2f * DORNEMEXBlimpCamera.trigger_scale(s, 0.2f, 15f);
            v *= (sc * dt);
            m_v = v;
        }
        else
        {
            // The shrink is per call, not per second: after three idle calls the step is 0.8^3 =
            // 0.512 of its last value.
            m_v *= 0.8f;
        }

        // ryin goes first and rxin second, so the stick X reading ends up in the y component of
        // rot_v.
        Vector3 rot_v = new Vector3(ryin, rxin, rzin);
        if (rot_v.sqrMagnitude > 0.001f)
        {
            float sc = 90f * DORNEMEXBlimpCamera.trigger_scale(s, 0.2f, 2f);
            rot_v *= sc * dt;
            m_rot_v = rot_v;
        }
        else
        {
            m_rot_v *= 0.8f;
        }
    }

    public void MoveBlimpCamera()
    {
        DORNEMEX.Input.IGameControllerState s = DORNEMEX.InputSys.Global().GetPlayerControls(0).GetGameControllerState();

        float fratio = 0.0f;
        // While the bumper is held update_blimp_pos is skipped, so m_v and m_rot_v are resent
        // unchanged instead of decaying; fratio stays 0 when the bumper is up.
        if (s.GetButton(DORNEMEX.Input.GameDigitalControlType.BLIMP_L_BUMPER))
        {
            fratio = get_dfov(s);
        }
        else
        {
            update_blimp_pos(s);
        }

        CalmeNo.Point3D pos = new CalmeNo.Point3D(m_v);
        CalmeNo.Point3D rpy = new CalmeNo.Point3D(m_rot_v);
        PhysDLL.CameraMoveBlimpCamera(ref pos, ref rpy, fratio, 0);
    }
}
