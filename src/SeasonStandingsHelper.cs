/*
 * Builds standings rows for the season and chase screens from the global season standing state.
 * get_participant_standings_info takes the chase-sorted list when the player is in the chase and
 * the points-sorted list otherwise. It attaches each driver's car number sprite by matching
 * participant ids against the global car list. get_standings maps each row to a
 * DriverStandingsInfo with a one-based position; in the chase, wins, plus/minus and advancing come
 * from the current bracket. MakeChaseStandings trims the list to the bracket size first. The chase
 * cutoff index comes from bracket size and elimination count, or is -1 outside the chase.
 */
using UnityEngine;
using UnityEngine.UI;
using Overlay;
using DORNEMEX;
using DORNEMEX.GameState;
using NMGIEngineCore;

public class SeasonStandingsHelper
{
    /// <summary>
    /// Flat row model handed to the standings presenters; plusMinusPoints and advancing keep their
    /// defaults outside the chase.
    /// </summary>
    public class DriverStandingsInfo
    {
        public int      position = 0;
        public int      number = 0;
        public Sprite   numTexture;
        public string   driver;
        public int      wins = 0;
        public int      plusMinusPoints = 0;
        public int      championshipPoints = 0;
        public int      playoffPoints = 0;
        public bool     advancing = false;
    };

    private const int MAX_DRIVERS_IN_SEASON = 40;

    static DriverStandingsInfo get_driver_standing(int position, SPParticipantStandingsDisplayRow standings_info)
    {
        DriverStandingsInfo driver_standings = new DriverStandingsInfo();
        // The array index is zero-based and the shown position one-based, so index 0 becomes
        // position 1.
        driver_standings.position = position + 1;
        ISeasonStandingState player_status = DORNEMEXGameMaster.GetGlobal().GetSeasonStandingState();
        driver_standings.driver = standings_info.driverName;
        driver_standings.number = standings_info.driverNumber;
        driver_standings.numTexture = standings_info.driverNumberImg;

        // In the chase, wins count only the current bracket; otherwise they are the season total.
        driver_standings.wins = player_status.IsPlayerInChase() ?
            standings_info.winsInCurrentBracket : standings_info.winTotal;

        driver_standings.championshipPoints = standings_info.championshipPoints;
        driver_standings.playoffPoints = standings_info.unappliedPlayoffPoints;

        driver_standings.advancing = false;
        if (player_status.IsPlayerInChase())
        {
            driver_standings.plusMinusPoints = standings_info.plusMinus;
            driver_standings.wins = standings_info.winsInCurrentBracket;
            driver_standings.advancing = standings_info.advancing;
        }
        return driver_standings;

    }

    static DriverStandingsInfo[] get_standings(SPParticipantStandingsDisplayRow [] standings_infos)
    {
        DriverStandingsInfo[] driver_standings = new DriverStandingsInfo[standings_infos.Length];

        for (int i = 0; i < standings_infos.Length; ++i)
        {
            driver_standings[i] = get_driver_standing(i, standings_infos[i]);

        }

        return driver_standings;
    }

    static int get_chase_cutoff_index()
    {
        ISeasonStandingState player_status = DORNEMEXGameMaster.GetGlobal().GetSeasonStandingState();

        if(player_status.IsPlayerInChase())
        {
            // This is the last index above the elimination line. For example, a 16-driver bracket
            // with 4 eliminations gives 16 - 1 - 4 = 11, so indices 12 to 15 lie past the cutoff.
            return player_status.SeasonGetCurrentBracketTotalDrivers()-1-
                player_status.GetEliminationCount();
        }
        return -1;
    }

    /// <summary>
    /// Returns the championship points of the driver at the cutoff index, or -1 outside the chase;
    /// standings_infos must have more entries than that index.
    /// </summary>
    static int get_chase_cuttoff_thresh(ISPParticipantStandingsInfo[] standings_infos)
    {
        int cutoffTotal = get_chase_cutoff_index();
        return cutoffTotal >= 0 ? standings_infos[cutoffTotal].championshipPoints : -1;
    }

    /// <summary>
    /// Linear search of the global car list; returns -1 when no car carries the participant id, and
    /// that row's number sprite is then left unset.
    /// </summary>
    static int find_car_idx_from_participant_id(ParticipantId participant_id)
    {
        CarList clist = CarList.GetGlobal();
        for (int i = 0; i < clist.Count(); ++i)
        {
            if (clist[i].passport.participant_id == participant_id)
            {
                return i;
            }
        }

        return -1;
    }

    static SPParticipantStandingsDisplayRow[] get_participant_standings_info()
    {
        ISeasonStandingState player_status = DORNEMEXGameMaster.GetGlobal().GetSeasonStandingState();

        SPParticipantStandingsDisplayRow[] ps_info = player_status.IsPlayerInChase() ?
            player_status.GetChaseSortedStandings() : player_status.GetPointsSortedStandings();

        // The sprite is written into the returned rows themselves; a driver with no matching car
        // keeps whatever driverNumberImg it already had.
        for (int i = 0; i < ps_info.Length; ++i)
        {
            var cl = CarList.GetGlobal();
            var car_idx = find_car_idx_from_participant_id(ps_info[i].participantId);
            if (car_idx >= 0)
            {
                CarPassport player_pp = cl[car_idx].passport;
                var caa = CarAppearanceManager.GetCarAppearance(player_pp.appearance_id);
                ps_info[i].driverNumberImg = caa.car_number_sprite;
            }
        }


        return ps_info;
    }

    public static DriverStandingsInfo[] MakeSeasonStandings()
    {
        return get_standings(get_participant_standings_info());
    }

    public static DriverStandingsInfo[] MakeChaseStandings()
    {
        ISeasonStandingState player_status = DORNEMEXGameMaster.GetGlobal().GetSeasonStandingState();

        SPParticipantStandingsDisplayRow[] ps_info = get_participant_standings_info();
        // Keeps only the first SeasonGetCurrentBracketTotalDrivers rows of the sorted list before
        // converting them.
        System.Array.Resize(ref ps_info, player_status.SeasonGetCurrentBracketTotalDrivers());

        return get_standings(ps_info);
    }

    /// <summary>
    /// Gives the bracket position in the chase and the points position otherwise.
    /// </summary>
    public static int GetPlayerPos()
    {
        ISeasonStandingState player_status = DORNEMEXGameMaster.GetGlobal().GetSeasonStandingState();
        return player_status.IsPlayerInChase() ?
            player_status.GetPlayerBracketPos() : player_status.GetPlayerPointsPos();
    }

    public static int GetNumDriversToEliminate()
    {
        return DORNEMEXGameMaster.GetGlobal().GetSeasonStandingState().GetEliminationCount();
    }
    public static int GetChaseCutoffIdx()
    {
        return get_chase_cutoff_index();
    }
}
