/// <summary>
/// Gets and sets the number of players for a quick race.
/// </summary>
public interface IQuickRace
{
    int GetPlayerCount();
    void SetPlayerCount(int player_cnt);
}
