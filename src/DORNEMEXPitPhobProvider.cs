/// <summary>
/// Receives per-car pit-lane events (entering, leaving, nearing a stall, starting a stop) and does
/// nothing with them: each handler only checks is_verbose, which returns false, and has an empty
/// body.
/// </summary>
public class DORNEMEXPitPhobProvider: NHostData.IPitPhobProvider
{
    void
    NHostData.IPitPhobProvider.
    EnterPitLane(int car_idx)
    {
        if (is_verbose())
        {
        }
    }

    void
    NHostData.IPitPhobProvider.
    LeavePitLane(int car_idx)
    {
        if (is_verbose())
        {
        }
    }

    void
    NHostData.IPitPhobProvider.
    NearStall(int car_idx)
    {
        if (is_verbose())
        {
        }
    }
    void
    NHostData.IPitPhobProvider.
    Start(int car_idx, PhysType.PitStopType type, float pit_time)
    {
        if (is_verbose())
        {
        }
    }

    private static bool
    is_verbose()
    {
        return false;
    }
}
