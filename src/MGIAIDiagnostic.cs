/*
 * Draws debugging overlays for one car. Update feeds world-space gizmos (target markers,
 * centerline cross-lines, a draft bar) through a DORNEMEXGizmos helper. A GUI callback draws
 * screen-space panels from an AIDebug.Diags snapshot pulled from PhysDLL. Nothing draws until
 * BecomeEnabled runs, which Awake arranges through the late-start event when the provider manager
 * asks for AI diagnostics. Enabling creates the white texture and gizmo helper the drawing uses,
 * registers with the replay controller and subscribes do_onGUI. Both paths act only while the
 * viewport's focus car is the index set by Initialize, and the replay callbacks keep the ticks
 * that bound the chart window.
 */
using System;
using UnityEngine;
using DORNEMEX.TrackSupport;

public class MGIAIDiagnostic : MonoBehaviour, IReplayableElement
{
    //================
    //
    //      For a single car
    //
    //================
    private static bool m_show_gizmos;
    /// <summary>
    /// Static, like the other toggles: the toggle row in do_onGUI writes them, so a choice made
    /// while one car has focus carries over to every other car's instance.
    /// </summary>
    private static bool m_show_centerline;
    private static bool m_enable_buttons;
    private static bool m_show_ui;
    private static bool m_show_phys;
    private static bool m_show_soc;
    private static bool m_show_ai_diags;
    private static bool m_show_controls;

    /// <summary>
    /// Set once by BecomeEnabled. It blocks a second subscription and keeps Update idle until then,
    /// when m_gz is still unassigned.
    /// </summary>
    private bool  m_enabled;
    private int   m_car_index;
    /// <summary>
    /// Current replay tick, written by both recording and playback. It is shown in the AI panel and
    /// is the right edge of the chart window.
    /// </summary>
    private int   m_last_tick;
    /// <summary>
    /// Advanced only while recording, so charts during playback stop at the last recorded tick even
    /// when m_last_tick is later.
    /// </summary>
    private int   m_max_tick;
    private DORNEMEXGizmos        m_gz;
    private Texture2D        m_white_tex;

    /// <summary>
    /// Viewport whose focus car decides which instance draws anything.
    /// </summary>
    private const int VIEWPORT_IDX    = 0;
    /// <summary>
    /// Row height and screen margin in pixels, shared by the controls bars and the social panel.
    /// </summary>
    private const float DEF_RECT_HIT = 30f;
    /// <summary>
    /// Fixed scale for the total wheel force chart. Values above it are charted in the warn color,
    /// and totals within 1 of it print CLAMPED.
    /// </summary>
    private const float WHEEL_FORCE_LIMIT = 30000f;

    /// <summary>
    /// Wheel panel page indices. The Mode button cycles m_phys_mode through 0 to PM_MAX-1 and wraps
    /// back to 0.
    /// </summary>
    private const int PM_LAT_GRIP  = 0;
    private const int PM_TA_DETAILS= 1;
    private const int PM_SUSP      = 2;
    private const int PM_TEMPS     = 3;
    private const int PM_CAMBER    = 4;
    private const int PM_BULGE     = 5;
    private const int PM_MAX       = 6;
    private int m_phys_mode;

    /// <summary>
    /// Names for the bits of aid.msg. draw_ai_diagnostics prints the member whose value equals a
    /// set bit's position, so member order must match the bit layout. Bits past the last member
    /// print as plain numbers.
    /// </summary>
    enum AIDebugMessage : int
    {
        ADJUSTED_TARGET_FOR_PIT,
        ANTISTRAND,
        APPLY_CHECK,
        ASLEEP,
        BUMP,
        CONTACT_EFFECT,
        CONTACT_SLOWDOWN,
        CONTACT_BAD_LANE,
        CHECKER_SPEED_LIMIT,
        CHECKERACT_L,
        CHECKERACT_R,
        CRASH,
        DISABLED,
        DONTMOVE,
        EXCEPTION,
        FIX_RACETARGET_LAT,
        FOUROFF,
        PUSH,
        PUSH_SLOWDOWN,
        LONYIELD,
        PASSOVER_ON_L,
        PASSOVER_ON_R,
        PIT_DESIRE,
        PIT_LEAVING,
        PIT_TARGET,
        PUSHPASS_FREEZE,
        STEER_HYSTERIA,
        TROUBLE,
        TROUBLE_REPORTING,
        YELL_TARGET,
        HIGHLINE_EFFECT,
        HIGHLINE_FADE,
        HIGHLINE_GAIN,
        DRAFTBUDDY_IS_AHEAD,
        DRAFTBUDDY_IS_BEHIND,
        NO_THROTTLE,
        DRAFTBUDDY_SHOULD_NOT_BUMP,
    };

    private void notify_replay_status(DORNEMEXReplayController.Mode mode)
    {
    }
    /// <summary>
    /// While recording, the live tick is also the newest one, so both fields advance together.
    /// </summary>
    void IReplayableElement.UpdateRecording(int tick)
    {
        m_last_tick = tick;
        m_max_tick = tick;
    }
    /// <summary>
    /// Playback moves only the cursor; m_max_tick keeps the recorded end.
    /// </summary>
    void IReplayableElement.UpdatePlayback(int tick)
    {
        m_last_tick = tick;
    }

    /// <summary>
    /// One white pixel that GUI.DrawTexture stretches to any rectangle. Tinting it with GUI.color
    /// is how every bar, square and tray here gets its color, so this must exist before any GUI
    /// drawing.
    /// </summary>
    private void make_white_tex()
    {
        m_white_tex = new Texture2D(1, 1);
        m_white_tex.SetPixel(0, 0, Color.white);
        m_white_tex.Apply();
    }

    /// <summary>
    /// Lifts a 2D track point onto the terrain, with Point2D.y mapped to world z. It casts straight
    /// down from height 100 for up to 200 units against the Terrain layer only. Example: (10, 40)
    /// over ground at y 3 returns (10, 5, 40), two units above the surface; with no hit it falls
    /// back to (10, 2, 40).
    /// </summary>
    private static Vector3 get_3d_v(CalmeNo.Point2D p, out RaycastHit hit)
    {
        int layer_mask = (1 << LayerMask.NameToLayer("Terrain"));
        Vector3 raycast_p = new Vector3(p.x, 100f, p.y);
        float best_f = 0f;
        if (Physics.Raycast(raycast_p, Vector3.down, out hit, 200f, layer_mask))
        {
            best_f = hit.point.y;

            return new Vector3(hit.point.x, best_f + 2, hit.point.z);
        }
        else
        {
            return new Vector3(p.x, 2f, p.y);
        }
    }

    private static Vector3 get_3d_v(CalmeNo.Point2D p)
    {
        RaycastHit hit;
        return get_3d_v(p, out hit);
    }

    /// <summary>
    /// Walks centerline points from index 0 upward, drawing one white line across the track width
    /// at each point. The loop has no bound of its own and ends only when PhysDLL returns false for
    /// an index.
    /// </summary>
    private void draw_centerline()
    {
        for (int il_idx = 0; ; il_idx++)
        {
            AIDebug.ILSeg il;
            if (!PhysDLL.ILResGetCenterlinePoint(out il, il_idx))
            {
                break;
            }

            // Offsetting along the right-hand direction by plus and minus half the width gives the
            // two edge points. Example: width 20 puts the line's ends 10 units either side of
            // il.p.
            CalmeNo.Point2D right = CalmeNo.Util.TurnRight(il.r);
            CalmeNo.Point2D l = CalmeNo.Point2D.AddScaled(il.p, right, il.width * 0.5f);
            CalmeNo.Point2D r = CalmeNo.Point2D.AddScaled(il.p, right, il.width * -0.5f);
            m_gz.DrawLine(Color.white, get_3d_v(l), get_3d_v(r));

            il = new AIDebug.ILSeg();
        }
    }
    /// <summary>
    /// Draws the AI's target chain as spheres joined by lines: white race target, then blue race
    /// target pushed sideways along ti.right by race_moveout. The check target is drawn in yellow
    /// only when more than 0.05 from the moved-out point. The contact target is drawn in green only
    /// when more than 0.05 from the check target. Both of those lines start at the moved-out point.
    /// </summary>
    private void draw_target_gizmos(ref AIDebug.Diags aid)
    {
        AIDebug.TargetInfo ti = aid.targ_info;

        Vector3 v_race_targ = get_3d_v(ti.race_targ);
        CalmeNo.Point2D race_moveout = CalmeNo.Point2D.AddScaled(ti.race_targ, ti.right, ti.race_moveout);
        Vector3 v_race_moveout = get_3d_v(race_moveout);
        m_gz.DrawSphere(Color.white, v_race_targ, 0.25f);
        m_gz.DrawSphere(Color.blue, v_race_moveout, 0.25f);
        m_gz.DrawLine(Color.blue, v_race_targ, v_race_moveout);

        // Comparing squared distance with 0.05 squared gives the same test without a square root.
        if (CalmeNo.Util.DistanceBetweenSqr(race_moveout, ti.check_targ) > DORNEMEXMath.Square(0.05f))
        {
            Vector3 v_check_targ = get_3d_v(ti.check_targ);
            m_gz.DrawSphere(Color.yellow, v_check_targ, 0.25f);
            m_gz.DrawLine(Color.yellow, v_race_moveout, v_check_targ);
        }

        if (CalmeNo.Util.DistanceBetweenSqr(ti.contact_targ, ti.check_targ) > DORNEMEXMath.Square(0.05f))
        {
            Vector3 v_contact_targ = get_3d_v(ti.contact_targ);
            m_gz.DrawSphere(Color.green, v_contact_targ, 0.25f);
            m_gz.DrawLine(Color.green, v_race_moveout, v_contact_targ);
        }
    }

    /// <summary>
    /// Draws a black 1.5-unit bar above and behind the car, then overlays a fill for draft_gauge *
    /// 0.1 along it. The fill is white only when that fraction is exactly 1, and yellow otherwise.
    /// </summary>
    private void draw_draft_diags()
    {
        Vector3 center = transform.position
            + transform.up * 0.85f
            + transform.forward * -2.45f;
        m_gz.DrawCube(Color.black, center, new Vector3(1.5f, 0.05f, 0.05f),
            transform.rotation);


        DORNEMEXPhysXProvider phys_w = DORNEMEXPhysXProvider.GetGlobal();
        PhysType.LCarPacket me = phys_w.GetCarPacket(m_car_index);
        float f = me.draft_gauge * 0.1f;
        if (f > 0.01f)
        {
            // The fill is left-aligned on the bar. Example: draft_gauge 5 gives f 0.5, fill 0.75
            // and left -0.375, so the fill's center sits 0.375 left of the bar's center and its
            // left edge meets the bar's end at -0.75. The extra -0.05 along forward moves it just
            // behind the black bar.
            float fill = 1.5f * f;
            float left = (-1.5f + fill) * 0.5f;
            Vector3 start = center + transform.right * left
                + transform.forward * -0.05f;
            m_gz.DrawCube(
                (f == 1f) ? Color.white : Color.yellow,
                start, new Vector3(fill, 0.05f, 0.05f), transform.rotation);
        }
    }

    /// <summary>
    /// Bar that starts at x and grows by max_wid * f. Min and Max let a negative f extend left from
    /// the same origin. Example: x 100, max_wid 50, f -0.4 gives a rect from 80 to 100.
    /// </summary>
    private void draw_horiz_rect(Color col, float x, float y, float max_wid,
        float hit, float f)
    {
        GUI.color = col;
        float l = DORNEMEXMath.Min(x, x + max_wid * f);
        float r = DORNEMEXMath.Max(x, x + max_wid * f);
        Rect dst = new Rect(l, y, r - l, hit);
        GUI.DrawTexture(dst, m_white_tex);
    }
    /// <summary>
    /// Vertical counterpart of draw_horiz_rect. Screen y grows downward, so a negative f grows
    /// upward from y and a positive f grows downward.
    /// </summary>
    private void draw_vert_rect(Color col, float x, float y, float max_hit,
        float wid, float f)
    {
        GUI.color = col;
        float t = DORNEMEXMath.Min(y, y + max_hit * f);
        float b = DORNEMEXMath.Max(y, y + max_hit * f);
        Rect dst = new Rect(x, t, wid, b - t);
        GUI.DrawTexture(dst, m_white_tex);
    }
    /// <summary>
    /// Filled square with side 2 * rad, centered on (x, y).
    /// </summary>
    private void draw_square(float x, float y, Color col, float rad)
    {
        Rect dst = new Rect(x - rad, y - rad, rad * 2, rad * 2);
        GUI.color = col;
        GUI.DrawTexture(dst, m_white_tex);
    }

    private void handle_key()
    {
    }


    /// <summary>
    /// False for NaN and both infinities; only the assertions in the social panel use it.
    /// </summary>
    private static bool IsReal(float f)
    {
        if (float.IsNaN(f))
        {
            return false;
        }
        if (float.IsInfinity(f))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Draws one car in the social panel. Lateral x uses a source range of -track_wid/2 to
    /// +track_wid/2 and a target of the rect's left to right edge. Longitudinal y uses a source
    /// range of -5 to 70 and a target of the rect's bottom to top. The car's size scales with the
    /// rect, and a white strip over its bottom tenth is shifted sideways by rear_x_adjust.
    /// </summary>
    private void draw_soc_car(Rect track_rect, float track_wid, float x,
        float y, CalmeNo.Point2D dv, float rear_x_adjust, Color c)
    {
        DORNEMEXDebug.Assert(IsReal(track_wid));
        DORNEMEXDebug.Assert(IsReal(y));
        DORNEMEXDebug.Assert(IsReal(y));

        // A width under 1, including 0, would leave the mapping range and pw dividing by almost
        // nothing, so 50 is used instead.
        if (track_wid < 1f)
        {
            track_wid = 50f;
        }
        float px = DORNEMEXMath.Map(-track_wid / 2f, track_wid / 2f, track_rect.x,
            track_rect.x + track_rect.width, x);
        // The target range is given bottom first, so a larger y (further ahead) lands higher on
        // screen.
        float py = DORNEMEXMath.Map(-5f, 70f, track_rect.y + track_rect.height,
            track_rect.y, y);
        float pw = track_rect.width * 1.905f / track_wid;
        float ph = track_rect.height * 5.334f / 75f;
        Rect dst = new Rect(px - pw / 2, py, pw, ph);
        GUI.color = c;
        GUI.DrawTexture(dst, m_white_tex);

        float ppx = DORNEMEXMath.Map(-track_wid / 2f, track_wid / 2f, track_rect.x,
            track_rect.x + track_rect.width, x + rear_x_adjust);
        GUI.color = Color.white;
        Rect dst2 = new Rect(ppx - pw / 2, py + ph * 0.9f, pw, ph * 0.1f);
        GUI.DrawTexture(dst2, m_white_tex);
    }

    /// <summary>
    /// Fills the panel with translucent black, then draws this car in grey at its own lateral
    /// position with y 0. Each of the first prox_cnt proximity entries is drawn offset by its dl
    /// from this car: red when its number equals aid.contact_car, yellow otherwise.
    /// </summary>
    private void draw_soc(Rect track_rect, ref AIDebug.Diags aid)
    {
        float wid = aid.cur_track_wid;
        CalmeNo.Point2D my_p = aid.p;
        AIDebug.ProxerInfo[] prox = aid.prox;
        int prox_cnt = aid.prox_cnt;
        DORNEMEXDebug.Assert(IsReal(wid));
        DORNEMEXDebug.Assert(IsReal(my_p.x));
        DORNEMEXDebug.Assert(IsReal(my_p.y));

        GUI.color = new Color(0f, 0f, 0f, 0.5f);
        GUI.DrawTexture(track_rect, m_white_tex);

        draw_soc_car(track_rect, wid, my_p.x, 0f, new CalmeNo.Point2D(0, 0), 0f, Color.grey);
        for (int i = 0; i < prox_cnt; i++)
        {
            AIDebug.ProxerInfo pi = prox[i];
            DORNEMEXDebug.Assert(pi.car_number >= 0 && pi.car_number < 60);
            bool is_contact_car = pi.car_number == aid.contact_car;
            Color c = is_contact_car ? Color.red : Color.yellow;
            draw_soc_car(track_rect, wid, my_p.x + pi.dl.x, pi.dl.y, pi.dv, pi.rear_x_adjust, c);
        }
    }
    /// <summary>
    /// Sizes and places the social panel at the right edge: a fifth of the screen wide, three
    /// quarters tall, inset by DEF_RECT_HIT. Example: on 1920x1080 it is a 384x810 rect at (1506,
    /// 30).
    /// </summary>
    private void draw_soc(ref AIDebug.Diags aid)
    {
        float wid = Screen.width / 5;
        float hit = Screen.height * 0.75f;

        Rect track_rect = new Rect(Screen.width - wid - DEF_RECT_HIT,
            DEF_RECT_HIT, wid, hit);
        draw_soc(track_rect, ref aid);
    }

    /// <summary>
    /// Draws three rows in a centered tray half the screen wide: steer, then lite_steer, then brake
    /// and throttle sharing the last row. Every bar starts at the screen center and spans up to a
    /// quarter of the screen width, so a full-scale value fills one half of the tray.
    /// </summary>
    private void draw_controls(ref AIDebug.Diags aid)
    {
        // draw the tray
        float start_x = Screen.width * 0.5f;
        float mid = Screen.width / 2;
        float start_y = 50f;
        float step = DEF_RECT_HIT;
        float y = start_y;
        GUI.color = new Color(0f, 0f, 0f, 0.5f);
        GUI.DrawTexture(new Rect(mid - start_x / 2f, start_y, start_x,
            step * 3f), m_white_tex);

        // draw the inputs
        if (DORNEMEXMath.Abs(aid.steer) > 0.001f)
        {
            draw_horiz_rect(Color.blue, mid, y, start_x / 2f, step, aid.steer);
        }
        y += step;
        if (DORNEMEXMath.Abs(aid.lite_steer) > 0.001f)
        {
            draw_horiz_rect(Color.black, mid, y, start_x / 2f, step,
                aid.lite_steer);
        }
        y += step;
        // Brake is negated so it grows left while throttle grows right; if both are positive they
        // draw on opposite sides of the same row.
        if (aid.brake > 0f)
        {
            draw_horiz_rect(Color.red, mid, y, start_x / 2f, step, -aid.brake);
        }
        if (aid.throttle > 0f)
        {
            draw_horiz_rect(Color.green, mid, y, start_x / 2f, step, aid.throttle);
        }
        y += step;

    }
    /// <summary>
    /// Stacks labels down a 300x300 tray at the top left. In order: car index with skill and
    /// catchup factors, tick, optional pit-strategy text, speed error, optional hated car, then one
    /// line per set bit of aid.msg.
    /// </summary>
    private void draw_ai_diagnostics(ref AIDebug.Diags aid)
    {
        string s;
        Rect dst;

        // draw the tray
        GUI.color = new Color(1f, 1f, 1f, 0.5f);
        GUI.DrawTexture(new Rect(20f, 20f, 300f, 300f), m_white_tex);
        GUI.contentColor = Color.black;

        float y = 20f;
        float step = 20f;

        GUI.Label(new Rect(20f, y, 300f, 20f), System.String.Format(
            "car={2} skill={0} catchup={1}", aid.skill_factor,
            aid.catchup_speed_factor, m_car_index));
        y += step;
        GUI.Label(new Rect(20f, y, 300f, 20f), string.Format(
            "tick {0}", m_last_tick));
        y += step;

        if (aid.pit_strat_message != null)
        {
            GUI.Label(new Rect(20f, y, 1500f, 20f),
                string.Format("pit-strat {0}", aid.pit_strat_message));
            y += step;
        }

        // A negative difference means the car is faster than targ_info.race_speed. An exact match
        // prints UNDERSPEED 0.
        float f = aid.targ_info.race_speed - aid.speed;
        GUI.Label(new Rect(20f, y, 300f, 20f),
            string.Format("{0} {1}", (f < 0) ? "OVERSPEED" : "UNDERSPEED",
            f / 0.44444445f));
        y += step;

        // -1 marks no hated car, and the line is skipped.
        if (aid.hate_car != -1)
        {
            GUI.Label(new Rect(20f, y, 300f, 20f),
                string.Format("HATES CAR {0}", aid.hate_car));
            y += step;
        }

        int i = 0;
        // Reads the mask low bit first, with i as the bit position. Example: msg 0b101 prints the
        // members with values 0 and 2, then stops at i 3 when msg reaches 0. The i < 64 bound
        // still matters because >>= on a negative long fills with ones and never reaches 0.
        for (long msg = aid.msg; i < 64 && msg != 0; msg >>= 1, i++)
        {
            if ((msg & 1) == 0)
            {
                continue;
            }

            AIDebugMessage m = (AIDebugMessage)(i);
            s = m.ToString();
            dst = new Rect(20f, y, 300f, step);
            GUI.Label(dst, s);
            y += step;
            continue;
        }
    }

    /// <summary>
    /// Draws debug command buttons down the right edge, shown only while the AI-Buttons toggle is
    /// on. Each click sends one PhysDLL.AIDebugCommand for this car with a command name and an int
    /// cast from an enum.
    /// </summary>
    private void draw_buttons()
    {
        float y = 20f;
        float wid = 200f;
        float x = Screen.width - wid;
        float hit = 20f;

        GUI.color = Color.white;
        GUI.contentColor = Color.white;
        if (m_enable_buttons)
        {
            if (GUI.Button(new Rect(x, y, wid, hit),
                "Hand of God: Engine"))
            {
                PhysDLL.AIDebugCommand(m_car_index, "hand-of-god",
                    (int)PhysType.PartID.ENGINE);
            }
            y += hit;

            if (GUI.Button(new Rect(x, y, wid, hit),
                "Hand of God: Blow Tire"))
            {
                PhysDLL.AIDebugCommand(m_car_index, "hand-of-god",
                    (int)PhysType.PartID.TIRE_LF);
            }
            y += hit;

            if (GUI.Button(new Rect(x, y, wid, hit),
                "Hand of God: Damage Tire"))
            {
                PhysDLL.AIDebugCommand(m_car_index, "hand-of-god",
                    (int)PhysType.PartID.BULGE_LF);
            }
            y += hit;

            if (GUI.Button(new Rect(x, y, wid, hit),
                "Go To Pit"))
            {
                PhysDLL.AIDebugCommand(m_car_index, "pit",
                    (int)AIDebug.PitGoal.SMART_PIT);
            }
        }
    }

    /// <summary>
    /// Returns the smallest value strictly greater than max in the sequence 1, 2.5, 5, 10, 25, 50,
    /// 100 and onward, used as a chart scale. Example: 7 gives 10, 10 gives 25 because the test is
    /// strict, and 0.3 gives 1.
    /// </summary>
    private static float round_up_to_next_nice_limit(float max)
    {
        float cur = 1;
        while (true)
        {
            if (max < cur)
            {
                return cur;
            }
            cur *= 2.5f;
            if (max < cur)
            {
                return cur;
            }
            cur *= 2f;
            if (max < cur)
            {
                return cur;
            }
            cur *= 2f;
        }
    }
    /// <summary>
    /// Draws a bar chart of up to 256 ticks ending at the current tick, in the bottom-right quarter
    /// of the screen. max_elem_f supplies the full-scale value, and a negative one skips drawing.
    /// The scale is printed at the chart's top-left corner.
    /// </summary>
    private void draw_chart(Func<int, float> f,
        Func<int, int, Func<int, float>, float> max_elem_f,
        Func<float, bool> is_warn_value)
    {
        // Example: last tick 300 and max tick 400 give min 44 and max 301, which is 257 bars. At
        // tick 0 the window holds only tick 0.
        int min = DORNEMEXMath.iMax(m_last_tick - 256, 0);
        int max = DORNEMEXMath.iMin(m_last_tick, m_max_tick) + 1;
        if (min >= max)
        {
            return;
        }
        float best_f = max_elem_f(min, max, f);
        if (best_f < 0f)
        {
            return; // funky programmer input
        }

        int cnt = max - min;

        float wid = Screen.width * 0.5f;
        float hit = Screen.height * 0.5f;
        // All bars share half the screen width, so each bar narrows as cnt grows.
        float step = wid / cnt;
        float zero_y = Screen.height - hit * 0.5f;
        float start_x = Screen.width - wid * 0.5f;

        // background
        float x = start_x - wid / 2f;
        float pos = x;
        Color main = Color.black;
        Color warn = Color.white;

        GUI.color = main;
        for (int i = 0; i < cnt; i++)
        {
            float v = f(min + i);
            // Bar height is the value's fraction of best_f times a quarter of the screen height.
            // Example: on a 1080 screen with best_f 50, a value of -25 gives a 135-pixel bar.
            float h = hit * 0.5f * DORNEMEXMath.Abs(v / best_f);
            // Positive values hang below the zero line and negative ones rise above it, because
            // screen y grows downward.
            float y = (v > 0) ? zero_y : zero_y - h;

            Rect dst = new Rect(pos, y, step, h);
            // A warn bar switches the tint to white and restores black right after, so the warn
            // color does not carry into later bars.
            bool s = is_warn_value(v);
            if (s)
            {
                GUI.color = warn;
            }
            GUI.DrawTexture(dst, m_white_tex);
            if (s)
            {
                GUI.color = main;
            }
            pos += step;
        }
        GUI.Label(new Rect(start_x - wid * 0.5f, zero_y - hit * 0.5f,
            100f, 20f), string.Format("{0:F2}", best_f));
    }

    /// <summary>
    /// Scans the window for the largest magnitude and rounds it up with
    /// round_up_to_next_nice_limit. Example: values from -30 to 12 give 30, then 50. It returns -1
    /// when every value is within 0.01 of zero, so draw_chart skips drawing rather than scale by a
    /// near-zero value.
    /// </summary>
    private static float default_max_elem_func(int t0, int t1,
        Func<int, float> data_f)
    {
        float min = float.MaxValue, max = float.MinValue;
        for (int i = t0; i < t1; i++)
        {
            float v = data_f(i);
            min = DORNEMEXMath.Min(min, v);
            max = DORNEMEXMath.Max(max, v);
        }
        float best_max = DORNEMEXMath.Max(DORNEMEXMath.Abs(min), DORNEMEXMath.Abs(max));
        if (best_max <= 0.01f)
        {
            return -1f;
        }
        best_max = round_up_to_next_nice_limit(best_max);
        return best_max;
    }

    /// <summary>
    /// Auto-scaled chart with no warn highlighting.
    /// </summary>
    private void draw_chart(Func<int, float> f)
    {
        draw_chart(f, default_max_elem_func, (x) => false);
    }
    /// <summary>
    /// Fixed scale at WHEEL_FORCE_LIMIT, so heights compare across frames. Values past the limit
    /// are tinted white and draw past the quarter-screen span.
    /// </summary>
    private void draw_total_wheel_load_chart(Func<int, float> f)
    {
        draw_chart(f, (x, y, z) => WHEEL_FORCE_LIMIT,
            (x) => x > WHEEL_FORCE_LIMIT);
    }

    /// <summary>
    /// Negates left-wheel values before display, so both sides share one sign convention.
    /// </summary>
    private static float negate_left(bool is_left, float v)
    {
        return is_left ? -v : v;
    }
    private Func<int, float> make_wheel_chartdata_func(
        int wheel_idx,
        Func<AIDebug.WheelDiags, float> f)
    {
        return (tick) =>
        {
            return 0f;
        };
    }
    /// <summary>
    /// Chart chosen by a wheel Chart button. It persists across GUI calls and runs on every
    /// draw_phys_wheels pass until Hide Chart clears it.
    /// </summary>
    private Action m_wheelchart_f;
    /// <summary>
    /// Lower-left panel, a third of the screen wide and half tall, with one quadrant per wheel
    /// placed as on the car. Index bit 0 clear means left, and indices 2 and 3 are rear. Each
    /// quadrant gets a load bar, a grip dot, a corner label and text lines chosen by m_phys_mode.
    /// </summary>
    private void draw_phys_wheels(ref AIDebug.Diags aid)
    {
        AIDebug.PhysDiags pd = aid.phys_diags;

        // draw the tray
        float start_x = 0f;
        float start_y = Screen.height * 0.5f;
        float start_wid = Screen.width / 3;
        float start_hit = Screen.height * 0.5f;

        float x0 = start_x + start_wid * 0.25f;
        float x1 = start_x + start_wid * 0.75f;
        float y0 = start_y + start_hit * 0.25f;
        float y1 = start_y + start_hit * 0.75f;

        Color color_behind = new Color(0f, 0f, 0f, 0.5f);
        // With max_hit equal to start_hit and f 1, this fills the whole panel as its backdrop.
        draw_vert_rect(color_behind, start_x, start_y, start_hit, start_wid, 1f);
        GUI.color = Color.white;
        if (GUI.Button(new Rect(start_x, start_y - 20, 50f, 20f), "Mode"))
        {
            // Wraps from PM_BULGE back to PM_LAT_GRIP.
            m_phys_mode = (m_phys_mode + 1) % PM_MAX;
        }

        for (int i = 0; i < 4; i++)
        {
            bool is_left = (i & 1) == 0;
            bool is_rear = i >= 2;
            float x = is_left ? x0 : x1;
            float y = is_rear ? y1 : y0;
            AIDebug.WheelDiags wd = pd.wheel[i];

            // Example: a 640x540 panel gives minimized_hit 108 and force_wid 112, so each load bar
            // is 112 wide and up to 216 tall.
            float minimized_hit = DORNEMEXMath.Min(start_hit, start_wid) * 0.25f * 0.8f;
            float force_wid = start_wid * 0.25f * 0.7f;
            float force_left = x + start_wid * 0.25f - force_wid;
            // The backdrop at f -1 marks the full-scale extent. The red bar uses -message_load, so
            // it rises from the same base by the load fraction and fills the backdrop at 1.
            draw_vert_rect(color_behind,
                force_left, y + minimized_hit, minimized_hit * 2f, force_wid, -1f);
            draw_vert_rect(Color.red,
                force_left, y + minimized_hit, minimized_hit * 2f, force_wid, -wd.message_load);
            Color graph_color = Color.gray;
            CalmeNo.Point2D grip = wd.message_grip;
            float grip_mag = CalmeNo.Util.Length(grip);
            // Grip longer than 1.2 is drawn white and cut back to length 1.2. This keeps the dot
            // within 1.2 * minimized_hit of the wheel's center point.
            if (grip_mag > 1.2f)
            {
                graph_color = Color.white;
                grip = CalmeNo.Util.SetLength(grip, 1.2f);
            }
            // Grip y is subtracted because screen y grows downward.
            draw_square(x + grip.x * minimized_hit, y - grip.y * minimized_hit,
                graph_color, minimized_hit * 0.1f);

            GUI.color = Color.white;
            GUI.Label(new Rect(x + start_wid * 0.25f - 25f, y - start_hit * 0.25f, 25f, 20f),
                String.Format("{0}{1}", (is_left ? "L" : "R"), (is_rear ? "R" : "F")));

            float wheel_text_header_y = y - start_hit * 0.25f;
            float wheel_text_gap = 17f;
            float wheel_text_hit = 20f;
            float wheel_text_x = x - start_wid * 0.25f;
            const float WHEEL_TEXT_WID = 150f;
            // Writes one line and moves the shared cursor down by wheel_text_gap, so successive
            // calls stack.
            Action<string> draw_wheel_text = (s) =>
            {
                GUI.Label(new Rect(wheel_text_x,
                    wheel_text_header_y, WHEEL_TEXT_WID, wheel_text_hit), s);
                wheel_text_header_y += wheel_text_gap;
            };
            // Writes a line like draw_wheel_text, with a Chart button before it. A click stores a
            // closure in m_wheelchart_f. On later draws, that closure builds the per-wheel data
            // function and passes it to chart_f.
            Action<int, Action<Func<int, float>>, string, Func<AIDebug.WheelDiags, float>>
                wheel_text_button =
                (wheel_idx, chart_f, s, f) =>
                {
                    GUI.Label(new Rect(wheel_text_x + 40, wheel_text_header_y,
                        WHEEL_TEXT_WID, wheel_text_hit), s);
                    if (GUI.Button(new Rect(wheel_text_x,
                        wheel_text_header_y, 40, wheel_text_hit), "Chart"))
                    {
                        m_wheelchart_f = () =>
                        {
                            chart_f(make_wheel_chartdata_func(wheel_idx, f));
                        };
                    }

                    wheel_text_header_y += wheel_text_gap;
                };
            if (m_phys_mode == PM_TEMPS)
            {
                // Outer and inner swap for left wheels, so each wheel's outer temperature prints
                // on the side away from the panel's center and the middle one sits between.
                float o = is_left ? wd.outer_temp : wd.inner_temp;
                float m = wd.middle_temp;
                float i2 = is_left ? wd.inner_temp : wd.outer_temp;
                GUI.Label(new Rect(x - force_wid * 0.8f, wheel_text_header_y,
                    WHEEL_TEXT_WID, wheel_text_hit), string.Format("{0:F1}F", o));
                GUI.Label(new Rect(x, wheel_text_header_y,
                    WHEEL_TEXT_WID, wheel_text_hit), string.Format("{0:F1}F", m));
                GUI.Label(new Rect(x + force_wid * 0.8f, wheel_text_header_y,
                    WHEEL_TEXT_WID, wheel_text_hit), string.Format("{0:F1}F", i2));
                wheel_text_header_y += wheel_text_gap;
                draw_wheel_text(string.Format("{0:F1}psi", wd.tire_pressure));
            }
            if (m_phys_mode == PM_TA_DETAILS)
            {
                draw_wheel_text(string.Format("lat_speed: {0:F1}MPH", wd.lat_speed));
                draw_wheel_text(string.Format("lon_speed: {0:F1}MPH", wd.lon_speed));
                draw_wheel_text(string.Format("ta_raw: {0:F4}", wd.ta_raw));
                draw_wheel_text(string.Format("ta_stretch: {0:F4}", wd.ta_stretch));
                draw_wheel_text(string.Format("steer: {0:F2}", wd.steer));
                draw_wheel_text(string.Format("TanAlpha: {0:F4}", wd.ta));
            }
            if (m_phys_mode == PM_CAMBER)
            {
                draw_wheel_text(string.Format("Static: {0:F2}deg",
                    negate_left(is_left, wd.static_camber)));
                draw_wheel_text(string.Format("Dynamic: {0:F2}deg",
                    negate_left(is_left, wd.dynamic_camber)));
                draw_wheel_text(string.Format("Camber: {0:F2}deg",
                    negate_left(is_left, wd.camber)));
                wheel_text_header_y += 3; // spacer
                draw_wheel_text(string.Format("Raw-SG: {0:F2}",
                    wd.pre_camber_sin_gamma));
                draw_wheel_text(string.Format("SG(With Camber): {0:F2}",
                    wd.sin_gamma));
                draw_wheel_text(string.Format("TanAlpha: {0:F4}",
                    wd.ta));
                draw_wheel_text(string.Format("Camber GF: {0:F2}",
                    wd.camber_grip_factor));
            }
            if (m_phys_mode == PM_SUSP)
            {
                // suspension
                draw_wheel_text(
                    string.Format("Compress: {0:F0} LBS", wd.raw_compression_force));
                // Damping, sway and jounce print only above 0.01 in magnitude, so the lines below
                // move up when one is absent.
                if (DORNEMEXMath.Abs(wd.damping_force) > 0.01f)
                {
                    draw_wheel_text(
                        string.Format("Damp: {0:F0} LBS", wd.damping_force));
                }
                if (DORNEMEXMath.Abs(wd.sway_force) > 0.01f)
                {
                    draw_wheel_text(
                        string.Format("Sway: {0:F0} LBS", wd.sway_force));
                }
                if (DORNEMEXMath.Abs(wd.jounce_force) > 0.01f)
                {
                    draw_wheel_text(
                        string.Format("Jounce: {0:F0} LBS", wd.jounce_force));
                }
            }
            if (m_phys_mode == PM_LAT_GRIP)
            {
                draw_wheel_text(
                    string.Format("Lon Force: {0:F1} N", wd.lon_force));
                wheel_text_button(i, draw_chart, string.Format("Lat Force: {0:F1} N",
                    wd.lat_force), (o) => o.lat_force);
                wheel_text_button(i, draw_total_wheel_load_chart,
                    string.Format("Total Force: {0:F1} N", wd.total_f()),
                    (o) => o.total_f());
                // Flags totals within 1 of WHEEL_FORCE_LIMIT.
                if (wd.total_f() >= WHEEL_FORCE_LIMIT - 1)
                {
                    draw_wheel_text(string.Format("CLAMPED"));
                }
            }
            if (m_phys_mode == PM_BULGE)
            {
                draw_wheel_text(string.Format("load: {0:F1}", wd.psi_load));
                draw_wheel_text(string.Format("delta_psi: {0:F3}", wd.delta_psi));
                draw_wheel_text(string.Format("bulge_grip: {0:F2}", wd.bulge_grip));
                draw_wheel_text(string.Format("bulge_stiff: {0:F2}", wd.bulge_stiff));
                draw_wheel_text(string.Format("bulge_drag: {0:F2}", wd.bulge_drag));
                draw_wheel_text(string.Format("current_bulge: {0:F2}", wd.current_bulge));
                draw_wheel_text(string.Format("current_stiff: {0:F2}", wd.current_stiff));
                draw_wheel_text(string.Format("current_drag: {0:F2}", wd.current_drag));
            }
        }

        // Runs after all four wheels so the chart draws over the panel.
        if (m_wheelchart_f != null)
        {
            m_wheelchart_f();

            GUI.color = Color.white;
            if (GUI.Button(new Rect(
                start_x + 50f, start_y - 20, 120f, 20f), "Hide Chart"))
            {
                m_wheelchart_f = null;
            }
        }
    }

    /// <summary>
    /// GUI entry; only the focused car's instance draws. The toggle row comes before the UI check,
    /// so it stays usable with UI off. Diagnostics are fetched fresh each call, and invalid data
    /// stops the panels and the buttons.
    /// </summary>
    private void do_onGUI()
    {
        DORNEMEXGameMaster game_controller = DORNEMEXGameMaster.GetGlobal();
        if (game_controller.GetFocusCar(VIEWPORT_IDX) != m_car_index)
        {
            return;
        }

        // A key press goes to handle_key and ends the call, so nothing else draws for that event.
        if (Event.current.GetTypeForControl(0) == EventType.KeyDown)
        {
            handle_key();
            return;
        }

        float y = 0f;
        float x = 0f;
        float wid = 100f;
        float hit = 20f;
        m_show_ui = GUI.Toggle(new Rect(x, y, wid, hit), m_show_ui, "UI");
        x += wid;
        m_show_phys = GUI.Toggle(new Rect(x, y, wid, hit), m_show_phys, "Phys");
        x += wid;
        m_show_controls = GUI.Toggle(new Rect(x, y, wid, hit), m_show_controls, "Controls");
        x += wid;
        m_show_ai_diags = GUI.Toggle(new Rect(x, y, wid, hit), m_show_ai_diags, "AI-MSG");
        x += wid;
        m_show_soc = GUI.Toggle(new Rect(x, y, wid, hit), m_show_soc, "AI-Social");
        x += wid;
        m_enable_buttons = GUI.Toggle(new Rect(x, y, wid, hit), m_enable_buttons, "AI-Buttons");
        x += wid;
        m_show_gizmos = GUI.Toggle(new Rect(x, y, wid, hit), m_show_gizmos, "AI-Gizmos");
        x += wid;
        m_show_centerline = GUI.Toggle(new Rect(x, y, wid, hit), m_show_centerline, "Centerline");
        x += wid;
        if (!m_show_ui)
        {
            return;
        }

        AIDebug.Diags aid = new AIDebug.Diags();
        aid.pit_strat_message = String.Empty;
        PhysDLL.AIGetDiags(out aid, m_car_index);
        if (!aid.IsValid())
        {
            return;
        }

        // The AI message and social panels appear only when the data look like an AI's. Controls,
        // the wheel panel and the buttons show for any car.
        if (aid.IsApparentlyAI())
        {
            if (m_show_ai_diags)
            {
                draw_ai_diagnostics(ref aid);
            }

            if (m_show_soc)
            {
                draw_soc(ref aid);
            }
        }

        if (m_show_controls)
        {
            draw_controls(ref aid);
        }

        if (m_show_phys)
        {
            draw_phys_wheels(ref aid);
        }

        draw_buttons();
    }

    //==============
    //
    //      Behavior
    //
    //==============
    private static bool should_show_draft_diags()
    {
        return false;
    }

    /// <summary>
    /// Per-frame world-space gizmo pass. NotifyFrameStart comes before the focus check, so every
    /// enabled instance calls it each frame whether or not it draws.
    /// </summary>
    private void Update()
    {
        if (!m_enabled)
        {
            return;
        }


        m_gz.NotifyFrameStart();

        DORNEMEXGameMaster game_controller = DORNEMEXGameMaster.GetGlobal();
        if (game_controller.GetFocusCar(VIEWPORT_IDX) != m_car_index)
        {
            return;
        }

        AIDebug.Diags aid = new AIDebug.Diags();
        // Diagnostics are fetched only when gizmos are on; otherwise the empty aid is not read.
        if (m_show_gizmos)
        {
            aid.pit_strat_message = String.Empty;
            PhysDLL.AIGetDiags(out aid, m_car_index);

            draw_target_gizmos(ref aid);
        }

        if (m_show_centerline)
        {
            draw_centerline();
        }

        if (should_show_draft_diags())
        {
            draw_draft_diags();
        }
    }

    private static bool is_only_enabled_for_player_cars()
    {
        return false;
    }
    /// <summary>
    /// Returns early if already enabled. The texture and gizmo helper are made before the replay
    /// and GUI subscriptions, so those callbacks find them set. It also turns on the UI and Phys
    /// toggles, which are static and so apply to every instance.
    /// </summary>
    public void BecomeEnabled()
    {
        if(m_enabled)
        {
            return;
        }

        if (is_only_enabled_for_player_cars() && !DORNEMEXGameMaster.GetGlobal().IsPlayerCar(m_car_index))
        {
            return;
        }

        make_white_tex();
        m_enabled = true;
        m_gz = new DORNEMEXGizmos(transform.parent);

        DORNEMEXReplayController.GetGlobal().StatusListener +=
            notify_replay_status;
        DORNEMEXReplayController.GetGlobal().Register(this);

        DORNEMEXRaceMessageRelayer.Instance.e_OnGUI += do_onGUI;

        m_show_ui = true;
        m_show_phys = true;
    }
    /// <summary>
    /// Handler for e_OnLateStart, subscribed in Awake. It enables only when the provider manager
    /// asks for AI diagnostics.
    /// </summary>
    private void do_late_start()
    {
        if (DORNEMEXProviderManager.GetGlobal().ShouldEnableAIDiagnostics())
        {
            BecomeEnabled();
        }
    }
    /// <summary>
    /// Sets the car this instance reports on. Every focus check and PhysDLL query compares or
    /// passes this index, which stays 0 until set.
    /// </summary>
    public void Initialize(int car_idx)
    {
        m_car_index = car_idx;
    }

    /// <summary>
    /// Only subscribes here; all other setup waits for late start.
    /// </summary>
    private void Awake()
    {
        DORNEMEXRaceMessageRelayer.Instance.e_OnLateStart += do_late_start;
    }
}
