/// <summary>
/// Maps indexed garage choices to display strings and float values, and a value back to its index.
/// </summary>
public interface IGarageItem
{
    int Count();
    string GetDisplayValue(int idx);
    float GetTrueValue(int idx);
    int FindIdxFromTrueValue(float v);
}
