/*
 * Two enums with implicit values counting from zero, so ES_Init and RSP_None are their defaults.
 */
namespace WebAPI.Responses
{
    public enum TRNEventState
    {
        ES_Init,
        ES_RegularSeason,
        ES_PostRegularSeason,
        ES_WaitingForFinalSeason,
        ES_FinalSeason,
        ES_PostFinalSeason,
        ES_Complete,
        ES_Invalid,
    }
    public enum TRNRaceStartPermission
    {
        RSP_None,
        RSP_Regular,
        RSP_Final,
    }
}
