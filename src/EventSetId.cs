using System;

/// <summary>
/// Names a multiplayer event set (a track category offered when creating a lobby).
/// </summary>
[Serializable]
public class EventSetId : BaseIdType< string, EventSetId >
{
    public EventSetId() { }
}
