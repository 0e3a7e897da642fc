/*
 * Tracks one player's career: the leagues they race in and their rank in each, the hot seat ladder
 * used when a hot seat season runs, race momentum, joined and player-owned teams, incentive
 * contracts, team picks, money and fans. Season flow arrives through the
 * ICareerPlayerStateController notifications (prepare season, start season, commit race results,
 * start post-season), which rebuild participation and ranks and decide whether a hot seat season
 * runs; screens read through ICareerPlayerState. Persistent progress lives in m_data, saved as one
 * object, while m_mod_data holds live objects saved as id-based snapshots. GetSaveData writes
 * both; NotifyLoad restores wallet, fans and m_data, and LoadExtraData rebuilds the live objects
 * from the same save.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DORNEMEX.GameState
{
    public partial class CareerPlayerState : ICareerPlayerState, ICareerPlayerStateController
    {
        /// <summary>
        /// Set by update_momentum only when momentum crosses into has_momentum, and cleared by
        /// NotifyReadyToRace, so it describes the race most recently committed.
        /// </summary>
        private bool m_just_gained_momentum;
        /// <summary>
        /// Hot seat just finished through CompleteHotSeat; while set it wins over the scheduled one
        /// in get_active_hot_seat and keeps get_hot_seat_is_active true, until
        /// ClearRecentlyCompletedGoals empties it.
        /// </summary>
        private IHotSeat m_recent_completed_hot_seat;
        /// <summary>
        /// Incentive moved here by CompleteIncentive when its league slot is emptied, so it can
        /// still be shown; get_current_incentive returns it for every league asked until
        /// ClearRecentlyCompletedGoals.
        /// </summary>
        private Incentive m_recent_completed_incentive;
        /// <summary>
        /// Offer that belonged to the completed incentive; set and cleared together with it.
        /// </summary>
        private IncentiveOffer m_recent_completed_incentive_offer;
        /// <summary>
        /// Guards AwardPracticePayout and CancelPracticePayout so each pays or takes back at most
        /// once; NotifyCommitRaceResults resets it for the next race.
        /// </summary>
        private bool m_awarded_practice_payout;
        /// <summary>
        /// League and hot seat ranks here run from MIN_LEAGUE_RANK to MAX_LEAGUE_RANK; reaching MAX
        /// in the player's top joined league is what update_hot_seat_season checks before opening a
        /// hot seat season in the next league of its chain.
        /// </summary>
        public const int MAX_LEAGUE_RANK = 5;
        public const int MIN_LEAGUE_RANK = 3;
        /// <summary>
        /// Same state that JustGainedMomentum compares the career progress against.
        /// </summary>
        private const CareerProgressState VALID_JUST_GAINED_MOMENTUM_STATE = CareerProgressState.POST_EVENT;

        /// <summary>
        /// Serializable progress; NotifyLoad replaces this whole object with the loaded one.
        /// </summary>
        private Data m_data = new Data();
        /// <summary>
        /// Live objects that are not saved directly; GetSaveData writes id-based snapshots of them
        /// and LoadExtraData rebuilds them.
        /// </summary>
        private ModData m_mod_data = new ModData();
        /// <summary>
        /// Per league, the number of successful hot seats needed at each rank to climb; filled by
        /// init_hot_seat_ladders and read by update_hot_seat_rank.
        /// </summary>
        private LeagueBundle<int[]> m_hot_seat_ladder = new LeagueBundle<int[]>();
        private DORNEMEX.Game.MomentumCalculator m_momentum_calculator = new DORNEMEX.Game.MomentumCalculator();
        /// <summary>
        /// League chosen by SetIntroLeague; is_intro_season checks whether the running hot seat
        /// season is in this league.
        /// </summary>
        private LeagueType m_intro_series = LeagueType.DIRT;
        public CareerPlayerState() {
            init();
        }
        /// <summary>
        /// Rebuilds a live hot seat from saved ids. The team is looked up within the given league;
        /// if the saved driver is no longer on that team, the team's first member is used so the
        /// hot seat can still be built.
        /// </summary>
        private IHotSeat make_hot_seat(DORNEMEX.Game.HotSeatScheduler hot_seat_scheduler, DORNEMEX.Game.TeamManager team_manager, HotSeatSavable hot_seat, LeagueType hot_seat_league) {
            ITeamInfo team = team_manager.FindTeamByIdAndLeague(hot_seat.teamId, hot_seat_league);
            IPersona person = team.members.Find((Persona p) => p.id == hot_seat.driverToReplaceId);
            if (person == null) {
                person = team.members[0];
            }
            return hot_seat_scheduler.MakeHotSeat(hot_seat.hotSeatId, team, person, hot_seat_league);
        }
        private List<TeamId> get_team_ids(List<ITeamDisplay> teams) {
            List<TeamId> team_ids = new List<TeamId>(teams.Count);
            teams.ForEach((ITeamDisplay t) => team_ids.Add(t.id));
            return team_ids;
        }
        /// <summary>
        /// Climbs one rank when the successes at the current rank meet the ladder entry for that
        /// rank; meeting it exactly is enough. Example: dirt ladder {0,0,1,1,10} at rank 3, one
        /// success with a ranking-3 team gives count 1 &gt;= entry[2] = 1, so the rank becomes 4.
        /// It climbs at most one step per call.
        /// </summary>
        private void update_hot_seat_rank() {
            int rank_index = m_data.hotSeatRank - 1;
            int team_count_by_rank = count_my_hot_seat_teams_by_rank(m_data.hotSeatRank);
            int required_teams = m_hot_seat_ladder.GetByLeague(m_data.hotSeatLeague)[rank_index];

            if (required_teams <= team_count_by_rank) {
                m_data.hotSeatRank++;
            }
        }
        /// <summary>
        /// hotSeatTeamCount is indexed by rank minus one, so rank 3 reads slot 2.
        /// </summary>
        private int count_my_hot_seat_teams_by_rank(int rank) {
            int index = rank - 1;
            return m_data.hotSeatTeamCount[index];
        }
        /// <summary>
        /// Builds a placeholder display team with fixed values; its ranking is 3 plus the numeric
        /// value of the league enum.
        /// </summary>
        private TeamDisplay create_default_team(LeagueType league_type) {
            TeamDisplay team = new TeamDisplay();
            team.incentiveRating = 0;
            team.league = league_type;
            team.leagueLogo = DORNEMEX.Types.InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetLeagueInfo(league_type).logo;
            team.payout = 1000;
            team.ranking = 3 + (int)league_type;
            team.teamName = "Team Name";
            team.teamLogo = PersonaAssetWarehouse.GetTeamLogo(team.members[0]);
            return team;
        }
        /// <summary>
        /// One saveable per team, in list order, holding its id, member ids, ownership and league.
        /// </summary>
        private List<TeamDisplaySaveable> make_team_display_saveable_list(List<ITeamDisplay> teams) {
            List<TeamDisplaySaveable> team_saves = new List<TeamDisplaySaveable>(teams.Count);
            teams.ForEach((ITeamDisplay t) => team_saves.Add(new TeamDisplaySaveable(t)));
            return team_saves;
        }
        private void reset_league_participation() {
            m_data.isInLeagues.SetAllLeagues(false);
        }
        /// <summary>
        /// Rebuilds the participation flags from the joined teams alone, so a league whose team was
        /// removed by LeaveTeam drops out here.
        /// </summary>
        private void update_league_participation() {
            reset_league_participation();
            for (int i = 0; i < m_mod_data.currentTeams.Count; i++) {
                m_data.isInLeagues.SetByLeague(m_mod_data.currentTeams[i].league, true);
            }
        }
        /// <summary>
        /// Picks where a league's rank comes from, in priority order: the hot seat ladder when this
        /// is the running hot seat league, the player-owned team's ranking when the joined team
        /// there is player-owned, otherwise the best ranking among the league's team contracts.
        /// </summary>
        private int calc_new_league_rank(LeagueType league) {
            if (is_in_hot_seat_league(league)) {
                return calc_new_league_rank_from_hot_seat();
            }
            if (is_on_custom_team(league)) {
                return calc_new_league_rank_from_custom_team(league);
            }
            return calc_new_league_rank_from_available_team(league);
        }
        /// <summary>
        /// Returns the highest team ranking among the contracts offered for the league, or -1 when
        /// there are none. Example: rankings 3, 5 and 4 give 5.
        /// </summary>
        private int calc_new_league_rank_from_available_team(LeagueType league) {
            ICareerProgress career_progress = GSProxy.gameState.GetCareerProgress();
            List<TeamContractDisplay> team_contracts = career_progress.GetTeamContracts(league);

            int highest_ranking = -1;
            for (int i = 0; i < team_contracts.Count; i++) {
                if (team_contracts[i].team.ranking > highest_ranking) {
                    highest_ranking = team_contracts[i].team.ranking;
                }
            }
            return highest_ranking;
        }
        /// <summary>
        /// Keeps the current hot seat rank only if at least one success with a team of that ranking
        /// exists, otherwise steps back one, and never goes below MIN_LEAGUE_RANK. Example: rank 4
        /// with no ranking-4 success gives 3; rank 3 with none gives 2, raised to 3.
        /// </summary>
        private int calc_new_league_rank_from_hot_seat() {
            int rank_index = m_data.hotSeatRank - 1;
            int new_rank = m_data.hotSeatTeamCount[rank_index] > 0 ? m_data.hotSeatRank : m_data.hotSeatRank - 1;
            return DORNEMEXMath.iMax(new_rank, MIN_LEAGUE_RANK);
        }
        /// <summary>
        /// With no player-owned team stored for the league the rank falls back to MIN_LEAGUE_RANK.
        /// </summary>
        private int calc_new_league_rank_from_custom_team(LeagueType league) {
            PlayerOwnedTeam team = m_mod_data.playerOwnedTeams.GetByLeague(league);
            if (team == null) {
                return MIN_LEAGUE_RANK;
            }
            return team.ranking;
        }
        /// <summary>
        /// Recomputes ranks from cup down to dirt. With must_be_in_league true, a league is updated
        /// only when the player is in it or in any league checked before it, so joining cup updates
        /// all four and joining only dirt updates dirt alone; with false all four are updated. Cup
        /// takes the new value outright, while the other three keep the larger of old and new, so
        /// they never drop here.
        /// </summary>
        private void update_league_rank(bool must_be_in_league) {
            if (!must_be_in_league || m_data.isInLeagues.cup) {
                m_data.leagueRanks.cup = calc_new_league_rank(LeagueType.CUP);
            }
            if (!must_be_in_league || m_data.isInLeagues.cup || m_data.isInLeagues.xfinity) {
                m_data.leagueRanks.xfinity = DORNEMEXMath.iMax(calc_new_league_rank(LeagueType.XFINITY), m_data.leagueRanks.xfinity);
            }
            if (!must_be_in_league || m_data.isInLeagues.cup || m_data.isInLeagues.xfinity || m_data.isInLeagues.truck) {
                m_data.leagueRanks.truck = DORNEMEXMath.iMax(calc_new_league_rank(LeagueType.TRUCK), m_data.leagueRanks.truck);
            }
            if (!must_be_in_league || m_data.isInLeagues.cup || m_data.isInLeagues.xfinity || m_data.isInLeagues.truck || m_data.isInLeagues.dirt) {
                m_data.leagueRanks.dirt = DORNEMEXMath.iMax(calc_new_league_rank(LeagueType.DIRT), m_data.leagueRanks.dirt);
            }
        }
        private void post_season_league_rank() {
        }
        /// <summary>
        /// Decides the hot seat season from participation and ranks. When the player's top joined
        /// league is at MAX_LEAGUE_RANK, the hot seat runs in the next league of the chain (dirt to
        /// truck, and so on up to cup) at MIN_LEAGUE_RANK; in no league at all it restarts in dirt;
        /// otherwise it is off with hotSeatRank -1. Example: in truck and dirt only, truck rank 5,
        /// opens a hot seat season one step above truck at rank 3.
        /// </summary>
        private void update_hot_seat_season() {
            if (m_data.isInLeagues.xfinity && !m_data.isInLeagues.cup && m_data.leagueRanks.xfinity == MAX_LEAGUE_RANK) {
                // start the hot seat season
                m_data.isInHotSeatSeason = true;
                m_data.hotSeatLeague = LeagueType.CUP;
                m_data.hotSeatRank = MIN_LEAGUE_RANK;
            }
            else if (m_data.isInLeagues.truck && !m_data.isInLeagues.xfinity && !m_data.isInLeagues.cup && m_data.leagueRanks.truck == MAX_LEAGUE_RANK) {
                // start the hot seat season
                m_data.isInHotSeatSeason = true;
                m_data.hotSeatLeague = LeagueType.XFINITY;
                m_data.hotSeatRank = MIN_LEAGUE_RANK;
            }
            else if (m_data.isInLeagues.dirt && !m_data.isInLeagues.truck && !m_data.isInLeagues.xfinity && !m_data.isInLeagues.cup && m_data.leagueRanks.dirt == MAX_LEAGUE_RANK) {
                // start the hot seat season
                m_data.isInHotSeatSeason = true;
                m_data.hotSeatLeague = LeagueType.TRUCK;
                m_data.hotSeatRank = MIN_LEAGUE_RANK;
            }
            else if (!m_data.isInLeagues.dirt && !m_data.isInLeagues.xfinity && !m_data.isInLeagues.cup && !m_data.isInLeagues.truck) {
                //player is not in league so start hot seat series over in the dirt series
                m_data.isInHotSeatSeason = true;
                m_data.hotSeatLeague = LeagueType.DIRT;
                m_data.hotSeatRank = MIN_LEAGUE_RANK;
            } else {
                m_data.isInHotSeatSeason = false;
                m_data.hotSeatRank = -1;
            }
            // Success counts start from zero on every call, including when the hot seat season is
            // off.
            m_data.hotSeatTeamCount = new int[5];
        }
        /// <summary>
        /// False whenever no hot seat season runs, whatever hotSeatLeague still holds.
        /// </summary>
        private bool is_in_hot_seat_league(LeagueType league) {
            return m_data.isInHotSeatSeason && league == m_data.hotSeatLeague;
        }
        /// <summary>
        /// True only when the player has joined a team in the league and that team is player-owned.
        /// </summary>
        private bool is_on_custom_team(LeagueType league) {
            ITeamDisplay team = get_joined_team_by_league(league);
            if (team == null) {
                return false;
            }
            return team.isPlayerOwned;
        }
        /// <summary>
        /// Stored rank for a joined league; for the running hot seat league the player has not
        /// joined, a rank computed from the ladder; otherwise -1.
        /// </summary>
        private int get_player_rank_by_league(bool is_in_league, int rank, LeagueType league) {
            if (is_in_league) {
                return rank;
            }
            if (is_in_hot_seat_league(league)) {
                return calc_new_league_rank(league);
            }
            return -1;
        }
        private int get_player_rank(LeagueType league) {
            return get_player_rank_by_league(m_data.isInLeagues.GetByLeague(league), m_data.leagueRanks.GetByLeague(league), league);
        }
        /// <summary>
        /// Ranking of the joined team in the league, or -1 when the player has none there.
        /// </summary>
        private int get_players_team_rank(LeagueType league) {
            ITeamDisplay team = get_joined_team_by_league(league);
            if (team == null) {
                return -1;
            }
            return team.ranking;
        }
        /// <summary>
        /// Regenerates an offer through the factory from its saved id, league and standings
        /// position, using the player's current team ranking in the league, so currentTeams must
        /// already be loaded for that ranking to be right.
        /// </summary>
        private IncentiveOffer load_incentive_offer(IncentiveOfferSaveable offer, LeagueType league, IncentiveFactory incentive_factory) {
            IncentiveOfferCreationParams creation_params = new IncentiveOfferCreationParams();
            creation_params.incentiveOfferId = offer.id;
            creation_params.league = offer.league;
            creation_params.leagueRank = get_players_team_rank(league);
            creation_params.standingsPosition = offer.standingsPositionAtCreation;

            return incentive_factory.MakeIncentiveOffer(creation_params);
        }
        /// <summary>
        /// In the intro season momentum and the just-gained flag are left as they are. The
        /// calculator gets the joined team's ranking when the player is in the league, -1
        /// otherwise, and the hot seat rank instead when this is the hot seat league. With no
        /// player result momentum stays, so the flag ends false.
        /// </summary>
        private void update_momentum(DORNEMEX.Game.PlayerRaceResult pr, LeagueType league) {
            if (is_intro_season()) {
                return;
            }
            int old_momentum = m_data.momentum;
            if (pr != null) {
                DORNEMEX.Game.CalcMomemntumParams calc_momentum_params;
                calc_momentum_params.finishPos = pr.RecentFinishPlace;
                calc_momentum_params.league = league;
                calc_momentum_params.momentum = m_data.momentum;
                calc_momentum_params.rank = m_data.isInLeagues.GetByLeague(league) ? get_players_team_rank(league) : -1;
                // If in a hot seat then hot seat rank trumps players league Rank
                calc_momentum_params.rank = is_in_hot_seat_league(league) ? m_data.hotSeatRank : calc_momentum_params.rank;
                m_data.momentum = m_momentum_calculator.CalcMomentum(calc_momentum_params);
            }
            bool old_momentum_state = has_momentum(old_momentum);
            bool new_momentum_state = has_momentum(m_data.momentum);
            // True only on a crossing from below the threshold to at or above it.
            m_just_gained_momentum = !old_momentum_state && new_momentum_state;
        }
        /// <summary>
        /// Momentum of 3 or more counts; for example 2 to 3 is a gain, 3 to 4 is not.
        /// </summary>
        private bool has_momentum(int momentum) {
            return momentum >= 3;
        }
        private void reset_momentum() {
            m_data.momentum = 0;
        }
        /// <summary>
        /// True when the league is the running hot seat league and the player is also flagged as in
        /// it.
        /// </summary>
        private bool is_first_season(LeagueType league) {
            return is_in_hot_seat_league(league) && m_data.isInLeagues.GetByLeague(league);
        }
        private ITeamDisplay get_joined_team_by_league(LeagueType league) {
            return get_team_by_league(m_mod_data.currentTeams, league);
        }
        /// <summary>
        /// First team in list order whose league matches, or null.
        /// </summary>
        private ITeamDisplay get_team_by_league(List<ITeamDisplay> teams, LeagueType league) {
            for (int i = 0; i < teams.Count; i++) {
                if (teams[i].league == league) {
                    return teams[i];
                }
            }
            return null;
        }
        /// <summary>
        /// Returns null for a league with no saved team. The sponsor display's name is replaced
        /// with the one in m_data.sponsorNames, so Data from the same save must already be in place
        /// for the name to match it.
        /// </summary>
        private PlayerOwnedTeam make_custom_team_from_save(PlayerOwnedTeamSavable saved_team, LeagueType league, SponsorManager sponsor_manager) {
            if (saved_team == null) {
                return null;
            }
            ISponsorInfo sponsor = sponsor_manager.GetSponsor(league, saved_team.sponsorId);
            SponsorDisplay sponsor_display = new SponsorDisplay(sponsor, sponsor_manager.GetLogo(sponsor.id));
            sponsor_display.name = m_data.sponsorNames.GetByLeague(league);
            return new PlayerOwnedTeam(saved_team.teamName, saved_team.teamLogoId, league, sponsor_display);
        }
        /// <summary>
        /// Prefers the just-completed hot seat so it stays visible after CompleteHotSeat clears the
        /// scheduled one.
        /// </summary>
        private IHotSeat get_active_hot_seat() {
            return m_recent_completed_hot_seat != null ? m_recent_completed_hot_seat : m_mod_data.hotSeat;
        }
        private bool get_hot_seat_is_active() {
            return m_recent_completed_hot_seat != null || m_data.hotSeatIsActive;
        }
        /// <summary>
        /// A recently completed incentive is returned whatever league is asked, not only its own,
        /// until it is cleared.
        /// </summary>
        private Incentive get_current_incentive(LeagueType league) {
            return m_recent_completed_incentive != null ? m_recent_completed_incentive : m_mod_data.currentIncentives.GetByLeague(league);
        }
        /// <summary>
        /// Intro season means a hot seat season is running in the league chosen by SetIntroLeague.
        /// </summary>
        private bool is_intro_season() {
            return is_in_hot_seat_league(m_intro_series);
        }
        /// <summary>
        /// Appends an empty (null) slot that set_team_pick can fill later.
        /// </summary>
        private void add_team_pick_slot(LeagueType league) {
            List<TeamId> team_picks = m_data.teamPicks.GetByLeague(league);
            team_picks.Add(null);
        }
        /// <summary>
        /// slot_idx must be a slot already added by add_team_pick_slot.
        /// </summary>
        private void set_team_pick(LeagueType league, TeamId team_id, int slot_idx) {
            List<TeamId> team_picks = m_data.teamPicks.GetByLeague(league);
            team_picks[slot_idx] = team_id;
        }
        /// <summary>
        /// Payout depends on the league currently being raced: a tenth of the hot seat payout when
        /// that league is the running hot seat league, otherwise a tenth of the incentive's
        /// per-race payout, else 0. Example: hot seat payout 25000 gives 2500; incentive payout
        /// 100000 over 10 races gives 10000 per race and 1000.
        /// </summary>
        private int calc_practice_payout() {
            LeagueType league_type = DORNEMEX.Types.InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType;
            if (m_data.isInHotSeatSeason && is_in_hot_seat_league(league_type)) {
                return Mathf.RoundToInt(m_mod_data.hotSeat.payout * 0.1f);
            } else {
                Incentive incentive = m_mod_data.currentIncentives.GetByLeague(league_type);
                if (incentive != null) {
                    return Mathf.RoundToInt((incentive.payout / incentive.races) * 0.1f);
                }
            }
            return 0;
        }
        /// <summary>
        /// With must_be_in_league true only leagues already flagged are updated. Each league then
        /// gets a new empty pick list for add_team_pick_slot to append to.
        /// </summary>
        private void setup_for_intro() {
            update_league_rank(true);
            m_data.teamPicks.SetForEachLeague((List<TeamId> team_picks, LeagueType league) => new List<TeamId>());
        }
        /// <summary>
        /// Entry i is what update_hot_seat_rank compares with the successes at rank i + 1.
        /// </summary>
        private void init_hot_seat_ladders() {
            m_hot_seat_ladder.dirt = new int[] { 0, 0, 1, 1, 10 };
            m_hot_seat_ladder.truck = new int[] { 0, 0, 1, 1, 10 };
            m_hot_seat_ladder.xfinity = new int[] { 0, 0, 1, 2, 10 };
            m_hot_seat_ladder.cup = new int[] { 0, 0, 2, 2, 10 };
        }
        private void init() {
            setup_for_intro();
            init_hot_seat_ladders();
        }
        /// <summary>
        /// Settles whether a hot seat season runs before the season is prepared.
        /// </summary>
        void ICareerPlayerStateController.NotifyPrepareSeason() {
            update_hot_seat_season();
        }
        /// <summary>
        /// Clearing the practice flag lets the next practice pay again. Momentum is updated even
        /// when the player result is null, which then only resets the just-gained flag; the time
        /// deltas are copied only when a player result exists.
        /// </summary>
        void ICareerPlayerStateController.NotifyCommitRaceResults(DORNEMEX.Game.RaceResultsHandler race_results, LeagueType league) {
            m_awarded_practice_payout = false;
            if (race_results != null) {
                update_momentum(race_results.GetPlayerResult(), league);
                if (race_results.GetPlayerResult() != null) {
                    m_data.recentPosUpRaceTimeDelta = race_results.GetPlayerResult().PosUpRaceTimeDelta;
                    m_data.recentPosDownRaceTimeDelta = race_results.GetPlayerResult().PosDownRaceTimeDelta;
                }
            }
        }
        /// <summary>
        /// Clears the just-gained flag before the next race so it only ever reports the race just
        /// committed.
        /// </summary>
        void ICareerPlayerStateController.NotifyReadyToRace() {
            m_just_gained_momentum = false;
        }
        /// <summary>
        /// Order matters: participation is rebuilt from the teams joined since the post-season,
        /// ranks are updated only for leagues at or below the top joined one, and only then does
        /// update_hot_seat_season read those ranks and flags. While ranks are computed the previous
        /// hot seat settings still apply. Afterwards per-season hot seat data, next-season cars,
        /// team picks, special invites and momentum are reset.
        /// </summary>
        void ICareerPlayerStateController.NotifyStartNewSeason() {
            m_mod_data.teamsDuringSeason.Clear();
            update_league_participation();
            update_league_rank(true);
            update_hot_seat_season();
            m_mod_data.hotSeatsThisSeason.Clear();
            m_mod_data.hotSeat = null;
            m_data.hotSeatTeams.Clear();
            m_data.hotSeatExcludeTeams.Clear();
            m_data.NextSeasonVehicle = new LeagueBundle<CarAppearanceId>();
            m_data.teamPicks.DoForAllLeagues((List<TeamId> team_picks) => team_picks.Clear());
            m_data.specialInviteTeam = new LeagueBundle<TeamId>();
            reset_momentum();
        }
        /// <summary>
        /// If a hot seat season ran with no success but with attempts, one attempted team is picked
        /// at random and unlocked anyway; Random.Range with int arguments excludes the upper bound,
        /// so three attempts give index 0, 1 or 2.
        /// </summary>
        void ICareerPlayerStateController.NotifyStartPostSeason() {
            if (m_data.isInHotSeatSeason && m_data.hotSeatTeams.Count == 0 && m_mod_data.hotSeatsThisSeason.Count > 0) {
                int index = UnityEngine.Random.Range(0, m_mod_data.hotSeatsThisSeason.Count);
                m_data.hotSeatTeams.Add(m_mod_data.hotSeatsThisSeason[index].hotSeat.team.id);
            }
            // A copy, so clearing currentTeams below leaves the season's teams readable through
            // GetJoinedTeamByLeagueInRecentSeason and in saves.
            m_mod_data.teamsDuringSeason = new List<ITeamDisplay>(m_mod_data.currentTeams);
            reset_momentum();
            m_mod_data.currentTeams.Clear();
            // Runs after currentTeams is emptied, so no league counts as on a custom team and
            // ranks come from the hot seat ladder or team contracts; false updates all four
            // leagues before participation is reset.
            update_league_rank(false);
            reset_league_participation();
        }
        /// <summary>
        /// Returns the stored list itself, so changes made by the caller change this state.
        /// </summary>
        List<TeamId> ICareerPlayerStateController.GetHotSeatExcludeTeams() {
            return m_data.hotSeatExcludeTeams;
        }
        /// <summary>
        /// Restarts the exclusions from the teams already unlocked by hot seats.
        /// </summary>
        void ICareerPlayerStateController.ResetHotSeatExcludeTeams() {
            m_data.hotSeatExcludeTeams.Clear();
            m_data.hotSeatExcludeTeams.AddRange(m_data.hotSeatTeams);
        }
        void ICareerPlayerStateController.SetLeagueRank(int rank, LeagueType league) {
            m_data.leagueRanks.SetByLeague(league, rank);
        }
        void ICareerPlayerStateController.SetHotSeatRank(int rank) {
            m_data.hotSeatRank = rank;
        }
        int ICareerPlayerStateController.GetHotSeatRank() {
            return m_data.hotSeatRank;
        }
        IHotSeat ICareerPlayerStateController.GetHotSeat() {
            return m_mod_data.hotSeat;
        }
        /// <summary>
        /// Needs a scheduled hot seat. The result is recorded whether or not it succeeded.
        /// </summary>
        void ICareerPlayerStateController.CompleteHotSeat(bool success, EventId event_id, int finish_pos) {
            HotSeatResult result = new HotSeatResult(m_mod_data.hotSeat, success, event_id, finish_pos);
            m_mod_data.hotSeatsThisSeason.Add(result);

            if (success) {
                m_data.hotSeatTeams.Add(m_mod_data.hotSeat.team.id);
                // The success is counted at the team's ranking before update_hot_seat_rank runs,
                // so it counts toward climbing; a ranking-4 team adds to slot 3.
                m_data.hotSeatTeamCount[m_mod_data.hotSeat.team.ranking - 1]++;
                update_hot_seat_rank();
                // A new pick slot in the hot seat league is added and filled with the unlocked
                // team.
                add_team_pick_slot(m_data.hotSeatLeague);
                int slot_idx = m_data.teamPicks.GetByLeague(m_data.hotSeatLeague).Count - 1;
                set_team_pick(m_data.hotSeatLeague, m_mod_data.hotSeat.team.id, slot_idx);

            }
            // Every attempted team, won or lost, is kept out of later hot seats; the hot seat
            // moves to the recent slot for display and the scheduled one is cleared and
            // deactivated.
            m_data.hotSeatExcludeTeams.Add(m_mod_data.hotSeat.team.id);
            m_recent_completed_hot_seat = m_mod_data.hotSeat;
            m_mod_data.hotSeat = null;
            m_data.hotSeatIsActive = false;
        }
        /// <summary>
        /// Afterwards displays fall back to the scheduled hot seat and the per-league incentives.
        /// </summary>
        void ICareerPlayerStateController.ClearRecentlyCompletedGoals() {
            m_recent_completed_hot_seat = null;
            m_recent_completed_incentive = null;
            m_recent_completed_incentive_offer = null;
        }
        Incentive ICareerPlayerStateController.GetIncentive(LeagueType league) {
            return m_mod_data.currentIncentives.GetByLeague(league);
        }
        IncentiveOffer ICareerPlayerStateController.GetIncentiveOffer(LeagueType league) {
            return m_mod_data.currentIncentiveOffers.GetByLeague(league);
        }
        void ICareerPlayerStateController.SetIncentiveOffer(IncentiveOffer incentive_offer, LeagueType league) {
            m_mod_data.currentIncentiveOffers.SetByLeague(league, incentive_offer);
        }
        /// <summary>
        /// Does nothing unless the league's incentive exists and is complete; the incentive and its
        /// offer move to the recent slots and the league's slots become empty.
        /// </summary>
        void ICareerPlayerStateController.CompleteIncentive(LeagueType league) {
            if (m_mod_data.currentIncentives.GetByLeague(league) != null && m_mod_data.currentIncentives.GetByLeague(league).complete) {
                m_recent_completed_incentive = m_mod_data.currentIncentives.GetByLeague(league);
                m_recent_completed_incentive_offer = m_mod_data.currentIncentiveOffers.GetByLeague(league);

                m_mod_data.currentIncentives.SetByLeague(league, null);
                m_mod_data.currentIncentiveOffers.SetByLeague(league, null);
            }
        }
        int ICareerPlayerStateController.GetLeagueRank(LeagueType league) {
            return m_data.leagueRanks.GetByLeague(league);
        }
        /// <summary>
        /// Replaces any scheduled hot seat without recording a result for it.
        /// </summary>
        void ICareerPlayerStateController.SetScheduledHotSeat(IHotSeat hot_seat) {
            m_mod_data.hotSeat = hot_seat;
        }
        bool ICareerPlayerStateController.HasHotSeat() {
            return !(m_mod_data.hotSeat == null);
        }
        /// <summary>
        /// Wraps the scheduled hot seat for display with no sponsor, or returns null when none is
        /// scheduled.
        /// </summary>
        HotSeatDisplay ICareerPlayerStateController.GetScheduledHotSeat() {
            return m_mod_data.hotSeat != null ? new HotSeatDisplay(m_mod_data.hotSeat, new TeamDisplay(m_mod_data.hotSeat.team, (SponsorDisplay)null)) : null;
        }
        /// <summary>
        /// Only sets the flag; GetGoalPos needs it together with a running hot seat season in that
        /// league.
        /// </summary>
        void ICareerPlayerStateController.ActivateHotSeat() {
            m_data.hotSeatIsActive = true;
        }
        List<TeamId> ICareerPlayerStateController.GetUnlockedHotSeatTeamIds() {
            return m_data.hotSeatTeams;
        }
        /// <summary>
        /// Also stores the car for next season and marks the league as joined straight away.
        /// </summary>
        void ICareerPlayerStateController.JoinTeam(TeamDisplay team, CarAppearanceId next_season_car) {
            m_mod_data.currentTeams.Add(team);
            m_data.NextSeasonVehicle.SetByLeague(team.league, next_season_car);
            m_data.isInLeagues.SetByLeague(team.league, true);
        }
        /// <summary>
        /// Removes the first team with the id; the league's participation flag stays set until
        /// update_league_participation runs.
        /// </summary>
        void ICareerPlayerStateController.LeaveTeam(TeamId team_id) {
            m_mod_data.currentTeams.RemoveAt(m_mod_data.currentTeams.FindIndex((ITeamDisplay t) => t.id == team_id));
        }
        void ICareerPlayerStateController.AddTeamPickSlot(LeagueType league) {
            add_team_pick_slot(league);
        }
        List<TeamId> ICareerPlayerStateController.GetTeamPicks(LeagueType league) {
            return m_data.teamPicks.GetByLeague(league);
        }
        void ICareerPlayerStateController.SetTeamPick(LeagueType league, TeamId team_id, int slot_idx) {
            set_team_pick(league, team_id, slot_idx);
        }
        /// <summary>
        /// Later slots shift down one index.
        /// </summary>
        void ICareerPlayerStateController.RemoveTeamPickSlot(LeagueType league, int slot_idx) {
            List<TeamId> team_picks = m_data.teamPicks.GetByLeague(league);
            team_picks.RemoveAt(slot_idx);
        }
        TeamId ICareerPlayerStateController.GetSpecialInviteTeam(LeagueType league) {
            return m_data.specialInviteTeam.GetByLeague(league);
        }
        /// <summary>
        /// An invite team in the hot seat league is also kept out of hot seats.
        /// </summary>
        void ICareerPlayerStateController.SetSpecialInviteTeam(LeagueType league, TeamId team_id) {
            m_data.specialInviteTeam.SetByLeague(league, team_id);
            if (m_data.hotSeatLeague == league) {
                m_data.hotSeatExcludeTeams.Add(team_id);
            }
        }
        void ICareerPlayerStateController.SetPlayerOwnedTeamForLeague(PlayerOwnedTeam team, LeagueType league) {
            m_mod_data.playerOwnedTeams.SetByLeague(league, team);
        }
        PlayerOwnedTeam ICareerPlayerStateController.GetPlayerOwnedTeamForLeague(LeagueType league) {
            return m_mod_data.playerOwnedTeams.GetByLeague(league);
        }
        /// <summary>
        /// Uses the team stored earlier by SetPlayerOwnedTeamForLeague for this league.
        /// </summary>
        void ICareerPlayerStateController.ActivatePlayerOwnedTeamForLeague(LeagueType league) {
            PlayerOwnedTeam team = m_mod_data.playerOwnedTeams.GetByLeague(league);
            m_mod_data.currentTeams.Add(team);
            m_data.isInLeagues.SetByLeague(league, true);
        }
        bool ICareerPlayerStateController.IsIntroSeason() {
            return is_intro_season();
        }
        /// <summary>
        /// The award is checked after every deposit against total earnings, so spending does not
        /// undo it.
        /// </summary>
        void ICareerPlayerStateController.AddMoney(int money) {
            m_mod_data.wallet.AddMoney(money);
            if (m_mod_data.wallet.GetTotalEarnings() >= 50000000) {
                AwardManager.NotifyAwardCompleted(AwardType.EARN_A_LOT_OF_MONEY);
            }
        }
        void ICareerPlayerStateController.RemoveMoney(int money) {
            m_mod_data.wallet.RemoveMoney(money);
        }
        void ICareerPlayerStateController.AddFans(int fans) {
            m_mod_data.fanTracker.AddFans(fans);
        }
        /// <summary>
        /// Rebuilds the live objects from the save. Sponsor names are read from m_data, so
        /// NotifyLoad is expected to have replaced Data first. Player-owned teams come first
        /// because owned entries in currentTeams and teamsDuringSeason reuse them, and currentTeams
        /// comes before the offers because load_incentive_offer reads team rankings from it.
        /// Returns false only when the data is not this class's save type.
        /// </summary>
        bool ICareerPlayerStateController.LoadExtraData(CPS_ExtraDataParams p) {
            CareerPlayerStateSaveable csts = p.data as CareerPlayerStateSaveable;
            if (csts == null) {
                return false;
            }
            m_mod_data.playerOwnedTeams.cup = make_custom_team_from_save(csts.playerOwnedTeams.cup, LeagueType.CUP, p.sponsor_manager);
            m_mod_data.playerOwnedTeams.xfinity = make_custom_team_from_save(csts.playerOwnedTeams.xfinity, LeagueType.XFINITY, p.sponsor_manager);
            m_mod_data.playerOwnedTeams.truck = make_custom_team_from_save(csts.playerOwnedTeams.truck, LeagueType.TRUCK, p.sponsor_manager);
            m_mod_data.playerOwnedTeams.dirt = make_custom_team_from_save(csts.playerOwnedTeams.dirt, LeagueType.DIRT, p.sponsor_manager);
            for (int team_idx = 0; team_idx < csts.currentTeams.Length; team_idx++) {
                ITeamDisplay inactive_player_team;
                // Non-owned teams are rebuilt from the team manager and trimmed to the saved
                // member ids; going backwards keeps RemoveAt from shifting members not yet
                // checked. The career persona is then appended.
                if (!csts.currentTeams[team_idx].isPlayerOwned) {
                    ITeamInfo team_info = p.team_manager.FindTeamById(csts.currentTeams[team_idx].id);
                    inactive_player_team = new TeamDisplay(team_info, p.sponsor_manager.GetSponsorByTeam(team_info));
                    for (int member_idx = inactive_player_team.members.Count - 1; member_idx >= 0; member_idx--) {
                        int saved_member_idx = System.Array.IndexOf(csts.currentTeams[team_idx].memberIds, inactive_player_team.members[member_idx].id);
                        if (saved_member_idx < 0) {
                            inactive_player_team.members.RemoveAt(member_idx);
                        }
                    }
                    inactive_player_team.members.Add(GSProxy.gameState.GetGameDataProvider().personaList.GetById(PersonaId.CAREER_PERSONA_ID));
                } else {
                    LeagueType league_type = csts.currentTeams[team_idx].league;
                    PlayerOwnedTeam player_owned_team = m_mod_data.playerOwnedTeams.GetByLeague(league_type);
                    DORNEMEX.Game.TeamFacility facility = p.team_facility_bundle.GetByLeague(league_type);
                    // The league's facility is configured from the owned team only if it is not
                    // configured yet, then attached to the team.
                    if (!facility.IsConfigured()) {
                        DORNEMEX.Game.TeamFacilityConfig config = DORNEMEX.Game.TeamDataLibrary.GetFacilityConfigForTeam(player_owned_team);
                        facility.ConfigureFacility(config);
                    }
                    player_owned_team.SetFacility(facility);
                    inactive_player_team = player_owned_team;
                }
                m_mod_data.currentTeams.Add(inactive_player_team);
            }
            // Same rebuild as currentTeams, for the teams of the most recent season.
            m_mod_data.teamsDuringSeason = new List<ITeamDisplay>(csts.teamsDuringSeason.Length);
            for (int team_idx = 0; team_idx < csts.teamsDuringSeason.Length; team_idx++) {
                TeamDisplaySaveable saved_team = csts.teamsDuringSeason[team_idx];
                ITeamDisplay recent_team;
                if (saved_team.isPlayerOwned) {
                    recent_team = m_mod_data.playerOwnedTeams.GetByLeague(saved_team.league);
                } else {
                    ITeamInfo recent_info = p.team_manager.FindTeamById(saved_team.id);
                    recent_team = new TeamDisplay(recent_info, p.sponsor_manager.GetSponsorByTeam(recent_info));
                    for (int member_idx = recent_team.members.Count - 1; member_idx >= 0; member_idx--) {
                        if (System.Array.IndexOf(saved_team.memberIds, recent_team.members[member_idx].id) < 0) {
                            recent_team.members.RemoveAt(member_idx);
                        }
                    }
                    recent_team.members.Add(GSProxy.gameState.GetGameDataProvider().personaList.GetById(PersonaId.CAREER_PERSONA_ID));
                }
                m_mod_data.teamsDuringSeason.Add(recent_team);
            }
            // Hot seats are rebuilt in the hotSeatLeague read from the save itself.
            if (csts.hotSeat != null) {
                m_mod_data.hotSeat = make_hot_seat(p.hot_seat_scheduler, p.team_manager, csts.hotSeat, csts.data.hotSeatLeague);
            }
            // Hot seat results are replaced, not appended, each rebuilt with its success, event
            // and finish position.
            m_mod_data.hotSeatsThisSeason.Clear();
            for (int result_idx = 0; result_idx < csts.hotSeatsThisSeason.Length; result_idx++) {
                HotSeatResultSavable saved_result = csts.hotSeatsThisSeason[result_idx];
                IHotSeat hot_seat = make_hot_seat(p.hot_seat_scheduler, p.team_manager, saved_result.hotSeat, csts.data.hotSeatLeague);
                HotSeatResult hot_seat_result = new HotSeatResult(hot_seat, saved_result.success, saved_result.eventId, saved_result.finishPos);
                m_mod_data.hotSeatsThisSeason.Add(hot_seat_result);
            }
            // Each league's incentive is rebuilt from its listed info plus the saved payout,
            // progress, success flag and goal progress; leagues saved as null are left as they
            // are.
            if (csts.currentIncentives.cup != null) {
                IncentiveSaveable incentive = csts.currentIncentives.cup;
                IIncentiveInfo info = p.incentive_list.GetById(incentive.id);
                m_mod_data.currentIncentives.cup = new Incentive(info, incentive.payout, incentive.racesCompleted, incentive.success, incentive.goals);
            }
            if (csts.currentIncentives.xfinity != null) {
                IncentiveSaveable incentive2 = csts.currentIncentives.xfinity;
                IIncentiveInfo info2 = p.incentive_list.GetById(incentive2.id);
                m_mod_data.currentIncentives.xfinity = new Incentive(info2, incentive2.payout, incentive2.racesCompleted, incentive2.success, incentive2.goals);
            }
            if (csts.currentIncentives.truck != null) {
                IncentiveSaveable incentive3 = csts.currentIncentives.truck;
                IIncentiveInfo info3 = p.incentive_list.GetById(incentive3.id);
                m_mod_data.currentIncentives.truck = new Incentive(info3, incentive3.payout, incentive3.racesCompleted, incentive3.success, incentive3.goals);
            }
            if (csts.currentIncentives.dirt != null) {
                IncentiveSaveable incentive4 = csts.currentIncentives.dirt;
                IIncentiveInfo info4 = p.incentive_list.GetById(incentive4.id);
                m_mod_data.currentIncentives.dirt = new Incentive(info4, incentive4.payout, incentive4.racesCompleted, incentive4.success, incentive4.goals);
            }
            // Offers are regenerated by the factory rather than restored field by field.
            if (csts.currentIncentiveOffers.cup != null) {
                m_mod_data.currentIncentiveOffers.cup = load_incentive_offer(csts.currentIncentiveOffers.cup, LeagueType.CUP, p.incentive_factory);
            }
            if (csts.currentIncentiveOffers.xfinity != null) {
                m_mod_data.currentIncentiveOffers.xfinity = load_incentive_offer(csts.currentIncentiveOffers.xfinity, LeagueType.XFINITY, p.incentive_factory);
            }
            if (csts.currentIncentiveOffers.truck != null) {
                m_mod_data.currentIncentiveOffers.truck = load_incentive_offer(csts.currentIncentiveOffers.truck, LeagueType.TRUCK, p.incentive_factory);
            }
            if (csts.currentIncentiveOffers.dirt != null) {
                m_mod_data.currentIncentiveOffers.dirt = load_incentive_offer(csts.currentIncentiveOffers.dirt, LeagueType.DIRT, p.incentive_factory);
            }
            return true;
        }
        CarAppearanceId ICareerPlayerStateController.GetNextSeasonCar(LeagueType league) {
            return m_data.NextSeasonVehicle.GetByLeague(league);
        }
        void ICareerPlayerStateController.SetSponsorName(LeagueType league, string sponsor_name) {
            m_data.sponsorNames.SetByLeague(league, sponsor_name);
            PlayerOwnedTeam team = m_mod_data.playerOwnedTeams.GetByLeague(league);
            if (team != null) {
                SponsorDisplay sponsor = team.GetSponsor();
                sponsor.name = sponsor_name;
            }
        }
        string ICareerPlayerStateController.GetSponsorName(LeagueType league) {
            return m_data.sponsorNames.GetByLeague(league);
        }
        void ICareerPlayerStateController.SetCharacterFirstName(string first_name) {
            m_data.characterFirstName = first_name;
        }
        string ICareerPlayerStateController.GetCharacterFirstName() {
            return m_data.characterFirstName;
        }
        void ICareerPlayerStateController.SetCharacterLastName(string last_name) {
            m_data.characterLastName = last_name;
        }
        string ICareerPlayerStateController.GetCharacterLastName() {
            return m_data.characterLastName;
        }
        /// <summary>
        /// Starts a career in the chosen league: hot seat flags are cleared, and for that league
        /// and each LeagueType value after it up to 3 the player is marked as in the league, ranked
        /// MIN_LEAGUE_RANK in the chosen league and MAX_LEAGUE_RANK in the others, and given three
        /// empty pick slots, the money for a new team there and the fans for a max-rank result.
        /// Example: choosing the league with value 2 sets up leagues 2 and 3.
        /// </summary>
        void ICareerPlayerStateController.SetIntroLeague(LeagueType league) {
            m_data.hotSeatIsActive = false;
            m_data.isInHotSeatSeason = false;
            for (int i = (int)league; i < 4; i++) {
                LeagueType league_i = (LeagueType)i;
                m_data.isInLeagues.SetByLeague(league_i, true);
                int league_rank = league_i == league ? MIN_LEAGUE_RANK : MAX_LEAGUE_RANK;
                m_data.leagueRanks.SetByLeague(league_i, league_rank);

                for (int j = 0; j < 3; j++) {
                    add_team_pick_slot(league_i);
                }
                int team_cost = DORNEMEX.Utility.CareerProgressUtil.CalculateNewTeamCost(league_i);
                m_mod_data.wallet.AddMoney(team_cost);
                m_mod_data.fanTracker.AddFans(DORNEMEX.Utility.EventUtil.CalculateFansEarned(league_i, MAX_LEAGUE_RANK));
            }
            m_intro_series = league;
        }
        LeagueType ICareerPlayerStateController.GetIntroLeague() {
            return m_intro_series;
        }
        CarAppearanceId ICareerPlayerState.GetNextEventAppearance() {
            return GSProxy.gameState.GetSeasonProgress().GetPlayerCarAppearanceId();
        }
        Sprite ICareerPlayerState.GetPlayerPic() {
            return null;
        }
        bool ICareerPlayerState.PlayerIsInHotSeatLeague() {
            return m_data.isInHotSeatSeason;
        }
        LeagueType ICareerPlayerState.GetHotSeatLeague() {
            return m_data.hotSeatLeague;
        }
        bool ICareerPlayerState.PlayerIsInLeague(LeagueType league) {
            return m_data.isInLeagues.GetByLeague(league);
        }
        int ICareerPlayerState.GetPlayerRank(LeagueType league) {
            return get_player_rank(league);
        }
        int ICareerPlayerState.GetMoney() {
            return m_mod_data.wallet.GetBalance();
        }
        int ICareerPlayerState.GetLifetimeEarnings() {
            return m_mod_data.wallet.GetTotalEarnings();
        }
        int ICareerPlayerState.CalculateMoneySum(int value_a, int value_b) {
            return m_mod_data.wallet.CalculateMoneySum(value_a, value_b);
        }
        /// <summary>
        /// Paid at most once until CancelPracticePayout or NotifyCommitRaceResults clears the flag.
        /// </summary>
        void ICareerPlayerState.AwardPracticePayout() {
            if (!m_awarded_practice_payout) {
                int practice_payout = calc_practice_payout();
                m_mod_data.wallet.AddMoney(practice_payout);
                m_awarded_practice_payout = true;
            }
        }
        /// <summary>
        /// Removes a newly computed amount, which matches what was paid only if the current league,
        /// hot seat and incentive are the same as when it was awarded.
        /// </summary>
        void ICareerPlayerState.CancelPracticePayout() {
            if (m_awarded_practice_payout) {
                int practice_payout = calc_practice_payout();
                m_mod_data.wallet.RemoveMoney(practice_payout);
                m_awarded_practice_payout = false;
            }
        }
        int ICareerPlayerState.CalcPracticeAwardPayout() {
            return calc_practice_payout();
        }
        /// <summary>
        /// Recomputed on each call rather than stored.
        /// </summary>
        int ICareerPlayerState.GetPracticeAwardMoney() {
            return m_awarded_practice_payout ? calc_practice_payout() : 0;
        }
        int ICareerPlayerState.GetFans() {
            return m_mod_data.fanTracker.GetFanCount();
        }
        bool ICareerPlayerState.HasMomentum() {
            return has_momentum(m_data.momentum);
        }
        /// <summary>
        /// Reported only while the career is in POST_EVENT, so it is false at every other step.
        /// </summary>
        bool ICareerPlayerState.JustGainedMomentum() {
            bool valid_state = GSProxy.gameState.GetCareerProgress().GetCurrentState() == CareerProgressState.POST_EVENT;
            return valid_state && m_just_gained_momentum;
        }
        List<ITeamDisplay> ICareerPlayerState.GetJoinedTeams() {
            return m_mod_data.currentTeams;
        }
        ITeamDisplay ICareerPlayerState.GetJoinedTeamByLeague(LeagueType league) {
            return get_joined_team_by_league(league);
        }
        ITeamDisplay ICareerPlayerState.GetJoinedTeamByLeagueInRecentSeason(LeagueType league) {
            return get_team_by_league(m_mod_data.teamsDuringSeason, league);
        }
        CarAppearanceId ICareerPlayerState.GetPlayerTeamAppearance(LeagueType league_type) {
            return GSProxy.gameState.GetCareerProgress().GetSeasonProgressByLeague(league_type).GetPlayerCarAppearanceId();
        }
        /// <summary>
        /// During POST_SEASON the choice is also kept as the next season's car.
        /// </summary>
        void ICareerPlayerState.SetPlayerTeamAppearance(LeagueType league_type, CarAppearanceId car_appearance_id) {
            ICareerProgress career_progress = GSProxy.gameState.GetCareerProgress();
            career_progress.GetSeasonProgressByLeague(league_type).SetPlayerCarAppearanceId(car_appearance_id);
            if (career_progress.GetCurrentState() == CareerProgressState.POST_SEASON) {
                m_data.NextSeasonVehicle.SetByLeague(league_type, car_appearance_id);
            }
        }
        IncentiveDisplay ICareerPlayerState.GetCurrentIncentive(LeagueType league) {
            Incentive incentive = get_current_incentive(league);
            return incentive != null ? new IncentiveDisplay(incentive) : null;
        }
        /// <summary>
        /// For an active hot seat in this league its required finish wins; otherwise the position
        /// of the first incentive goal whose successes differ from its race count, or -1 when every
        /// goal matches. Example: goals at 2 of 2 and 1 of 3 give the second goal's position.
        /// </summary>
        int ICareerPlayerState.GetGoalPos(LeagueType league) {
            bool is_active_hot_seat = (m_data.isInHotSeatSeason && is_in_hot_seat_league(league) && m_data.hotSeatIsActive);

            if (is_active_hot_seat) {
                return m_mod_data.hotSeat.finishPosRequired;
            }
            Incentive incentive = m_mod_data.currentIncentives.GetByLeague(league);
            for (int i=0; i < incentive.goals.Count; i++) {
                IncentiveGoal goalProgress = incentive.goals[i];
                if (goalProgress.successes != goalProgress.races) {
                    return goalProgress.goal.position;
                }
            }
            return -1;
        }
        /// <summary>
        /// Uses the first incentive goal's position, whatever its progress.
        /// </summary>
        int ICareerPlayerState.GetPracticeQualifyGoalPos(LeagueType league) {
            bool is_active_hot_seat = m_data.isInHotSeatSeason && is_in_hot_seat_league(league) && m_data.hotSeatIsActive;
            if (is_active_hot_seat) {
                return m_mod_data.hotSeat.finishPosRequired;
            }
            Incentive incentive = m_mod_data.currentIncentives.GetByLeague(league);
            if (incentive.goals.Count > 0) {
                return incentive.goals[0].goal.position;
            }
            return -1;
        }
        /// <summary>
        /// Needs an offer stored for the league; the chosen incentive from it becomes the current
        /// one.
        /// </summary>
        void ICareerPlayerState.AcceptIncentiveContract(IncentiveId incentive_id, LeagueType league) {
            IncentiveOffer incentive_offer = m_mod_data.currentIncentiveOffers.GetByLeague(league);
            m_mod_data.currentIncentives.SetByLeague(league, incentive_offer.FindIncentive(incentive_id));
        }
        /// <summary>
        /// If the active flag is set but no hot seat exists, the flag is cleared so later calls
        /// agree.
        /// </summary>
        HotSeatDisplay ICareerPlayerState.GetActiveHotSeat() {
            HotSeatDisplay hot_seat_display = null;
            if (get_hot_seat_is_active()) {
                if (get_active_hot_seat() != null) {
                    IHotSeat hs = get_active_hot_seat();
                    hot_seat_display = new HotSeatDisplay(hs, new TeamDisplay(hs.team, (SponsorDisplay)null));
                } else {
                    m_data.hotSeatIsActive = false;
                }
            }
            return hot_seat_display;
        }
        float ICareerPlayerState.GetRecentPosUpRaceTimeDelta() {
            return m_data.recentPosUpRaceTimeDelta;
        }
        float ICareerPlayerState.GetRecentPosDownRaceTimeDelta() {
            return m_data.recentPosDownRaceTimeDelta;
        }
        /// <summary>
        /// Data goes in by reference, not copied; live objects become id-based saveables and empty
        /// league slots stay null.
        /// </summary>
        public object GetSaveData() {
            CareerPlayerStateSaveable save = new CareerPlayerStateSaveable();
            save.data = m_data;
            save.currentTeams = make_team_display_saveable_list(m_mod_data.currentTeams).ToArray();
            save.teamsDuringSeason = make_team_display_saveable_list(m_mod_data.teamsDuringSeason).ToArray();
            save.wallet = m_mod_data.wallet.GetSaveData();
            save.fans = m_mod_data.fanTracker.GetSaveData();

            save.currentIncentives = new LeagueBundle<IncentiveSaveable>();
            save.currentIncentives.cup = make_incentive_saveable(m_mod_data.currentIncentives.cup);
            save.currentIncentives.xfinity = make_incentive_saveable(m_mod_data.currentIncentives.xfinity);
            save.currentIncentives.truck = make_incentive_saveable(m_mod_data.currentIncentives.truck);
            save.currentIncentives.dirt = make_incentive_saveable(m_mod_data.currentIncentives.dirt);

            save.currentIncentiveOffers = new LeagueBundle<IncentiveOfferSaveable>();
            save.currentIncentiveOffers.cup = make_incentive_offer_saveable(m_mod_data.currentIncentiveOffers.cup);
            save.currentIncentiveOffers.xfinity = make_incentive_offer_saveable(m_mod_data.currentIncentiveOffers.xfinity);
            save.currentIncentiveOffers.truck = make_incentive_offer_saveable(m_mod_data.currentIncentiveOffers.truck);
            save.currentIncentiveOffers.dirt = make_incentive_offer_saveable(m_mod_data.currentIncentiveOffers.dirt);

            save.hotSeat = m_mod_data.hotSeat != null ? new HotSeatSavable(m_mod_data.hotSeat) : null;
            int result_count = m_mod_data.hotSeatsThisSeason.Count;
            save.hotSeatsThisSeason = new HotSeatResultSavable[result_count];
            for (int i = 0; i < result_count; i++) {
                save.hotSeatsThisSeason[i] = new HotSeatResultSavable(m_mod_data.hotSeatsThisSeason[i]);
            }

            save.playerOwnedTeams = new LeagueBundle<PlayerOwnedTeamSavable>();
            save.playerOwnedTeams.cup = make_player_owned_team_saveable(m_mod_data.playerOwnedTeams.cup);
            save.playerOwnedTeams.xfinity = make_player_owned_team_saveable(m_mod_data.playerOwnedTeams.xfinity);
            save.playerOwnedTeams.truck = make_player_owned_team_saveable(m_mod_data.playerOwnedTeams.truck);
            save.playerOwnedTeams.dirt = make_player_owned_team_saveable(m_mod_data.playerOwnedTeams.dirt);
            return save;
        }
        private static IncentiveSaveable make_incentive_saveable(Incentive incentive) {
            if (incentive == null) {
                return null;
            }
            return new IncentiveSaveable(incentive.id, incentive.goals, incentive.payout, incentive.racesCompleted, incentive.success);
        }
        private static IncentiveOfferSaveable make_incentive_offer_saveable(IncentiveOffer offer) {
            if (offer == null) {
                return null;
            }
            return new IncentiveOfferSaveable(offer.id, offer.league, offer.standingsPositionAtCreation);
        }
        private static PlayerOwnedTeamSavable make_player_owned_team_saveable(PlayerOwnedTeam team) {
            if (team == null) {
                return null;
            }
            return new PlayerOwnedTeamSavable(team);
        }
        /// <summary>
        /// Wallet and fans load first, and a failure returns false before Data is replaced; the
        /// live objects are restored separately by LoadExtraData.
        /// </summary>
        public bool NotifyLoad(object data) {
            CareerPlayerStateSaveable saved = data as CareerPlayerStateSaveable;
            if (saved == null) {
                return false;
            }
            if (!m_mod_data.wallet.NotifyLoad(saved.wallet)) {
                return false;
            }
            if (!m_mod_data.fanTracker.NotifyLoad(saved.fans)) {
                return false;
            }
            m_data = saved.data;
            return true;
        }
    }
}
