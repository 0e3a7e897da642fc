/// <summary>
/// Extends a pitting option controller with highlighting and with reading its float value.
/// </summary>
public interface IGarageOptionController : IPittingOptionController
{
    void SetHighlighted();
    float GetValue();
}
