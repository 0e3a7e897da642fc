/// <summary>
/// Counts elapsed milliseconds as a uint and can be reset.
/// </summary>
public interface ITitleConnectionClock
{
    uint ElapsedMilliseconds();
    void Reset();
}
