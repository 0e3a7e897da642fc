using DORNEMEX.GameState;
using UnityEngine;
using Xunit;

namespace Tests.GameState
{
	/// <summary>
	/// The shipped league data read through the engine's Resources into the game's own assets, and
	/// the career wallet that the payouts go into.
	/// </summary>
	public class LeagueDataTests
	{
		[Fact]
		public void IncentivePayoutFollowsOfferClassRankAndRaces()
		{
			IIncentivePayoutSchedule schedule = Resources.Load<IncentivePayoutSchedule>("Leagues/IncentivePayoutSchedule");
			Assert.NotNull(schedule);

			// Class A hard pays 60000 a race; places 0-9 earn x1.5, places 10-99 x1.
			Assert.Equal(180000, schedule.CalcPayout(2, IncentiveOfferClass.IOC_RANK_A, IncentiveDifficulty.ID_HARD, 3));
			Assert.Equal(10000, schedule.CalcPayout(2, IncentiveOfferClass.IOC_RANK_C, IncentiveDifficulty.ID_EASY, 12));
			Assert.Equal(9, schedule.GetNextPayoutIncreasePos(12));

			// A place no range covers pays nothing, as the schedule says.
			Assert.Equal(0, schedule.CalcPayout(2, IncentiveOfferClass.IOC_RANK_A, IncentiveDifficulty.ID_HARD, 150));
		}

		[Fact]
		public void TeamRankingsAreLeagueRanksTheCareerKnows()
		{
			// A joined team's ranking is the career's league rank (momentum, incentive class, hot seats).
			foreach (string league in new[] { "Dirt", "Truck", "Challenger", "Cup" })
				foreach (ITeamInfo team in Resources.Load<DORNEMEX.TeamResourceList>("Leagues/" + league + "/Teams"))
					Assert.InRange(team.ranking, CareerPlayerState.MIN_LEAGUE_RANK, CareerPlayerState.MAX_LEAGUE_RANK);
		}

		[Fact]
		public void SponsorNeedingABetterStandingRanksHigher()
		{
			// Only the highest signable rank is offered, so a sponsor whose standing is harder to reach must outrank the easier one.
			foreach (string league in new[] { "Dirt", "Truck", "Challenger", "Cup" })
				foreach (ISponsorInfo a in Resources.Load<DORNEMEX.SponsorInfoResourceList>("Leagues/" + league + "/Sponsors"))
					foreach (ISponsorInfo b in Resources.Load<DORNEMEX.SponsorInfoResourceList>("Leagues/" + league + "/Sponsors"))
						if (a.posReq < b.posReq) Assert.True(a.rank > b.rank, a.sponsorName + " " + a.rank + ", " + b.sponsorName + " " + b.rank);
		}

		[Fact]
		public void WalletKeepsEarningsThroughSaveAndLoad()
		{
			IIncentivePayoutSchedule schedule = Resources.Load<IncentivePayoutSchedule>("Leagues/IncentivePayoutSchedule");
			Wallet wallet = new Wallet();
			wallet.AddMoney(schedule.CalcPayout(1, IncentiveOfferClass.IOC_RANK_B, IncentiveDifficulty.ID_MEDIUM, 0));
			wallet.RemoveMoney(5000);
			Assert.Equal(25000, wallet.GetBalance());
			Assert.Equal(30000, wallet.GetTotalEarnings());

			Wallet loaded = new Wallet();
			Assert.True(loaded.NotifyLoad(wallet.GetSaveData()));
			Assert.Equal(25000, loaded.GetBalance());
			Assert.Equal(30000, loaded.GetTotalEarnings());

			// Another block's save data is refused and leaves the wallet as it was.
			Assert.False(loaded.NotifyLoad(new object()));
			Assert.Equal(25000, loaded.GetBalance());

			// Money is capped, even when a sum wraps past the int range.
			loaded.AddMoney(int.MaxValue);
			Assert.Equal(999999999, loaded.GetBalance());
		}

		[Fact]
		public void WalletSpentBelowZeroStaysBelowTheCap()
		{
			Wallet wallet = new Wallet();
			wallet.AddMoney(1000);
			wallet.RemoveMoney(3000);
			wallet.AddMoney(500);
			Assert.Equal(-1500, wallet.GetBalance());
		}

		[Fact]
		public void IncentiveRestoredMidwayIsNotCompleteWhileItsGoalIsReachable()
		{
			IIncentiveInfo info = null;
			foreach (IIncentiveInfo i in Resources.Load<DORNEMEX.IncentiveResourceList>("Leagues/Incentives"))
				if (info == null && i.races == 3 && i.goals[0].races == 3) info = i;
			// A goal met in each of three races: after one race that met it, two races remain for the two still needed.
			Incentive incentive = new Incentive(info, 10000, 1, false, new[] { new CareerPlayerState.IncentiveGoalSaveable(info.goals[0].goal.id, 1) });
			Assert.False(incentive.complete);
		}
	}
}
