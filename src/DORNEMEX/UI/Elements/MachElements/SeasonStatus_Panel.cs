using DORNEMEX.Utility;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements.MachElements{

    /// <summary>
    /// Career season summary: title, logos, place, race progress, and either the hot-seat, playoffs
    /// or countdown display.
    /// </summary>
    public class SeasonStatus_Panel : MonoBehaviour {
        [SerializeField] private TextMeshProUGUI m_season_title_text;
        [SerializeField] private Image m_league_image;
        [SerializeField] private Image m_team_logo;
        [SerializeField] private GameObject m_hot_seat_display;
        [SerializeField] private GameObject m_normal_race_display;
        [SerializeField] private GameObject m_playoffs_display;
        [SerializeField] private Image m_playoffs_image;
        [SerializeField] private GameObject m_playoff_countdown_diplay;
        [SerializeField] private TextMeshProUGUI m_playoff_countdown_text;
        [SerializeField] private TextMeshProUGUI m_place_text;
        [SerializeField] private TextMeshProUGUI m_races_completed_text;
        [SerializeField] private FillBar m_fill_bar;
        
        ///<summary>
        ///Sets the image for the Driver's league
        ///</summary>
        ///<param name="league_logo"></param>
        public void SetLeague(Sprite league_logo)
        {
            m_league_image.sprite = league_logo;
        }

        ///<summary>
        ///Sets the image for the Driver's team logo
        ///</summary>
        ///<param name="team_logo"></param>
        public void SetTeam(Sprite team_logo)
        {
            m_team_logo.sprite = team_logo;
        }

        ///<summary>
        ///Sets the season title
        /// Should display "INTRO SEASON - WEEK" if season count &lt;= 0
        ///</summary>
        ///<param name="season_count"></param>
        ///<param name="week_count"></param>
        public void SetSeasonTitle(int season_count, int week_count)
        {
            string title = "";
            // A season of 0 or less is the intro: (0, 3) gives "INTRO SEASON - WEEK 3", and (2, 5)
            // gives "SEASON 2 - WEEK 5".
            if (season_count <= 0)
            {
                title = "INTRO SEASON";
            }
            else
            {
                title = "SEASON " + season_count;
            }

            title += " - WEEK " + week_count;
            m_season_title_text.text = title;
        }

        /// <summary>
        /// Toogle off/on the hotseat/normal season display
        /// </summary>
        /// <param name="is_hotseat"></param>
        public void SetHotSeat (bool is_hotseat)
        {
            m_hot_seat_display.SetActive(is_hotseat);
            m_normal_race_display.SetActive(!is_hotseat);
            m_team_logo.gameObject.SetActive(!is_hotseat);
            turn_off_playoff_displays(); // We can't be in a playoff and hotseat at the same time
        }

        /// <summary>
        /// Sets the number displayed for what place the driver is in
        /// </summary>
        /// <param name="place"></param>
        public void SetPlaceDisplay(int place)
        {
            // Place is 0-based and shown plus one, so 0 is first; a negative place shows "--".
            m_place_text.text = place < 0 ? "--" : (place+1).MakeOrdinalString();
        }

        /// <summary>
        /// Updates the race count to current race total, relative to total possible race count in season
        /// </summary>
        /// <param name="current_race"></param>
        /// <param name="total_race_count"></param>
        public void SetRaceCount(int current_race, int total_race_count)
        {
            // Rich-text tags set the current count large and white and the rest smaller and grey;
            // they are never closed, so each runs to the end of the string.
            m_races_completed_text.text = "<size=32px><color=#FFFFFFFF>" + current_race + "<size=22px><color=#C8C8C8DA> / " + total_race_count + " RACES";
            m_fill_bar.SetFillBar(current_race, total_race_count);
        }

        /// <summary>
        /// Sets playoffs as the current 'event' for the season - will show a 'playoffs' banner instead of the usual event count
        /// </summary>
        /// <param name="playoff_banner"></param>
        public void SetPlayoff(Sprite playoff_banner)
        {
            // A null banner hides the playoffs display and keeps the old sprite. The countdown is
            // hidden either way, so the banner and countdown never show together.
            if(playoff_banner != null)
            {
                m_playoffs_image.sprite = playoff_banner;
            }
            m_playoffs_display.SetActive(playoff_banner != null);
            m_playoff_countdown_diplay.SetActive(false);
        }

        /// <summary>
        /// Set the display for the countdown until playoffs occur
        /// </summary>
        /// <param name="count"></param>
        public void SetPlayoffCountdown(int count)
        {
           // Mirror of SetPlayoff: showing the countdown hides the playoffs banner.
           m_playoff_countdown_text.text = "<size=32px><color=#FFFFFFFF>" + count + "<size=22px><color=#C8C8C8DA> UNTIL PLAYOFFS";
            m_playoff_countdown_diplay.SetActive(true);
            m_playoffs_display.SetActive(false);
        }

        private void turn_off_playoff_displays()
        {
            m_playoff_countdown_diplay.SetActive(false);
            m_playoffs_display.SetActive(false);
        }
    }

}
