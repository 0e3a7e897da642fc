/*
 * Carries a hot seat offer's team, league, event, track, goal and payout. It also carries the
 * outcome: the finish result, the success flag, and the money and fan totals before and after.
 */
using UnityEngine;
using System;
using DORNEMEX.UI;
using DORNEMEX.Types;
using DORNEMEX.Game;

namespace DORNEMEX.GameState
{
	public class HotSeatOfferDisplay
	{
		public HotSeatOfferDisplay(){}

		public UnityEngine.Sprite teamLogo;
		public int teamRating;
		public string teamName;
		public ILeagueInfo leagueInfo;
		public IEventInfo eventInfo;
		public string trackName;
		public int carNumber;
		public int finishPosGoal;
		public int payout;
		public HotSeatOfferType offerType;

		public int finishResult;
		public bool success; // Whether user met finish position requirement
		
		public DayOfWeek weekDay;
		public long moneyStart;
		public long moneyFinish;
		public int fanStart;
		public int fanFinish;
	}
}
