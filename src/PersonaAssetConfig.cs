/*
 * Names the bundle, headshot, team logo and car number assets for a persona in a league.
 */
using DORNEMEX;

public struct PersonaAssetConfig
{
    public PersonaId _id;
    public LeagueType _league;
    public string _bundle_name;
    public string _headshot_name;
    public string _team_logo_name;
    public string _car_number_name;
}
