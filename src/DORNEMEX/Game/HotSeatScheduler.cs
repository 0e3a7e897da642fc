/*
 * Decides which events in each league are hot seats and builds hot-seat objects from two
 * per-league bundles: schedules of hot-seat event ids and catalogues of hot-seat definitions.
 * Callers ask whether an event is a hot seat. They then build a HotSeat either from a known id or
 * from a random definition of a given rank, and pair it with a team and the team member it
 * replaces.
 */
using System;
using System.Collections.Generic;

namespace DORNEMEX.Game
{
	public class HotSeatScheduler
	{
		public HotSeatScheduler(DORNEMEX.GameState.LeagueBundle<IEventList> hot_seat_schedules, DORNEMEX.GameState.LeagueBundle<IHotSeatList> hot_seat_lists)
		{
			m_hot_seat_lists = hot_seat_lists;
			m_hot_seat_schedules = hot_seat_schedules;
		}

		private bool is_event_hot_seat(IEventList hot_seat_schedule, EventId event_id)
		{
			for (int i = 0; i < hot_seat_schedule.Count; ++i)
			{
				if (hot_seat_schedule[i].id == event_id)
				{
					return true;
				}
			}

			return false;
		}

		private List<IHotSeat> find_hot_seats_by_rank(int rank, IHotSeatList hot_seat_list)
		{
			List<IHotSeat> ret = new List<IHotSeat>();

			for (int i = 0; i < hot_seat_list.Count; ++i)
			{
				if (hot_seat_list[i].ranking == rank)
				{
					ret.Add(hot_seat_list[i]);
				}
			}

			return ret;
		}

		/// <summary>
		/// UnityEngine.Random.Range with ints excludes the maximum, so each shortlist entry is
		/// equally likely. The rank must match at least one entry, because an empty shortlist makes
		/// Range return 0 and indexing it throws.
		/// </summary>
		private IHotSeat get_random_hot_seat_by_rank(int rank, IHotSeatList hot_seat_list)
		{
			List<IHotSeat> shortlist = find_hot_seats_by_rank(rank, hot_seat_list);

			int high = shortlist.Count;
			int result = UnityEngine.Random.Range(0, high);

			return shortlist[result];
		}

		private IHotSeat make_hot_seat(int rank, IHotSeatList hot_seat_list, ITeamInfo team, IPersona driver_to_replace)
		{
			IHotSeat info = get_random_hot_seat_by_rank(rank, hot_seat_list);
			return new DORNEMEX.HotSeatData.HotSeat(info, team, driver_to_replace);
		}

		public bool IsEventHotSeat(EventId event_id, LeagueType league)
		{
			return is_event_hot_seat(m_hot_seat_schedules.GetByLeague(league), event_id);
		}

		/// <summary>
		/// Only the first entry of the league's schedule counts, so the schedule order decides
		/// which hot seat is first.
		/// </summary>
		public bool IsFirstHotSeat(EventId event_id, LeagueType league)
		{
			return (m_hot_seat_schedules.GetByLeague(league)[0].id == event_id);
		}

		public IHotSeat MakeHotSeat(HotSeatId hot_seat_id, ITeamInfo team_info, IPersona persona_to_replace, LeagueType league)
		{
			IHotSeatList list = m_hot_seat_lists.GetByLeague(league);
			IHotSeat 	info = list.GetById(hot_seat_id);

			return new DORNEMEX.HotSeatData.HotSeat(info, team_info, persona_to_replace);
		}

		/// <summary>
		/// Picks the replaced driver uniformly from the team's members and takes the league from
		/// the team itself.
		/// </summary>
		public IHotSeat MakeRandomHotSeat(int rank, ITeamInfo team)
		{
			int random_persona = team.members.Count;
			IPersona to_replace = team.members[UnityEngine.Random.Range(0, random_persona)];

			LeagueType league = team.league;
			IHotSeatList list = m_hot_seat_lists.GetByLeague(league);

			return make_hot_seat(rank, list, team, to_replace);
		}

		DORNEMEX.GameState.LeagueBundle<IEventList> m_hot_seat_schedules;
		DORNEMEX.GameState.LeagueBundle<IHotSeatList> m_hot_seat_lists;
	}
}
