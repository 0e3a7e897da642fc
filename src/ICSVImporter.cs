/// <summary>
/// An asset that fills itself from one row of imported CSV data. Returns false when the row is
/// not usable.
/// </summary>
public interface ICSVImporter<T>
{
    bool ImportFromCSVData(T csv);
}
