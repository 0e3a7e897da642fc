using DORNEMEX;
using DORNEMEX.UI.Attach;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.MachUI;
using DORNEMEX.Game;
using DORNEMEX.GameState;
using DORNEMEX.UI.Screens.Career_IntroHub;
using DORNEMEX.UI.Screens.Challenge_MachSelection;
using DORNEMEX.UI.Screens.Championship_MachSeasonHome;
using DORNEMEX.Utility;
using Xunit;

namespace Tests.UI.Screens
{
	[Collection("Screens")]
	public class ModeScreenTests
	{
		public ModeScreenTests() { ScreenTestKit.EnsureUI(); }

		[Fact]
		public void Career_hub_starts_the_career_from_its_first_card()
		{
			var handler = new Career_IntroHubHandler(LeagueType.MAX);
			Assert.True(ScreenTestKit.Show(handler));
			Assert.Equal(HandlerAction.HA_ACCEPT, handler.GetReturnValue().actionToExit);
			Assert.Equal(Career_IntroHubReturn.ReturnValue.START, handler.GetReturnValue().selection);
		}

		[Fact]
		public void Challenge_selection_confirms_the_selected_challenge_for_a_race()
		{
			// The shipped pack picked on the source selection screen, as the runner sets it.
			if (ScenarioWarehouse.GetNumScenarioPacks() == 0)
				Assert.True(BootedGame.Run(ScenarioWarehouse.LoadAllScenarios()));
			GSProxy.SetCurrentGameMode(GSProxy.GameMode.CHALLENGES);
			IScenarioManager sm = GSProxy.gameState.GetScenarioManager();
			sm.SetCurrentPack(ScenarioWarehouse.GetDefaultPack());
			try
			{
				var handler = new Challenge_MachSelectionHandler(null, -1);
				Assert.True(ScreenTestKit.Show(handler));
				Assert.Equal(HandlerAction.HA_CONFIRM, handler.GetReturnValue().actionToExit);
				Assert.Equal(Challenge_MachSelectionReturn.STATE.RACE, handler.GetReturnValue().next_state);
				Assert.Equal(0, sm.GetCurrentScenarioIdx());
			}
			finally
			{
				// The race entry lifts the pre-race fade the screen put up.
				UI_Attach.Instance.GetScreenFaderAttachPoint().GetComponent<MUI_ScreenFader>().PopFader("PreRace_Fade");
				GSProxy.SetCurrentGameMode(GSProxy.GameMode.MAIN_MENU);
				Assert.True(BootedGame.Run(ScenarioWarehouse.UnloadAllScenarios()));
			}
		}

		[Fact]
		public void Championship_home_races_the_next_event_of_the_season_the_runner_set_up()
		{
			// The car manager, as the front end scene holds it (without its CoreRunner); CoreRunner waits for its loads.
			if (!DORNEMEX.CarManager.CarManager.isInstantiated)
				UnityEngine.SceneManagement.SceneManager.LoadScene("TestCarManager", UnityEngine.SceneManagement.LoadSceneMode.Additive);
			Assert.True(BootedGame.RunUntil(() => DORNEMEX.CarManager.CarManager.isInstantiated && DORNEMEX.CarManager.CarManager.IsReady(), 300));
			GSProxy.GameMode mode = GSProxy.GetCurrentGameMode();
			LeagueType league = LeagueManager.Instance.GetCurrentLeagueInfo().leagueType;
			// The runner's way to the home screen: its league, a begun and current season, the season's car.
			GSProxy.SetCurrentGameMode(GSProxy.GameMode.CHAMPIONSHIP);
			IChampionship championship = GSProxy.gameState.GetChampionship();
			championship.NotifyEnteringChampionshipMode();
			SeasonId season = championship.PeekAtChampionshipStats(0).seasonInfo.id;
			PersonaId persona = GSProxy.gameState.GetSelectedDrivers()[0].base_persona_id;
			// The car driver selection hands on with the driver.
			CarAppearanceId car = CarAppearanceManager.GetDefaultCarAppearanceForPersona(persona);
			try
			{
				Assert.True(BootedGame.Run(UIUtility.UI_SetCurrentLeague(SeasonProgressUtil.GetSeasonInfoBeforeSeasonProgressCreation(season).leagueType)));
				Assert.True(BootedGame.Run(championship.BeginChampionship(0, season, persona, car)));
				Assert.True(BootedGame.Run(championship.SetCurrentChampionship(0)));
				Assert.True(BootedGame.Run(UICar.SetCarAppearance(GSProxy.gameState.GetSeasonProgress().GetPlayerCarAppearanceId())));
				Assert.True(BootedGame.Run(UICar.Instance.GotoChampionshipView()));
				var handler = new Championship_MachSeasonHomeHandler();
				Assert.True(ScreenTestKit.Show(handler));
				Assert.Equal(HandlerAction.HA_ACCEPT, handler.GetReturnValue().actionToExit);
				Assert.Equal(Championship_MachSeasonHomeReturn.ReturnValue.RACE, handler.GetReturnValue().selection);
			}
			finally
			{
				UICar.Instance.LeaveChampionshipView();
				championship.ClearCurrentChampionship();
				BootedGame.Run(UIUtility.UI_SetCurrentLeague(league));
				GSProxy.SetCurrentGameMode(mode);
			}
		}
	}
}
