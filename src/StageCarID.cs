/*
 * Pairs an integer car index with that car's ParticipantId.
 */
using DORNEMEX;

public struct StageCarID
{
    public int car;
    public ParticipantId participant_id;
}
