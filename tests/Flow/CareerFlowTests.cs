using System.Collections.Generic;
using System.Linq;
using DORNEMEX;
using DORNEMEX.Game;
using DORNEMEX.GameState;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.MachUI;
using DORNEMEX.Utility;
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

	/// <summary>The texts shown under these views.</summary>
	static HashSet<string> Shown(IEnumerable<Component> views) { return views.SelectMany(v => v.GetComponentsInChildren<TMPro.TextMeshProUGUI>()).Select(t => t.text).ToHashSet(); }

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

	/// <summary>
	/// From the main menu (a career left by an earlier test reset), Enter on the Career tile (the main
	/// menu's first, right of the top-left tile): the intro hub, not yet a career.
	/// </summary>
	static void ToIntroHub()
	{
		Assert.True(BootedGame.ToMainMenu());
		ResetCareer();
		Step(KeyCode.Return, "Career_IntroHubHandler");
	}

	/// <summary>On the intro hub, its Career Options tile. The hub's tiles: Start My Career, Career Options, Custom Start (the hub keeps the last one chosen).</summary>
	static void ToCareerOptionsTile()
	{
		foreach (KeyCode k in new[] { KeyCode.LeftArrow, KeyCode.LeftArrow, KeyCode.RightArrow }) BootedGame.Press(k);
	}

	[Fact]
	public void Career_options_from_the_intro_hub_saves_a_change()
	{
		using (BootedGame.PaidLicence())
		{
			ToIntroHub();
			string before = CareerSettings();
			ToCareerOptionsTile();
			Step(KeyCode.Return, "Options_TabRootHandler");
			// The race length (a row the page has whatever the career's state), one step longer.
			IMachScreen settings = Object.FindObjectOfType<DORNEMEX.UI.Screens.Options_MachAdjustSettings.Options_MachAdjustSettings>();
			for (int downs = 0; downs < 16 && settings.GetValue<string>("CurrentSelection") != "Race Length"; downs++) BootedGame.Press(KeyCode.DownArrow);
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
	/// From the main menu, a new career by Custom Start in the series <paramref name="series"/> Rights along its list (the Career
	/// tile, Custom Start, the series, Start My Career, the creator with a first name typed, the
	/// series' news and agent, joining a team), to the hub over its incentive offer and tutorial.
	/// </summary>
	static void NewCareerToHub(int series = 1)
	{
		NewCareerToTeamChoice(series);
		Step(KeyCode.Return, "Career_ContractCommitmentHandler");
		Step(KeyCode.Return, "Career_TeamMemberReplacementSelectionHandler");
		Step(KeyCode.Return, "MachPopupHandler");
		TeamChosenToHub();
	}

	/// <summary>
	/// The new career's team taken (Enter on its last screen): the season's summary, the agent's new
	/// season, the hub, which opens with the incentive offer and its tutorial over it.
	/// </summary>
	static void TeamChosenToHub()
	{
		Step(KeyCode.Return, "Career_PostSeasonConfirmHandler");
		Step(KeyCode.Return, "Career_AgentHandler");
		Step(KeyCode.Return, "Career_AgentHandler");
		Step(KeyCode.Return, "BaseTutorialScreenHandler");
		Step(KeyCode.Return, "Career_IncentiveSelection_PopupHandler");
		Step(KeyCode.Return, "Career_TabRootHandler");
	}

	/// <summary>
	/// On the intro hub's Start My Career: the character creator in career mode, its first row the
	/// first name, whose text entry takes typed letters (a short press: the entry accepts on Enter
	/// held). X leaves a career's creator; Enter saves the driver, the new career starts with the
	/// series' news, then the agent's call.
	/// </summary>
	static void NewDriverToTheAgent(params KeyCode[] first_name)
	{
		Step(KeyCode.Return, "Common_CharacterCreatorHandler");
		EnterFirstName(first_name);
		Step(KeyCode.X, "MachPopupHandler");
		Step(KeyCode.Return, "Career_NewsHeadlinesHandler");
		Step(KeyCode.Return, "Career_AgentHandler");
		Step(KeyCode.Return, "Career_AgentHandler");
	}

	/// <summary>
	/// The new career's first steps, to its choice between joining a team and owning one: Custom
	/// Start in the series <paramref name="series"/> Rights along its list (Dirt, Truck, Challenger, Cup).
	/// </summary>
	static void NewCareerToTeamChoice(int series = 1)
	{
		ToIntroHub();
		BootedGame.Press(KeyCode.RightArrow);
		BootedGame.Press(KeyCode.RightArrow);
		Step(KeyCode.Return, "Career_CustomStartSelectHandler");
		for (int i = 0; i < series; i++) BootedGame.Press(KeyCode.RightArrow);
		Step(KeyCode.Return, "Career_IntroHubHandler");
		BootedGame.Press(KeyCode.LeftArrow);
		BootedGame.Press(KeyCode.LeftArrow);
		// The series' news and its agent, then the team: join one (its contract, the seat it offers) or own one.
		NewDriverToTheAgent(KeyCode.A, KeyCode.N, KeyCode.N);
		// Past Dirt, Dirt offers contracts too: the series choice, the chosen series joined (Enter).
		if (series > 1) Step(KeyCode.Return, "Career_SeriesInvolvementSelectionHandler");
		Step(KeyCode.Return, "Career_PostSeasonSplashHandler");
		Step(KeyCode.Return, "Career_JoinOrOwnHandler");
	}

	[Fact]
	public void Start_my_career_creates_the_driver_with_its_name_races_the_first_hot_seat_checks_for_an_offer_and_opens_the_hub_after_a_load()
	{
		using (BootedGame.PaidLicence())
		{
			ToIntroHub();
			// Career Options (right of Start My Career): the shortest races, for the first race below.
			ToCareerOptionsTile();
			ShortestCareerRaces(KeyCode.Return, "Career_IntroHubHandler");
			BootedGame.Press(KeyCode.LeftArrow);
			// Start My Career: the driver, the series' news, the agent's call, then the first race (the intro's hot seat drive).
			NewDriverToTheAgent(KeyCode.D, KeyCode.A, KeyCode.L, KeyCode.E);
			Wait(150);
			BootedGame.Press(KeyCode.Return);
			RaceDayToResults();
			// Back through DoRace to the hub: the race's summary and what it brought
			// (the hot seat's summary and what comes next, the mentor, the tweets, the calendar) each on Enter.
			PopupsToHub();
			// The intro season's next event, no hot seat: Enter calls the team for an offer, and none comes.
			Step(KeyCode.Return, "Career_CheckingOffer_PopupHandler");
			Component checking = (Component)BootedGame.ScreenOf("Career_CheckingOffer_PopupHandler");
			Assert.True(BootedGame.RunUntil(() => Shown(new[] { checking }).Contains("No Offer"), 600));
			Assert.True(BootedGame.RunUntilTop("Career_TabRootHandler"));
			string hub = Saved() + " " + Season();
			Assert.StartsWith("True dale ", hub);
			SavedHubShows(hub, () => Saved() + " " + Season());
		}
	}

	[Fact]
	public void Custom_start_begins_the_career_in_the_chosen_series_and_opens_the_hub_on_it_after_a_load()
	{
		using (BootedGame.PaidLicence())
		{
			// The Truck series; joining a team, its contract, then the seat choice: a tile per team
			// member, the first selected; Right to the next, Enter takes that seat (confirmed).
			NewCareerToTeamChoice(2);
			Step(KeyCode.Return, "Career_ContractCommitmentHandler");
			Step(KeyCode.Return, "Career_TeamMemberReplacementSelectionHandler");
			IMachScreen seats = BootedGame.ScreenOf("Career_TeamMemberReplacementSelectionHandler");
			int tiles = ((Component)seats).GetComponentsInChildren<RelationshipTile>().Length;
			string first = seats.GetValue<PersonaId>("GetSelectedPayload").ToString();
			BootedGame.Press(KeyCode.RightArrow);
			string taken = seats.GetValue<PersonaId>("GetSelectedPayload").ToString();
			Assert.NotEqual(first, taken);
			Step(KeyCode.Return, "MachPopupHandler");
			TeamChosenToHub();
			Assert.Empty(BootedGame.Errors);
			string hub = SeriesAndSaved();
			Assert.StartsWith("TRUCK True ann ", hub);
			// The player in the seat taken, the other drivers kept.
			string[] team = InCareer(cp => cp.GetCareerPlayerState().GetJoinedTeamByLeague(LeagueType.TRUCK).members.Select(m => m.id.ToString()).ToArray());
			Assert.Equal(tiles, team.Length);
			Assert.Contains(PersonaId.CAREER_PERSONA_ID.ToString(), team);
			Assert.Contains(first, team);
			Assert.DoesNotContain(taken, team);
			// Read back from the user folder, the Career tile opens the saved career's hub in its series.
			SavedHubShows(hub, SeriesAndSaved);
		}
	}

	/// <summary>The series the game is on, then the saved career as Saved() reads it but its intro series (kept for the session only, not saved).</summary>
	static string SeriesAndSaved() { string s = Saved(); return LeagueManager.Instance.GetCurrentLeagueInfo().leagueType + " " + s.Substring(0, s.LastIndexOf(' ')); }

	/// <summary>
	/// Out of the hub to the main menu, the user folder read back as the next start does, Enter on the
	/// Career tile: the saved career's hub again.
	/// </summary>
	static void ReopenSavedHub()
	{
		Step(KeyCode.Escape, "Common_GridMainMenuHandler");
		Assert.True(BootedGame.Run(MemCardSystem.Load(), 6000));
		Step(KeyCode.Return, "Career_TabRootHandler");
	}

	/// <summary>Out of the hub to the main menu, no exception or error logged (a test's end).</summary>
	static void LeaveHub()
	{
		Step(KeyCode.Escape, "Common_GridMainMenuHandler");
		Assert.True(BootedGame.Errors.Count == 0, string.Join("\n", BootedGame.Errors));
	}

	/// <summary>The saved career's hub, after a load, shows what the hub showed before (<paramref name="shown"/>, as <paramref name="read"/> reads it); then out to the main menu.</summary>
	static void SavedHubShows(string shown, System.Func<string> read)
	{
		ReopenSavedHub();
		Assert.Equal(shown, read());
		LeaveHub();
	}

	/// <summary>
	/// After a race from the hub: the season on its next event, the player with more points and more
	/// money than <paramref name="before"/> (as Season() read it then). The season now.
	/// </summary>
	static string RaceScoredAndPaid(string before)
	{
		string after = Season();
		string[] b = before.Split(' '), a = after.Split(' ');
		Assert.Equal(int.Parse(b[0]) + 1, int.Parse(a[0]));
		Assert.True(int.Parse(a[1]) > int.Parse(b[1]), before + " -> " + after);
		Assert.True(int.Parse(a[2]) > int.Parse(b[2]), before + " -> " + after);
		return after;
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
	/// race brought (an incentive contract's end), the calendar, each taken with Enter, back to the hub
	/// (or to the screen <paramref name="stop"/>, on top); <paramref name="compliment"/> as PopupsToHub.
	/// </summary>
	static List<string> SimulateRace(string stop = null, bool compliment = false)
	{
		Step(KeyCode.Y, "MachPopupHandler");
		Step(KeyCode.Return, "Career_RaceSummary_PopupHandler");
		return PopupsToHub(stop, compliment);
	}

	/// <summary>
	/// After a race, its summary and what the race brought (an incentive contract's end, a new contract
	/// offer, the mentor's message, the tweets, left with Esc), the calendar, each taken with Enter, back
	/// to the hub (or to the screen <paramref name="stop"/>, on top); with <paramref name="compliment"/>,
	/// X compliments the writers of the race's two tweets first.
	/// </summary>
	static List<string> PopupsToHub(string stop = null, bool compliment = false)
	{
		var popups = new List<string>();
		for (int i = 0; i < 20; i++)
		{
			// The hub shows between the popups for a while: back when it stays on top.
			int settled = 0;
			BootedGame.RunUntil(() => (settled = BootedGame.TopScreen == "Career_TabRootHandler" ? settled + 1 : 0) > 300 || (BootedGame.TopScreen != "Career_TabRootHandler" && BootedGame.TopScreen != ""), 1200);
			if (settled > 300) return popups;
			Wait(450);
			popups.Add(BootedGame.TopScreen);
			if (BootedGame.TopScreen == stop) return popups;
			// A new contract offer: Continue (its second choice) stays on the event tab.
			if (BootedGame.TopScreen == "Career_NewContractHandler") BootedGame.Press(KeyCode.DownArrow);
			if (compliment && BootedGame.TopScreen == "Career_TweetFeed_PopupHandler") foreach (KeyCode k in new[] { KeyCode.X, KeyCode.DownArrow, KeyCode.X }) { BootedGame.Press(k); Wait(150); }
			BootedGame.Press(BootedGame.TopScreen == "Career_TweetFeed_PopupHandler" ? KeyCode.Escape : KeyCode.Return);
		}
		Assert.Fail("on " + BootedGame.TopScreen + " after " + string.Join(", ", popups) + " " + string.Join("\n", BootedGame.Errors));
		return popups;
	}

	[Fact]
	public void Simulated_races_from_the_hub_pay_and_score_and_after_the_last_the_post_season_begins_the_next_season_and_it_is_saved()
	{
		using (BootedGame.PaidLicence())
		{
			NewCareerToHub();
			int season = InCareer(cp => cp.GetCurrentSeasonCount());
			string before = Season();
			Assert.Contains("Career_Calendar_PopupHandler", SimulateRace());
			RaceScoredAndPaid(before);
			for (int i = 0; i < 2; i++) SimulateRace();
			// The last race of the season leads into the post season: the agent, the splash, join a
			// team, its contract and seat, the summary, the agent's new season, the hub on it.
			List<string> post = SimulateRace("Career_PostSeasonConfirmHandler");
			Assert.Contains("Career_PostSeasonSplashHandler", post);
			// Its summary: the lineup, a card per team joined.
			NewSeasonSeriesCard[] cards = Object.FindObjectsOfType<NewSeasonSeriesCard>().Where(c => c.gameObject.activeInHierarchy).ToArray();
			string[] teams = InCareer(cp => cp.GetCareerPlayerState().GetJoinedTeams().Select(t => t.teamName).ToArray());
			Assert.Equal(teams.Length, cards.Length);
			Assert.Subset(Shown(cards), teams.ToHashSet());
			PopupsToHub();
			Assert.Equal(season + 1, InCareer(cp => cp.GetCurrentSeasonCount()));
			string next = Season();
			Assert.StartsWith("0 0 ", next);
			SavedHubShows(season + 1 + " " + next, () => InCareer(cp => cp.GetCurrentSeasonCount()) + " " + Season());
		}
	}

	[Fact]
	public void A_special_offer_taken_in_the_season_is_the_post_season_contract_past_the_lists_three_slots_and_its_team_is_joined()
	{
		using (BootedGame.PaidLicence())
		{
			// A Truck career whose races' tweets are all complimented: once two drivers are friends
			// (reputation 2) a season's fourth race earns its fourth pick and a team's special offer
			// (taken), which the post season lists after the picks.
			NewCareerToHub(2);
			List<TeamContractDisplay> contracts = null;
			for (int race = 0; race < 36 && contracts == null; race++)
			{
				if (SimulateRace("Career_ContractCommitmentHandler", true).Last() != "Career_ContractCommitmentHandler") continue;
				contracts = InCareer(cp => cp.GetTeamContracts(LeagueType.TRUCK));
				if (contracts.Count <= 3) { contracts = null; PopupsToHub(null, true); }
			}
			Assert.NotNull(contracts);
			// Right along the list's three slots to its last contract, the special offer's team; Enter takes it.
			IMachScreen list = BootedGame.ScreenOf("Career_ContractCommitmentHandler");
			for (int i = 1; i < contracts.Count; i++) BootedGame.Press(KeyCode.RightArrow);
			ITeamDisplay offer = contracts.Last().team;
			Assert.Equal(offer.id, list.GetValue<DORNEMEX.UI.Screens.Career_ContractCommitment.TeamJoinParams>("GetSelectedPayload").team_to_join);
			Step(KeyCode.Return, "Career_TeamMemberReplacementSelectionHandler");
			Step(KeyCode.Return, "MachPopupHandler");
			PopupsToHub();
			Assert.Equal(offer.teamName, InCareer(cp => cp.GetCareerPlayerState().GetJoinedTeamByLeague(LeagueType.TRUCK).teamName));
			LeaveHub();
		}
	}

	[Fact]
	public void After_a_race_the_mentor_message_and_the_tweets_show_and_a_compliment_raises_the_relationship()
	{
		using (BootedGame.PaidLicence())
		{
			NewCareerToHub();
			// A simulated race: after its summary, the series mentor's message (Enter), then the
			// tweets about it, their tutorial first.
			Assert.Contains("Career_BKMessageHandler", SimulateRace("Career_TweetFeed_PopupHandler"));
			if (BootedGame.RunUntilTop("BaseTutorialScreenHandler", 300)) Step(KeyCode.Return, "Career_TweetFeed_PopupHandler");
			// Two tweets (the race's, and one on the win or the loss): down to the second.
			IMachScreen feed = BootedGame.ScreenOf("Career_TweetFeed_PopupHandler");
			TweetDisplayInfo first = feed.GetValue<TweetDisplayInfo>("GetSelected");
			BootedGame.Press(KeyCode.DownArrow);
			TweetDisplayInfo tweet = feed.GetValue<TweetDisplayInfo>("GetSelected");
			Assert.NotEqual(first.tweetId, tweet.tweetId);
			Assert.Contains("@", tweet.message);
			int before = InCareer(cp => cp.GetCurrentRelation(tweet.persona).score);
			// X compliments the driver who wrote it; Esc leaves the feed.
			BootedGame.Press(KeyCode.X);
			Wait(150);
			int after = InCareer(cp => cp.GetCurrentRelation(tweet.persona).score);
			Assert.True(after > before, before + " -> " + after);
			Assert.False(tweet.isInteractable);
			Assert.DoesNotContain("Career_BKMessageHandler", PopupsToHub());

			ReopenSavedHub();
			Assert.Equal(after, InCareer(cp => cp.GetCurrentRelation(tweet.persona).score));
			// The mentor's message was read: the next race brings the tweets only.
			List<string> next = SimulateRace();
			Assert.Contains("Career_TweetFeed_PopupHandler", next);
			Assert.DoesNotContain("Career_BKMessageHandler", next);
			LeaveHub();
		}
	}

	/// <summary>The hub's selected tab (its payload: event 0, then work plan, team management, team driver, standings, future plans, about me).</summary>
	static int Tab()
	{
		IMachScreen hub = BootedGame.ScreenOf("Career_TabRootHandler");
		return hub == null ? -1 : hub.GetValue<int>("GetSelectedTab");
	}

	/// <summary>A bumper to the hub's next (E) or previous (Q) tab, shown the first time with its tutorial (Enter): on that tab.</summary>
	static void ToTabPastItsTutorial(KeyCode bumper, int tab)
	{
		Step(bumper, "BaseTutorialScreenHandler");
		Step(KeyCode.Return, "Career_TabRootHandler");
		Assert.Equal(tab, Tab());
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
			// The team tab shows the teammates, by name.
			LeagueType series = LeagueManager.Instance.GetCurrentLeagueInfo().leagueType;
			string[] mates = InCareer(cp => cp.GetCareerPlayerState().GetJoinedTeamByLeague(series).members.Where(m => m.id != PersonaId.CAREER_PERSONA_ID).Select(m => cp.GetCurrentRelation(m.id).driverName).ToArray());
			Assert.NotEmpty(mates);
			Assert.Subset(Shown(Object.FindObjectsOfType<DORNEMEX.UI.Screens.Career_Team_Driver.Career_Team_Driver>()), mates.ToHashSet());
			// Future plans: Y the selected team's interest, X the sponsors'.
			Step(KeyCode.Y, "Career_TeamInterestHandler");
			Step(KeyCode.Escape, "Career_TabRootHandler");
			Step(KeyCode.X, "Career_SponsorInterestHandler");
			// A card for the sponsors of the player's rank, with the per-race payout.
			Assert.Contains(InCareer(cp => StringUtil.MakeCashString(cp.GetAvailableSponsors(series)[0].racePayout)), Shown(Object.FindObjectsOfType<DORNEMEX.UI.Screens.Career_SponsorInterest.Career_SponsorInterest>()));
			Step(KeyCode.Escape, "Career_TabRootHandler");
			BootedGame.Press(KeyCode.Q);
			Assert.Equal(4, Tab());
			BootedGame.Press(KeyCode.E);
			// About me, its tutorial first: the career's totals (races, seasons, top 10s and 5s, wins,
			// championships); Enter the reputation, P the stats, X the driver.
			ToTabPastItsTutorial(KeyCode.E, 6);
			string[] totals = InCareer(cp => new[] { cp.CalcTotalRaces(), cp.GetCurrentSeasonCount(), cp.CalcTotalTop10s(), cp.CalcTotalTop5s(), cp.CalcTotalWins(), cp.CalcTotalChampionshipWins() }.Select(StringUtil.MakeCountString).ToArray());
			Assert.Equal(totals, Object.FindObjectOfType<DORNEMEX.UI.Screens.Career_AboutMe.Career_AboutMe>().GetComponentsInChildren<CareerStatTotalDisplay>().Take(6).Select(d => d.GetComponentInChildren<TMPro.TextMeshProUGUI>().text));
			Step(KeyCode.Return, "Career_ReputationHandler");
			Step(KeyCode.Escape, "Career_TabRootHandler");
			Step(KeyCode.P, "Career_StatsHandler");
			Assert.Equal(totals[0], Object.FindObjectOfType<DORNEMEX.UI.Screens.Career_Stats.Career_Stats>().GetComponentInChildren<CareerStatTotalDisplay>().GetComponentInChildren<TMPro.TextMeshProUGUI>().text);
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
			SavedHubShows(renamed, Saved);
		}
	}

	/// <summary>
	/// A new career that owns its team: its logo, sponsor, first chassis, first employee (and its
	/// training), the work plan (X assigns the employees, X again starts the work), the car, to the hub.
	/// </summary>
	static void NewOwnedTeamToHub()
	{
		NewCareerToTeamChoice();
		// Own a team: its logo, sponsor, first chassis, first employee (and its training), the
		// work plan (X assigns the employees, X again starts the work), the car.
		BootedGame.Press(KeyCode.RightArrow);
		Step(KeyCode.Return, "Career_LogoSelectionHandler");
		Step(KeyCode.Return, "Career_SponsorSelectionHandler");
		Step(KeyCode.Return, "BaseTutorialScreenHandler");
		Step(KeyCode.Return, "Career_PurchaseChassisHandler");
		Step(KeyCode.Return, "BaseTutorialScreenHandler");
		Step(KeyCode.Return, "Career_EmployeeHireHandler");
		Step(KeyCode.Return, "MachPopupHandler");
		Step(KeyCode.Return, "BaseTutorialScreenHandler");
		Step(KeyCode.Return, "Career_EmployeeTraining_PopupHandler");
		Step(KeyCode.Return, "BaseTutorialScreenHandler");
		Step(KeyCode.Return, "Career_WorkPlanAssignmentHandler");
		Step(KeyCode.X, "BaseTutorialScreenHandler");
		Step(KeyCode.Return, "Career_WorkPlanAssignmentHandler");
		Step(KeyCode.X, "MachPopupHandler");
		Step(KeyCode.Return, "BaseTutorialScreenHandler");
		Step(KeyCode.Return, "Career_CarPreviewHandler");
		TeamChosenToHub();
	}

	/// <summary>On an owner's tab, right to the next (free) slot, Enter: the screen that fills it (<paramref name="handler"/>); Enter takes the first offer, back on the hub.</summary>
	static void BuyInTheNextSlot(string handler)
	{
		BootedGame.Press(KeyCode.RightArrow);
		Step(KeyCode.Return, handler);
		Step(KeyCode.Return, "Career_TabRootHandler");
	}

	/// <summary>The player's team in the series: owned, its employees, chassis and engine department level in the player's bay, the money, its sponsor's name.</summary>
	static string Team(LeagueType series)
	{
		return InCareer(cp =>
		{
			int bay = cp.GetPlayerBayIndex(series);
			return cp.HasPlayerOwnedTeamInLeague(series) + " " + cp.GetAllEmployees(series, bay).Length + " " + cp.GetChassisCount(series, bay) + " "
				+ cp.GetDepartment(series, bay, TeamDepartmentType.TDT_ENGINE).level + " " + cp.GetCareerPlayerState().GetMoney() + " " + cp.GetCareerPlayerState().GetJoinedTeamByLeague(series).sponsor.name;
		});
	}

	[Fact]
	public void Owning_a_team_takes_a_logo_sponsor_chassis_employee_and_work_plan_and_the_owner_buys_hires_upgrades_works_picks_the_race_chassis_and_races()
	{
		using (BootedGame.PaidLicence())
		{
			NewOwnedTeamToHub();
			LeagueType series = LeagueManager.Instance.GetCurrentLeagueInfo().leagueType;
			string[] owned = Team(series).Split(' ');
			Assert.Equal(new[] { "True", "1", "1" }, owned.Take(3));
			// The owner's tabs: the work plan buys a chassis (right to the next slot, Enter), team
			// management hires (right to the free slot) and Y raises a department (up, Enter).
			ToTabPastItsTutorial(KeyCode.E, 1);
			BuyInTheNextSlot("Career_PurchaseChassisHandler");
			ToTabPastItsTutorial(KeyCode.E, 2);
			BuyInTheNextSlot("Career_EmployeeHireHandler");
			Step(KeyCode.Y, "Career_DepartmentManagementHandler");
			BootedGame.Press(KeyCode.UpArrow);
			Step(KeyCode.Return, "Career_TabRootHandler");
			// Back on the work plan, X assigns the employees and X starts the work (confirmed); then
			// Enter on the event tab chooses the race's chassis.
			BootedGame.Press(KeyCode.Q);
			Assert.Equal(1, Tab());
			Wait(150);
			BootedGame.Press(KeyCode.X);
			if (BootedGame.RunUntilTop("BaseTutorialScreenHandler", 300)) Step(KeyCode.Return, "Career_TabRootHandler");
			Step(KeyCode.X, "MachPopupHandler");
			Step(KeyCode.Return, "Career_TabRootHandler");
			Step(KeyCode.Escape, "Career_TabRootHandler");
			Assert.Equal(0, Tab());
			Step(KeyCode.Return, "Career_ChassisSelectionHandler");
			Step(KeyCode.Return, "Career_TabRootHandler");
			string[] grown = Team(series).Split(' ');
			Assert.Equal(new[] { "True", "2", "2", (int.Parse(owned[3]) + 1).ToString() }, grown.Take(4));
			Assert.True(int.Parse(grown[4]) < int.Parse(owned[4]));
			Assert.Empty(BootedGame.Errors);
			// Y simulates the race: its summary (an owner's with the chassis wear) and what it
			// brought, back to the hub; the team, its sponsor and the season read back after a load.
			string before = Season();
			SimulateRace();
			SavedHubShows(Team(series) + " " + RaceScoredAndPaid(before), () => Team(series) + " " + Season());
		}
	}

	/// <summary>The career paint kit of the series: its model, scheme (pinstripe set), base colour and number.</summary>
	static string CareerKit(LeagueType series)
	{
		return InCareer(cp =>
		{
			var pk = GSProxy.playerState.GetPaintKitDefinition(series);
			return pk.model + " " + pk.pinstripe.asset_bundle_idx + "/" + pk.pinstripe.set + "/" + pk.pinstripe.idx_in_set + " " + pk.base_color.color_idx + "/" + pk.base_color.shading_idx + " #" + pk.car_number;
		});
	}

	[Fact]
	public void About_me_Y_opens_the_owners_paint_kit_and_the_repainted_car_is_saved()
	{
		using (BootedGame.PaidLicence())
		{
			NewOwnedTeamToHub();
			LeagueType series = LeagueManager.Instance.GetCurrentLeagueInfo().leagueType;
			string before = CareerKit(series);
			// Left of the event tab, About Me (its tutorial first); Y the paint kit of the team's own car.
			ToTabPastItsTutorial(KeyCode.Q, 6);
			Step(KeyCode.Y, "Common_PaintKitHandler");
			// A career's kit keeps its sponsor's scheme (its row hidden): the style page opens on the
			// base paint, its colour picker: the colour above. X leaves a career's kit, asking to save it.
			Wait(150);
			foreach (KeyCode k in new[] { KeyCode.Return, KeyCode.UpArrow, KeyCode.Return }) BootedGame.Press(k);
			Step(KeyCode.X, "MachPopupHandler");
			Step(KeyCode.Return, "Career_TabRootHandler");
			Assert.Equal(6, Tab());
			string changed = CareerKit(series);
			Assert.NotEqual(before, changed);
			Step(KeyCode.Escape, "Career_TabRootHandler");
			SavedHubShows(changed, () => CareerKit(series));
		}
	}

	/// <summary>
	/// X on the hub's event tab (or Enter on the intro hub's Career Options) opens the career's race settings: down to the race length row, Left
	/// to its shortest (4%), back up, out (Enter keeps a change), back on the hub.
	/// </summary>
	static void ShortestCareerRaces(KeyCode open = KeyCode.X, string back = "Career_TabRootHandler")
	{
		Step(open, "Options_TabRootHandler");
		IMachScreen settings = Object.FindObjectOfType<DORNEMEX.UI.Screens.Options_MachAdjustSettings.Options_MachAdjustSettings>();
		System.Func<TrackSettingsConfig.RaceLengthType> length = () => settings.GetValue<string, TrackSettingsConfig.RaceLengthType>("GetRacePayloadById", "Race Length");
		int downs = 0;
		for (; downs < 16 && settings.GetValue<string>("CurrentSelection") != "Race Length"; downs++) BootedGame.Press(KeyCode.DownArrow);
		for (int i = 0; i < 8; i++) BootedGame.Press(KeyCode.LeftArrow);
		Assert.Equal(TrackSettingsConfig.RaceLengthType.PERCENT_4, length());
		for (int i = 0; i < downs; i++) BootedGame.Press(KeyCode.UpArrow);
		// Leaving with a change asks to keep it.
		BootedGame.Press(KeyCode.Escape);
		Assert.True(BootedGame.RunUntil(() => BootedGame.TopScreen == "MachPopupHandler" || BootedGame.TopScreen == back, 600));
		if (BootedGame.TopScreen == "MachPopupHandler") Step(KeyCode.Return, back);
		else Assert.True(BootedGame.RunUntilTop(back));
	}

	/// <summary>
	/// A career race day once DoRace has it: the landing screen in practice, Enter for the race-day
	/// menu, Y to qualifying, Y to the race, Enter starts it; the field runs its laps to the speed
	/// rating, the player's car on the throttle (W held); then the results, the payout and the
	/// standings, each on Enter, until the front end is back. The payout's total as its continue
	/// screen shows it (null without a payout).
	/// </summary>
	static string RaceDayToResults()
	{
		Assert.True(BootedGame.RunUntil(() => DORNEMEXGameMaster.TryGlobal() != null && DORNEMEXGameMaster.GetGlobal().HasPhysicsStarted(), 3000), "on " + BootedGame.TopScreen + " " + string.Join("\n", BootedGame.Errors));
		Assert.True(BootedGame.RunUntil(() => PhysDLL.GetRaceMode() == PhysType.RaceMode.RM_PRACTICE, 600));
		Wait(300);
		foreach (KeyCode k in new[] { KeyCode.Return, KeyCode.Y, KeyCode.Y }) { BootedGame.Press(k); Wait(400); }
		BootedGame.Press(KeyCode.Return);
		Input.SetKey(KeyCode.W, true);
		try
		{
			Assert.True(BootedGame.RunUntil(() => PhysDLL.GetRaceMode() == PhysType.RaceMode.RM_RACE, 600));
			Assert.True(BootedGame.RunUntil(() => Object.FindObjectsOfType<DORNEMEXSpeedRatingPresenter>().Length > 0, 60000));
		}
		finally { Input.SetKey(KeyCode.W, false); }
		Wait(300);
		BootedGame.Press(KeyCode.Escape);
		string payout = null;
		for (int i = 0; i < 12 && !BootedGame.RunUntil(() => BootedGame.TopScreen != "", 300); i++)
		{
			VSCareerPayout shown = Object.FindObjectOfType<VSCareerPayout>();
			if (shown != null) payout = shown.transform.Find("TotalMoneyText").GetComponent<TMPro.TextMeshProUGUI>().text;
			BootedGame.Press(KeyCode.Return);
		}
		Assert.True(BootedGame.Errors.Count == 0, string.Join("\n", BootedGame.Errors));
		return payout;
	}

	[Fact]
	public void Career_race_from_the_hub_runs_the_race_day_and_its_results_are_committed_paid_and_saved()
	{
		using (BootedGame.PaidLicence())
		{
			NewCareerToHub();
			ShortestCareerRaces();
			string before = Season();
			// Enter on the event tab (once it takes input): the race day.
			Wait(300);
			BootedGame.Press(KeyCode.Return);
			string payout = RaceDayToResults();
			// Back through DoRace: the results committed, the summary, the calendar, the hub.
			Assert.Contains("Career_Calendar_PopupHandler", PopupsToHub());
			string after = RaceScoredAndPaid(before);
			// The payout showed the money the race paid.
			Assert.Equal(StringUtil.MakeCashString(int.Parse(after.Split(' ')[2]) - int.Parse(before.Split(' ')[2])), payout);
			SavedHubShows(after, Season);
		}
	}
}
