using DORNEMEX;
using DORNEMEX.GameState;
using DORNEMEX.Utility.MemCard;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>The career from the main menu's Career tile, with the keyboard.</summary>
[Collection("Game")]
public class CareerFlowTests
{
	static void Step(KeyCode key, string next)
	{
		// Some career screens animate a while before they take input (the news headlines wait two seconds).
		Wait(150);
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

	/// <summary>A key pressed for one frame (the text entry takes Enter held, so a longer press goes on to the screen under it).</summary>
	static void Tap(KeyCode key)
	{
		Input.SetKey(key, true);
		Engine.Step();
		Input.SetKey(key, false);
	}

	/// <summary>In the career's character creator, on its first row: the first name typed in its text entry.</summary>
	static void EnterFirstName(params KeyCode[] letters)
	{
		Wait(150);
		Tap(KeyCode.Return);
		Assert.True(BootedGame.RunUntilTop("PCTextInputPopupHandler"));
		foreach (KeyCode k in letters) BootedGame.Press(k);
		Tap(KeyCode.Return);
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
}
