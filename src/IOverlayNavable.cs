/// <summary>
/// Takes left, right, up and down navigation input for an overlay.
/// </summary>
public interface IOverlayNavable
{
    void Left();
    void Right();
    void Up();
    void Down();
}
