/*
 * Coroutines that take pending mentor messages, tweets and career news from the career progress
 * and show them in MachUIWindowManager screens, waiting on each one. Every item is marked viewed
 * before the screen that shows it, and each DoScreen call also receives the result of
 * MemCardSystem.Save(). DisplayMessages_CRT shows all pending mentor messages one by one and all
 * tweets in one feed popup behind a darkener, then clears the tweet event. The other two public
 * coroutines show only the first pending mentor message or news item.
 */
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.GameState;
using DORNEMEX.Types;
using DORNEMEX.UI.MachUI;
using DORNEMEX.Utility.MemCard;
using DORNEMEX.UI.Screens.Popups.Career_BKMessage;
using DORNEMEX.UI.Screens.Popups.Career_TweetFeed_Popup;
using DORNEMEX.UI.Screens.Career_NewsHeadlines;
using DORNEMEX.UI.Attach;
using DORNEMEX.UI.Elements;

public class TweetUIScreenRunner
{
	public TweetUIScreenRunner ()
	{
	}

    private static IEnumerator show_news_messages(List<CareerNewsDisplayInfo> news_messages)
    {
        if (news_messages.Count > 0)
        {
            ICareerProgress career_progress = get_career_progress();

            // One screen per item; each is waited on before the next item is marked and shown.
            for (int i = 0; i < news_messages.Count; ++i)
            {
                // Mark this one as viewed
                career_progress.NotifyNewsViewed(news_messages[i]);

                Career_NewsHeadlinesHandler news_handler = new Career_NewsHeadlinesHandler(news_messages[i]);

                yield return MachUIWindowManager.DoScreen(news_handler, MemCardSystem.Save());
            }
            // Empties the list it was given once all screens are done. The only caller here passes
            // a one-item copy made by GetRange.
            news_messages.Clear();
        }
    }

	private static IEnumerator show_mentor_messages(List<TweetDisplayInfo> mentor_messages)
	{
		if (mentor_messages.Count > 0) {
			ICareerProgress career_progress = get_career_progress();

			for (int i = 0; i < mentor_messages.Count; ++i) {
				// Mark this one as viewed
				career_progress.NotifyTweetViewed (mentor_messages [i]);

				Career_BKMessageHandler bkMessageHandler = new Career_BKMessageHandler(HandlerAction.HA_PRESENT, mentor_messages[i]);

				yield return MachUIWindowManager.DoScreen(bkMessageHandler, MemCardSystem.Save ());
			}
            // Clears the list it was given, so DisplayMessages_CRT's mentor list is empty
            // afterwards.
            mentor_messages.Clear();
		}
	}

    private static IEnumerator show_tweets(List<TweetDisplayInfo> tweet_messages)
    {
        if (tweet_messages.Count > 0)
        {
            ICareerProgress cp = get_career_progress();
            // Marks all tweets viewed first, then shows them together in one feed popup. This list
            // is not cleared.
            for (int i = 0; i < tweet_messages.Count; ++i)
            {
                cp.NotifyTweetViewed(tweet_messages[i]);
            }
            var tweetFeedHandler = new Career_TweetFeed_PopupHandler(tweet_messages, true);

            yield return MachUIWindowManager.DoScreen(tweetFeedHandler, MemCardSystem.Save());
        }
    }

    /// <summary>
    /// Show the pending mentor messages and tweets, each in a Macheen screen,
    /// behind the screen darkener.
    /// </summary>
    public static IEnumerator DisplayMessages_CRT()
    {
        List<TweetDisplayInfo> mentor_messages = new List<TweetDisplayInfo>();
        List<TweetDisplayInfo> tweet_messages = new List<TweetDisplayInfo>();

        ICareerProgress career_progress = get_career_progress();

        // Mentor messages
        mentor_messages = career_progress.GetMentorMessages();

        // Tweets
        tweet_messages = career_progress.GetTweets();
        
        // The flags are set before anything is shown because show_mentor_messages empties the
        // mentor list, and the darkener pop below must match the push.
        bool should_show_mentor_messages = mentor_messages.Count > 0;
        bool should_show_tweets = tweet_messages.Count > 0;
        bool should_show_messages = should_show_tweets || should_show_mentor_messages;

        IUIAttachPoint ui_attach = BaseMonoSingleton<UI_Attach, UI_Attach>.Instance;
        MUI_ScreenDarkener screen_darkener = ui_attach.GetScreenDarkenerAttachPoint().GetComponent<MUI_ScreenDarkener>();

        if (should_show_messages)
        {
            // Pushed under the key Messages only when something will be shown, and popped with the
            // same key.
            screen_darkener.PushDarkener("Messages", false);
        }

        if (should_show_mentor_messages)
        {
            yield return show_mentor_messages(mentor_messages);
        }

        if (tweet_messages.Count > 0)
        {
            yield return show_tweets(tweet_messages);
        }

		// Clear the event after viewing messages
		TweetHelper.ClearEvent();

        if (should_show_messages)
        {
            screen_darkener.PopDarkener("Messages");
        }

        yield break;
    }

    public static IEnumerator DisplayMentorMessage_CRT()
    {
        List<TweetDisplayInfo> mentor_messages = new List<TweetDisplayInfo>();

        ICareerProgress career_progress = get_career_progress();

        // Mentor messages
        mentor_messages = career_progress.GetMentorMessages();

        if (mentor_messages.Count > 0)
        {
            // GetRange copies only the first message, so one is shown per call and the Clear in
            // show_mentor_messages empties only the copy.
            mentor_messages = mentor_messages.GetRange(0, 1);
            yield return show_mentor_messages(mentor_messages);
        }

        yield break;
    }

    public static IEnumerator DisplayCareerNewsMessages_CRT()
    {
        List<CareerNewsDisplayInfo> news_messages = new List<CareerNewsDisplayInfo>();

        ICareerProgress career_progress = get_career_progress();

        news_messages = career_progress.GetCareerNews();        

        if (news_messages.Count > 0)
        {
            // Only the first news item is shown per call.
            news_messages = news_messages.GetRange(0, 1);
            yield return show_news_messages(news_messages);
        }

        yield break;
    }

    /// <summary>
    /// Every coroutine here reads from the career progress of the current game state.
    /// </summary>
    private static ICareerProgress get_career_progress() {
		ICareerProgress career_progress = DORNEMEX.GameState.GSProxy.gameState.GetCareerProgress ();
		return career_progress;
    }
}
