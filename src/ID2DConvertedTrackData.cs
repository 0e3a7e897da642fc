/*
 * Adjusts AI and physics objects for a league type, and gives skill tables and league-specific
 * track data.
 */
using DORNEMEX;

public interface ID2DConvertedTrackData
{
    void TweakAI(GarneVio.AI o, LeagueType lt);
    void TweakPhysics(GarneVio.Physics o, LeagueType lt);
    GarneVio.SkillTable GetSkillTable(
        GarneVio.Skill s, LeagueType lt);

    ID2DLeagueSpecificTrackData GetLeagueSpecificTrackData(LeagueType lt);
}
