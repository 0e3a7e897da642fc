using static BootedGame;
using DORNEMEX.GameState;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens.Options_MachAdjustSettings;
using DORNEMEX.Utility.MemCard;
using UnityEngine;
using Xunit;

/// <summary>The first-run setup, from the title of a fresh user folder, with the keyboard (it runs first: see FlowOrder).</summary>
[Collection("First run")]
public class FirstRunFlowTests
{
	[Fact]
	public void First_run_setup_saves_the_wheel_and_expert_choices_then_opens_the_main_menu()
	{
		using (BootedGame.PaidLicence())
		{
			Assert.True(BootedGame.RunUntilTop("Common_MachTitleHandler"));
			Step(KeyCode.Return, "Intro_MachWelcomeHandler");
			Step(KeyCode.Return, "Intro_InputSelectionHandler");
			BootedGame.Press(KeyCode.RightArrow);
			Step(KeyCode.Return, "Intro_WheelSetupHandler");
			Step(KeyCode.Return, "Intro_MachDifficultySelectionHandler");
			BootedGame.Press(KeyCode.RightArrow);
			BootedGame.Press(KeyCode.RightArrow);
			Step(KeyCode.Return, "Options_TabRootHandler");
			// Down to the AI strength (Expert's custom 100), Left to 90: the quick races of the tests after hold W to win at it.
			IMachScreen settings = Object.FindObjectOfType<Options_MachAdjustSettings>();
			for (int i = 0; i < 16 && settings.GetValue<string>("CurrentSelection") != "AI Difficulty"; i++) BootedGame.Press(KeyCode.DownArrow);
			for (int i = 0; i < 10; i++) BootedGame.Press(KeyCode.LeftArrow);
			// Leaving the changed expert settings page asks to keep the changes; Enter keeps them.
			Step(KeyCode.Escape, "MachPopupHandler");
			Step(KeyCode.Return, "Common_MachWinJingleHandler");
			Step(KeyCode.Return, "Common_GridMainMenuHandler");
			Assert.True(BootedGame.Errors.Count == 0, string.Join("\n", BootedGame.Errors));

			// What was saved comes back from the user folder.
			GSProxy.playerState.SetHasShownIntro(false);
			GSProxy.playerState.GetPerPlayerSettingsData(0).wheelHint = false;
			Assert.True(BootedGame.Run(MemCardSystem.Load(), 6000));
			Assert.True(GSProxy.playerState.GetHasShownIntro());
			Assert.True(GSProxy.playerState.GetPerPlayerSettingsData(0).wheelHint);
			Assert.Equal(Settings.Experience.Expert, GSProxy.playerState.GetSettingsData().experience);
			GSProxy.SetCurrentGameMode(GSProxy.GameMode.QUICK_RACE);
			Assert.Equal(90, GSProxy.gameState.GetTrackSettingsData().custom_ai);
			GSProxy.SetCurrentGameMode(GSProxy.GameMode.MAIN_MENU);
		}
	}
}
