/*
 * Keeps, for each participant, the last five race results of a rolling season, and scores each one
 * from its finishing place plus accrued stage points. A scoring round is bracketed by three calls.
 * StartAddingResults bumps a shared generation counter, each AddResult stamps the participant's
 * entry with it, and FinishAddingResults drops every entry not stamped this round. Totals sum only
 * the four newest slots, while the list view exposes all five.
 */
using System;
using System.Collections.Generic;

namespace DORNEMEX
{
	public class RollingSeasonTracker : IRollingSeasonTracker
	{
		/// <summary>
		/// Fixed five-slot history with the oldest at index 0 and the newest at index 4; slots stay
		/// null until filled.
		/// </summary>
		private class ParticipantRollingSeasonData
		{
			const int EVENT_CNT = 5;
			RollingSeasonEvent[] m_events;
			int m_uniq;
			
			public ParticipantRollingSeasonData() 
			{
				m_events = new RollingSeasonEvent[EVENT_CNT];
			}

			public void AddResult(TrackId track_id, ParticipantId id, int place, IStageResultHandler srh)
			{
				// Shifting first drops the slot-0 event and frees the last slot for this result.
				shift_array_elements();

				//
				// compute stage point contribution
				//
				int stage_pts_contrib = 0;
				// With no stage result handler, the result scores on place alone.
				if (srh != null)
				{
					stage_pts_contrib = srh.FindTotalAccruedStagePoints(id);
				}
				
				//
				// compute points for race and sum them
				//
				int pts = stage_pts_contrib + get_points_for_place(place);
				
				//
				// add to end of list
				//
				m_events[m_events.Length-1] = new RollingSeasonEvent(track_id, place, pts);				
			}

			private void shift_array_elements()
			{
				for (int i = 1; i < EVENT_CNT; i++)
				{
					m_events[i-1] = m_events[i];
				}
			}

			/// <summary>
			/// Place is zero-based: place 0 earns 40 and place 1 earns 35, then one less per place
			/// down to a floor of 1; e.g. place 10 earns 26, and place 35 or later earns 1.
			/// </summary>
			private static int get_points_for_place(int place)
			{
				const int START_POINTS = 40;
				const int MIN_RACE_POINTS = 1;
				return calc_points_by_position_first_place_special(place, START_POINTS, START_POINTS-5, MIN_RACE_POINTS);
			}

			private static int calc_points_by_position_first_place_special(int position, int first_place_points, int second_place_points, int minimum_points)
			{
				if (position == 0)
				{
					return first_place_points;
				}

				return calc_points_from_position(position, 1, second_place_points, minimum_points);
			}

			private static int calc_points_from_position(int position, int start_position, int start_points, int minimum_points)
			{
				int delta = position - start_position;
				return DORNEMEXMath.iMax(minimum_points, start_points - delta);
			}

			public void Clear()
			{
				for (int i = 0; i < EVENT_CNT; i++)
				{
					m_events[i] = null;
				}
			}

			/// <summary>
			/// Starting at 1 keeps the oldest slot for display but leaves it out of the score; e.g.
			/// slots 10, 20, 30, 40, 50 total 140.
			/// </summary>
			public int GetTotalPointsExcludingOldestEvent()
			{
				int p = 0;
				for (int i = 1; i < EVENT_CNT; i++)
				{
					RollingSeasonEvent rse = m_events[i];
					if (rse != null)
					{
						p += rse.Points;
					}
				}
				return p;
			}
			
			public IList<RollingSeasonEvent> GetList()
			{
				return Array.AsReadOnly<RollingSeasonEvent>(m_events);
			}

			public void UpdateUniq(int uniq)
			{
				m_uniq = uniq;
			}

			public bool UniqMatches(int uniq)
			{
				return m_uniq == uniq;
			}
		}

		int m_uniq = 0;
		Dictionary<ParticipantId, ParticipantRollingSeasonData> m_dict = new Dictionary<ParticipantId, ParticipantRollingSeasonData>();

		/// <summary>
		/// Any lookup through here creates an empty entry for an unknown id, so GetTotalPoints and
		/// GetList also add entries; such entries keep generation 0 and are dropped by the next
		/// FinishAddingResults unless a result stamps them.
		/// </summary>
		private ParticipantRollingSeasonData get_or_create_entry(ParticipantId id)
		{
			if (m_dict.ContainsKey(id))
			{
				return m_dict[id];
			}

			// add entry
			ParticipantRollingSeasonData e = new ParticipantRollingSeasonData();
			m_dict.Add(id, e);
			return e;
		}

		void IRollingSeasonTracker.StartAddingResults()
		{
			m_uniq++;
		}

		void IRollingSeasonTracker.AddResult(ParticipantId id, TrackId track_id, int place, IStageResultHandler srh)
		{
			var rdata = get_or_create_entry(id);
			rdata.AddResult(track_id, id, place, srh);
			rdata.UpdateUniq(m_uniq);
		}

		void IRollingSeasonTracker.FinishAddingResults()
		{
			// remove all items in the dictionary that haven't had their uniq updated

			var list = new List<ParticipantId>();

			// Keys are gathered first because removing from a Dictionary while enumerating it
			// throws.
			foreach (var kvp in m_dict)
			{
				var rdata = kvp.Value;
				if (!rdata.UniqMatches(m_uniq))
				{
					list.Add(kvp.Key);
				}
			}

			var me = (IRollingSeasonTracker)this;
			for(int i = 0; i < list.Count; i++)
			{
				me.Remove(list[i]);
			}
		}

		int IRollingSeasonTracker.GetTotalPoints(ParticipantId id)
		{
			var rdata = get_or_create_entry(id);
			return rdata.GetTotalPointsExcludingOldestEvent();
		}

		IList<RollingSeasonEvent> IRollingSeasonTracker.GetList(ParticipantId id)
		{
			var rdata = get_or_create_entry(id);
			return rdata.GetList();
		}

		void IRollingSeasonTracker.Remove(ParticipantId id)
		{
			if (m_dict.ContainsKey(id))
			{
				m_dict.Remove(id);
			}
		}

		void IRollingSeasonTracker.Clear()
		{
			m_dict.Clear();
		}
	}
}
