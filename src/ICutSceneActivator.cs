/// <summary>
/// A race-day cut scene the CutSceneOverlay turns on and off.
/// </summary>
public interface ICutSceneActivator
{
    void Activate();
    void Deactivate();
}
