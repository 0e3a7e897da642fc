/// <summary>
/// Finds a value file by name, or finds a track info table directly.
/// </summary>
interface IValueFileProvider
{
    IValueFile Try(string name);

    IValueTable TryTrackInfoTable(string name);
}
