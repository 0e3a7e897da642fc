/*
 * Builds and tracks race incentives: offers of three difficulty tiers that pay out when a player
 * meets racing goals over a number of races. IncentiveFactory picks offer definitions from
 * per-league offer lists, either by id or at random by race count and rank class. It prices each
 * tier from the league's payout schedule. Each Incentive holds its own IncentiveGoal objects. It
 * counts races and goal successes as UpdateIncentive is fed race results, and reports success and
 * completion.
 */
using System.Collections.Generic;
using System;
using DORNEMEX;
using UnityEngine;
using DORNEMEX.GameState;

public class IncentiveOffer
{
	public IncentiveOfferId			id;
	public Incentive				easyIncentive;
	public Incentive				mediumIncentive;
	public Incentive				hardIncentive;
	public LeagueType				league;
	public IncentiveOfferClass		offerClass;
	public int						standingsPositionAtCreation;

	public IncentiveOffer()
	{
	}

	/// <summary>
	/// A null tier never matches, so an offer with an unset tier can still be searched.
	/// </summary>
	private Incentive match_incentive(IncentiveId incentive_id, Incentive incentive)
	{
		if(incentive != null && incentive.id == incentive_id)
		{
			return incentive;
		}

		return null;
	}

	/// <summary>
	/// Checks the tiers in the order easy, medium, hard; null means no tier has that id.
	/// </summary>
	public Incentive FindIncentive(IncentiveId incentive_id)
	{
		Incentive ic = null;

		ic = match_incentive(incentive_id, easyIncentive);
		if(ic == null)
			ic = match_incentive(incentive_id, mediumIncentive);
		if(ic == null)
			ic = match_incentive(incentive_id, hardIncentive);

		return ic;
	}
};

public class Incentive : IIncentiveInfo, IIdResourceType<IncentiveId>
{
	public int payout 		{ get {return m_payout;}}
	public int racesCompleted { get {return m_races_completed;}}
	public bool success		{ get {return m_success;}}
	/// <summary>
	/// Complete once every race has been run, or once fewer races remain than the most successes
	/// any goal still needs, since a goal gains at most one success per race. For example, 10 races
	/// with 7 done leaves 3, which is complete when a goal still needs 4.
	/// </summary>
	public bool complete	{ get { return (m_races == m_races_completed || (m_races - m_races_completed) < m_remaining_goal_count);}}
	public int races		{ get {return m_races;}}
	public List<IncentiveGoal> goals		{ get {return m_goals;}}
	public IncentiveId id   { get{ return m_id;}}


	private IncentiveId		m_id;
	private int 			m_races;
	private List<IncentiveGoal> m_goals;
	private int				m_payout;
	
	private int				m_races_completed;
	private bool			m_success;
	/// <summary>
	/// Largest number of successes any goal still needs, which is also the fewest races in which
	/// all goals could still be met.
	/// </summary>
	private int				m_remaining_goal_count;

	public Incentive(IncentiveInfo incentive_info, int _payout)
	{
		init(incentive_info.id, incentive_info.races, incentive_info.goals, _payout);
	}

	/// <summary>
	/// Restores a saved incentive. The saved goal array is matched by index and must have at least
	/// as many entries as the definition's goals, and the remaining count is rebuilt from the
	/// restored successes.
	/// </summary>
	public Incentive(IIncentiveInfo incentive_info, int _payout, int races_completed, bool _success, CareerPlayerState.IncentiveGoalSaveable[] _goals)
	{
		init(incentive_info.id, incentive_info.races, incentive_info.goals, _payout);
		m_races_completed = races_completed;
		m_success = _success;
		m_remaining_goal_count = 0;
		for(int i=0;i<m_goals.Count;i++)
		{
			m_goals[i].successes = _goals[i].successes;
			m_remaining_goal_count = DORNEMEXMath.iMax(m_remaining_goal_count, m_goals[i].races - m_goals[i].successes);
		}
	}
	
	public Incentive()
	{		
	}

	/// <summary>
	/// Gives each unfinished goal at most one success for this race. A place goal counts when the
	/// place is at or better than the target; for example, finishing 3rd meets a top-5 goal.
	/// UpdateIncentive overwrites the decrements made here when it recomputes the remaining count.
	/// </summary>
	private void update_goals(DORNEMEX.Game.PlayerRaceResult race_results_handler)
	{
		for(int i = m_goals.Count - 1; i >= 0; --i)
		{
			var goal = m_goals[i];

			bool can_check = goal.successes < goal.races;
			GoalType goal_type = goal.goal.type;

			switch(goal_type)
			{
				case GoalType.GT_LED_A_LAP:
				{
					if(can_check && race_results_handler.RecentLedALap)
					{
						goal.successes++;
						m_remaining_goal_count--;
					}
					break;
				}
				case GoalType.GT_LED_MOST_LAPS:
				{
					if(can_check && race_results_handler.RecentLedTheMostLaps)
					{
						goal.successes++;
						m_remaining_goal_count--;
					}
					break;
				}
				case GoalType.GT_QUALIFY_POS:
				{
					if(can_check && race_results_handler.RecentQualifyPlace <= goal.goal.position)
					{
						goal.successes++;
						m_remaining_goal_count--;
					}
					break;
				}
				case GoalType.GT_FINISH_POS:
				{
					if(can_check && race_results_handler.RecentFinishPlace <= goal.goal.position)
					{
						goal.successes++;
						m_remaining_goal_count--;
					}
					break;
				}
			}
		}
	}

	/// <summary>
	/// Wraps each source goal in a new IncentiveGoal. The remaining count starts at the largest
	/// goal race count, since no successes exist yet.
	/// </summary>
	private void init(IncentiveId _id, int _races, List<IncentiveGoal> _goals, int _payout)
	{
		m_id 	 = _id;
		m_races  = _races;
		m_goals  = goals;
		m_payout = _payout;
		m_remaining_goal_count = 0;

		m_goals = new List<IncentiveGoal>();

		for (int i=0; i<_goals.Count; i++ )
		{
			m_goals.Add(new IncentiveGoal(_goals[i]));
			m_remaining_goal_count = DORNEMEXMath.iMax(m_remaining_goal_count, _goals[i].races);
		}
	}

	/// <summary>
	/// Call once per finished race. The race counter rises first, then the goals are scored, then
	/// success and the remaining count are recomputed from all goals. With no goals, success
	/// becomes true and the remaining count becomes 0.
	/// </summary>
	public void UpdateIncentive(DORNEMEX.Game.PlayerRaceResult pr)
	{
		m_races_completed++;

		// update goals with the results of the race
		update_goals(pr);
		
		// update success data
		m_success = true;
		m_remaining_goal_count = 0;

		for(int i = 0; i < m_goals.Count; i++)
		{
			if(m_goals[i].successes < m_goals[i].races)
			{
				m_success = false;
			}

			m_remaining_goal_count = DORNEMEXMath.iMax(m_remaining_goal_count, m_goals[i].races - m_goals[i].successes);
		}
	}
}

public class IncentiveFactory
{
	public IncentiveFactory(LeagueBundle<IIncentiveOfferList> incentive_offer_list, LeagueBundle<IIncentivePayoutSchedule> incentive_payout_schedule)
	{
		m_incentive_offer_lists 	= incentive_offer_list;  //Incentive Offers (the set of possible incentives to show the player, only used when creating offers, not when using individual incentives)
		m_incentive_payout_schedules 	= incentive_payout_schedule;

		// Reads the offer lists assigned above, so this call must stay after them.
		fill_max_race_counts();
	}
	
	/// <summary>
	/// Ranks 3, 4 and 5 map to classes C, B and A; any other rank falls back to C.
	/// </summary>
	private IncentiveOfferClass convert_rank_to_offer_class(int rank)
	{
		switch(rank)
		{
			case 3: return IncentiveOfferClass.IOC_RANK_C;
			case 4: return IncentiveOfferClass.IOC_RANK_B;
			case 5: return IncentiveOfferClass.IOC_RANK_A;
		}

		return IncentiveOfferClass.IOC_RANK_C;
	}

	private List<IIncentiveOfferInfo> find_all_by_race_count_and_class(IIncentiveOfferList offer_list, int race_count, IncentiveOfferClass offer_class)
	{
		List<IIncentiveOfferInfo> ret = new List<IIncentiveOfferInfo>();

		for(int i = 0; i < offer_list.Count; i++)
		{
			if(offer_list[i].raceCount == race_count
			   && offer_list[i].offerClass == offer_class)
			{
				ret.Add(offer_list[i]);
			}
		}
		
		return ret;
	}

	/// <summary>
	/// Range excludes its maximum, so each match is equally likely. If no offer has this race count
	/// and class, the shortlist is empty and indexing it throws.
	/// </summary>
	private IIncentiveOfferInfo find_random_incentive_by_race_count_and_class(IIncentiveOfferList offer_list, int race_count, IncentiveOfferClass offer_class)
	{
		List<IIncentiveOfferInfo> shortlist = find_all_by_race_count_and_class(offer_list, race_count, offer_class);

		int result = UnityEngine.Random.Range(0, shortlist.Count);

		return shortlist[result];
	}

	private void fill_max_race_counts()
	{
		 m_max_race_counts_for_offers = new LeagueBundle<int>();
		
		m_max_race_counts_for_offers.cup    = find_max_race_count(LeagueType.CUP);
		m_max_race_counts_for_offers.xfinity    = find_max_race_count(LeagueType.XFINITY);
		m_max_race_counts_for_offers.truck  = find_max_race_count(LeagueType.TRUCK);
		m_max_race_counts_for_offers.dirt   = find_max_race_count(LeagueType.DIRT);
	}

	/// <summary>
	/// Returns -1 when the league has no offers.
	/// </summary>
	private int find_max_race_count(LeagueType league)
	{
		int max = -1;

		IIncentiveOfferList offers = m_incentive_offer_lists.GetByLeague(league);
		for(int i=0; i<offers.Count; ++i)
		{
			if (offers[i].raceCount > max)
			{
				max = offers[i].raceCount;
			}
		}

		return max;
	}

	private const int MIN_RACE_COUNT = 3;
	
	/// <summary>
	/// Returns a random offer length, between min(races left, 3) and min(races left, league
	/// maximum) inclusive. For example, 20 races with the current event at 15 leaves 5; with a
	/// league maximum of 10 this gives Range(3, 6), so 3 to 5. With 2 races left the result is
	/// always 2, and with none it is always 0.
	/// </summary>
	private int calc_races_left(ISeasonProgress season_progress)
	{
		ISeasonInfo season_info = season_progress.GetSeasonInfo();

		int total_races = season_info.seasonEventList.Count;
		// A finished season counts all races as completed, which leaves no races.
		int completed_race_count = (!season_progress.IsSeasonFinished()) ? season_progress.GetCurrentEventIdx() : total_races;
		
		
		// calculate race remaining count
		int races_left = (total_races - completed_race_count);
		
		int max = DORNEMEXMath.iMin(races_left, m_max_race_counts_for_offers.GetByLeague(season_info.leagueType)) + 1;
		int min = DORNEMEXMath.iMin(races_left, MIN_RACE_COUNT);
		
		return UnityEngine.Random.Range(min, max);
	}





	/// <summary>
	/// Each tier's payout comes from the schedule of the offer's own league for that tier's
	/// difficulty, using the offer's race count, class and standings position.
	/// </summary>
	private IncentiveOffer make_incentive_offer(IIncentiveOfferInfo offer_info, IncentiveOfferClass offer_class, int standings_position)
	{
		IncentiveOffer o = new IncentiveOffer();

		int easy_payout   = m_incentive_payout_schedules.GetByLeague(offer_info.league).CalcPayout(offer_info.raceCount, offer_class, IncentiveDifficulty.ID_EASY, standings_position);
		int medium_payout = m_incentive_payout_schedules.GetByLeague(offer_info.league).CalcPayout(offer_info.raceCount, offer_class, IncentiveDifficulty.ID_MEDIUM, standings_position);
		int hard_payout   = m_incentive_payout_schedules.GetByLeague(offer_info.league).CalcPayout(offer_info.raceCount, offer_class, IncentiveDifficulty.ID_HARD, standings_position);

		o.id	  = offer_info.id;
		o.league = offer_info.league;
		o.offerClass = offer_class;

		o.easyIncentive   = new Incentive(offer_info.easyIncentive,   easy_payout);
		o.mediumIncentive = new Incentive(offer_info.mediumIncentive, medium_payout);
		o.hardIncentive   = new Incentive(offer_info.hardIncentive,   hard_payout);

		return o;
	}
    #region API
	public int GetNextPayoutIncreasePos(int standings_position, LeagueType league)
	{
		return m_incentive_payout_schedules.GetByLeague(league).GetNextPayoutIncreasePos(standings_position);
	}

	public int GetMaxRaceCountForOffer(LeagueType league)
	{
		return m_max_race_counts_for_offers.GetByLeague(league);
	}

	public IncentiveOffer MakeIncentiveOffer(IncentiveOfferCreationParams p)
	{
		IncentiveOfferClass offer_class = convert_rank_to_offer_class(p.leagueRank);
		IIncentiveOfferInfo offer_info = m_incentive_offer_lists.GetByLeague(p.league).GetById(p.incentiveOfferId);
		
		return make_incentive_offer(offer_info, offer_class, p.standingsPosition);
	}

	
	public IncentiveOffer MakeRandomIncentiveOffer(RandomIncentiveOfferCreationParams p)
	{
		IncentiveOfferClass offer_class = convert_rank_to_offer_class(p.leagueRank);
		int races_left = calc_races_left(p.seasonProgress);

		IIncentiveOfferInfo offer_info = find_random_incentive_by_race_count_and_class(m_incentive_offer_lists.GetByLeague(p.league), races_left, offer_class);
		
		return make_incentive_offer(offer_info, offer_class, p.standingsPosition);
	}

	/// <summary>
	/// The incentive id must match one of the offer's three tiers; otherwise no definition is found
	/// and constructing the Incentive fails. The payout uses the requested number of races from p,
	/// not the offer's race count.
	/// </summary>
	public Incentive MakeIncentive(IncentiveCreationParams p)
	{
		IIncentiveOfferInfo i_offer = m_incentive_offer_lists.GetByLeague(p.league).GetById(p.incentive_offer_id);
		IncentiveInfo i_incentive = null;
		IncentiveDifficulty difficulty = IncentiveDifficulty.ID_EASY;

		if(i_offer.easyIncentive.id == p.incentive_id)
		{
			i_incentive = i_offer.easyIncentive;
			difficulty = IncentiveDifficulty.ID_EASY;
		}
		else if(i_offer.mediumIncentive.id == p.incentive_id)
		{
			i_incentive = i_offer.mediumIncentive;
			difficulty = IncentiveDifficulty.ID_MEDIUM;
		}
		else if(i_offer.hardIncentive.id == p.incentive_id)
		{
			i_incentive = i_offer.hardIncentive;
			difficulty = IncentiveDifficulty.ID_HARD;
		}

		IncentiveOfferClass offer_class = convert_rank_to_offer_class(p.leagueRank);

		int payout = m_incentive_payout_schedules.GetByLeague(p.league).CalcPayout( p.numberOfRaces, offer_class, difficulty, p.standingsPosition);

		return new Incentive(i_incentive, payout);
	}
    #endregion

	DORNEMEX.GameState.LeagueBundle<IIncentivePayoutSchedule>	m_incentive_payout_schedules;

	DORNEMEX.GameState.LeagueBundle<IIncentiveOfferList> 		m_incentive_offer_lists;
	/// <summary>
	/// Largest race count among each league's offers, computed once in the constructor.
	/// </summary>
	DORNEMEX.GameState.LeagueBundle<int>							m_max_race_counts_for_offers;
};
