/*
 * Holds a chosen base persona and car appearance for each player index. Entries are read by index
 * or by league and player, and written with Set.
 */
namespace DORNEMEX.GameState
{
    public interface ISelectedDriverInfo
    {
        PersonaId base_persona_id { get; }
        CarAppearanceId appearance_id { get; }
    }

    public interface ISelectedDrivers
    {
        ISelectedDriverInfo this[ int i ] { get; }

        ISelectedDriverInfo GetForLeague(LeagueType lt, int player_idx);

        void    Set( int player_idx, PersonaId p, CarAppearanceId c );
    }
}
