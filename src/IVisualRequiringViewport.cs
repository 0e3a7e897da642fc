/// <summary>
/// Receives the index of the viewport a visual should use.
/// </summary>
public interface IVisualRequiringViewport
{
    void SetViewportIndex(int viewport_idx);
}
