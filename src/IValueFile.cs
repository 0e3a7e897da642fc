/// <summary>
/// Finds a value table in a file by name or by index.
/// </summary>
interface IValueFile
{
    IValueTable Try(string name);
    IValueTable TryByIndex(int idx);
}
