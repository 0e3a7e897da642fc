using System.Linq;
using DORNEMEX;
using DORNEMEX.Game;
using DORNEMEX.GameState;
using DORNEMEX.Utility.MemCard;
using UnityEngine;
using Xunit;

namespace Tests.GameState
{
	/// <summary>
	/// The game's modes as GSProxy builds them at boot, on the shipped league data: career,
	/// championship, challenges, quick race, and the memory card save that holds them.
	/// </summary>
	[Collection("Game")]
	public class GameStateTests
	{
		static bool s_hooked;
		public GameStateTests()
		{
			if (!s_hooked) { s_hooked = true; Application.logMessageReceived += (c, st, t) => { if (t != LogType.Log && t != LogType.Warning) System.IO.File.AppendAllText("/tmp/gamelog.txt", t + ": " + c + "\n" + st + "\n"); }; }
			// The start UI scene sets up the car appearances the season rosters need.
			BootedGame.RunUntil(() => Object.FindObjectOfType<DORNEMEX.UI.UIInit>() is DORNEMEX.UI.UIInit init && init.IsInited(), 100);
		}

		static int PointsOf(ISeasonProgress season, ParticipantId id)
		{
			return season.GetCurrentStandingsInfo().First(s => s.participantId == id).championshipPoints;
		}

		[Fact]
		public void CareerStartsAndOneRaceResultAdvancesTheSeasonAndPays()
		{
			LeagueType old_league = LeagueManager.Instance.GetCurrentLeagueInfo().leagueType;
			GSProxy.SetCurrentGameMode(GSProxy.GameMode.CAREER);
			// The paint kit screen has the player pick a car number before a career begins.
			for (LeagueType l = LeagueType.CUP; l < LeagueType.MAX; l++)
			{
				var kit = GSProxy.playerState.GetPaintKitDefinition(l);
				kit.car_number = GSProxy.gameState.GetGameDataProvider().careerCarNumberList[7].id;
				GSProxy.playerState.SetPaintKitDefinition(kit);
			}
			ICareerProgress career = GSProxy.gameState.GetCareerProgress();
			Assert.True(BootedGame.Run(career.Activate(GSProxy.gameState.GetGameDataProvider(), LeagueType.CUP)));
			Assert.True(BootedGame.Run(career.NotifyStartNewSeason()));
			Assert.Equal(CareerProgressState.PRE_SEASON, career.GetCurrentState());
			Assert.True(BootedGame.Run(career.NotifyPreSeasonComplete()));
			career.NotifyReadyToRace();
			Assert.Equal(CareerProgressState.READY_TO_RACE, career.GetCurrentState());
			Assert.True(career.IsPlayerInRace());

			ISeasonProgress season = GSProxy.gameState.GetSeasonProgress();
			int event_idx = season.GetCurrentEventIdx();
			ParticipantId player = season.GetPlayerParticipantId();
			int points = PointsOf(season, player);
			int money = career.GetCareerPlayerState().GetMoney();

			Random.InitState(3);
			career.FakeRace();
			Assert.Equal(event_idx + 1, season.GetCurrentEventIdx());
			Assert.True(PointsOf(season, player) > points);
			// The hot seat drive pays its payout only when the finish goal is met.
			HotSeatOfferDisplay hot_seat = career.GetHotSeatResult();
			Assert.True(hot_seat.success);
			Assert.Equal(money + hot_seat.payout, career.GetCareerPlayerState().GetMoney());

			Assert.True(BootedGame.Run(career.NotifyEventComplete()));
			Assert.NotEqual(CareerProgressState.READY_TO_RACE, career.GetCurrentState());

			// Leaving the career puts the league back, as the career runner does.
			Assert.True(BootedGame.Run(LeagueManager.Instance.SetCurrentLeague(old_league)));
			GSProxy.SetCurrentGameMode(GSProxy.GameMode.MAIN_MENU);
		}
	}
}
