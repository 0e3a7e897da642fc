using static BootedGame;
using System.Linq;
using DORNEMEX;
using DORNEMEX.GameState;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens.Options_MachAdjustSettings;
using DORNEMEX.Utility.MemCard;
using UnityEngine;
using Xunit;

/// <summary>Championship and challenges from their main menu tiles, with the keyboard.</summary>
[Collection("Game")]
public class ChampionshipFlowTests
{
	/// <summary>From the main menu, the top-left tile (Challenges), then that many tiles to the right, and Enter.</summary>
	static void OpenTile(int rights, string next)
	{
		Assert.True(BootedGame.ToMainMenu());
		foreach (KeyCode k in new[] { KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.LeftArrow, KeyCode.LeftArrow, KeyCode.LeftArrow }) BootedGame.Press(k);
		for (int i = 0; i < rights; i++) BootedGame.Press(KeyCode.RightArrow);
		Step(KeyCode.Return, next);
	}

	static bool SlotSaved(int slot)
	{
		GSProxy.SetCurrentGameMode(GSProxy.GameMode.CHAMPIONSHIP);
		bool saved = GSProxy.gameState.GetChampionship().SaveContainsDataForChampionship(slot);
		GSProxy.SetCurrentGameMode(GSProxy.GameMode.MAIN_MENU);
		return saved;
	}

	static bool Shows<T>(string collection = null) where T : Component
	{
		return Object.FindObjectsOfType<T>().Any(v => collection == null || v.transform.parent.name == collection);
	}

	/// <summary>The challenge result screen's header, body and action text while it shows (null when not).</summary>
	static string[] ChallengeTexts()
	{
		VSChallenge view = Object.FindObjectOfType<VSChallenge>();
		return view == null ? null : new[] { "m_header_text", "m_body_text", "m_primary_action_text" }.Select(f => ((TMPro.TextMeshProUGUI)typeof(VSChallenge).GetField(f, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(view)).text).ToArray();
	}

	/// <summary>Enter, after the last screen has settled, until the condition holds.</summary>
	static void ReturnUntil(System.Func<bool> done)
	{
		BootedGame.RunUntil(() => false, 300);
		for (int i = 0; i < 20 && !done(); i++)
		{
			BootedGame.Press(KeyCode.Return);
			BootedGame.RunUntil(done, 300);
		}
		Assert.True(done(), string.Join("\n", BootedGame.Errors));
	}

	/// <summary>The key (again while nothing comes: a race-day menu takes it once it has settled), then frames until the next visual shows and its transition has played.</summary>
	static void PressUntil(KeyCode key, System.Func<bool> shown)
	{
		bool came = false;
		for (int i = 0; i < 4 && !came; i++)
		{
			BootedGame.Press(key);
			came = BootedGame.RunUntil(shown, 400);
		}
		Assert.True(came, "nothing came after " + key + ": " + string.Join("\n", BootedGame.Errors));
		BootedGame.RunUntil(() => false, 100);
	}

	/// <summary>From the season's home, the championship settings (X): the AI strength down to 90 (the player on the throttle wins at it) and the race length row to its shortest, back up to the row it opened on, and out (keeping the change).</summary>
	static void ShortestRaces()
	{
		Step(KeyCode.X, "Options_TabRootHandler");
		IMachScreen settings = Object.FindObjectOfType<Options_MachAdjustSettings>();
		int downs = 0;
		for (; downs < 16 && settings.GetValue<string>("CurrentSelection") != "AI Difficulty"; downs++) BootedGame.Press(KeyCode.DownArrow);
		for (int i = 0; i < 10; i++) BootedGame.Press(KeyCode.LeftArrow);
		Assert.Equal(90, settings.GetValue<string, int>("GetPayloadById", "AI Difficulty"));
		for (; downs < 16 && settings.GetValue<string>("CurrentSelection") != "Race Length"; downs++) BootedGame.Press(KeyCode.DownArrow);
		for (int i = 0; i < 8; i++) BootedGame.Press(KeyCode.LeftArrow);
		Assert.Equal(TrackSettingsConfig.RaceLengthType.PERCENT_2, settings.GetValue<string, TrackSettingsConfig.RaceLengthType>("GetRacePayloadById", "Race Length"));
		// Back up to the row it opened on (the screen remembers its row for the next visit).
		for (int i = 0; i < downs; i++) BootedGame.Press(KeyCode.UpArrow);
		Step(KeyCode.Escape, "MachPopupHandler");
		Step(KeyCode.Return, "Championship_MachSeasonHomeHandler");
	}

	/// <summary>Enter on the season's home: the next event's race day, practice and qualifying skipped (Y), the race to its end and back through DoRace.</summary>
	static void RaceTheNextEvent()
	{
		BootedGame.Press(KeyCode.Return);
		Assert.True(BootedGame.RunUntil(() => DORNEMEXGameMaster.TryGlobal() != null && DORNEMEXGameMaster.GetGlobal().HasPhysicsStarted(), 3000));
		Assert.True(BootedGame.RunUntil(() => PhysDLL.GetRaceMode() == PhysType.RaceMode.RM_PRACTICE && Shows<RearViewMirror>(), 600));
		BootedGame.RunUntil(() => false, 300);
		PressUntil(KeyCode.Return, () => Shows<VSRaceDayFlow>("RacedayPracticeMenu"));
		PressUntil(KeyCode.Y, () => Shows<VSRaceDayFlow>("RacedayQualifyMenu"));
		PressUntil(KeyCode.Y, () => Shows<VSRaceDayFlow>("RacedayRaceMenu"));
		// The player's car on the throttle (W) to the flag.
		Input.SetKey(KeyCode.W, true);
		try
		{
			PressUntil(KeyCode.Return, () => PhysDLL.GetRaceMode() == PhysType.RaceMode.RM_RACE);
			Assert.True(BootedGame.RunUntil(() => Shows<DORNEMEXSpeedRatingPresenter>(), 30000), string.Join("\n", BootedGame.Errors));
		}
		finally { Input.SetKey(KeyCode.W, false); }
		Assert.Equal(0, DORNEMEXProviderManager.GetGlobal().GetRecordProvider().GetPlaceByCar(DORNEMEXGameMaster.GetGlobal().GetPlayerCar(0)));
		// The winner declines the burnout (Esc); Enter through the results, the standings, the trophy and the finish event, out of the track.
		BootedGame.RunUntil(() => false, 300);
		BootedGame.Press(KeyCode.Escape);
		Color row_text = Color.clear;
		for (int i = 0; i < 20 && BootedGame.TopScreen == ""; i++)
		{
			BootedGame.Press(KeyCode.Return);
			BootedGame.RunUntil(() => BootedGame.TopScreen != "", 300);
			DriverStandingsRow row = Object.FindObjectOfType<DriverStandingsRow>();
			if (row != null) row_text = row.m_driver_text.color;
		}
		// The standings' rows were drawn in the font provider's colours, not transparent.
		Assert.NotEqual(0f, row_text.a);
		// Back through DoRace: the schedule moves on (the runner's progression screen), then the season's home.
		Assert.True(BootedGame.RunUntilTop("Championship_SeasonScheduleUpdateHandler"), "on " + BootedGame.TopScreen + ": " + string.Join("\n", BootedGame.Errors));
		Assert.True(BootedGame.RunUntilTop("Championship_MachSeasonHomeHandler"), "on " + BootedGame.TopScreen);
	}

	[Fact]
	public void Season_begun_in_an_empty_slot_raced_saved_continued_and_deleted()
	{
		using (BootedGame.PaidLicence())
		{
			OpenTile(3, "Championship_MachChampionshipSelectionHandler");
			// The empty slot: its series, its season, the driver, then the season's home.
			Step(KeyCode.Return, "Championship_SeriesSelectionPopupHandler");
			Step(KeyCode.Return, "Championship_TypePopupHandler");
			Step(KeyCode.Return, "Common_MachDriverSelectionHandler");
			Step(KeyCode.Return, "Championship_MachSeasonHomeHandler");
			ShortestRaces();
			// The next event raced from the home is counted into the standings.
			RaceTheNextEvent();
			ISeasonProgress season = GSProxy.gameState.GetSeasonProgress();
			Assert.Equal(1, season.GetCurrentEventIdx());
			Assert.Contains(season.GetCurrentStandingsInfo(), st => st.participantId == season.GetPlayerParticipantId() && st.championshipPoints > 0);
			Assert.True(BootedGame.Errors.Count == 0, string.Join("\n", BootedGame.Errors));
			// The season's remaining events in the same run, to its end: the last one's schedule update, then the finished season's home (Esc from it ends the season).
			for (int e = 1; e < season.GetSeasonInfo().seasonEventList.Count; e++) RaceTheNextEvent();
			Assert.True(season.IsSeasonFinished());
			Assert.True(BootedGame.Errors.Count == 0, string.Join("\n", BootedGame.Errors));
			Step(KeyCode.Y, "Common_SeasonStandingsHandler");
			Step(KeyCode.Escape, "Championship_MachSeasonHomeHandler");
			Step(KeyCode.Escape, "Championship_MachChampionshipSelectionHandler");
			// The second slot (of three) begins another season, of the next series (Right in the series popup).
			BootedGame.Press(KeyCode.RightArrow);
			Step(KeyCode.Return, "Championship_SeriesSelectionPopupHandler");
			BootedGame.Press(KeyCode.RightArrow);
			Step(KeyCode.Return, "Championship_TypePopupHandler");
			Step(KeyCode.Return, "Common_MachDriverSelectionHandler");
			Step(KeyCode.Return, "Championship_MachSeasonHomeHandler");
			LeagueType second = GSProxy.gameState.GetSeasonProgress().GetSeasonInfo().leagueType;
			Assert.NotEqual(LeagueType.CUP, second);
			Step(KeyCode.Escape, "Championship_MachChampionshipSelectionHandler");
			Assert.True(BootedGame.ToMainMenu());

			// Read back from the user folder, as a restart would: each slot holds its season and continues.
			Assert.True(BootedGame.Run(MemCardSystem.Load(), 6000));
			Assert.True(SlotSaved(0) && SlotSaved(1) && !SlotSaved(2));
			// The slots open on the one last chosen (the second); Left the first.
			OpenTile(3, "Championship_MachChampionshipSelectionHandler");
			Step(KeyCode.Return, "Championship_MachSeasonHomeHandler");
			Assert.Equal(second, GSProxy.gameState.GetSeasonProgress().GetSeasonInfo().leagueType);
			Assert.Equal(0, GSProxy.gameState.GetSeasonProgress().GetCurrentEventIdx());
			Step(KeyCode.Escape, "Championship_MachChampionshipSelectionHandler");
			BootedGame.Press(KeyCode.LeftArrow);
			Step(KeyCode.Return, "Championship_MachSeasonHomeHandler");
			Assert.Equal(LeagueType.CUP, GSProxy.gameState.GetSeasonProgress().GetSeasonInfo().leagueType);
			Assert.True(GSProxy.gameState.GetSeasonProgress().IsSeasonFinished());
			Step(KeyCode.Escape, "Championship_MachChampionshipSelectionHandler");

			// Y on the second slot asks to delete its season: Esc declines, Enter deletes; the first stays.
			BootedGame.Press(KeyCode.RightArrow);
			Step(KeyCode.Y, "MachPopupHandler");
			Step(KeyCode.Escape, "Championship_MachChampionshipSelectionHandler");
			Assert.True(GSProxy.gameState.GetChampionship().SaveContainsDataForChampionship(1));
			Step(KeyCode.Y, "MachPopupHandler");
			Step(KeyCode.Return, "Championship_MachChampionshipSelectionHandler");
			Assert.True(BootedGame.ToMainMenu());
			Assert.True(BootedGame.Run(MemCardSystem.Load(), 6000));
			Assert.True(SlotSaved(0) && !SlotSaved(1));
			Assert.Empty(BootedGame.Errors);
		}
	}

	[Fact]
	public void Shipped_pack_challenge_is_raced_and_its_completion_shown_and_saved()
	{
		using (BootedGame.PaidLicence())
		{
			OpenTile(0, "Challenge_MachSourceSelectionHandler");
			// The cards past the one pack are store cards, which the list does not select: Right stays on the pack.
			BootedGame.Press(KeyCode.RightArrow);
			Step(KeyCode.Return, "Challenge_MachSelectionHandler");
			IScenarioManager sm = GSProxy.gameState.GetScenarioManager();
			IScenarioPack pack = sm.GetCurrentPack();
			Assert.Equal(2, pack.GetNumberOfScenarios());
			// Enter on the first challenge: its race day starts in the race; the player's car on the throttle (W), lifted now and then, falls behind the field to the flag, outside the goal.
			BootedGame.Press(KeyCode.Return);
			Assert.True(BootedGame.RunUntil(() => DORNEMEXGameMaster.TryGlobal() != null && DORNEMEXGameMaster.GetGlobal().HasPhysicsStarted(), 3000), string.Join("\n", BootedGame.Errors));
			int frame = 0;
			try { Assert.True(BootedGame.RunUntil(() => { Input.SetKey(KeyCode.W, frame < 90 || frame % 50 < 12); frame++; return Shows<DORNEMEXSpeedRatingPresenter>(); }, 30000), string.Join("\n", BootedGame.Errors)); }
			finally { Input.SetKey(KeyCode.W, false); }
			// Enter through the results to the fail screen: the challenge's name, its outcome and the action.
			string header = sm.GetCurrentScenario().m_display.friendlyName;
			ReturnUntil(() => ChallengeTexts() != null);
			Assert.Equal(new[] { header, "Challenge failed.", "RETRY" }, ChallengeTexts());
			Assert.False(sm.IsScenarioCompleted(pack.id, 0));
			// Enter retries: the race again, the player's car on the throttle (W) to the flag.
			Input.SetKey(KeyCode.W, true);
			try
			{
				BootedGame.Press(KeyCode.Return);
				Assert.True(BootedGame.RunUntil(() => ChallengeTexts() == null && !Shows<DORNEMEXSpeedRatingPresenter>(), 600));
				Assert.True(BootedGame.RunUntil(() => Shows<DORNEMEXSpeedRatingPresenter>(), 20000), string.Join("\n", BootedGame.Errors));
			}
			finally { Input.SetKey(KeyCode.W, false); }
			// Enter through the results to the success screen, then out of the track and back through DoRace.
			ReturnUntil(() => ChallengeTexts() != null);
			Assert.Equal(new[] { header, "Challenge complete!", "CONTINUE" }, ChallengeTexts());
			ReturnUntil(() => BootedGame.TopScreen != "");
			Assert.True(BootedGame.RunUntilTop("Challenge_MachSelectionHandler"), "on " + BootedGame.TopScreen + ": " + string.Join("\n", BootedGame.Errors));
			// The challenge beaten: the selection offers it as a replay, and the completion is saved.
			Assert.True(sm.IsScenarioCompleted(pack.id, 0));
			Assert.Contains(Object.FindObjectsOfType<DORNEMEX.UI.Elements.MUI_ButtonPrompt>(), b => b.buttonPromptText == "REPLAY CHALLENGE  >");
			Assert.True(BootedGame.ToMainMenu());
			Assert.True(BootedGame.Run(MemCardSystem.Load(), 6000));
			GSProxy.SetCurrentGameMode(GSProxy.GameMode.CHALLENGES);
			Assert.True(GSProxy.gameState.GetScenarioManager().IsScenarioCompleted(pack.id, 0));
			GSProxy.SetCurrentGameMode(GSProxy.GameMode.MAIN_MENU);
			Assert.Empty(BootedGame.Errors);
		}
	}
}
