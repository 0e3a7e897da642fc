using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DORNEMEX;
using DORNEMEX.GameState;
using DORNEMEX.UI.MachUI;
using DORNEMEX.Utility.MemCard;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>The career from the main menu's Career tile, with the keyboard.</summary>
[Collection("Game")]
public class CareerFlowTests
{
	static void Step(KeyCode key, string next, int wait = 150)
	{
		// Some career screens animate a while before they take input (the news headlines wait two seconds).
		Wait(wait);
		BootedGame.Press(key);
		Assert.True(BootedGame.RunUntilTop(next), "expected " + next + ", on " + BootedGame.TopScreen + " " + string.Join("\n", BootedGame.Errors));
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

	/// <summary>A key pressed for a few frames only (the text entry takes Enter held, so a longer press goes on to the screen under it).</summary>
	static void Tap(KeyCode key, int frames)
	{
		Input.SetKey(key, true);
		for (int i = 0; i < frames; i++) Engine.Step();
		Input.SetKey(key, false);
	}

	/// <summary>In the career's character creator, on its first row: the first name typed in its text entry.</summary>
	static void EnterFirstName(params KeyCode[] letters)
	{
		Wait(150);
		Tap(KeyCode.Return, 3);
		Assert.True(BootedGame.RunUntilTop("PCTextInputPopupHandler"), "on " + BootedGame.TopScreen);
		foreach (KeyCode k in letters) BootedGame.Press(k);
		// The entry reads the keyboard itself: one frame of Enter, let go before the menus hear it.
		Tap(KeyCode.Return, 1);
		Assert.True(BootedGame.RunUntilTop("Common_CharacterCreatorHandler"));
	}

	static void Wait(int frames) { BootedGame.RunUntil(() => false, frames); }

	/// <summary>What the career state reads, in career mode as the main menu reads it (the mode is put back).</summary>
	static T InCareer<T>(System.Func<ICareerProgress, T> read)
	{
		GSProxy.GameMode mode = GSProxy.GetCurrentGameMode();
		GSProxy.SetCurrentGameMode(GSProxy.GameMode.CAREER);
		T value = read(GSProxy.gameState.GetCareerProgress());
		GSProxy.SetCurrentGameMode(mode);
		return value;
	}

	/// <summary>A career left by an earlier test is reset from the main menu (Y on the Career tile, accepted).</summary>
	static void ResetCareer()
	{
		if (!InCareer(cp => cp.IsCareerInProgress())) return;
		Step(KeyCode.Y, "MachPopupHandler");
		Step(KeyCode.Return, "Common_GridMainMenuHandler");
		Assert.False(InCareer(cp => cp.IsCareerInProgress()));
	}

	static string Saved()
	{
		return InCareer(cp => cp.IsCareerInProgress() + " " + ((CareerProgress)cp).GetCharacterFirstName() + " " + ((CareerProgress)cp).GetCharacterLastName() + " " + cp.GetCareerPlayerState().GetMoney() + " " + cp.GetIntroSeries());
	}

	[Fact]
	public void Career_options_from_the_intro_hub_saves_a_change()
	{
		using (BootedGame.PaidLicence())
		{
			Assert.True(BootedGame.ToMainMenu());
			ResetCareer();
			string before = CareerSettings();
			// The Career tile is the main menu's first, right of the top-left tile (the menu keeps the last tile chosen).
			foreach (KeyCode k in new[] { KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.LeftArrow, KeyCode.LeftArrow, KeyCode.LeftArrow, KeyCode.RightArrow }) BootedGame.Press(k);
			Step(KeyCode.Return, "Career_IntroHubHandler");
			// The hub's tiles: Start My Career, Career Options, Custom Start.
			BootedGame.Press(KeyCode.RightArrow);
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

	/// <summary>
	/// From the main menu, a new career by Custom Start in the series right of the first (the Career
	/// tile, Custom Start, the series, Start My Career, the creator with a first name typed, the
	/// series' news and agent, joining a team), to the hub over its incentive offer and tutorial.
	/// </summary>
	static void NewCareerToHub()
	{
		Assert.True(BootedGame.ToMainMenu());
		ResetCareer();
		Step(KeyCode.Return, "Career_IntroHubHandler");
		BootedGame.Press(KeyCode.RightArrow);
		BootedGame.Press(KeyCode.RightArrow);
		Step(KeyCode.Return, "Career_CustomStartSelectHandler");
		BootedGame.Press(KeyCode.RightArrow);
		Step(KeyCode.Return, "Career_IntroHubHandler");
		BootedGame.Press(KeyCode.LeftArrow);
		BootedGame.Press(KeyCode.LeftArrow);
		Step(KeyCode.Return, "Common_CharacterCreatorHandler");
		EnterFirstName(KeyCode.A, KeyCode.N, KeyCode.N);
		Step(KeyCode.X, "MachPopupHandler");
		Step(KeyCode.Return, "Career_NewsHeadlinesHandler");
		// The series' news and its agent, then the team: join one, its contract, the seat it offers.
		Step(KeyCode.Return, "Career_AgentHandler");
		Step(KeyCode.Return, "Career_AgentHandler");
		Step(KeyCode.Return, "Career_PostSeasonSplashHandler");
		Step(KeyCode.Return, "Career_JoinOrOwnHandler");
		Step(KeyCode.Return, "Career_ContractCommitmentHandler");
		Step(KeyCode.Return, "Career_TeamMemberReplacementSelectionHandler");
		Step(KeyCode.Return, "MachPopupHandler");
		Step(KeyCode.Return, "Career_PostSeasonConfirmHandler");
		Step(KeyCode.Return, "Career_AgentHandler");
		Step(KeyCode.Return, "Career_AgentHandler");
		// The hub opens with the incentive offer and its tutorial over it.
		Step(KeyCode.Return, "BaseTutorialScreenHandler");
		Step(KeyCode.Return, "Career_IncentiveSelection_PopupHandler");
		Step(KeyCode.Return, "Career_TabRootHandler");
	}

	[Fact]
	public void Start_my_career_creates_the_driver_with_its_name_and_saves_the_new_career()
	{
		using (BootedGame.PaidLicence())
		{
			Assert.True(BootedGame.ToMainMenu());
			ResetCareer();
			Step(KeyCode.Return, "Career_IntroHubHandler");
			// Start My Career: the character creator in career mode, its first row the first name,
			// whose text entry takes typed letters (a short press: the entry accepts on Enter held).
			Step(KeyCode.Return, "Common_CharacterCreatorHandler");
			EnterFirstName(KeyCode.D, KeyCode.A, KeyCode.L, KeyCode.E);
			// X leaves a career's creator; Enter saves the driver, the new career starts with the news.
			Step(KeyCode.X, "MachPopupHandler");
			Step(KeyCode.Return, "Career_NewsHeadlinesHandler");
			Assert.Empty(BootedGame.Errors);
			string saved = Saved();
			Assert.StartsWith("True dale ", saved);
			// Backing out of the headlines leaves the career (it goes on to its first race otherwise).
			Step(KeyCode.Escape, "Common_GridMainMenuHandler");
			// Left, the career is put away (its player state no longer read); the user folder holds it.
			string menu = Saved();
			Assert.True(BootedGame.Run(MemCardSystem.Load(), 6000));
			Assert.Equal(menu, Saved());
			Assert.StartsWith("True ", menu);
			Assert.Empty(BootedGame.Errors);
		}
	}

	[Fact]
	public void Custom_start_begins_the_career_in_the_chosen_series_and_opens_the_hub_on_it_after_a_load()
	{
		using (BootedGame.PaidLicence())
		{
			NewCareerToHub();
			Assert.Empty(BootedGame.Errors);
			LeagueType series = LeagueManager.Instance.GetCurrentLeagueInfo().leagueType;
			string hub = Saved();
			Step(KeyCode.Escape, "Common_GridMainMenuHandler");

			// Read back from the user folder, the Career tile opens the saved career's hub in its series.
			Assert.True(BootedGame.Run(MemCardSystem.Load(), 6000));
			Step(KeyCode.Return, "Career_TabRootHandler");
			Assert.Equal(series, LeagueManager.Instance.GetCurrentLeagueInfo().leagueType);
			Assert.Equal(hub, Saved());
			Assert.StartsWith("True ann ", hub);
			Step(KeyCode.Escape, "Common_GridMainMenuHandler");
			Assert.Empty(BootedGame.Errors);
		}
	}

	/// <summary>The player's standings points, money and the season's current event, as the hub shows them.</summary>
	static string Season()
	{
		return InCareer(cp =>
		{
			ISeasonProgress season = cp.GetCurrentSeasonProgress();
			int points = season.GetCurrentStandingsInfo().First(s => s.participantId == season.GetPlayerParticipantId()).championshipPoints;
			return season.GetCurrentEventIdx() + " " + points + " " + cp.GetCareerPlayerState().GetMoney();
		});
	}

	/// <summary>
	/// Y on the hub's event tab simulates the race after a confirmation; its summary, then what the
	/// race brought (an incentive contract's end), the calendar, each taken with Enter, back to the hub.
	/// </summary>
	static List<string> SimulateRace()
	{
		Step(KeyCode.Y, "MachPopupHandler");
		Step(KeyCode.Return, "Career_RaceSummary_PopupHandler");
		var popups = new List<string>();
		for (int i = 0; i < 20; i++)
		{
			// The hub shows between the popups for a while: back when it stays on top.
			int settled = 0;
			BootedGame.RunUntil(() => (settled = BootedGame.TopScreen == "Career_TabRootHandler" ? settled + 1 : 0) > 300 || (BootedGame.TopScreen != "Career_TabRootHandler" && BootedGame.TopScreen != ""), 1200);
			if (settled > 300) return popups;
			Wait(450);
			popups.Add(BootedGame.TopScreen);
			// A new contract offer: Continue (its second choice) stays on the event tab.
			if (BootedGame.TopScreen == "Career_NewContractHandler") BootedGame.Press(KeyCode.DownArrow);
			BootedGame.Press(KeyCode.Return);
		}
		Assert.Fail("on " + BootedGame.TopScreen + " after " + string.Join(", ", popups) + " " + string.Join("\n", BootedGame.Errors));
		return popups;
	}

	[Fact]
	public void Simulated_race_from_the_hub_pays_and_scores_and_the_career_is_saved()
	{
		using (BootedGame.PaidLicence())
		{
			NewCareerToHub();
			string before = Season();
			Assert.Contains("Career_Calendar_PopupHandler", SimulateRace());
			string after = Season();
			string[] b = before.Split(' '), a = after.Split(' ');
			Assert.Equal(int.Parse(b[0]) + 1, int.Parse(a[0]));
			Assert.True(int.Parse(a[1]) > int.Parse(b[1]), before + " -> " + after);
			Assert.True(int.Parse(a[2]) > int.Parse(b[2]), before + " -> " + after);
			Step(KeyCode.Escape, "Common_GridMainMenuHandler");

			Assert.True(BootedGame.Run(MemCardSystem.Load(), 6000));
			Step(KeyCode.Return, "Career_TabRootHandler");
			Assert.Equal(after, Season());
			Step(KeyCode.Escape, "Common_GridMainMenuHandler");
			Assert.Empty(BootedGame.Errors);
		}
	}

	[Fact]
	public void After_the_last_race_the_post_season_begins_the_next_season_and_it_is_saved()
	{
		using (BootedGame.PaidLicence())
		{
			NewCareerToHub();
			int season = InCareer(cp => cp.GetCurrentSeasonCount());
			for (int i = 0; i < 3; i++) SimulateRace();
			// The last race of the season leads into the post season: the agent, the splash, join a
			// team, its contract and seat, the summary, the agent's new season, the hub on it.
			List<string> post = SimulateRace();
			Assert.Contains("Career_PostSeasonSplashHandler", post);
			Assert.Contains("Career_PostSeasonConfirmHandler", post);
			Assert.Equal(season + 1, InCareer(cp => cp.GetCurrentSeasonCount()));
			string next = Season();
			Assert.StartsWith("0 0 ", next);
			Step(KeyCode.Escape, "Common_GridMainMenuHandler");

			Assert.True(BootedGame.Run(MemCardSystem.Load(), 6000));
			Step(KeyCode.Return, "Career_TabRootHandler");
			Assert.Equal(season + 1, InCareer(cp => cp.GetCurrentSeasonCount()));
			Assert.Equal(next, Season());
			Step(KeyCode.Escape, "Common_GridMainMenuHandler");
			Assert.Empty(BootedGame.Errors);
		}
	}

	/// <summary>The hub's selected tab (its payload: event 0, then work plan, team management, team driver, standings, future plans, about me).</summary>
	static int Tab()
	{
		FieldInfo f = typeof(MachUIWindowManager).GetField("m_screen_handler_stack", BindingFlags.NonPublic | BindingFlags.Instance);
		foreach (IMachScreenHandler h in (Stack<IMachScreenHandler>)f.GetValue(MachUIWindowManager.Instance))
			if (h.GetType().Name == "Career_TabRootHandler") return h.GetScreen().GetValue<int>("GetSelectedTab");
		return -1;
	}

	[Fact]
	public void Hub_tabs_on_the_bumpers_open_their_screens_and_about_me_renames_the_driver()
	{
		using (BootedGame.PaidLicence())
		{
			NewCareerToHub();
			// A driver of a team the player does not own: event, team driver, standings, future plans, about me.
			Assert.Equal(0, Tab());
			var tabs = new List<int>();
			for (int i = 0; i < 3; i++) { BootedGame.Press(KeyCode.E); Wait(100); tabs.Add(Tab()); }
			Assert.Equal(new[] { 3, 4, 5 }, tabs);
			// Future plans: Y the selected team's interest, X the sponsors'.
			Step(KeyCode.Y, "Career_TeamInterestHandler");
			Step(KeyCode.Escape, "Career_TabRootHandler");
			Step(KeyCode.X, "Career_SponsorInterestHandler");
			Step(KeyCode.Escape, "Career_TabRootHandler");
			BootedGame.Press(KeyCode.Q);
			Assert.Equal(4, Tab());
			BootedGame.Press(KeyCode.E);
			// About me, its tutorial first: Enter the reputation, P the stats, X the driver.
			Step(KeyCode.E, "BaseTutorialScreenHandler");
			Step(KeyCode.Return, "Career_TabRootHandler");
			Assert.Equal(6, Tab());
			Step(KeyCode.Return, "Career_ReputationHandler");
			Step(KeyCode.Escape, "Career_TabRootHandler");
			Step(KeyCode.P, "Career_StatsHandler");
			Step(KeyCode.Escape, "Career_TabRootHandler");
			Step(KeyCode.X, "Common_CharacterCreatorHandler");
			EnterFirstName(KeyCode.B, KeyCode.O);
			Step(KeyCode.X, "MachPopupHandler");
			Step(KeyCode.Return, "Career_TabRootHandler");
			Assert.Equal(6, Tab());
			string renamed = Saved();
			Assert.StartsWith("True bo ", renamed);
			// Esc goes back to the event tab, then leaves.
			Step(KeyCode.Escape, "Career_TabRootHandler");
			Assert.Equal(0, Tab());
			Step(KeyCode.Escape, "Common_GridMainMenuHandler");

			Assert.True(BootedGame.Run(MemCardSystem.Load(), 6000));
			Step(KeyCode.Return, "Career_TabRootHandler");
			Assert.Equal(renamed, Saved());
			Step(KeyCode.Escape, "Common_GridMainMenuHandler");
			Assert.Empty(BootedGame.Errors);
		}
	}
}
