using static BootedGame;
using DORNEMEX;
using DORNEMEX.GameState;
using DORNEMEX.Input;
using DORNEMEX.Utility.MemCard;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

/// <summary>Quick race and split screen, from their main menu tiles with the keyboard.</summary>
[Collection("Game")]
public class QuickRaceFlowTests
{
	/// <summary>From the main menu's top left tile (the menu opens on the last one chosen): down to Split Screen, then right to Quick Race.</summary>
	static void ToTile(bool quick_race)
	{
		for (int i = 0; i < 3; i++) { BootedGame.Press(KeyCode.UpArrow); BootedGame.Press(KeyCode.LeftArrow); }
		BootedGame.Press(KeyCode.DownArrow);
		if (quick_race) BootedGame.Press(KeyCode.RightArrow);
	}

	static string RaceSettings()
	{
		return JsonConvert.SerializeObject(GSProxy.gameState.GetTrackSettingsData()) + JsonConvert.SerializeObject(GSProxy.playerState.GetSettingsData());
	}

	[Fact]
	public void Quick_race_goes_through_series_driver_and_track_and_keeps_its_race_settings()
	{
		using (BootedGame.PaidLicence())
		{
			Assert.True(BootedGame.ToMainMenu());
			ToTile(true);
			Step(KeyCode.Return, "Common_MachLeagueSelectionHandler");
			// Over to the next series and back to the first (the current league is kept for the tests after).
			BootedGame.Press(KeyCode.RightArrow);
			BootedGame.Press(KeyCode.LeftArrow);
			Step(KeyCode.Return, "Common_MachDriverSelectionHandler");
			Assert.Equal(LeagueType.CUP, LeagueManager.Instance.GetCurrentLeagueInfo().leagueType);
			BootedGame.Press(KeyCode.RightArrow);
			Step(KeyCode.Return, "Common_MachTrackSelectionHandler");
			PersonaId driver = GSProxy.gameState.GetSelectedDrivers()[0].base_persona_id;

			// The track screen's race settings (Y): the player tire wear (eighth row) changed and kept on leaving them.
			string before = RaceSettings();
			Step(KeyCode.Y, "Options_TabRootHandler");
			for (int i = 0; i < 7; i++) BootedGame.Press(KeyCode.DownArrow);
			BootedGame.Press(KeyCode.RightArrow);
			Step(KeyCode.Escape, "MachPopupHandler");
			Step(KeyCode.Return, "Common_MachTrackSelectionHandler");
			string changed = RaceSettings();
			Assert.NotEqual(before, changed);

			Step(KeyCode.Escape, "Common_MachDriverSelectionHandler");
			Step(KeyCode.Escape, "Common_MachLeagueSelectionHandler");
			Step(KeyCode.Escape, "Common_GridMainMenuHandler");
			Assert.True(BootedGame.Errors.Count == 0, string.Join("\n", BootedGame.Errors));

			// The settings and the driver come back from the user folder.
			Assert.True(BootedGame.Run(MemCardSystem.Load(), 6000));
			GSProxy.SetCurrentGameMode(GSProxy.GameMode.QUICK_RACE);
			Assert.Equal(changed, RaceSettings());
			Assert.Equal(driver, GSProxy.gameState.GetSelectedDrivers()[0].base_persona_id);
			GSProxy.SetCurrentGameMode(GSProxy.GameMode.MAIN_MENU);
		}
	}

	/// <summary>The second player's pad: the button the test holds.</summary>
	internal sealed class Pad : AffirmingInputDevice, IMGIInputDevice
	{
		public ControllerDigitalControlType? Held;
		void IMGIInputDevice.GetState(ref VirtualControllerState s) { if (Held is ControllerDigitalControlType b) s.SetButton(b, true); }

		public void Press(ControllerDigitalControlType button, string next)
		{
			Held = button;
			BootedGame.RunUntil(() => false, 10);
			Held = null;
			Assert.True(BootedGame.RunUntilTop(next), "expected " + next + ", on " + BootedGame.TopScreen);
		}
	}

	[Fact]
	public void Split_screen_takes_each_players_driver_from_their_own_device()
	{
		Pad pad = new Pad();
		InputSys.Global().RegisterDevice(pad);
		InputSys.Global().GetPlayerControls(1).AssociateDevice(pad);
		try
		{
			using (BootedGame.PaidLicence())
			{
				Assert.True(BootedGame.ToMainMenu());
				ToTile(false);
				Step(KeyCode.Return, "Common_MachLeagueSelectionHandler");
				Step(KeyCode.Return, "Common_MachDriverSelectionHandler");
				// Player one's Enter hands the driver screen to player two, whose pad accepts.
				BootedGame.Press(KeyCode.Return);
				BootedGame.RunUntil(() => false, 60);
				Assert.True(BootedGame.RunUntilTop("Common_MachDriverSelectionHandler"));
				pad.Press(ControllerDigitalControlType.SOUTH, "Common_MachTrackSelectionHandler");
				Assert.Equal(2, GSProxy.gameState.GetQuickRace().GetPlayerCount());
				Assert.NotNull(GSProxy.gameState.GetSelectedDrivers()[1].base_persona_id);

				// Back: to player two's driver screen, which player two leaves with the pad.
				Step(KeyCode.Escape, "Common_MachDriverSelectionHandler");
				pad.Press(ControllerDigitalControlType.EAST, "Common_MachDriverSelectionHandler");
				BootedGame.RunUntil(() => false, 60);
				Step(KeyCode.Escape, "Common_MachLeagueSelectionHandler");
				Step(KeyCode.Escape, "Common_GridMainMenuHandler");
				Assert.True(BootedGame.Errors.Count == 0, string.Join("\n", BootedGame.Errors));
			}
		}
		finally
		{
			InputSys.Global().ClearDeviceAssociations(pad);
			InputSys.Global().DeregisterDevice(pad);
		}
	}
}
