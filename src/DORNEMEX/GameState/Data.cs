/*
 * Declares the state parts of CareerPlayerState and their save forms. Data holds progress saved as
 * it is, ModData holds live objects, and HotSeatResult records one hot seat attempt. The private
 * saveable classes turn live objects into ids and plain values in GetSaveData, and LoadExtraData
 * turns them back by looking the ids up again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DORNEMEX.GameState
{
    public partial class CareerPlayerState
    {
        /// <summary>
        /// Saved as one object; NotifyLoad swaps in the loaded instance.
        /// </summary>
        [Serializable]
        public class Data {
            /// <summary>
            /// Set by update_hot_seat_season; with hotSeatLeague it decides which league takes its
            /// rank from the hot seat ladder.
            /// </summary>
            public bool isInHotSeatSeason;
            /// <summary>
            /// Set by ActivateHotSeat, cleared when the hot seat completes or when GetActiveHotSeat
            /// finds none.
            /// </summary>
            public bool hotSeatIsActive;
            public LeagueType hotSeatLeague;
            /// <summary>
            /// Counts as momentum at 3 or more; reset to 0 at season start and post-season.
            /// </summary>
            public int momentum;
            /// <summary>
            /// Read by get_player_rank only for flagged leagues; other leagues report -1 unless
            /// they are the hot seat league.
            /// </summary>
            public LeagueBundle<int> leagueRanks = new LeagueBundle<int>();
            public LeagueBundle<bool> isInLeagues = new LeagueBundle<bool>();
            /// <summary>
            /// Teams unlocked by successful hot seats this season; cleared at season start.
            /// </summary>
            public List<TeamId> hotSeatTeams = new List<TeamId>();
            /// <summary>
            /// Teams not to offer as hot seats: each attempted hot seat team and special invite
            /// teams in the hot seat league.
            /// </summary>
            public List<TeamId> hotSeatExcludeTeams = new List<TeamId>();
            /// <summary>
            /// -1 outside a hot seat season, otherwise from MIN_LEAGUE_RANK upward.
            /// </summary>
            public int hotSeatRank = -1;
            /// <summary>
            /// Successful hot seats per team ranking, slot = ranking - 1; replaced with zeros by
            /// update_hot_seat_season.
            /// </summary>
            public int[] hotSeatTeamCount = new int[5];
            public LeagueBundle<CarAppearanceId> NextSeasonVehicle = new LeagueBundle<CarAppearanceId>();
            /// <summary>
            /// -1 until a committed race has a player result.
            /// </summary>
            public float recentPosUpRaceTimeDelta = -1f;
            public float recentPosDownRaceTimeDelta = -1f;
            /// <summary>
            /// Per league, a list of pick slots that hold null until filled.
            /// </summary>
            public LeagueBundle<List<TeamId>> teamPicks = new LeagueBundle<List<TeamId>>();
            public LeagueBundle<TeamId> specialInviteTeam = new LeagueBundle<TeamId>();
            /// <summary>
            /// Kept here so owned teams' sponsor names survive save and load.
            /// </summary>
            public LeagueBundle<string> sponsorNames = new LeagueBundle<string>();
            public string characterFirstName = "Race";
            public string characterLastName = "Driver";
        }


        /// <summary>
        /// Not serialized; rebuilt by LoadExtraData from the saveables.
        /// </summary>
        private class ModData
        {
            public IHotSeat hotSeat;
            public List<ITeamDisplay> currentTeams = new List<ITeamDisplay>();
            public List<ITeamDisplay> teamsDuringSeason = new List<ITeamDisplay>();
            public List<HotSeatResult> hotSeatsThisSeason = new List<HotSeatResult>();
            public IWallet wallet = new Wallet();
            public IFansTracker fanTracker = new FansTracker();
            public LeagueBundle<Incentive> currentIncentives = new LeagueBundle<Incentive>();
            public LeagueBundle<IncentiveOffer> currentIncentiveOffers = new LeagueBundle<IncentiveOffer>();
            public LeagueBundle<PlayerOwnedTeam> playerOwnedTeams = new LeagueBundle<PlayerOwnedTeam>();
        }


        /// <summary>
        /// A struct, so each copy is an independent value.
        /// </summary>
        public struct HotSeatResult
        {
            public IHotSeat hotSeat;
            public bool success;
            public EventId eventId;
            public int finishPos;
            public HotSeatResult(IHotSeat hot_seat, bool _success, EventId event_id, int finish_pos)
            {
                hotSeat = hot_seat;
                success = _success;
                eventId = event_id;
                finishPos = finish_pos;
            }
        }

        [Serializable]
        private class CareerPlayerStateSaveable
        {
            public Data data;
            public TeamDisplaySaveable[] currentTeams;
            public TeamDisplaySaveable[] teamsDuringSeason;
            public HotSeatSavable hotSeat;
            public HotSeatResultSavable[] hotSeatsThisSeason;
            /// <summary>
            /// Wallet and fan tracker save objects, handed back to their own NotifyLoad.
            /// </summary>
            public object wallet;
            public object fans;
            public LeagueBundle<IncentiveSaveable> currentIncentives;
            public LeagueBundle<IncentiveOfferSaveable> currentIncentiveOffers;
            public LeagueBundle<PlayerOwnedTeamSavable> playerOwnedTeams;
        }


        [Serializable]
        public class IncentiveGoalSaveable
        {
            public GoalId goalId;
            public int successes;

            /// <summary>
            /// Empty constructor lets the type be created first and filled field by field.
            /// </summary>
            public IncentiveGoalSaveable()
            {
            }
            public IncentiveGoalSaveable(GoalId goal_id, int _successes)
            {
                goalId = goal_id;
                successes = _successes;
            }
        }

        [Serializable]
        private class HotSeatResultSavable
        {
            public HotSeatSavable hotSeat;
            public bool success;
            public EventId eventId;
            public int finishPos;

            public HotSeatResultSavable() { }
            public HotSeatResultSavable(HotSeatSavable hot_seat, bool _success, EventId event_id, int finish_pos)
            {
                hotSeat = hot_seat;
                success = _success;
                eventId = event_id;
                finishPos = finish_pos;
            }
            public HotSeatResultSavable(HotSeatResult hot_seat_result)
            {
                // The nested hot seat is turned into ids as well.
                hotSeat = new HotSeatSavable(hot_seat_result.hotSeat);
                success = hot_seat_result.success;
                eventId = hot_seat_result.eventId;
                finishPos = hot_seat_result.finishPos;
            }
        }


        [Serializable]
        private class HotSeatSavable
        {
            public HotSeatId hotSeatId;
            public TeamId teamId;
            public PersonaId driverToReplaceId;
            public TeamChassis[] allChassis;

            public HotSeatSavable() { }
            /// <summary>
            /// The driver to replace is stored by id; make_hot_seat falls back to the team's first
            /// member if that driver is gone.
            /// </summary>
            public HotSeatSavable(IHotSeat hot_seat)
            {
                hotSeatId = hot_seat.id;
                teamId = hot_seat.team.id;
                driverToReplaceId = hot_seat.personaToReplace.id;
                allChassis = hot_seat.allChassis;
            }
        }

        [Serializable]
        private class TeamDisplaySaveable
        {
            public TeamId id;
            /// <summary>
            /// Member ids at save time; on load the rebuilt team keeps only members in this list.
            /// </summary>
            public PersonaId[] memberIds;
            public bool isPlayerOwned;
            public LeagueType league;

            public TeamDisplaySaveable() { }
            public TeamDisplaySaveable(ITeamDisplay team_display)
            {
                id = team_display.id;
                memberIds = new PersonaId[team_display.members.Count];

                for (int i = 0; i < team_display.members.Count; i++)
                {
                    memberIds[i] = team_display.members[i].id;
                }
                isPlayerOwned = team_display.isPlayerOwned;
                league = team_display.league;
            }
        }

        [Serializable]
        private class IncentiveSaveable
        {
            public IncentiveId id;
            /// <summary>
            /// Each goal is kept as its id and success count.
            /// </summary>
            public IncentiveGoalSaveable[] goals;
            public int payout;
            public int racesCompleted;
            public bool success;

            public IncentiveSaveable() { }
            public IncentiveSaveable(IncentiveId _id, List<IncentiveGoal> _goals, int _payout, int races_completed, bool _success)
            {
                id = _id;
                payout = _payout;
                racesCompleted = races_completed;
                success = _success;
                goals = new IncentiveGoalSaveable[_goals.Count];

                for (int i = 0; i < _goals.Count; i++)
                {
                    goals[i] = new IncentiveGoalSaveable(_goals[i].goal.id, _goals[i].successes);
                }
            }
        }

        /// <summary>
        /// Holds only what the incentive factory needs to regenerate the offer.
        /// </summary>
        [Serializable]
        private class IncentiveOfferSaveable
        {
            public IncentiveOfferId id;
            public LeagueType league;
            public int standingsPositionAtCreation;

            public IncentiveOfferSaveable() { }
            public IncentiveOfferSaveable(IncentiveOfferId _id, LeagueType _league, int standings_position_at_creation)
            {
                id = _id;
                league = _league;
                standingsPositionAtCreation = standings_position_at_creation;
            }
        }

        /// <summary>
        /// The sponsor name is not stored here; it comes back from Data.sponsorNames.
        /// </summary>
        [Serializable]
        public class PlayerOwnedTeamSavable
        {
            public string teamName;
            public CustomTeamLogoId teamLogoId;
            public SponsorId sponsorId;

            public PlayerOwnedTeamSavable() { }
            public PlayerOwnedTeamSavable(PlayerOwnedTeam team)
            {
                teamName = team.teamName;
                teamLogoId = team.GetTeamLogoId();
                sponsorId = team.GetSponsor().id;
            }
        }
    }
}
