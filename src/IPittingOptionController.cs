/// <summary>
/// Drives one pit option: its default value, its selection state, and stepping left or right.
/// </summary>
public interface IPittingOptionController
{
    void SetDefaultValue();
    void SetSelected();
    void SetDeselected();

    void Left();
    void Right();
}
