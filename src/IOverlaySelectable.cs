/// <summary>
/// Switches an overlay item between selectable, unselectable and selected states.
/// </summary>
public interface IOverlaySelectable
{
    void SetUnselectable();
    void SetSelectable();

    void SetSelected();
}
