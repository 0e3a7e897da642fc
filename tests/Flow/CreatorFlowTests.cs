using System.Collections.Generic;
using DORNEMEX.GameState;
using DORNEMEX.Utility.MemCard;
using UnityEngine;
using Xunit;

/// <summary>My Driver (the character creator) and My Cars (the paint kit) from their main menu tiles, with the keyboard.</summary>
[Collection("Game")]
public class CreatorFlowTests
{
	static void Step(KeyCode key, string next)
	{
		BootedGame.Press(key);
		Assert.True(BootedGame.RunUntilTop(next), "expected " + next + ", on " + BootedGame.TopScreen);
	}

	/// <summary>The log lines that report an award given while the action runs.</summary>
	static List<string> Awards(System.Action action)
	{
		var awards = new List<string>();
		Application.LogCallback log = (c, s, t) => { if (c.StartsWith("Achievement completed")) awards.Add(c); };
		Application.logMessageReceived += log;
		try { action(); }
		finally { Application.logMessageReceived -= log; }
		return awards;
	}

	static string Driver()
	{
		var cs = CareerCharacterState.GetCharacterState();
		return cs.GetSelectedHeadShape() + " " + cs.SkinTone.color_idx + "/" + cs.SkinTone.shading_idx;
	}

	[Fact]
	public void My_driver_changes_head_and_skin_tone_and_saves_them()
	{
		using (BootedGame.PaidLicence())
		{
			Assert.True(BootedGame.ToMainMenu());
			string before = Driver();
			// From the Career tile: down to Quick Race, right to My Driver.
			BootedGame.Press(KeyCode.DownArrow);
			BootedGame.Press(KeyCode.RightArrow);
			Step(KeyCode.Return, "Common_CharacterCreatorHandler");
			List<string> awards = Awards(() =>
			{
				// The first page opens on the head shape: the next shape, then down to the skin
				// tone, whose colour picker takes the tone above (skin has no shades).
				BootedGame.Press(KeyCode.RightArrow);
				for (int i = 0; i < 3; i++) BootedGame.Press(KeyCode.DownArrow);
				BootedGame.Press(KeyCode.Return);
				BootedGame.Press(KeyCode.UpArrow);
				BootedGame.Press(KeyCode.Return);
				// Leaving with changes asks to save them; Enter saves.
				Step(KeyCode.Escape, "MachPopupHandler");
				Step(KeyCode.Return, "Common_GridMainMenuHandler");
			});
			Assert.Empty(BootedGame.Errors);
			Assert.Contains("Achievement completed: CREATE_CHARACTER", awards);

			string saved = Driver();
			Assert.NotEqual(before, saved);
			Assert.False(CareerCharacterState.IsDefaultCharacter());
			Assert.True(BootedGame.Run(MemCardSystem.Load(), 6000));
			Assert.Equal(saved, Driver());
		}
	}

	static string Kit()
	{
		var pk = GSProxy.playerState.GetPaintKitDefinition(LeagueManager.Instance.GetCurrentLeagueInfo().leagueType);
		return pk.model + " " + pk.base_color.color_idx + "/" + pk.base_color.shading_idx + " #" + pk.car_number;
	}

	[Fact]
	public void My_cars_paints_the_base_colour_and_saves_the_scheme()
	{
		using (BootedGame.PaidLicence())
		{
			Assert.True(BootedGame.ToMainMenu());
			string before = Kit();
			// From the Career tile: down to Quick Race, right past My Driver to My Cars.
			BootedGame.Press(KeyCode.DownArrow);
			BootedGame.Press(KeyCode.RightArrow);
			BootedGame.Press(KeyCode.RightArrow);
			Step(KeyCode.Return, "Common_PaintKitHandler");
			List<string> awards = Awards(() =>
			{
				// The style page opens on the paint scheme: down to the base paint, its colour
				// picker: the colour above, then the shade above it.
				BootedGame.Press(KeyCode.DownArrow);
				BootedGame.Press(KeyCode.Return);
				BootedGame.Press(KeyCode.UpArrow);
				BootedGame.Press(KeyCode.Return);
				BootedGame.Press(KeyCode.UpArrow);
				BootedGame.Press(KeyCode.Return);
				Step(KeyCode.Escape, "MachPopupHandler");
				Step(KeyCode.Return, "Common_GridMainMenuHandler");
			});
			Assert.Empty(BootedGame.Errors);
			Assert.Contains("Achievement completed: CUSTOM_CAR_CREATED", awards);

			string saved = Kit();
			Assert.NotEqual(before, saved);
			Assert.True(BootedGame.Run(MemCardSystem.Load(), 6000));
			Assert.Equal(saved, Kit());
		}
	}
}
