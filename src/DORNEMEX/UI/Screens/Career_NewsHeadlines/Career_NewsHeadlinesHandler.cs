/*
 * Runs the news headline screen, either full-screen for a given series or as a popup built from a
 * CareerNewsDisplayInfo. mach_init sets the series logo, the career player's headshot and the
 * text, and hides the button prompts. mach_update holds the player for a fixed real-time delay,
 * then shows the prompts and waits for accept or cancel. Headline and sub-header text come from
 * the news info when it is non-empty. Otherwise they are built from the series and the player's
 * name.
 */
using System.Collections;

using DORNEMEX.UI.MachUI;
using DORNEMEX.GameState;
using DORNEMEX.Types;
using UnityEngine;

namespace DORNEMEX.UI.Screens.Career_NewsHeadlines
{
    /// <summary>
    /// Carries only the exit action, either accept or back.
    /// </summary>
    public class Career_NewsHeadlinesReturn : HandlerReturn
    {
        public Career_NewsHeadlinesReturn(HandlerAction action_to_exit) : base(action_to_exit)
        {
        }
    }

    public class Career_NewsHeadlinesHandler : AMachScreenHandler<Career_NewsHeadlinesReturn>
    {
        /// <summary>
        /// Chooses the logo, and the default text when no news text is given.
        /// </summary>
        private LeagueType m_desired_series;
        /// <summary>
        /// True only when the screen is built from news info, and returned from override_as_popup.
        /// </summary>
        private bool m_is_popup;
        /// <summary>
        /// Null for the series-only constructor, and in that case both texts fall back to the
        /// defaults for the series.
        /// </summary>
        private CareerNewsDisplayInfo m_news_display_info;

        /// <summary>
        /// Seconds of real time before input is accepted.
        /// </summary>
        const float WAIT_TIME = 2.0f;


        /// <summary>
        /// Full-screen use with text generated from the series.
        /// </summary>
        public Career_NewsHeadlinesHandler(LeagueType series) : base(typeof(Career_NewsHeadlines).ToString(), HandlerAction.HA_PRESENT)
        {
            m_desired_series = series;
            m_is_popup = false;
            m_news_display_info = null;
        }

        /// <summary>
        /// Popup use. The league and the optional text both come from the news info.
        /// </summary>
        public Career_NewsHeadlinesHandler(CareerNewsDisplayInfo newsDisplayInfo) : base(typeof(Career_NewsHeadlines).ToString(), HandlerAction.HA_PRESENT)
        {
            m_desired_series = newsDisplayInfo.league;
            m_is_popup = true;
            m_news_display_info = newsDisplayInfo;
        }

        protected override void mach_init()
        {
            //  Set up the series logo to be shown
            m_screen.DoImmediateAction<LeagueType>("SetSeries", m_desired_series);


            //  Set the player's image
            IPersona playerPersona = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetPersonaFromAnyLeagueByPersonaId(PersonaId.CAREER_PERSONA_ID);
            // The persona is looked up by the fixed career persona id across all leagues, so it
            // does not depend on m_desired_series.
            m_screen.DoImmediateAction<IPersona>("SetDriverImage", playerPersona);

            //  Turn off the buttons
            m_screen.DoImmediateAction<bool>("ShowButtons", false);

            //  Set the text for the series
            set_headline(m_desired_series, m_news_display_info == null? null : m_news_display_info.headline);
            // A null news info passes null for both texts, which selects the generated text.
            set_subtitle(m_desired_series, m_news_display_info == null ? null : m_news_display_info.subHeadline);
        }


        protected override IEnumerator mach_update()
        {
            //  Lock the player in for a few seconds to force them to look at the banner
            yield return new WaitForSecondsRealtime(WAIT_TIME);

            // WaitForSecondsRealtime ignores Time.timeScale, so the delay lasts two seconds even
            // when game time is paused. Input pressed during the delay is not read, because the
            // loop has not started yet.
            m_screen.DoImmediateAction<bool>("ShowButtons", true);
            bool m_should_exit = false;
            // Cancel and accept are separate ifs that both exit. Cancel returns HA_BACK and accept
            // returns HA_ACCEPT.
            while (!m_should_exit)
            {
                if (m_input_state.CANCEL_BTN)
                {
                    SetReturnValue(new Career_NewsHeadlinesReturn(HandlerAction.HA_BACK));
                    m_should_exit = true;
                }

                if (m_input_state.ACCEPT_BTN)
                {
                    SetReturnValue(new Career_NewsHeadlinesReturn(HandlerAction.HA_ACCEPT));
                    m_should_exit = true;
                }

                yield return null;
            }
        }

        /// <summary>
        /// A nullable bool that is always non-null here, false for the series screen and true for
        /// the news popup.
        /// </summary>
        protected override bool? override_as_popup()
        {
            return m_is_popup;
        }

        public override Career_NewsHeadlinesReturn GetExitValue()
        {
            return new Career_NewsHeadlinesReturn(HandlerAction.HA_EXIT);
        }

        /// <summary>
        /// Sets the headline for the screen
        /// </summary>
        /// <param name="series">The series this news is about</param>
        /// <param name="headline">The headline</param>
        private void set_headline(LeagueType series, string headline)
        {
            // Null and empty headlines both fall through to the generated text.
            if(!string.IsNullOrEmpty(headline))
            {
                m_screen.DoImmediateAction("SetHeadline", headline);
                return;
            }
            
            string headlineText = string.Empty;

            // Picks an opening phrase that ends in a space, and the league's short name is
            // appended after the switch. DIRT and the default case share the same phrase.
            switch (series)
            {
                case LeagueType.CUP:
                    headlineText = "Hot new phenom jumps straight to the ";
                    break;
                case LeagueType.XFINITY:
                    headlineText = "Hot new phenom wants to compete in the ";
                    break;
                case LeagueType.TRUCK:
                    headlineText = "Hot new phenom heads to the ";
                    break;
                case LeagueType.DIRT:
                    headlineText = "Hot new phenom sets sights on conquering ";
                    break;
                case LeagueType.MAX:
                    //  fall through intentionally
                default:
                    headlineText = "Hot new phenom sets sights on conquering ";
                    break;
            }

            // For example, TRUCK gives "Hot new phenom heads to the " followed by the truck
            // league's short name.
            headlineText += InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetLeagueInfo(series).shortName;

            m_screen.DoImmediateAction("SetHeadline", headlineText);
        }

        /// <summary>
        /// Sets the subtitle
        /// </summary>
        /// <param name="series">The series this article is talking about</param>
        /// <param name="subheader">The subtitle, if blank one will be picked by series</param>
        private void set_subtitle(LeagueType series, string subheader)
        {
            // Null and empty sub-headers both fall through to a question built from the player's
            // name.
            if(!string.IsNullOrEmpty(subheader))
            {
                m_screen.DoImmediateAction("SetSubHeader", subheader);
                return;
            }

            // The cast requires the career progress object to be a CareerProgress instance,
            // otherwise InvalidCastException is thrown.
            CareerProgress cp = (CareerProgress)get_career_progress();
            // The first and last names are joined with a single space.
            string playerName = cp.GetCharacterFirstName() + " " + cp.GetCharacterLastName();

            string subText = string.Empty;

            // For example, CUP with a player named Sam Lee gives "Can Sam Lee handle the
            // pressure?". DIRT and the default case produce the same question.
            switch (series)
            {
                case LeagueType.CUP:
                    subText = "Can " + playerName + " handle the pressure?";
                    break;
                case LeagueType.XFINITY:
                    subText = "Is " + playerName + " moving up too soon?";
                    break;
                case LeagueType.TRUCK:
                    subText = "Will " + playerName + " dominate this season?";
                    break;
                case LeagueType.DIRT:
                    subText = "Is " + playerName + " the next big thing?";
                    break;
                case LeagueType.MAX:
                    //  fall through intentionally
                default:
                    subText = "Is " + playerName + " the next big thing?";
                    break;
            }

            m_screen.DoImmediateAction("SetSubHeader", subText);
        }

        // PRIVATE FUNCTIONS ///////////////////////////////////////////////////

        private ICareerProgress get_career_progress()
        {
            // Fetched from the global game state on each call.
            ICareerProgress career = GSProxy.gameState.GetCareerProgress();

            return career;
        }
    }
}
