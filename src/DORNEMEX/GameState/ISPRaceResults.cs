/*
 * Exposes one event's results per participant: as a plain list, as a list sorted by finish
 * position, and as a lookup by participant id.
 */
using System.Collections.Generic;

namespace DORNEMEX.GameState
{
    public interface ISPRaceResults
    {
        List<ISPParticipantRaceResults> participantRaceResults { get; }
        List<ISPParticipantRaceResults> finishPositionSortedParticipantRaceResults { get; }
        ISPParticipantRaceResults GetParticipantsRaceResult(ParticipantId id);
    }
}
