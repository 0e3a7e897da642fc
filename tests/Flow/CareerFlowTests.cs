using DORNEMEX.GameState;
using DORNEMEX.Utility.MemCard;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

/// <summary>The career from the main menu's Career tile, with the keyboard.</summary>
[Collection("Game")]
public class CareerFlowTests
{
	static void Step(KeyCode key, string next)
	{
		BootedGame.Press(key);
		Assert.True(BootedGame.RunUntilTop(next), "expected " + next + ", on " + BootedGame.TopScreen);
	}

	/// <summary>The career mode's race settings as the career options page reads and writes them.</summary>
	static string CareerSettings()
	{
		GSProxy.GameMode mode = GSProxy.GetCurrentGameMode();
		GSProxy.SetCurrentGameMode(GSProxy.GameMode.CAREER);
		string s = JsonConvert.SerializeObject(GSProxy.gameState.GetTrackSettingsData()) + JsonConvert.SerializeObject(GSProxy.playerState.GetSettingsData());
		GSProxy.SetCurrentGameMode(mode);
		return s;
	}

	[Fact]
	public void Intro_hub_custom_start_picks_a_series_and_career_options_saves_a_change()
	{
		using (BootedGame.PaidLicence())
		{
			Assert.True(BootedGame.ToMainMenu());
			string before = CareerSettings();
			// The Career tile is the main menu's first, right of the top-left tile (the menu keeps the last tile chosen).
			foreach (KeyCode k in new[] { KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.LeftArrow, KeyCode.LeftArrow, KeyCode.LeftArrow, KeyCode.RightArrow }) BootedGame.Press(k);
			Step(KeyCode.Return, "Career_IntroHubHandler");
			// The hub's tiles: Start My Career, Career Options, Custom Start.
			BootedGame.Press(KeyCode.RightArrow);
			BootedGame.Press(KeyCode.RightArrow);
			Step(KeyCode.Return, "Career_CustomStartSelectHandler");
			BootedGame.Press(KeyCode.RightArrow);
			Step(KeyCode.Return, "Career_IntroHubHandler");
			BootedGame.Press(KeyCode.LeftArrow);
			Step(KeyCode.Return, "Options_TabRootHandler");
			BootedGame.Press(KeyCode.DownArrow);
			BootedGame.Press(KeyCode.RightArrow);
			// Leaving with a change asks to keep it; Enter saves.
			Step(KeyCode.Escape, "MachPopupHandler");
			Step(KeyCode.Return, "Career_IntroHubHandler");
			Step(KeyCode.Escape, "Common_GridMainMenuHandler");
			Assert.Empty(BootedGame.Errors);

			string changed = CareerSettings();
			Assert.NotEqual(before, changed);
			Assert.True(BootedGame.Run(MemCardSystem.Load(), 6000));
			Assert.Equal(changed, CareerSettings());
		}
	}
}
