/*
 * Runs the message feed popup. The handler turns career message records into display entries,
 * sends them to the screen, then on each frame reacts to up/down, cancel, two reply buttons and
 * accept. The small data classes are the payloads carried by message name between handler and
 * screen. The handler tracks the selected and previously selected message, so the action prompt is
 * hidden before a move and re-sent only when the selection really changed. A reply first changes
 * the relationship through career progress, then the screen animates the new score. Interactions
 * stay locked while the messages tutorial is still due outside a first full season.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DORNEMEX.UI.MachUI;
using DORNEMEX.AudioSystem;
using DORNEMEX.GameState;
using DORNEMEX.UI.Screens.Popups.TutorialScreens;

namespace DORNEMEX.UI.Screens.Popups.Career_TweetFeed_Popup
{
    /// <summary>
    /// This is one feed row. has_video decides whether the screen builds the video tile variant,
    /// and relation_score is the score shown on the tile.
    /// </summary>
    public class TweetFeedDisplayInfo
    {
        public IPersona driver_persona;
        public int relation_score;
        public TweetDisplayInfo tweet_info;

        public bool has_video;

        public TweetFeedDisplayInfo(IPersona driverPersona, int relationScore, TweetDisplayInfo tweetInfo, bool hasVideo)
        {
            driver_persona = driverPersona;
            relation_score = relationScore;
            tweet_info = tweetInfo;
            has_video = hasVideo;
        }
    }

    public class TweetFeedScreenInitInfo
    {
        /// <summary>
        /// start_index is an index into tweets and selects which entry starts highlighted.
        /// </summary>
        public int start_index = 0;
        public List<TweetFeedDisplayInfo> tweets = new List<TweetFeedDisplayInfo>();

        public TweetFeedScreenInitInfo(List<TweetFeedDisplayInfo> _tweets, int startIndex)
        {
            tweets = _tweets;
            start_index = startIndex;
        }
    }

    /// <summary>
    /// show_actions chooses between showing and hiding the prompt. The two texts are empty strings
    /// when the handler decides no reply may be sent.
    /// </summary>
    public class TweetResponseOptions
    {
        public string positive_text;
        public string negative_text;
        public bool already_seen_video = false;
        public bool show_actions = false;

        public TweetResponseOptions(string positiveText, string negativeText, bool alreadySeenVideo, bool showActions)
        {
            positive_text = positiveText;
            negative_text = negativeText;
            already_seen_video = alreadySeenVideo;
            show_actions = showActions;
        }
    }

    public class ReplySentInfo
    {
        public string message_text;
        public int new_score = 0;

        public ReplySentInfo(string messageText, int newScore)
        {
            message_text = messageText;
            new_score = newScore;
        }

        /// <summary>
        /// This constructor leaves the text empty. send_reply fills in message_text afterwards,
        /// once it knows which label applies.
        /// </summary>
        public ReplySentInfo(int newScore)
        {
            message_text = string.Empty;
            new_score = newScore;
        }
    }

    public class Career_TweetFeed_PopupReturn : DORNEMEX.UI.MachUI.HandlerReturn
    {
        public Career_TweetFeed_PopupReturn(HandlerAction action_to_exit) : base(action_to_exit) { }
    }

    public class Career_TweetFeed_PopupHandler : AMachScreenHandler<Career_TweetFeed_PopupReturn>
    {
        /// <summary>
        /// m_selected_tweet stays null until transition-on reads it from the screen, unless the
        /// third constructor supplies one. m_previous_tweet lets maybe_set_action_options skip
        /// re-showing a prompt for an unchanged selection.
        /// </summary>
        private List<TweetDisplayInfo> m_tweets;
        private TweetDisplayInfo m_selected_tweet;
        private TweetDisplayInfo m_previous_tweet;
        private bool m_interactions_unlocked = false;
        private bool m_close_darkener = true;
        
        public Career_TweetFeed_PopupHandler(List<TweetDisplayInfo> tweet_info_list,
                                             bool is_last_popup) 
            : base(typeof(Career_TweetFeed_Popup).ToString(), HandlerAction.HA_PRESENT)
        {
            m_tweets = tweet_info_list;
            m_close_darkener = is_last_popup;
        }

        public Career_TweetFeed_PopupHandler(List<TweetDisplayInfo> tweet_info_list, 
                                             bool is_last_popup, 
                                             HandlerAction action_to_enter)
            : base(typeof(Career_TweetFeed_Popup).ToString(), action_to_enter)
        {
            m_tweets = tweet_info_list;
            m_close_darkener = is_last_popup;
        }

        public Career_TweetFeed_PopupHandler(List<TweetDisplayInfo> tweet_info_list,
                                             bool is_last_popup,
                                             TweetDisplayInfo selected_tweet,
                                             HandlerAction action_to_enter = HandlerAction.HA_PRESENT)
            : base(typeof(Career_TweetFeed_Popup).ToString(), action_to_enter)
        {
            m_tweets = tweet_info_list;
            m_close_darkener = is_last_popup;
            m_selected_tweet = selected_tweet;
        }

        protected override void mach_init()
        {
            base.mach_init();

            ICareerProgress progress = get_career_progress();
            // Interactions are locked only when the tutorial is still due and it is not the first
            // full season. For example, tutorial due plus first full season gives true, and
            // tutorial already shown gives true.
            m_interactions_unlocked = !progress.ShouldShowTutorial(TutorialType.MESSAGES) ||
                                      progress.IsFirstFullSeason(LeagueManager.Instance.GetCurrentLeagueInfo().leagueType);

            // 0 starts at the top when nothing was preselected. -1 means "still searching", so the
            // loop below takes the first entry whose tweet id and persona both match.
            int start_index = (m_selected_tweet == null) ? 0 : -1;
            List<TweetFeedDisplayInfo> converted_tweets = new List<TweetFeedDisplayInfo>();
            for (int i = 0; i < m_tweets.Count; i++)
            {
                IPersona driver_persona = LeagueManager.Instance.GetPersonaFromAnyLeagueByPersonaId(m_tweets[i].persona);
                // An override persona changes only who the row displays. The relation score below
                // is still looked up from the message's own persona.
                IPersona driver_persona_override = progress.GetTweetDisplayOverridePersona(m_tweets[i].tweetId);
                if(driver_persona_override != null)
                {
                    driver_persona = driver_persona_override;
                }
                converted_tweets.Add(new TweetFeedDisplayInfo(driver_persona,
                                                              progress.GetCurrentRelation(m_tweets[i].persona).score,
                                                              m_tweets[i],
                                                              tweet_has_video(m_tweets[i].tweetId)));
                // The start_index < 0 test comes first, so a null m_selected_tweet, which sets
                // start_index to 0, is never dereferenced here.
                if (start_index < 0 && m_tweets[i].tweetId == m_selected_tweet.tweetId && m_tweets[i].persona == m_selected_tweet.persona)
                {
                    start_index = i;
                }
            }

            m_screen.DoImmediateAction<TweetFeedScreenInitInfo>("SetDisplay", new TweetFeedScreenInitInfo(converted_tweets, start_index));
        }

        protected override IEnumerator mach_transition_on()
        {
            // When nothing was preselected, the selection is read back from the screen, which
            // SetDisplay already initialised.
            if (m_selected_tweet == null)
            {
                m_selected_tweet = get_selected_tweet();
            }

            // The prompt for the first selection is set up before the popup animates in.
            yield return maybe_set_action_options(m_selected_tweet, true);

            yield return base.mach_transition_on();

            ICareerProgress progress = get_career_progress();
            // The tutorial appears only when it is due and this is the first full season, the same
            // case that unlocks interactions. It is then reported as shown.
            if (progress.ShouldShowTutorial(TutorialType.MESSAGES) &&
                progress.IsFirstFullSeason(LeagueManager.Instance.GetCurrentLeagueInfo().leagueType))
            {
                BaseTutorialScreenHandler tutorialHandler = new BaseTutorialScreenHandler("Messages", HandlerAction.HA_PRESENT);
                yield return MachUIWindowManager.DoScreen(tutorialHandler);

                progress.NotifyTutorialShown(TutorialType.MESSAGES);
            }
        }

        protected override IEnumerator mach_update()
        {
            bool should_exit = false;
            while (!should_exit)
            {
                // did_yield is passed by reference to update_yield alongside each awaited step.
                // When it is still false at the end of a pass, the loop yields null, so every pass
                // waits at least a frame.
                bool did_yield = false;
                if (m_input_state.UP)
                {
                    // With one message or none, up and down do nothing at all.
                    if (m_tweets.Count > 1)
                    {
                        // At the list's edge the prompt is not hidden first. If the move then
                        // leaves the selection unchanged, previous equals selected, and
                        // maybe_set_action_options skips the re-show.
                        if (!m_screen.GetValue<bool>("IsAtListLowEdge"))
                        {
                            yield return update_yield(maybe_set_action_options(m_selected_tweet, false), ref did_yield);
                        }

                        m_previous_tweet = m_selected_tweet;

                        yield return update_yield(m_screen.DoAction<bool>("SelectUp", tweet_can_be_acted_upon(m_selected_tweet)), ref did_yield);

                        m_selected_tweet = get_selected_tweet();
                        yield return update_yield(maybe_set_action_options(m_selected_tweet, true), ref did_yield);
                    }
                }
                else if (m_input_state.DOWN)
                {
                    if (m_tweets.Count > 1)
                    {
                        if (!m_screen.GetValue<bool>("IsAtListHighEdge"))
                        {
                            yield return update_yield(maybe_set_action_options(m_selected_tweet, false), ref did_yield);
                        }

                        m_previous_tweet = m_selected_tweet;

                        yield return update_yield(m_screen.DoAction<bool>("SelectDown", tweet_can_be_acted_upon(m_selected_tweet)), ref did_yield);

                        m_selected_tweet = get_selected_tweet();
                        yield return update_yield(maybe_set_action_options(m_selected_tweet, true), ref did_yield);
                    }
                }
                else if (m_input_state.CANCEL_BTN)
                {
                    // Cancel ends the loop with HA_UNPRESENT, unlike the HA_EXIT of GetExitValue.
                    SetReturnValue(new Career_TweetFeed_PopupReturn(HandlerAction.HA_UNPRESENT));
                    should_exit = true;
                }
                else if (m_input_state.ALT2_BTN && can_send_reply(m_selected_tweet))
                {
                    DORNEMEXAudio.PlayUISound(UISound.AltAction);
                    yield return update_yield(send_reply(false), ref did_yield);
                }
                else if (m_input_state.ALT1_BTN && can_send_reply(m_selected_tweet))
                {
                    DORNEMEXAudio.PlayUISound(UISound.Action);
                    yield return update_yield(send_reply(true), ref did_yield);
                }
                else if (m_input_state.ACCEPT_BTN && tweet_has_video(m_selected_tweet.tweetId))
                {
                    string video_path = Path.Combine("Tweets/", m_selected_tweet.videoName);
                    play_sound(HandlerAction.HA_ACCEPT);
                    yield return update_yield(maybe_set_action_options(m_selected_tweet, false), ref did_yield);
                    yield return MoviePlayer.Instance.PlayFullscreenMovie(video_path, MoviePlayer.PlaybackFlags.ALLOW_SKIP);
                    m_selected_tweet.hasSeenVideo = true;
                    yield return update_yield(maybe_set_action_options(m_selected_tweet, true), ref did_yield);
                }

                if (!did_yield)
                {
                    yield return null;
                }
            }
            yield break;
        }

        protected override IEnumerator mach_transition_off()
        {
            // The last-popup flag becomes the base class's blocking flag before the base
            // transition reads it.
            m_should_block_on_transtion_off = m_close_darkener;
            yield return base.mach_transition_off();
        }

        public override Career_TweetFeed_PopupReturn GetExitValue()
        {
            return new Career_TweetFeed_PopupReturn(HandlerAction.HA_EXIT);
        }

        private TweetDisplayInfo get_selected_tweet()
        {
            TweetDisplayInfo selected_tweet = m_screen.GetValue<TweetDisplayInfo>("GetSelected");
            return selected_tweet;
        }

        private string create_tweet_identifier(TweetDisplayInfo tweet)
        {
            return tweet.tweetId.ToString() + tweet.persona.ToString();
        }

        private bool tweet_has_video(int tweetId)
        {
            GameState.ICareerProgress progress = get_career_progress();
            return progress.CheckForVideo(tweetId);
        }

        private bool tweet_can_be_acted_upon(TweetDisplayInfo tweet)
        {
            // A message is actionable only when interactions are unlocked and it either accepts
            // replies or has a video.
            return m_interactions_unlocked && (tweet.isInteractable || tweet_has_video(tweet.tweetId));
        }

        private IEnumerator maybe_set_action_options(TweetDisplayInfo selectedTweetInfo, bool show)
        {
            // Messages that are not actionable get no prompt message at all, whether showing or
            // hiding.
            if (tweet_can_be_acted_upon(selectedTweetInfo))
            {
                bool do_action = true;
                if(m_previous_tweet != null && show)
                {
                    // The change test uses m_selected_tweet, which is the tweet every caller
                    // passes. Any difference in tweet id, persona or message index counts as a new
                    // selection.
                    do_action = (m_previous_tweet.tweetId != m_selected_tweet.tweetId) ||
                                (m_previous_tweet.persona != m_selected_tweet.persona) ||
                                (m_previous_tweet.messageIndex != m_selected_tweet.messageIndex);
                }
                else if (!show)
                {
                    // A hide clears the previous selection so the next show is always sent.
                    m_previous_tweet = null;
                }

                if (do_action)
                {
                    yield return m_screen.DoAction<TweetResponseOptions>("SetActionOptions", create_response_options(selectedTweetInfo, show));
                }
                else
                {
                    // Skipping the prompt still yields once, so the caller waits a frame.
                    yield return null;
                }
            }
        }

        private bool should_use_apology_options(TweetDisplayInfo tweetInfo)
        {
            // Apology wording applies only to a negative message of the INCIDENT type.
            return tweetInfo.type == ConditionalMessageType.INCIDENT &&
                   tweetInfo.isNegative;
        }

        private bool can_send_reply(TweetDisplayInfo tweetInfo)
        {
            // A message with a video accepts a reply only after the video has been seen. For other
            // messages, isInteractable alone decides.
            if (tweet_has_video(tweetInfo.tweetId))
            {
                return tweetInfo.hasSeenVideo && tweetInfo.isInteractable;
            }

            return tweetInfo.isInteractable;
        }

        private TweetResponseOptions create_response_options(TweetDisplayInfo tweetInfo, bool show)
        {
            // When replies are not allowed, both labels are blanked but the prompt is still sent,
            // together with the seen-video flag.
            string positive_text = "Compliment";
            string negative_text = "Insult";

            if (should_use_apology_options(tweetInfo))
            {
                positive_text = "Apologize";
                negative_text = "Provoke";
            }

            if (!can_send_reply(tweetInfo))
            {
                positive_text = string.Empty;
                negative_text = string.Empty;
            }

            return new TweetResponseOptions(positive_text, negative_text, tweetInfo.hasSeenVideo, show);
        }

        private IEnumerator send_reply(bool is_positive)
        {
            ICareerProgress progress = get_career_progress();
            PersonaId tweet_persona = m_selected_tweet.persona;
            RelationDisplay r_display = progress.GetCurrentRelation(tweet_persona);

            if (is_positive)
            {
                progress.ImproveRelationship(m_selected_tweet.persona);
            }
            else
            {
                // A negative reply counts as a bad reaction when the message itself was negative
                // or the score is at or below angryLevel1Threshold. For example, a score of 10
                // with a threshold of 20 gives true, so false is passed to WorsenRelationship.
                bool bad_reaction = m_selected_tweet.isNegative || (r_display.score <= r_display.angryLevel1Threshold);
                progress.WorsenRelationship(tweet_persona, !bad_reaction);
            }

            // The hide must run before isInteractable is cleared. Afterwards a message without a
            // video stops being actionable, and the hide would be skipped.
            yield return maybe_set_action_options(m_selected_tweet, false);
            m_selected_tweet.isInteractable = false;

            // The score is read after the relationship change, so the animation shows the new
            // value.
            ReplySentInfo rsi = new ReplySentInfo(progress.GetCurrentRelation(tweet_persona).score);
            rsi.message_text = should_use_apology_options(m_selected_tweet) ? (is_positive ? "Apology" : "Provocation") : (is_positive ? "Compliment" : "Insult");

            yield return m_screen.DoAction<ReplySentInfo>("SendReply", rsi);
            // The hide above cleared m_previous_tweet, so this show is sent whenever the message
            // is still actionable. A video message gets a prompt with empty labels, because
            // replies are now closed.
            yield return maybe_set_action_options(m_selected_tweet, true);
        }

        private ICareerProgress get_career_progress()
        {
            ICareerProgress progress = GSProxy.gameState.GetCareerProgress();
            return progress;
        }
    }
}
