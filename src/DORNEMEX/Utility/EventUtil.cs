using UnityEngine;
using DORNEMEX.GameState;

namespace DORNEMEX.Utility
{
	/// <summary>
	/// Event rewards (purse share, fans) and event unlocks.
	/// </summary>
	public static class EventUtil
	{
		/// <summary>
		/// Fans a finish at finish_pos (0 = win) brings in the league; the top series draw the
		/// most.
		/// </summary>
		public static int CalculateFansEarned(LeagueType league, int finish_pos)
		{
			LeagueBundle<int> base_fans = new LeagueBundle<int>();
			base_fans.cup = 5000;
			base_fans.xfinity = 3000;
			base_fans.truck = 2000;
			base_fans.dirt = 1000;

			int pos = Mathf.Max(0, finish_pos);
			return Mathf.RoundToInt(base_fans.GetByLeague(league) / (float)(pos + 1));
		}

		/// <summary>
		/// The share of the event purse (IEventInfo.winningsValue) paid for finish_pos (0 = win)
		/// in a field of participant_count cars, following the current league's payout schedule:
		/// the winner takes the whole purse value, the share falls in a straight line to
		/// finalTopPercentage at finalTopPosition, then to lastPlacePercentage for the last car.
		/// </summary>
		public static int GetPayoutBasedOnFinishPosition(IEventInfo event_info, int finish_pos, int participant_count)
		{
			PayoutSchedule schedule = GSProxy.gameState.GetGameDataProvider().payoutSchedule;
			return GetPayout(schedule, event_info.winningsValue, finish_pos, participant_count);
		}

		public static int GetPayout(PayoutSchedule schedule, int purse, int finish_pos, int participant_count)
		{
			int last = Mathf.Max(1, participant_count - 1);
			int pos = Mathf.Clamp(finish_pos, 0, last);
			int top = Mathf.Clamp(schedule.finalTopPosition, 0, last);

			float pct;
			if (pos <= top)
			{
				pct = top == 0 ? 1f : Mathf.Lerp(1f, schedule.finalTopPercentage, pos / (float)top);
			}
			else
			{
				pct = Mathf.Lerp(schedule.finalTopPercentage, schedule.lastPlacePercentage, (pos - top) / (float)(last - top));
			}
			return Mathf.RoundToInt(purse * pct);
		}

		/// <summary>
		/// An event without an unlock key is always open; a keyed one asks the unlock manager
		/// under "Event". An unknown event id is not unlocked.
		/// </summary>
		public static bool IsEventUnlocked(EventId event_id)
		{
			IEventInfo info = EventListUtil.GetEventInfo(event_id);
			if (info == null)
			{
				return false;
			}
			if (string.IsNullOrEmpty(info.unlockKey))
			{
				return true;
			}
			return DLCUnlockManager.Instance.IsUnlocked("Event", info.unlockKey);
		}
	}
}
