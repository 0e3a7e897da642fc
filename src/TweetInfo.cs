/*
 * Plain data holders for a tweet and a career news item prepared for display, plus a struct that
 * records which tweet, persona and message index was used and whether it was skipped; apart from
 * their constructors they have no behavior.
 */
using UnityEngine;
using DORNEMEX;

public class TweetDisplayInfo
{
    public int tweetId;
    public ConditionalMessageType type;
    public PersonaId persona;
    public string message;
    public int messageIndex;
    public string videoName;
    public bool hasSeenVideo;
    public bool isInteractable;
    public bool isNegative;
    public LeagueType league;


    /// <summary>
    /// New entries start with hasSeenVideo false and isInteractable true; both stay public fields
    /// so they can be changed afterwards.
    /// </summary>
    public TweetDisplayInfo(int tweet_id, ConditionalMessageType _type, PersonaId _persona, string _message,
        int message_index, string video_name, bool is_negative, LeagueType _league)
    {
        tweetId = tweet_id;
        type = _type;
        persona = _persona;
        message = _message;
        messageIndex = message_index;
        videoName = video_name;
        hasSeenVideo = false;
        isInteractable = true;
        isNegative = is_negative;
        league = _league;

    }
}

public class CareerNewsDisplayInfo
{
    public int tweetId;
    public LeagueType league;
    public PersonaId persona;
    public string headline;
    public string subHeadline;


    public CareerNewsDisplayInfo(int tweet_id, LeagueType _league, PersonaId _persona, string _headline,
        string sub_headline)
    {
        tweetId = tweet_id;
        league = _league;
        persona = _persona;
        headline = _headline;
        subHeadline = sub_headline;
    }
}

/// <summary>
/// As a value type, each assignment copies all four fields; was_skipped defaults to false when the
/// argument is left out.
/// </summary>
struct HistoricalTweetInfo
{
    public int tweetId;
    public PersonaId personaId;
    public int messageIndex;
    public bool skipped;
    public HistoricalTweetInfo(int tweet_id, PersonaId persona_id, int message_idx, bool was_skipped = false)
    {
        tweetId = tweet_id;
        personaId = persona_id;
        messageIndex = message_idx;
        skipped = was_skipped;
    }
}
