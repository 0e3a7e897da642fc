/*
 * Shows a mentor message popup in a career flow. The handler asks the career progress whether a
 * message has a video. If it does, the screen gets an empty body, which switches it to a
 * play-video graphic and a "Watch" prompt. Otherwise it shows the text with "Continue". Title,
 * headshot and colours are chosen by casting the league to an int index into serialized arrays. On
 * accept, the handler plays the video if there is one and exits.
 */
using System.IO;
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

using DORNEMEX.UI.MachUI;
using DORNEMEX.Types;
using DORNEMEX.UI.Elements;
using TMPro;

namespace DORNEMEX.UI.Screens.Popups.Career_BKMessage
{
    public class Career_BKMessage : AMachScreen
    {
        [SerializeField]
        private TextMeshProUGUI m_title;

        [SerializeField]
        private Image m_headshot;

        [SerializeField]
        private TextMeshProUGUI m_text_body_text;

        [SerializeField]
        private GameObject m_play_video_graphic;

        [SerializeField]
        private MUI_ButtonPrompt m_accept_button;

        // mentor color stuff
        [SerializeField]
        private Image m_titlebar;

        [SerializeField]
        private Image m_playbutton;

        [SerializeField]
        private TextMeshProUGUI m_text_accent;

        /// <summary>
        /// Indexed by (int)LeagueType, as are the accent colours and mentor images. Each array
        /// needs an entry for every league value passed in.
        /// </summary>
        [SerializeField]
        private Color[] m_mentor_color_main;

        [SerializeField]
        private Color[] m_mentor_color_accent;

        [SerializeField]
        private Sprite[] m_mentor_images;

        protected override void mach_init()
        {
            base.mach_init();

            m_msg_handler_registry.RegisterImmediateAction<string>("SetTextMessage", set_text_body);
            m_msg_handler_registry.RegisterImmediateAction<string>("SetTitle", set_title);
            m_msg_handler_registry.RegisterImmediateAction<LeagueType>("SetMentorImage", set_headshot);
            m_msg_handler_registry.RegisterImmediateAction<LeagueType>("SetMentorColors", set_colors);
        }

        private void set_title(string title_text)
        {
            m_title.text = title_text;
        }

        private void set_headshot(LeagueType league)
        {
            m_headshot.sprite = m_mentor_images[(int)league];
        }

        private void set_colors(LeagueType league)
        {
            int league_num = (int)league;
            m_titlebar.color = m_mentor_color_main[league_num];
            m_playbutton.color = m_mentor_color_accent[league_num];
            m_text_accent.color = m_mentor_color_accent[league_num];
        }

        private void set_text_body(string text_message)
        {
            m_text_body_text.text = text_message;

            // An empty body means video mode: the handler sends string.Empty exactly when the
            // message has a video.
            if (text_message == string.Empty)
            {
                m_play_video_graphic.SetActive(true);
                m_accept_button.SetButtonPromptText("Watch");
            }
            else
            {
                m_play_video_graphic.SetActive(false);
                m_accept_button.SetButtonPromptText("Continue");
            }
        }
    }

    /// <summary>
    /// Returned with HA_PRESENT after a video played, or HA_EXIT otherwise. The accept field is not
    /// set by this handler.
    /// </summary>
    public class Career_BKMessageReturn : HandlerReturn
    {
        public bool accept;

        public Career_BKMessageReturn(HandlerAction action_to_exit) : base(action_to_exit) { }
    }

    public class Career_BKMessageHandler : AMachScreenHandler<Career_BKMessageReturn>
    {
        private TweetDisplayInfo m_tweet;

        public Career_BKMessageHandler(HandlerAction action_to_enter, TweetDisplayInfo tweet) : base(typeof(Career_BKMessage).ToString(), action_to_enter)
        {
            m_tweet = tweet;
        }

        /// <summary>
        /// When is_last_popup is false, m_close_darkener becomes false. The other constructor
        /// leaves it at its default of true.
        /// </summary>
        public Career_BKMessageHandler(HandlerAction action_to_enter, TweetDisplayInfo tweet, bool is_last_popup) : base(typeof(Career_BKMessage).ToString(), action_to_enter)
        {
            m_tweet = tweet;
            m_close_darkener = is_last_popup;

        }

        bool m_has_video = false;

        bool m_close_darkener = true;


        protected override void mach_init()
        {
            base.mach_init();

            GameState.ICareerProgress career_progress = GameState.GSProxy.gameState.GetCareerProgress();
            // Decides once, at init, whether accepting plays a video and how the screen is filled.
            m_has_video = career_progress.CheckForVideo(m_tweet.tweetId);

            m_screen.DoImmediateAction("SetTextMessage", (m_has_video == true) ? string.Empty : m_tweet.message);
            m_screen.DoImmediateAction("SetTitle", "Message From Your Mentor");
            m_screen.DoImmediateAction("SetMentorImage", m_tweet.league);
            m_screen.DoImmediateAction("SetMentorColors", m_tweet.league);
        }

        protected override IEnumerator mach_transition_on()
        {
            yield return base.mach_transition_on();
        }

        bool should_allow_video_skip()
        {
            // Skipping the video is only allowed in builds that are not release builds.
            return Policy.IsReleaseBuild() == false;
        }

        protected override IEnumerator mach_update()
        {
            bool should_exit = false;
            while (!should_exit)
            {
                if (m_input_state.ACCEPT_BTN)
                {
                    if (m_has_video)
                    {
                        // Path.Combine with "Tweets/" gives "Tweets/" followed by the video name.
                        string video_path = Path.Combine("Tweets/" , m_tweet.videoName);
                        play_sound(HandlerAction.HA_ACCEPT);

                        MoviePlayer.PlaybackFlags playbackFlags = (should_allow_video_skip() == true) ? MoviePlayer.PlaybackFlags.ALLOW_SKIP : 0;
                        // Waits for the whole movie (or a skip) before setting the return value
                        // and exiting.
                        yield return MoviePlayer.Instance.PlayFullscreenMovie(video_path, playbackFlags);
                    }

                    SetReturnValue(new Career_BKMessageReturn(m_has_video ? HandlerAction.HA_PRESENT : HandlerAction.HA_EXIT));
                    should_exit = true;
                }

                yield return null;
            }
        }

        protected override IEnumerator mach_transition_off()
        {
            // Must be set before the base transition runs, since it decides whether that
            // transition blocks; it is taken from is_last_popup.
            m_should_block_on_transtion_off = m_close_darkener;
            yield return base.mach_transition_off();
        }

        public override Career_BKMessageReturn GetExitValue()
        {
            return new Career_BKMessageReturn(HandlerAction.HA_EXIT);
        }
    }
}
