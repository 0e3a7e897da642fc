/// <summary>
/// Kind of a conditional career message: a tweet, a news item, a mentor or agent message, or a
/// reaction to a race incident.
/// </summary>
public enum ConditionalMessageType
{
    TWEET,
    NEWS,
    MENTOR,
    AGENT,
    INCIDENT
}
