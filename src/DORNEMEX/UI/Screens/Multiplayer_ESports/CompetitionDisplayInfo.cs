using DORNEMEX.GameState;
using WebAPI.Responses;

namespace DORNEMEX.UI.Screens.Multiplayer_ESports
{
    /// <summary>
    /// What the world challenge panel shows: the event's state and countdown (null when there is
    /// none) and, once the player has raced in it, their class, rank and times (-1 for no time).
    /// </summary>
    public class CompetitionDisplayInfo
    {
        public TRNEventState eventState;
        public string minutesRemaining;
        public EventId eventId;
        public TournamentClass rsClass;
        public int rank;
        public int bracketSize;
        public double raceTime = -1.0;
        public float leaderRaceTime = -1.0f;
        public float lastRaceTime = -1.0f;

        public CompetitionDisplayInfo(TRNEventState event_state, string minutes_remaining)
        {
            eventState = event_state;
            minutesRemaining = minutes_remaining;
        }
    }
}
