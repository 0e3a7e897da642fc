using System.Collections.Generic;
using System.Reflection;
using DORNEMEX.GameState;
using DORNEMEX.UI.MachUI;
using DORNEMEX.Utility.MemCard;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The front end from the main menu and the title, with the keyboard: the keys, the shared popups, the upsell, options and news.</summary>
[Collection("Game")]
public class FrontEndFlowTests
{
	static void Step(KeyCode key, string next, int max_frames = 3000)
	{
		BootedGame.Press(key);
		Assert.True(BootedGame.RunUntilTop(next, max_frames), "expected " + next + ", on " + BootedGame.TopScreen);
	}

	static IMachScreen TopScreenOf()
	{
		FieldInfo f = typeof(MachUIWindowManager).GetField("m_screen_handler_stack", BindingFlags.NonPublic | BindingFlags.Instance);
		return ((Stack<IMachScreenHandler>)f.GetValue(MachUIWindowManager.Instance)).Peek().GetScreen();
	}

	/// <summary>From the main menu, the top-left tile (Challenges), the arrows given, then Enter.</summary>
	static void OpenTile(string tile, string next, params KeyCode[] arrows)
	{
		Assert.True(BootedGame.ToMainMenu());
		foreach (KeyCode k in new[] { KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.LeftArrow, KeyCode.LeftArrow, KeyCode.LeftArrow }) BootedGame.Press(k);
		foreach (KeyCode k in arrows) BootedGame.Press(k);
		Assert.Equal(tile, TopScreenOf().GetValue<string>("GetSelectedPayload"));
		Step(KeyCode.Return, next);
	}

	static int Tab() { return TopScreenOf().GetValue<int>("GetSelectedTab"); }

	[Fact]
	public void E_and_Q_page_the_options_tabs()
	{
		using (BootedGame.PaidLicence())
		{
			OpenTile("OPTIONS", "Options_TabRootHandler", KeyCode.DownArrow, KeyCode.DownArrow);
			Assert.Equal(0, Tab());
			BootedGame.Press(KeyCode.E);
			Assert.Equal(1, Tab());
			BootedGame.Press(KeyCode.E);
			BootedGame.Press(KeyCode.Q);
			Assert.Equal(1, Tab());
			Assert.True(BootedGame.ToMainMenu());
			Assert.Empty(BootedGame.Errors);
		}
	}

	[Fact]
	public void With_no_web_service_the_connection_popup_reports_it_and_the_news_tile_shows_no_articles()
	{
		using (BootedGame.PaidLicence())
		{
			// The shared progress popup (Common_MachBasicScreen): connecting, then its error, which Enter closes.
			OpenTile("MULTIPLAYER", "Multiplayer_ConnectionHandler", KeyCode.RightArrow, KeyCode.RightArrow);
			Assert.True(BootedGame.RunUntil(() => { BootedGame.Press(KeyCode.Return); return BootedGame.TopScreen != "Multiplayer_ConnectionHandler"; }, 100));
			// The shared popup (MachPopup): the news feed has no articles.
			OpenTile("NEWS_FEED", "MachPopupHandler", KeyCode.RightArrow, KeyCode.DownArrow, KeyCode.DownArrow);
			Step(KeyCode.Return, "Common_GridMainMenuHandler");
			Assert.Empty(BootedGame.Errors);
		}
	}

	[Fact]
	public void Unpaid_the_upsell_stays_on_enter_and_esc_goes_back_to_the_title()
	{
		using (BootedGame.PaidLicence()) Assert.True(BootedGame.ToMainMenu());
		// The store answers unpaid (no trial races left): past the title, the trial check's upsell.
		// A short Esc: held on into the title, it would quit the program there.
		Input.SetKey(KeyCode.Escape, true);
		UnityEngine.StandIn.Engine.Step();
		Input.SetKey(KeyCode.Escape, false);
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
}
