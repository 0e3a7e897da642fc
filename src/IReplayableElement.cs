/// <summary>
/// Records or plays back an element's state at a given tick.
/// </summary>
public interface IReplayableElement
{
    void UpdateRecording(int tick);
    void UpdatePlayback(int tick);
}
