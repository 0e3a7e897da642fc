/// <summary>
/// Multiplayer lobbies force every player onto one setup index; while one is forced, the race's
/// GarageSetupManager starts on it and offers no other.
/// </summary>
public static class GarageSetupForcer
{
    private const int NOT_FORCED = -1;
    private static int s_forced_idx = NOT_FORCED;

    public static void SetForcedSetup(int setup_idx)
    {
        s_forced_idx = setup_idx;
    }

    public static void ClearForcedSetup()
    {
        s_forced_idx = NOT_FORCED;
    }

    public static bool IsSetupForced()
    {
        return s_forced_idx != NOT_FORCED;
    }

    public static int GetForcedSetup()
    {
        return s_forced_idx;
    }
}
