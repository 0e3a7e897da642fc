/*
 * Fixed strings for the main menu grid: _LABEL constants hold display text and _ID constants name
 * entries.
 */
namespace DORNEMEX.UI.Screens.Common_GridMainMenu
{
    public static class MainMenuConstants
    {
        // Non-localized constants:
        public const string RACE_LABEL = "Quick Race";
        public const string RACE_SPLITSCREEN_LABEL = "Split Screen";
        public const string CHAMPIONSHIP_LABEL = "Championship";
        public const string CHALLENGES_LABEL = "Challenges";
        /// <summary>
        /// The career entry has one id and two alternative labels, CAREER_NEW_LABEL and
        /// CAREER_CONTINUE_LABEL.
        /// </summary>
        public const string CAREER_ID = "Career";
        public const string CAREER_NEW_LABEL = "Start My Career";
        public const string CAREER_CONTINUE_LABEL = "Continue My Career";
        public const string MULTIPLAYER_LABEL = "Online Multiplayer";
        /// <summary>
        /// Two ids, large and small, are declared, but only one NEWS_FEED_LIVE_LABEL sits beside
        /// them.
        /// </summary>
        public const string NEWS_FEED_LIVE_LARGE_ID = "News Feed Large";
        public const string NEWS_FEED_LIVE_ID = "News Feed Small";
        public const string NEWS_FEED_LIVE_LABEL = "News Feed";
        public const string NEWS_POPOUT_LABEL = "Recent News";
        public const string MY_DRIVER_LABEL = "My Driver";
        public const string MY_CAR_LABEL = "My Cars";
        public const string DLC_PACKS_LABEL = "Store";
        public const string OPTIONS_LABEL = "Options";
        /// <summary>
        /// Paired labels for switching between the two game years named in their text.
        /// </summary>
        public const string SWITCH_TO_PRESENT_LABEL = "Switch To 2019";
        public const string SWITCH_TO_FUTURE_LABEL = "Switch To 2020";
    }
}
