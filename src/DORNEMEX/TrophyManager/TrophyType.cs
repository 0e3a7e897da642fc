/*
 * Trophy kinds are event or season, with TT_INVALID = -1 as the sentinel.
 */
namespace DORNEMEX.TrophyManager
{
    public enum TrophyType
    {
        TT_EVENT_TROPHY,
        TT_SEASON_TROPHY,
        TT_INVALID = -1
    };
}
