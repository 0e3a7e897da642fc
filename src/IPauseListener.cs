/// <summary>
/// Receives a pause flag through NotifyPauseStatus, which is true when paused.
/// </summary>
public interface IPauseListener
{
    void NotifyPauseStatus(bool is_paused);
}
