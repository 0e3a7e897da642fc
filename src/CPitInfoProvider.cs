/// <summary>
/// Supplies pit and rolling-start figures to the host physics. Pit speed is fixed at construction
/// from slowpoke mode or the track's AI data. Track length and flag offset are read in NotifyAwake,
/// which must run before CalcRollingStartLon0 uses them. The rolling-start longitude sits behind
/// the track end by the flag offset plus the distance covered at pit speed during the rolling-start
/// time.
/// </summary>
public class CPitInfoProvider : NHostData.IPitInfoProvider
{
    private float m_pit_speed;
    private DORNEMEXCenterlineProvider m_cld;
    private float m_flag_offset;
    private float m_track_len;

    private int m_num_racing_cars;
    /// <summary>
    /// 250 times 0.3048, i.e. 76.2; kept unless NotifyAwake finds a FlagOffset marker.
    /// </summary>
    private const float DEFAULT_FLAG_OFFSET = 250f * 0.3048f;

    public
    CPitInfoProvider(DORNEMEXCenterlineProvider cld, NHostData.IValueFileObjectCollectionProvider vfoc, int num_racing_cars)
    {
        m_num_racing_cars = num_racing_cars;
        m_pit_speed       = calc_pit_speed(vfoc);
        m_cld             = cld;
        m_flag_offset     = DEFAULT_FLAG_OFFSET;
    }

    private static float
    calc_pit_speed(NHostData.IValueFileObjectCollectionProvider vfoc)
    {
        // The slowpoke speed is returned as is and skips the MPH conversion below.
        if (DORNEMEXGhostDataProvider.IsSlowpokeModeEnabled()) {
            return DORNEMEXGhostDataProvider.GetSlowpokeSpeed();
        }

        const float DEFAULT_PITSPEED_MPH = 55f;
        const float MPH_2_MS             = 0.44444445f;
        float pit_speed_MPH              = DEFAULT_PITSPEED_MPH;

        // The pit_speed field is found by reflection and used only when its boxed value is exactly
        // a float. A missing object, field or value, or any other type, keeps the 55 default,
        // which converts to about 24.44.
        object ai = vfoc.GetTrackInfoObject("AI");
        if (ai != null) {
            var fi = ai.GetType().GetField("pit_speed");

            if (fi != null) {
                object val = fi.GetValue(ai);
                if (val != null) {
                    if (val.GetType() == typeof(float)) {
                        pit_speed_MPH = (float) val;
                    }
                }
            }
        }

        float pit_speed_mps = pit_speed_MPH * MPH_2_MS;
        return pit_speed_mps;
    }

    public void
    NotifyAwake()
    {
        m_track_len = m_cld.GetLineLength();

        // With the marker present, the offset becomes the marker's ground-plane (x,z) distance to
        // the nearer end of the start/finish segment.
        var pmarker = UnityEngine.GameObject.Find("PhysDLLData/FlagOffset");
        if(pmarker != null)
        {
            NHostData.ICenterLineProvider clp = m_cld;
            CalmeNo.Segment2D sf;
            clp.GetSFLine(out sf);
            var d = new CalmeNo.Point2D(pmarker.transform.position.x,
                                        pmarker.transform.position.z);
            m_flag_offset = DORNEMEXMath.Min(CalmeNo.Util.DistanceBetween(d, sf.a),
                                        CalmeNo.Util.DistanceBetween(d, sf.b));
        }
    }

    float
    NHostData.IPitInfoProvider.
    CalcRollingStartTime(bool is_long_intro)
    {
        if (!is_long_intro) {
            return 5.5f;
        }

        int nc = m_num_racing_cars;
        // Two cars per row, rounded up: 7 cars give 4 rows, so the long intro takes 7 + 16 + 4 +
        // 5.5 = 32.5.
        int nrow = (nc + 1) / 2;

        const float PERY_HEIGHT = 7f;
        const float PER_CAR_HEIGHT = 4f;
        const float FINAL_HEIGHT = 4f;
        const float ROLLING_START_TIME = 5.5f;

        float estimated_elevator_time = 0f;

        estimated_elevator_time += PERY_HEIGHT;
        estimated_elevator_time += nrow * PER_CAR_HEIGHT;
        estimated_elevator_time += FINAL_HEIGHT;
        estimated_elevator_time += ROLLING_START_TIME;

        return estimated_elevator_time;
    }

    float
    NHostData.IPitInfoProvider.
    GetRestartIntercar()
    {
        DORNEMEXDebug.Assert(false);
        return 0f;
    }

    float
    NHostData.IPitInfoProvider.
    GetPitSpeed()
    {
        return m_pit_speed;
    }

    float
    NHostData.IPitInfoProvider.
    GetPitSide(int pit_number)
    {
        return 1.0f;
    }

    float
    NHostData.IPitInfoProvider.
    CalcRollingStartLon0(bool is_long_intro, float t)
    {
        NHostData.IPitInfoProvider self = this;
        // A negative t asks for the computed rolling-start time; any other t is used directly.
        float rolling_start_time = (t < 0f) ?
                                   self.CalcRollingStartTime(is_long_intro) :
                                   t;

        float lon0;
        float track_len = m_track_len;
        float flag_offset = self.GetFlagOffset();
        float pit_speed = self.GetPitSpeed();

        // Example: track 1000, flag offset 76.2, and time 32.5 at pit speed 24.44 give 1000 - 76.2
        // - 794.4 = 129.4; a negative result is wrapped by whole track lengths.
        lon0            = track_len - flag_offset - rolling_start_time * pit_speed;

        while (lon0 < 0f) {
            lon0 += m_track_len;
        }

        return lon0;
    }

    float
    NHostData.IPitInfoProvider.
    GetFlagOffset()
    {
        return m_flag_offset;
    }

    bool
    NHostData.IPitInfoProvider.
    DoesPacecarStartOnTrack(bool is_long_intro)
    {
        return is_long_intro;
    }
}
