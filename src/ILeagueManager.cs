/*
 * Gives league info and data providers for the current league or a named one, and finds events,
 * personas and event sets across leagues by id. Setting the current league and reloading return
 * IEnumerator, so they can run over several frames.
 */
using DORNEMEX;
using System.Collections;

public interface ILeagueManager
{
    ILeagueInfo GetCurrentLeagueInfo();
    ILeagueInfo GetLeagueInfo(LeagueType league);

    ILeagueDataProvider GetCurrentLeagueDataProvider();
    ILeagueDataProvider GetLeagueDataProvider(LeagueType league);
    bool CurrentLeagueMatches(LeagueType league);

    IEnumerator SetCurrentLeague(LeagueType league);
    IEventInfo GetEventInfoFromAnyLeagueByEventId(EventId event_id);
    IPersona GetPersonaFromAnyLeagueByPersonaId(PersonaId persona_id);
    IEventSet GetEventSetFromAnyLeague(EventSetId id);

    IEnumerator Reload();
}
