/// <summary>
/// Plain fields for one hot seat row read from CSV.
/// </summary>
public class HotSeatInfoCSVImportData
{
    public string id;
    public int finishPosRequired;
    public int payout;
    public int ranking;
}
