using static BootedGame;
using System.Collections.Generic;
using DORNEMEX;
using DORNEMEX.CarManager;
using DORNEMEX.GameState;
using DORNEMEX.UI.PaintKitTextureBuilder;
using DORNEMEX.Utility.MemCard;
using UnityEngine;
using Xunit;

/// <summary>My Driver (the character creator) and My Cars (the paint kit) from their main menu tiles, with the keyboard.</summary>
[Collection("Game")]
public class CreatorFlowTests
{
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

	/// <summary>From the Career tile: down to Quick Race, right that many tiles (My Driver, then My Cars), Enter.</summary>
	static void OpenRightOfQuickRace(int rights, string next)
	{
		BootedGame.Press(KeyCode.DownArrow);
		for (int i = 0; i < rights; i++) BootedGame.Press(KeyCode.RightArrow);
		Step(KeyCode.Return, next);
	}

	/// <summary>Leaving with changes asks to save them; Enter saves, back on the main menu.</summary>
	static void SaveOnLeaving()
	{
		Step(KeyCode.Escape, "MachPopupHandler");
		Step(KeyCode.Return, "Common_GridMainMenuHandler");
	}

	[Fact]
	public void My_driver_changes_head_and_skin_tone_and_saves_them()
	{
		using (BootedGame.PaidLicence())
		{
			Assert.True(BootedGame.ToMainMenu());
			string before = Driver();
			OpenRightOfQuickRace(1, "Common_CharacterCreatorHandler");
			int skin = DORNEMEXColorPickerColor.MakeDefault(CharacterCreatorConstructorType.Skin).color_idx;
			List<string> awards = Awards(() =>
			{
				// The first page opens on the head shape: the next shape, saved; the skin tone
				// is still the default the code made.
				BootedGame.Press(KeyCode.RightArrow);
				SaveOnLeaving();
				Assert.Equal(skin, CareerCharacterState.GetCharacterState().SkinTone.color_idx);
				// Again, down to the skin tone, whose colour picker takes the tone above (skin has no shades).
				Assert.True(BootedGame.ToMainMenu());
				OpenRightOfQuickRace(1, "Common_CharacterCreatorHandler");
				for (int i = 0; i < 3; i++) BootedGame.Press(KeyCode.DownArrow);
				BootedGame.Press(KeyCode.Return);
				BootedGame.Press(KeyCode.UpArrow);
				BootedGame.Press(KeyCode.Return);
				SaveOnLeaving();
			});
			Assert.Empty(BootedGame.Errors);
			Assert.Contains("Achievement completed: CREATE_CHARACTER", awards);
			Assert.Equal(skin - 1, CareerCharacterState.GetCharacterState().SkinTone.color_idx);

			string saved = Driver();
			Assert.NotEqual(before, saved);
			Assert.False(CareerCharacterState.IsDefaultCharacter());
			Assert.True(BootedGame.Run(MemCardSystem.Load(), 6000));
			Assert.Equal(saved, Driver());
		}
	}

	/// <summary>The current series' kit: its make, base colour (colour/shade), number, rim style, paint scheme and first stripe's colour.</summary>
	static string Kit()
	{
		var pk = GSProxy.playerState.GetPaintKitDefinition(LeagueManager.Instance.GetCurrentLeagueInfo().leagueType);
		return pk.model + " " + pk.base_color.color_idx + "/" + pk.base_color.shading_idx + " #" + pk.car_number + " " + pk.rim_style
			+ " " + pk.pinstripe.idx_in_set + " " + pk.pinstripe1_start.color_idx + "/" + pk.pinstripe1_start.shading_idx;
	}

	[Fact]
	public void My_cars_paints_the_base_colour_takes_a_scheme_and_its_stripe_colour_sets_number_rim_and_a_decal_saves_the_kit_and_shows_it_on_the_custom_car()
	{
		using (BootedGame.PaidLicence())
		{
			Assert.True(BootedGame.ToMainMenu());
			LeagueType series = LeagueManager.Instance.GetCurrentLeagueInfo().leagueType;
			string[] before = Kit().Split(' ');
			bool given = ((DORNEMEX.Platform.PC.PCPlatAchievements)PlatformProxy.platformUserFeatures.GetAchievements()).IsCompleted(AwardType.CUSTOM_CAR_CREATED);
			OpenRightOfQuickRace(2, "Common_PaintKitHandler");
			List<string> awards = Awards(() =>
			{
				// The style page opens on the paint scheme, none: Right takes the first scheme, whose one
				// stripe shows its colour row below the base paint. Down to the base paint, its colour
				// picker: the colour above, accepted (the picker is done on it: the next Up and Enter are
				// the menu's); down to the stripe's row, the same.
				foreach (KeyCode k in new[] { KeyCode.RightArrow, KeyCode.DownArrow, KeyCode.Return, KeyCode.UpArrow, KeyCode.Return }) BootedGame.Press(k);
				foreach (KeyCode k in new[] { KeyCode.DownArrow, KeyCode.Return, KeyCode.UpArrow, KeyCode.Return }) BootedGame.Press(k);
				// Down past the other stripes' hidden rows to the number, the next one; down past its
				// fill to the rim style, the next one.
				foreach (KeyCode k in new[] { KeyCode.DownArrow, KeyCode.RightArrow, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.RightArrow }) BootedGame.Press(k);
				// The decals page opens on the hood: its picker, the next decal set, its first decal.
				foreach (KeyCode k in new[] { KeyCode.E, KeyCode.Return, KeyCode.E, KeyCode.DownArrow, KeyCode.Return }) BootedGame.Press(k);
				SaveOnLeaving();
			});
			Assert.Empty(BootedGame.Errors);
			// Given on the first save of a kit (unless an earlier test's save gave it).
			Assert.True(given || awards.Contains("Achievement completed: CUSTOM_CAR_CREATED"));

			// The base colour, the number, the rim style, the scheme (the first) and its stripe's colour changed.
			string saved = Kit();
			for (int i = 1; i < 6; i++) Assert.NotEqual(before[i], saved.Split(' ')[i]);
			Assert.Equal("0", saved.Split(' ')[4]);
			var kit = GSProxy.playerState.GetPaintKitDefinition(series);
			// The second decal set is the name table's flags, in the first bundle.
			Assert.Equal("0:1:0", kit.decals[0].asset_bundle_idx + ":" + kit.decals[0].set + ":" + kit.decals[0].idx_in_set);

			// The car shown on leaving is the custom car, on the texture the saved kit was built on.
			ICarAppearance car = CarAppearanceManager.GetCarAppearance(CarAppearanceId.GetLocalCustomAppearanceId(series));
			Assert.Same(PaintKitCarTextureBuilder.Instance.GetRenderedCarTexture(series), car.paintjob);

			Assert.True(BootedGame.Run(MemCardSystem.Load(), 6000));
			Assert.Equal(saved, Kit());
		}
	}

	/// <summary>On the series page: the series picker, the series below or above, then the make below.</summary>
	static void SwitchSeries(KeyCode series, bool next_make, LeagueType league)
	{
		BootedGame.Press(KeyCode.Q);
		BootedGame.Press(KeyCode.Return);
		BootedGame.Press(series);
		BootedGame.Press(KeyCode.Return);
		if (next_make) BootedGame.Press(KeyCode.DownArrow);
		Step(KeyCode.Return, "MachPopupHandler");
		BootedGame.Press(KeyCode.Return);
		// The paint kit opens again on the new series' car.
		Assert.True(BootedGame.RunUntil(() => LeagueManager.Instance.GetCurrentLeagueInfo().leagueType == league));
		Assert.True(BootedGame.RunUntilTop("Common_PaintKitHandler"));
	}

	[Fact]
	public void My_cars_switches_series_and_make_and_saves_the_new_make()
	{
		using (BootedGame.PaidLicence())
		{
			Assert.True(BootedGame.ToMainMenu());
			CarModel make = GSProxy.playerState.GetPaintKitDefinition(LeagueType.XFINITY).model;
			OpenRightOfQuickRace(2, "Common_PaintKitHandler");
			SwitchSeries(KeyCode.DownArrow, true, LeagueType.XFINITY);
			// The make differs from the one saved for the series: leaving asks to save it.
			SaveOnLeaving();
			Assert.Equal((CarModel)(((int)make + 1) % 3), GSProxy.playerState.GetPaintKitDefinition(LeagueType.XFINITY).model);

			// Back to the first series on its saved make, which leaves without asking.
			BootedGame.Press(KeyCode.Return);
			Assert.True(BootedGame.RunUntilTop("Common_PaintKitHandler"));
			SwitchSeries(KeyCode.UpArrow, false, LeagueType.CUP);
			Step(KeyCode.Escape, "Common_GridMainMenuHandler");
			Assert.Empty(BootedGame.Errors);
		}
	}
}
