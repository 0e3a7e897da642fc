/// <summary>
/// Keeps an indexed list of past seasons, and loads it from or saves it to an object.
/// </summary>
public interface IHistoricSeasons
{
    void AddPastSeason(DORNEMEX.HistoricSeasonData season);
    int Count();
    DORNEMEX.HistoricSeasonData GetPastSeason(int idx);

    bool NotifyLoad(object save);
    object GetSaveData();
}
