using static BootedGame;
using System;
using System.Collections.Generic;
using System.Reflection;
using DORNEMEX;
using DORNEMEX.GameState;
using DORNEMEX.Input;
using DORNEMEX.Platform.PC;
using DORNEMEX.UI.MachUI;
using DORNEMEX.Utility.MemCard;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The front end from the main menu and the title, with the keyboard: the keys, the shared popups, the upsell, options and news.</summary>
[Collection("Game, front end")]
public class FrontEndFlowTests
{
	/// <summary>From the main menu, the top-left tile (Challenges), the arrows given, then Enter.</summary>
	static void OpenTile(string tile, string next, params KeyCode[] arrows)
	{
		Assert.True(BootedGame.ToMainMenu());
		foreach (KeyCode k in new[] { KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.LeftArrow, KeyCode.LeftArrow, KeyCode.LeftArrow }) BootedGame.Press(k);
		foreach (KeyCode k in arrows) BootedGame.Press(k);
		Assert.Equal(tile, ScreenOf(TopScreen).GetValue<string>("GetSelectedPayload"));
		Step(KeyCode.Return, next);
	}

	static int Tab() { return ScreenOf(TopScreen).GetValue<int>("GetSelectedTab"); }

	/// <summary>Q back to that options tab (the options remember the last one).</summary>
	static void ToTab(int tab)
	{
		for (int i = 0; i < 10 && Tab() != tab; i++) BootedGame.Press(KeyCode.Q);
		Assert.Equal(tab, Tab());
	}

	/// <summary>From the main menu, the Options tile (two down from the top-left tile), on its first tab.</summary>
	static void OpenOptions()
	{
		OpenTile("OPTIONS", "Options_TabRootHandler", KeyCode.DownArrow, KeyCode.DownArrow);
		ToTab(0);
	}

	[Fact]
	public void The_news_tile_lists_the_articles_fetched_at_the_start()
	{
		using (BootedGame.PaidLicence())
		{
			// The news feed the program fetched at its start from the flow tests' service (Tests.Flow.FlowWebService): one article.
			OpenTile("NEWS_FEED", "Common_NewsHandler", KeyCode.RightArrow, KeyCode.DownArrow, KeyCode.DownArrow);
			Step(KeyCode.Escape, "Common_GridMainMenuHandler");
			Assert.Empty(BootedGame.Errors);
		}
	}

	[Fact]
	public void Unpaid_the_upsell_stays_on_enter_and_esc_goes_back_to_the_title()
	{
		using (BootedGame.PaidLicence()) Assert.True(BootedGame.ToMainMenu());
		// The store answers unpaid (no trial races left): past the title, the trial check's upsell.
		// Short Esc taps until the main menu takes one: held on into the title, Esc would quit the program there.
		Assert.True(BootedGame.RunUntil(() =>
		{
			Input.SetKey(KeyCode.Escape, true);
			UnityEngine.StandIn.Engine.Step();
			UnityEngine.StandIn.Engine.Step();
			Input.SetKey(KeyCode.Escape, false);
			return BootedGame.RunUntil(() => BootedGame.TopScreen != "Common_GridMainMenuHandler", 60);
		}, 20));
		Assert.True(BootedGame.RunUntilTop("Common_MachTitleHandler"), "on " + BootedGame.TopScreen);
		BootedGame.Press(KeyCode.Return);
		Assert.True(BootedGame.RunUntil(() => SceneManager.GetSceneByName("TrialUpSell").isLoaded, 1200));
		// Enter asks the store for its product page: nothing is bought, the upsell stays.
		BootedGame.Press(KeyCode.Return);
		Assert.True(SceneManager.GetSceneByName("TrialUpSell").isLoaded);
		BootedGame.Press(KeyCode.Escape);
		Assert.True(BootedGame.RunUntilTop("Common_MachTitleHandler", 6000), "on " + BootedGame.TopScreen);
		Assert.False(SceneManager.GetSceneByName("TrialUpSell").isLoaded);
		using (BootedGame.PaidLicence()) Assert.True(BootedGame.ToMainMenu());
		Assert.Empty(BootedGame.Errors);
	}

	[Fact]
	public void A_key_mapped_on_the_controller_mapping_page_is_saved_on_leaving_and_read_back()
	{
		using (BootedGame.PaidLicence())
		{
			OpenOptions();
			for (int i = 0; i < 4; i++) BootedGame.Press(KeyCode.E);
			// Up from the first control wraps to the last (replay: toggle music); Enter waits for its new key.
			BootedGame.Press(KeyCode.UpArrow);
			Step(KeyCode.Return, "Options_MapButton_PopupHandler");
			Step(KeyCode.H, "Options_TabRootHandler");
			ToTab(0);
			Step(KeyCode.Escape, "MachPopupHandler");
			Step(KeyCode.Return, "Common_GridMainMenuHandler");
			// Read back from the user folder (Config/User0Controls.cfg), as the next start does.
			IVirtualPCController vc = ((IPCPlatformFeatures)PlatformProxy.platformFeatures).GetPCControllerManager().GetVirtualController(0);
			vc.ClearDigitalMappingsForControl(ControllerDigitalControlType.REPLAY_TOGGLE_MUSIC);
			vc.LoadMappings();
			Assert.Contains(vc.GetDigitalMappings(), m => m.GetVirtualControl() == ControllerDigitalControlType.REPLAY_TOGGLE_MUSIC && m.GetControllerName() == "Keyboard" && m.GetControlName() == "H");
			Assert.Empty(BootedGame.Errors);
		}
	}

	static string SavedSettings() { return JsonConvert.SerializeObject(GSProxy.playerState.GetSettingsData()); }

	/// <summary>
	/// On the age verification tab: the date entry (today), down to its year row (it reopens on the row
	/// left selected), the year that many years back, accepted and confirmed.
	/// </summary>
	static bool AgeVerifiedWithBirthYearBack(int downs, int years)
	{
		Step(KeyCode.Return, "Options_AgeVerificationHandler");
		for (int i = 0; i < downs; i++) BootedGame.Press(KeyCode.DownArrow);
		for (int i = 0; i < years; i++) BootedGame.Press(KeyCode.LeftArrow);
		Step(KeyCode.Return, "MachPopupHandler");
		Step(KeyCode.Return, "Options_TabRootHandler");
		return GSProxy.playerState.GetSettingsData().playerAgeIsVerified;
	}

	[Fact]
	public void Options_changed_on_each_kind_of_page_are_saved_on_leaving_E_and_Q_page_the_tabs_and_the_age_gate_is_21()
	{
		using (BootedGame.PaidLicence())
		{
			OpenOptions();
			string before = SavedSettings();
			// A value on the driving, controller, visual and sound pages (tabs 1, 2, 5, 6; the adjust page's
			// rows are saved in the first-run test's expert settings). Player 1's device card goes to the
			// other device (of two, not wrapping) than the one chosen: the first-run test's wheel, a gamepad
			// when ToMainMenu went through the first run itself.
			KeyCode device = GSProxy.playerState.GetPerPlayerSettingsData(0).wheelHint ? KeyCode.LeftArrow : KeyCode.RightArrow;
			KeyCode[][] per_tab = { new KeyCode[0], new[] { KeyCode.RightArrow }, new[] { device }, new KeyCode[0], new KeyCode[0],
				new[] { KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.LeftArrow }, new[] { KeyCode.RightArrow } };
			for (int tab = 0; tab < per_tab.Length; tab++)
			{
				Assert.Equal(tab, Tab());
				foreach (KeyCode k in per_tab[tab]) BootedGame.Press(k);
				BootedGame.Press(KeyCode.E);
			}
			// Q pages back one tab.
			BootedGame.Press(KeyCode.Q);
			Assert.Equal(per_tab.Length - 1, Tab());
			// Leaving asks to save the changes; Enter saves them.
			Step(KeyCode.Escape, "MachPopupHandler");
			Step(KeyCode.Return, "Common_GridMainMenuHandler");
			string saved = SavedSettings();
			var changed = new List<string>();
			foreach (var p in JObject.Parse(before).Properties()) if (!JToken.DeepEquals(p.Value, JObject.Parse(saved)[p.Name])) changed.Add(p.Name);
			// The first save of the sound page names the default spotter ("" until then).
			if ((string)JObject.Parse(before)["spotter"] == "") changed.Remove("spotter");
			Assert.Equal(new[] { "musicVolume", "VSync", "drivingAidsPreset", "perPlayerSettings" }, changed);

			// Read back from the user folder, as the next start does.
			JsonConvert.PopulateObject(before, GSProxy.playerState.GetSettingsData(), new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace });
			Assert.True(BootedGame.Run(MemCardSystem.Load(), 6000));
			Assert.Equal(saved, SavedSettings());

			// The age verification tab: a birthday 20 years back is refused, 21 years back accepted.
			OpenOptions();
			for (int i = 0; i < 7; i++) BootedGame.Press(KeyCode.E);
			Assert.False(AgeVerifiedWithBirthYearBack(2, 20));
			Assert.True(AgeVerifiedWithBirthYearBack(0, 21));
			// The options keep the last tab for the next visit (the career's options too): back to the first.
			ToTab(0);
			Assert.True(BootedGame.ToMainMenu());
			Assert.Empty(BootedGame.Errors);
		}
	}

	/// <summary>On the adjust tab, up to its preset row, Enter: the presets on the current one; the arrow, Enter; leaving saves.</summary>
	static Settings.Experience PresetPicked(KeyCode arrow)
	{
		OpenOptions();
		IMachScreen adjust = UnityEngine.Object.FindObjectOfType<DORNEMEX.UI.Screens.Options_MachAdjustSettings.Options_MachAdjustSettings>();
		for (int i = 0; i < 20 && adjust.GetValue<string>("CurrentSelection") != "Difficulty Preset"; i++)
			BootedGame.Press(KeyCode.UpArrow);
		Step(KeyCode.Return, "Options_MachDifficultySelectionHandler");
		BootedGame.Press(arrow);
		Step(KeyCode.Return, "Options_TabRootHandler");
		Step(KeyCode.Escape, "MachPopupHandler");
		Step(KeyCode.Return, "Common_GridMainMenuHandler");
		return GSProxy.playerState.GetSettingsData().experience;
	}

	[Fact]
	public void A_difficulty_preset_picked_on_the_adjust_page_is_saved_on_leaving()
	{
		using (BootedGame.PaidLicence())
		{
			// A neighbouring preset (the first run chose expert: the one before it), then the first again.
			Settings.Experience was = GSProxy.playerState.GetSettingsData().experience;
			int step = was == Settings.Experience.Casual ? 1 : -1;
			Assert.Equal(was + step, PresetPicked(step > 0 ? KeyCode.RightArrow : KeyCode.LeftArrow));
			Assert.Equal(was, PresetPicked(step > 0 ? KeyCode.LeftArrow : KeyCode.RightArrow));
			Assert.Empty(BootedGame.Errors);
		}
	}

	[Fact]
	public void P_on_player_2s_controller_page_tests_player_2s_controller_not_the_keyboards_W()
	{
		using (BootedGame.PaidLicence())
		{
			OpenOptions();
			// Player 2's controller page: Enter keeps its device, P tests it; its throttle reads player 2, so player 1's W leaves it at 0.
			for (int i = 0; i < 3; i++) BootedGame.Press(KeyCode.E);
			BootedGame.Press(KeyCode.Return);
			Step(KeyCode.P, "TestInput_PopupHandler");
			FieldInfo slider = typeof(DORNEMEX.UI.Screens.Popups.TestInput_Popup.TestInput_Popup).GetField("m_throttle_slider", BindingFlags.NonPublic | BindingFlags.Instance);
			Func<float> throttle = () => ((DORNEMEX.UI.Elements.MUI_Slider)slider.GetValue(UnityEngine.Object.FindObjectOfType<DORNEMEX.UI.Screens.Popups.TestInput_Popup.TestInput_Popup>())).selectedAmt;
			Assert.Equal(0f, throttle());
			Input.SetKey(KeyCode.W, true);
			Assert.False(BootedGame.RunUntil(() => throttle() != 0f, 120), "throttle " + throttle());
			Input.SetKey(KeyCode.W, false);
			Step(KeyCode.Escape, "Options_TabRootHandler");
			ToTab(0);
			Step(KeyCode.Escape, "Common_GridMainMenuHandler");
			Assert.Empty(BootedGame.Errors);
		}
	}
}

/// <summary>
/// The same booted program, after the "Game" collection (see FlowOrder): these tests go back through the
/// title (which reloads the save) and leave the options' remembered tab and rows, which the career
/// test's keys take as they are after a fresh first run.
/// </summary>
[CollectionDefinition("Game, front end")]
public sealed class FrontEndCollection : ICollectionFixture<BootedGame> { }
