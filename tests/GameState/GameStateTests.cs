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
	/// The game's modes as GSProxy builds them at boot, on the shipped league data:
	/// championship, challenges, quick race, and the memory card save that holds them.
	/// </summary>
	[Collection("Game")]
	public class GameStateTests
	{
		public GameStateTests()
		{
			// The start UI scene sets up the car appearances the season rosters need.
			BootedGame.RunUntil(() => Object.FindObjectOfType<DORNEMEX.UI.UIInit>() is DORNEMEX.UI.UIInit init && init.IsInited(), 100);
		}

		[Fact]
		public void ChampionshipStandingsCountTwoResults()
		{
			// Begun as the championship runner begins a season, in the first season slot.
			GSProxy.SetCurrentGameMode(GSProxy.GameMode.CHAMPIONSHIP);
			IChampionship championship = GSProxy.gameState.GetChampionship();
			ISelectedDriverInfo driver = GSProxy.gameState.GetSelectedDrivers()[0];
			SeasonId season_id = championship.PeekAtChampionshipStats(0).seasonInfo.id;
			Assert.True(BootedGame.Run(championship.BeginChampionship(0, season_id, driver.base_persona_id, driver.appearance_id)));
			Assert.True(BootedGame.Run(championship.SetCurrentChampionship(0)));

			ISeasonProgress season = GSProxy.gameState.GetSeasonProgress();
			IStandingsResultsHandler results = GSProxy.gameState.GetStandingsResultsHandler();
			for (int race = 0; race < 2; race++)
			{
				IRosterGenerator roster = new SimpleRosterGenerator();
				ISimRaceModel model = new SimpleSimRaceModel(season, roster.CreateRosterWithPlayers(season));
				results.SubmitRaceResults(model.GetResults());
				results.CommitRaceResults(model.GetRaceResultsHandler());
			}

			Assert.Equal(2, season.GetCurrentEventIdx());
			ISPParticipantStandingsInfo[] standings = season.GetCurrentStandingsInfo();
			Assert.Equal(2, standings.Sum(s => s.totalWins));
			Assert.All(standings, s => Assert.True(s.championshipPoints > 0));
			Assert.Contains(standings, s => s.participantId == season.GetPlayerParticipantId());
			championship.UpdateHeader();
			Assert.Equal(2, championship.PeekAtChampionshipStats(0).currentEvent);
			Assert.Equal(season.GetSeasonInfo().seasonEventList.Count, championship.PeekAtChampionshipStats(0).eventCount);

			championship.DeleteChampionship(0);
			GSProxy.SetCurrentGameMode(GSProxy.GameMode.MAIN_MENU);
		}

		[Fact]
		public void QuickRaceKeepsItsOwnSettings()
		{
			GSProxy.GameMode old_mode = GSProxy.GetCurrentGameMode();
			GSProxy.SetCurrentGameMode(GSProxy.GameMode.QUICK_RACE);
			TrackId track = GSProxy.gameState.GetGameDataProvider().championshipDefaultSeasonSlotList[0].seasonEventList[0].eventInfo.track.id;
			var old_length = GSProxy.gameState.GetTrackSettingsData().raceLength;
			int old_event_idx = GSProxy.GetSelectedEventIndexAtTrack(track), old_players = GSProxy.gameState.GetQuickRace().GetPlayerCount();
			var old_pqr = GSProxy.playerState.GetSettingsData().racePracticeQualify;
			GSProxy.gameState.GetTrackSettingsData().raceLength = TrackSettingsConfig.RaceLengthType.PERCENT_25;
			GSProxy.SetSelectedEventIndexAtTrack(track, 2);
			GSProxy.gameState.GetQuickRace().SetPlayerCount(2);
			GSProxy.playerState.GetSettingsData().racePracticeQualify = Settings.PQRSetting.PRACTICE_QUALIFY;

			// Another mode has its own settings and no event memory; quick race still has its own after.
			GSProxy.SetCurrentGameMode(GSProxy.GameMode.CAREER);
			Assert.Equal(TrackSettingsConfig.RaceLengthType.PERCENT_4, GSProxy.gameState.GetTrackSettingsData().raceLength);
			Assert.Equal(0, GSProxy.GetSelectedEventIndexAtTrack(track));
			GSProxy.SetCurrentGameMode(GSProxy.GameMode.QUICK_RACE);
			Assert.Equal(TrackSettingsConfig.RaceLengthType.PERCENT_25, GSProxy.gameState.GetTrackSettingsData().raceLength);
			Assert.Equal(2, GSProxy.GetSelectedEventIndexAtTrack(track));
			Assert.Equal(2, GSProxy.gameState.GetQuickRace().GetPlayerCount());

			// Two players get quick qualifying and no stage qualifying; one player gets the setting as chosen.
			GameStatePolicy policy = GSProxy.gameState.GetGameStatePolicy();
			Assert.Equal(Settings.PQRSetting.PRACTICE_QUICK_QUALIFY, policy.pqrSetting);
			Assert.False(policy.shouldAllowStageQualifying);
			GSProxy.gameState.GetQuickRace().SetPlayerCount(1);
			policy = GSProxy.gameState.GetGameStatePolicy();
			Assert.Equal(Settings.PQRSetting.PRACTICE_QUALIFY, policy.pqrSetting);
			Assert.True(policy.shouldAllowStageQualifying);

			GSProxy.gameState.GetTrackSettingsData().raceLength = old_length;
			GSProxy.SetSelectedEventIndexAtTrack(track, old_event_idx);
			GSProxy.gameState.GetQuickRace().SetPlayerCount(old_players);
			GSProxy.playerState.GetSettingsData().racePracticeQualify = old_pqr;
			GSProxy.SetCurrentGameMode(old_mode);
		}

		[Fact]
		public void ChallengeScenarioPreparedAndItsCompletionSaved()
		{
			// The main menu loads the shipped scenario pack after the save data.
			if (ScenarioWarehouse.GetNumScenarioPacks() == 0)
				Assert.True(BootedGame.Run(ScenarioWarehouse.LoadAllScenarios()));
			IScenarioPack pack = ScenarioWarehouse.GetDefaultPack();
			Assert.Equal(2, pack.GetNumberOfScenarios());

			// Picked and prepared as the challenge runner does.
			GSProxy.SetCurrentGameMode(GSProxy.GameMode.CHALLENGES);
			IScenarioManager sm = GSProxy.gameState.GetScenarioManager();
			sm.SetCurrentPack(pack);
			sm.SetCurrentScenario(0);
			Assert.True(BootedGame.Run(sm.PrepareToLaunchScenario()));
			DORNEMEXScenario scenario = sm.GetCurrentScenario();
			Assert.Equal(5, scenario.GetWinningFinishPositionThreshold());
			Assert.NotNull(GSProxy.gameState.GetGameDataProvider().eventList.GetById(scenario.GetEventId()));
			// Fixed drivers by car number, two random ones, and the player in the car numbered 9.
			IPersonaList league_personas = GameDataManager.GetLeagueData().personaList;
			IPersonaList grid = GSProxy.gameState.GetGameDataProvider().personaList;
			Assert.Equal(8, GSProxy.gameState.MakeCarList().Count);
			Assert.Equal(2, grid[0].carNumber);
			Assert.Equal(3, grid[1].carNumber);
			Assert.Equal(ScenarioManager.get_persona_by_number(league_personas, 9).id, GSProxy.gameState.GetSelectedDrivers()[0].base_persona_id);

			// Recorded as the game master does after a race whose result meets the scenario's conditions.
			Assert.False(sm.IsCurrentScenarioComplete());
			sm.SetCurrentScenarioCompleted();
			sm.NotifyReturnedFromScenario();
			Assert.Equal(1, sm.GetCompletedScenarioCount(pack.id));
			Assert.True(BootedGame.Run(MemCardSystem.Save(), 50000));

			MemCardSystem.ResetSaveData();
			Assert.False(sm.IsScenarioCompleted(pack.id, 0));
			Assert.True(BootedGame.Run(MemCardSystem.Load(), 50000));
			Assert.True(sm.IsScenarioCompleted(pack.id, 0));
			Assert.False(sm.IsScenarioCompleted(pack.id, 1));
			GSProxy.SetCurrentGameMode(GSProxy.GameMode.MAIN_MENU);
			Assert.True(BootedGame.Run(ScenarioWarehouse.UnloadAllScenarios()));
		}

		[Fact]
		public void SaveThenLoadGivesTheSameStateBack()
		{
			GSProxy.SetCurrentGameMode(GSProxy.GameMode.QUICK_RACE);
			GSProxy.gameState.GetTrackSettingsData().raceLength = TrackSettingsConfig.RaceLengthType.PERCENT_50;
			GSProxy.gameState.GetTrackSettingsData().damage = TrackSettingsConfig.DamageSettings.LIGHT_DAMAGE;
			// The save serializes a little each frame.
			Assert.True(BootedGame.Run(MemCardSystem.Save(), 50000));

			GSProxy.gameState.GetTrackSettingsData().raceLength = TrackSettingsConfig.RaceLengthType.PERCENT_2;
			Assert.True(BootedGame.Run(MemCardSystem.Load(), 50000));
			Assert.Equal(TrackSettingsConfig.RaceLengthType.PERCENT_50, GSProxy.gameState.GetTrackSettingsData().raceLength);
			Assert.Equal(TrackSettingsConfig.DamageSettings.LIGHT_DAMAGE, GSProxy.gameState.GetTrackSettingsData().damage);
		}

		// A savable with nothing to save, as a game update adds one.
		class AddedSavable : IMemCardSavable
		{
			public void ResetSaveDataGameYearAgnostic() { }
			public void ResetSaveDataGameYearDependent() { }
			public object GetSaveDataGameYearAgnostic() { return null; }
			public object GetSaveDataGameYearDependent() { return null; }
			public bool NotifyLoadGameYearAgnostic(object data) { return true; }
			public bool NotifyLoadGameYearDependent(object data) { return true; }
		}

		[Fact]
		public void SaveLoadsBackWithASavableRegisteredSinceIt()
		{
			GSProxy.SetCurrentGameMode(GSProxy.GameMode.QUICK_RACE);
			GSProxy.gameState.GetTrackSettingsData().raceLength = TrackSettingsConfig.RaceLengthType.PERCENT_50;
			Assert.True(BootedGame.Run(MemCardSystem.Save(), 50000));

			// The save now holds one entry fewer than are registered.
			MemCardSystem.RegisterSavable("AddedSavable", 0, 0, new AddedSavable());
			GSProxy.gameState.GetTrackSettingsData().raceLength = TrackSettingsConfig.RaceLengthType.PERCENT_2;
			Assert.True(BootedGame.Run(MemCardSystem.Load(), 50000));
			Assert.Equal(TrackSettingsConfig.RaceLengthType.PERCENT_50, GSProxy.gameState.GetTrackSettingsData().raceLength);
		}

		[Fact]
		public void TutorialLoadWithoutSaveDataKeepsTheShownTutorials()
		{
			var tutorials = new TutorialManager();
			tutorials.NotifyTutorialShown(TutorialType.MESSAGES);
			Assert.False(tutorials.NotifyLoad(null));
			Assert.False(tutorials.ShouldShowTutorial(TutorialType.MESSAGES));
		}

		[Fact]
		public void DefaultDriverReportsItsEyeShapeWeight()
		{
			// The default eye is the sixth shape, at 40.
			Assert.Equal(40f, DORNEMEX.CharacterManager.CharacterState.GetDefaultCharacter().GetEyeWeight());
		}

		[Fact]
		public void UnknownPersonaIdFindsNothingInTheLeagueList()
		{
			IPersonaList personas = GameDataManager.GetLeagueData().personaList;
			Assert.NotNull(personas.GetById(personas[0].id));
			// The custom player is no league driver: the list answers null rather than throwing.
			Assert.False(personas.ContainsId(PersonaId.CUSTOM_PLAYER_ID));
			Assert.Null(personas.GetById(PersonaId.CUSTOM_PLAYER_ID));
		}
	}
}
