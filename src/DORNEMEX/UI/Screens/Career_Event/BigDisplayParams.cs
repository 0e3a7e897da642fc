/*
 * Carries the data for one big career-event display as a plain set of public fields. The
 * parameterless constructor gives a hidden display with marker values: league MAX and the counts
 * at -1. The other three constructors build a shown display from a team with incentive data, from
 * a team with hot-seat data, or from a league alone with no team. Each shown display copies the
 * counts and the flag as given, and takes its league either from the team or from the argument.
 */
using DORNEMEX.GameState;

namespace DORNEMEX.UI.Screens.Career_Event
{
    public class BigDisplayParams
    {
        /// <summary>
        /// showIncentive and currentWeekCount are not set here, so they keep their defaults of
        /// false and 0.
        /// </summary>
        public BigDisplayParams()
        {
            show = false;
            team = null;
            league = LeagueType.MAX;
            incentive = null;
            hotSeat = null;
            eventInfo = null;
            seasonCount = -1;
            raceCount = -1;
            totalRaceCount = -1;
            isHotSeat = true;
        }

        public BigDisplayParams(ITeamDisplay _team, IncentiveDisplay _incentive, IEventInfo _event, int race_count, int total_race_count, int season_count, int current_week_count, bool show_incentive)
        {
            show = true;
            team = _team;
            incentive = _incentive;
            hotSeat = null;
            eventInfo = _event;

            showIncentive = show_incentive;

            seasonCount = season_count;
            currentWeekCount = current_week_count;

            raceCount = race_count;
            totalRaceCount = total_race_count;

            isHotSeat = false;

            // Reading league from _team means a null team throws a NullReferenceException here.
            league = _team.league;
        }

        public BigDisplayParams(ITeamDisplay _team, HotSeatDisplay hot_seat, IEventInfo _event, int race_count, int total_race_count, int season_count, int current_week_count, bool show_incentive)
        {
            show = true;
            team = _team;
            incentive = null;
            hotSeat = hot_seat;
            eventInfo = _event;

            showIncentive = show_incentive;

            seasonCount = season_count;
            currentWeekCount = current_week_count;

            raceCount = race_count;
            totalRaceCount = total_race_count;

            isHotSeat = true;

            league = _team.league;
        }

        public BigDisplayParams(LeagueType _league, IEventInfo _event, int race_count, int total_race_count, int season_count, int current_week_count, bool show_incentive)
        {
            show = true;
            team = null;
            incentive = null;
            hotSeat = null;
            eventInfo = _event;

            showIncentive = show_incentive;

            seasonCount = season_count;
            currentWeekCount = current_week_count;

            raceCount = race_count;
            totalRaceCount = total_race_count;

            // isHotSeat is set to true here while hotSeat stays null, so isHotSeat alone does not
            // show that hotSeat is set.
            isHotSeat = true;

            league = _league;
        }

        public bool show;

        public bool showIncentive;

        public LeagueType league;
        public ITeamDisplay team;
        public IncentiveDisplay incentive;
        public HotSeatDisplay hotSeat;
        public IEventInfo eventInfo;

        public int raceCount;
        public int totalRaceCount;

        public int seasonCount;
        public int currentWeekCount;

        public bool isHotSeat;
    }
}
