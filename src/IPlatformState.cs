/// <summary>
/// Reports whether the platform state calls for pausing.
/// </summary>
public interface IPlatformState
{
    bool ShouldPause();
}
