using DORNEMEX;
using DORNEMEX.UI.Attach;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.MachUI;
using DORNEMEX.Game;
using DORNEMEX.GameState;
using DORNEMEX.UI.Screens.Career_IntroHub;
using DORNEMEX.UI.Screens.Challenge_MachSelection;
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
	}
}
