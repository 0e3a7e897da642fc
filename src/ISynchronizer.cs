/// <summary>
/// Syncs to a server clock, converts server milliseconds to local ones, and reports two-way
/// latency.
/// </summary>
public interface ISynchronizer
{
    void StartSync();
    bool IsSynced();
    bool ConvertServerToLocalMS(out uint local_ms, uint server_ms);
    int GetLat2Way();
    ITitleConnectionClock Clock();
}
