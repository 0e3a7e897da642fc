using static BootedGame;
using System.Linq;
using System.Reflection;
using DORNEMEX;
using DORNEMEX.GameState;
using DORNEMEX.Input;
using DORNEMEX.Platform.PC;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens.Common_MachTrackSelection;
using DORNEMEX.UI.Screens.Options_MachAdjustSettings;
using DORNEMEX.Utility.MemCard;
using UnityEngine;
using Xunit;

/// <summary>
/// A race day from the main menu's quick race, with the keyboard: RaceLoader, the track's day scene
/// and its game master, the race-day menus, the race with the AI to its end, the results, and the way
/// back through DoRace to the quick race, which records them.
/// </summary>
[Collection("Game")]
public class RaceFlowTests
{
	/// <summary>The in-race visual of this type showing (under that collection, if named).</summary>
	internal static bool Shows<T>(string collection = null) where T : Component
	{
		return Object.FindObjectsOfType<T>().Any(v => collection == null || v.transform.parent.name == collection);
	}

	/// <summary>The key, then frames until the next visual shows and its transition has played.</summary>
	internal static void PressUntil(KeyCode key, System.Func<bool> shown, int frames = 1200)
	{
		BootedGame.Press(key);
		Assert.True(BootedGame.RunUntil(shown, frames), "nothing came after " + key + " " + string.Join("\n", BootedGame.Errors));
		BootedGame.RunUntil(() => false, 100);
	}

	/// <summary>
	/// On the quick race's track screen, the race settings (Y): down to the row (as the screen shows
	/// it selected), Left or Right until it is the value wanted (read with the screen's request for
	/// that row), back up to the row it opened on (the screen remembers its row), and out (leaving
	/// asks to keep a change). The value it had is returned.
	/// </summary>
	static T SetRaceSetting<T>(string row, string request, T wanted)
	{
		Step(KeyCode.Y, "Options_TabRootHandler");
		IMachScreen settings = Object.FindObjectOfType<Options_MachAdjustSettings>();
		System.Func<T> value = () => settings.GetValue<string, T>(request, row);
		string first = settings.GetValue<string>("CurrentSelection");
		int downs = 0;
		for (; downs < 16 && settings.GetValue<string>("CurrentSelection") != row; downs++) BootedGame.Press(KeyCode.DownArrow);
		T was = value();
		for (int i = 0; i < 8 && !value().Equals(wanted); i++) BootedGame.Press(System.Collections.Generic.Comparer<T>.Default.Compare(value(), wanted) > 0 ? KeyCode.LeftArrow : KeyCode.RightArrow);
		Assert.Equal(wanted, value());
		for (int i = 0; i < downs; i++) BootedGame.Press(KeyCode.UpArrow);
		Assert.Equal(first, settings.GetValue<string>("CurrentSelection"));
		BootedGame.Press(KeyCode.Escape);
		Assert.True(BootedGame.RunUntil(() => BootedGame.TopScreen == "MachPopupHandler" || BootedGame.TopScreen == "Common_MachTrackSelectionHandler", 600));
		if (BootedGame.TopScreen == "MachPopupHandler") Step(KeyCode.Return, "Common_MachTrackSelectionHandler");
		else Assert.True(BootedGame.RunUntilTop("Common_MachTrackSelectionHandler"));
		return was;
	}

	static TrackSettingsConfig.RaceLengthType SetRaceLength(TrackSettingsConfig.RaceLengthType wanted)
	{
		return SetRaceSetting("Race Length", "GetRacePayloadById", wanted);
	}

	/// <summary>A private field of a view.</summary>
	static T Field<T>(object o, string name)
	{
		return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
	}

	/// <summary>The text a count box of the track screen shows.</summary>
	static string Count(string box)
	{
		const BindingFlags f = BindingFlags.NonPublic | BindingFlags.Instance;
		object o = Object.FindObjectOfType<Common_MachTrackSelection>();
		foreach (string field in new[] { box, "m_value_text_upper", "m_text_new" }) o = o.GetType().GetField(field, f).GetValue(o);
		return ((TMPro.TextMeshProUGUI)o).text;
	}

	/// <summary>From the main menu to the quick race's track screen.</summary>
	internal static void ToQuickRaceTrack()
	{
		Assert.True(BootedGame.ToMainMenu());
		// Career is selected: down to Quick Race.
		BootedGame.Press(KeyCode.DownArrow);
		Step(KeyCode.Return, "Common_MachLeagueSelectionHandler");
		Step(KeyCode.Return, "Common_MachDriverSelectionHandler");
		Step(KeyCode.Return, "Common_MachTrackSelectionHandler");
	}

	/// <summary>Enter on the track: the race day opens in practice, its landing screen over the in-game overlay.</summary>
	internal static void ToRaceDay()
	{
		BootedGame.Press(KeyCode.Return);
		Assert.True(BootedGame.RunUntil(() => DORNEMEXGameMaster.TryGlobal() != null && DORNEMEXGameMaster.GetGlobal().HasPhysicsStarted(), 3000));
		Assert.True(BootedGame.RunUntil(() => PhysDLL.GetRaceMode() == PhysType.RaceMode.RM_PRACTICE && Shows<RearViewMirror>(), 600));
		BootedGame.RunUntil(() => false, 300);
	}

	[Fact]
	public void Quick_race_runs_the_race_day_to_its_results_and_comes_back_with_them()
	{
		using (BootedGame.PaidLicence())
		{
			ToQuickRaceTrack();
			// The shortest race the settings offer; the length the tests after expect is put back at the end.
			TrackSettingsConfig.RaceLengthType length = SetRaceLength(TrackSettingsConfig.RaceLengthType.PERCENT_2);
			ToRaceDay();
			DORNEMEX.Game.RaceResultsHandler results = DORNEMEXOptionsHub.GetGlobal().GetRaceResultsHandler();
			Assert.NotNull(results);
			IEventInfo race = DORNEMEXOptionsHub.GetGlobal().GetEventInfo();
			LeagueType league = DORNEMEXOptionsHub.GetGlobal().GetLeague();
			TrackRecord before = GSProxy.playerState.GetTrackRecord(league, race.track.id, 0).Clone();
			GameYearAgnosticStats stats = GSProxy.playerState.GetGameYearAgnosticStats();
			int[] lifetime = { stats.races, stats.wins };
			float miles = stats.miles_raced;

			// Enter on the landing screen: the race-day menu in practice; Y skips to qualifying.
			PressUntil(KeyCode.Return, () => Shows<VSRaceDayFlow>("RacedayPracticeMenu"));
			// Enter practises: the car sleeps until the throttle (W) starts practice; after a lap, P pauses and Esc quits
			// practice to its times screen, which lists the player's lap; Enter goes back to the practice menu.
			PressUntil(KeyCode.Return, () => !Shows<VSRaceDayFlow>("RacedayPracticeMenu"));
			Input.SetKey(KeyCode.W, true);
			try
			{
				Assert.True(BootedGame.RunUntil(() => PhysDLL.GetRaceMode() == PhysType.RaceMode.RM_PRACTICE, 600));
				Assert.True(BootedGame.RunUntil(() => PlayerLap() == 2, 3000));
			}
			finally { Input.SetKey(KeyCode.W, false); }
			float practice_lap = PlayerStats().fastest_lap;
			PressUntil(KeyCode.P, () => PhysDLL._PhysicsIsPaused());
			PressUntil(KeyCode.Escape, () => Shows<VSPracticeTimes>());
			Transform first = Object.FindObjectOfType<VSPracticeTimes>().transform.Find("PracticeTime1");
			Assert.Equal(VSUtil.FormatLapTime(practice_lap), first.Find("TimeText").GetComponent<TMPro.TextMeshProUGUI>().text);
			PressUntil(KeyCode.Return, () => Shows<VSRaceDayFlow>("RacedayPracticeMenu"));
			PressUntil(KeyCode.Y, () => Shows<VSRaceDayFlow>("RacedayQualifyMenu"));
			// The player drives on the throttle (W held) from qualifying on: Enter qualifies; the run ends after its two laps (the
			// second at full pace), its card shows the place and the fastest lap, then the results; Enter goes on to the race.
			int car = DORNEMEXGameMaster.GetGlobal().GetPlayerCar(0);
			Input.SetKey(KeyCode.W, true);
			try
			{
				PressUntil(KeyCode.Return, () => PhysDLL.GetRaceMode() == PhysType.RaceMode.RM_QUALIFY);
				Assert.True(BootedGame.RunUntil(() => Shows<VSQualifyTime>(), 3000));
				float fastest = PlayerStats().fastest_lap;
				Transform card = Object.FindObjectOfType<VSQualifyTime>().transform;
				Assert.Equal(("1st", VSUtil.FormatLapTime(fastest)), (card.Find("PosText").GetComponent<TMPro.TextMeshProUGUI>().text, card.Find("TimeText").GetComponent<TMPro.TextMeshProUGUI>().text));
				// The qualifying results list the player first, with its fastest lap.
				Assert.True(BootedGame.RunUntil(() => Shows<VSQualifyResults>(), 1200));
				BootedGame.RunUntil(() => false, 100);
				Transform pole = Object.FindObjectOfType<VSQualifyResults>().transform.Find("Row1");
				Assert.Equal(NMGIEngineCore.CarList.GetGlobal()[car].driver_name, pole.Find("DriverName").GetComponent<TMPro.TextMeshProUGUI>().text);
				Assert.Equal(VSUtil.FormatLapTime(fastest), pole.Find("TimeText").GetComponent<TMPro.TextMeshProUGUI>().text);
				PressUntil(KeyCode.Return, () => Shows<VSRaceDayFlow>("RacedayRaceMenu"));
				// On pole with its fastest lap; the race starts in qualifying order.
				PhysDLL.QMGetQualifyResult(out PhysType.DetailedQualifyResult qualified, car);
				Assert.Equal((true, 1, fastest), (qualified.is_valid, qualified.place, qualified.lap_time));
				// Enter on the race menu plays the race intro, the player's driver on its card, then the race starts.
				PressUntil(KeyCode.Return, () => Shows<VSDriverName>("TL_Driver"));
				Assert.Equal(NMGIEngineCore.CarList.GetGlobal()[car].driver_name, Object.FindObjectOfType<VSDriverName>().GetComponent<TMPro.TextMeshProUGUI>().text);
				Assert.True(BootedGame.RunUntil(() => PhysDLL.GetRaceMode() == PhysType.RaceMode.RM_RACE));
				BootedGame.RunUntil(() => false, 100);
				Assert.Equal(1, PlayerStats().place);
				var message = new PhysType.LDeityMessage();
				PhysDLL.DeityGetMessage(message);
				Assert.Equal(3, message.num_laps);
				// The dials show the player's place of the field.
				Assert.True(BootedGame.RunUntil(() => Shows<VSInGamePosition>(), 1200));
				BootedGame.RunUntil(() => false, 10);
				Transform position = Object.FindObjectOfType<VSInGamePosition>().transform;
				Assert.Equal("1 / " + NMGIEngineCore.CarList.GetGlobal().GetRacingCarCount(), position.Find("Position").GetComponent<TMPro.TextMeshProUGUI>().text + " " + position.Find("PositionTotal").GetComponent<TMPro.TextMeshProUGUI>().text);
				// After its first lap the race lap panel shows the two laps to go.
				Assert.True(BootedGame.RunUntil(() => Object.FindObjectOfType<VSRaceLapPanel>()?.transform.Find("LapsToGo").GetComponent<TMPro.TextMeshProUGUI>().text == VSLapPanelHelper.GetLapsToGoText(2), 3000));

				// The field runs its laps; the player's car, first on the grid and at full pace, takes the flag, the others follow.
				Assert.True(BootedGame.RunUntil(() => Shows<DORNEMEXSpeedRatingPresenter>(), 6000));
			}
			finally { Input.SetKey(KeyCode.W, false); }
			int fast = DORNEMEXOptionsHub.GetGlobal().GetTrackRatingController().GetRecentSpeedRating();
			CRecordProvider record = DORNEMEXProviderManager.GetGlobal().GetRecordProvider();
			Assert.True(record.AreAllCarsFinished());
			Assert.Equal(0, record.GetPlaceByCar(DORNEMEXGameMaster.GetGlobal().GetPlayerCar(0)));

			// The winner declines the burnout (Esc), goes on to the trophy, the finish event and out of the track.
			BootedGame.RunUntil(() => false, 300);
			BootedGame.Press(KeyCode.Escape);
			PressUntil(KeyCode.Return, () => Shows<VSTrophy>());
			BootedGame.RunUntil(() => false, 200);
			PressUntil(KeyCode.Return, () => Shows<DORNEMEXRaceSummaryView>());
			BootedGame.Press(KeyCode.Return);
			PressUntil(KeyCode.Return, () => Shows<DORNEMEXCautionConfirmView>());
			Assert.Equal("Leave Track", Field<TMPro.TextMeshProUGUI>(Object.FindObjectOfType<DORNEMEXCautionConfirmView>(), "m_title_text").text);
			Step(KeyCode.Return, "Common_MachTrackSelectionHandler");
			Assert.True(BootedGame.Errors.Count == 0, string.Join("\n", BootedGame.Errors));
			// The track screen counts the races and wins up from the record the quick race kept before
			// it recorded the race (then lets the kept record go); the win's award and the lifetime
			// totals went to the platform.
			Assert.True(BootedGame.RunUntil(() => GSProxy.GetCachedTrackRecord() == null, 1200));
			Assert.EndsWith((before.races + 1).ToString(), Count("m_races_box"));
			Assert.EndsWith((before.wins + 1).ToString(), Count("m_wins_box"));
			Assert.True(((PCPlatAchievements)PlatformProxy.platformUserFeatures.GetAchievements()).IsCompleted(AwardType.WIN_RACE));
			Assert.Equal(lifetime[0] + 1, ((PCPlatformStats)PlatformProxy.platformUserFeatures.GetStats()).races);

			// A slower race at the track, W held half the time from the back of the grid: a lower speed rating, and no win.
			BootedGame.RunUntil(() => false, 300);
			ToRaceDay();
			ToRaceMenu();
			int frame = 0;
			try
			{
				PressUntil(KeyCode.Return, () => PhysDLL.GetRaceMode() == PhysType.RaceMode.RM_RACE);
				Assert.True(BootedGame.RunUntil(() => { Input.SetKey(KeyCode.W, frame++ % 100 < 50); return Shows<DORNEMEXSpeedRatingPresenter>(); }, 8000));
			}
			finally { Input.SetKey(KeyCode.W, false); }
			int slow = DORNEMEXOptionsHub.GetGlobal().GetTrackRatingController().GetRecentSpeedRating();
			Assert.True(slow < fast, slow + " after " + fast);
			BootedGame.RunUntil(() => false, 300);
			BootedGame.Press(KeyCode.Escape);
			for (int i = 0; i < 12 && !BootedGame.RunUntilTop("Common_MachTrackSelectionHandler", 200); i++) BootedGame.Press(KeyCode.Return);
			BootedGame.RunUntil(() => false, 300);
			SetRaceLength(length);

			// DoRace handed the results to the quick race, which recorded and saved them.
			Step(KeyCode.Escape, "Common_MachDriverSelectionHandler");
			Step(KeyCode.Escape, "Common_MachLeagueSelectionHandler");
			Step(KeyCode.Escape, "Common_GridMainMenuHandler");
			Assert.True(BootedGame.Run(MemCardSystem.Load(), 6000));
			GSProxy.SetCurrentGameMode(GSProxy.GameMode.QUICK_RACE);
			TrackRecord after = GSProxy.playerState.GetTrackRecord(league, race.track.id, 0);
			Assert.Equal(new[] { before.races + 2, before.wins + 1, results.GetPlayerResult().TrackRating }, new[] { after.races, after.wins, after.rating });
			stats = GSProxy.playerState.GetGameYearAgnosticStats();
			Assert.Equal(new[] { lifetime[0] + 2, lifetime[1] + 1 }, new[] { stats.races, stats.wins });
			Assert.True(stats.miles_raced > miles);
			GSProxy.SetCurrentGameMode(GSProxy.GameMode.MAIN_MENU);
			Assert.Empty(BootedGame.Errors);
		}
	}

	[Fact]
	public void Split_screen_races_both_players_and_shows_their_running_total()
	{
		QuickRaceFlowTests.Pad pad = new QuickRaceFlowTests.Pad();
		InputSys.Global().RegisterDevice(pad);
		InputSys.Global().GetPlayerControls(1).AssociateDevice(pad);
		try
		{
			using (BootedGame.PaidLicence())
			{
				Assert.True(BootedGame.ToMainMenu());
				// Career is selected: down and left to Split Screen; player one's driver (Enter), then player two's (the pad).
				BootedGame.Press(KeyCode.DownArrow);
				BootedGame.Press(KeyCode.LeftArrow);
				Step(KeyCode.Return, "Common_MachLeagueSelectionHandler");
				Step(KeyCode.Return, "Common_MachDriverSelectionHandler");
				BootedGame.Press(KeyCode.Return);
				BootedGame.RunUntil(() => false, 60);
				Assert.True(BootedGame.RunUntilTop("Common_MachDriverSelectionHandler"));
				pad.Press(ControllerDigitalControlType.SOUTH, "Common_MachTrackSelectionHandler");
				TrackSettingsConfig.RaceLengthType length = SetRaceLength(TrackSettingsConfig.RaceLengthType.PERCENT_2);
				BootedGame.Press(KeyCode.Return);
				Assert.True(BootedGame.RunUntil(() => DORNEMEXGameMaster.TryGlobal() != null && DORNEMEXGameMaster.GetGlobal().HasPhysicsStarted(), 3000));
				Assert.Equal(2, NMGIEngineCore.CarList.GetGlobal().CountPlayers());
				IEventInfo race = DORNEMEXOptionsHub.GetGlobal().GetEventInfo();
				LeagueType league = DORNEMEXOptionsHub.GetGlobal().GetLeague();
				int races = GSProxy.playerState.GetTrackRecord(league, race.track.id, 0).races;

				// Split screen has no mirror: the landing screen once the loading screen gives the input back, then the race-day menus as in a quick race.
				Assert.True(BootedGame.RunUntil(() => DORNEMEX_ControllerInput.IsInputActive(), 1200));
				BootedGame.RunUntil(() => false, 300);
				PressUntil(KeyCode.Return, () => Shows<VSRaceDayFlow>("RacedayPracticeMenu"));
				PressUntil(KeyCode.Y, () => Shows<VSRaceDayFlow>("RacedayQualifyMenu"));
				PressUntil(KeyCode.Y, () => Shows<VSRaceDayFlow>("RacedayRaceMenu"));
				// Both players on the throttle: player one's W, player two's pad.
				Input.SetKey(KeyCode.W, true);
				pad.Held = ControllerDigitalControlType.DIG_THROTTLE;
				try
				{
					PressUntil(KeyCode.Return, () => PhysDLL.GetRaceMode() == PhysType.RaceMode.RM_RACE);
					// Player one, first over the line, sees their place in their half of the screen.
					Assert.True(BootedGame.RunUntil(() => Shows<DORNEMEXSplitscreenRaceResult>(), 6000));
					Assert.Equal("1st", Field<TMPro.TextMeshProUGUI>(Object.FindObjectOfType<DORNEMEXSplitscreenRaceResult>(), "m_finish_pos").text);
					// No speed rating in split screen: once both players are in, the winner's trophy, the finish event, out.
					Assert.True(BootedGame.RunUntil(() => Shows<VSTrophy>(), 6000));
				}
				finally { Input.SetKey(KeyCode.W, false); pad.Held = null; }
				Assert.True(DORNEMEXProviderManager.GetGlobal().GetRecordProvider().AreAllCarsFinished());
				BootedGame.RunUntil(() => false, 200);
				PressUntil(KeyCode.Return, () => Shows<DORNEMEXRaceSummaryView>());
				BootedGame.Press(KeyCode.Return);
				BootedGame.Press(KeyCode.Return);
				BootedGame.Press(KeyCode.Return);

				// The running total: player one won (40 points), player two finished behind.
				Assert.True(BootedGame.RunUntilTop("SplitScreen_RollingSeasonUpdateHandler", 6000), BootedGame.TopScreen);
				IRollingSeasonTracker season = GSProxy.gameState.GetRollingSeasonTracker();
				RollingSeasonEvent one = season.GetList(ParticipantId.QUICKRACE_PLAYER_ID[0]).Last(), two = season.GetList(ParticipantId.QUICKRACE_PLAYER_ID[1]).Last();
				Assert.Equal(new[] { 0, 40 }, new[] { one.Place, one.Points });
				Assert.True(two.Place > 0 && two.Points < 40 && two.TrackId == race.track.id);
				BootedGame.RunUntil(() => false, 300);
				Step(KeyCode.Return, "MachPopupHandler");

				// Back on the track screen, "Player 2's Choice" (the quick-race player last in the results): the pad accepts.
				pad.Press(ControllerDigitalControlType.SOUTH, "Common_MachTrackSelectionHandler");
				Assert.True(BootedGame.Errors.Count == 0, string.Join("\n", BootedGame.Errors));

				// Back to player two's driver (any player may cancel), on to the track screen again, player one's now: the race length put back.
				Step(KeyCode.Escape, "Common_MachDriverSelectionHandler");
				pad.Press(ControllerDigitalControlType.SOUTH, "Common_MachTrackSelectionHandler");
				SetRaceLength(length);
				Step(KeyCode.Escape, "Common_MachDriverSelectionHandler");
				pad.Press(ControllerDigitalControlType.EAST, "Common_MachDriverSelectionHandler");
				BootedGame.RunUntil(() => false, 60);
				Step(KeyCode.Escape, "Common_MachLeagueSelectionHandler");
				Step(KeyCode.Escape, "Common_GridMainMenuHandler");

				// Player one's race was recorded and saved.
				Assert.True(BootedGame.Run(MemCardSystem.Load(), 6000));
				Assert.Equal(races + 1, GSProxy.playerState.GetTrackRecord(league, race.track.id, 0).races);
				Assert.Empty(BootedGame.Errors);
			}
		}
		finally
		{
			InputSys.Global().ClearDeviceAssociations(pad);
			InputSys.Global().DeregisterDevice(pad);
		}
	}

	static PhysType.LCarStats PlayerStats()
	{
		var stats = new PhysType.LCarStats();
		PhysDLL.LMPhysicsGetCarStats(stats, DORNEMEXGameMaster.GetGlobal().GetPlayerCar(0));
		return stats;
	}

	static int PlayerLap()
	{
		return PlayerStats().cur_lap;
	}

	static PhysType.RaceFlag Flag()
	{
		var message = new PhysType.LDeityMessage();
		PhysDLL.DeityGetMessage(message);
		return message.race_flag;
	}

	[Fact]
	public void Without_the_throttle_the_players_car_stands_brings_out_a_caution_and_pits_under_it()
	{
		using (BootedGame.PaidLicence())
		{
			ToQuickRaceTrack();
			// Yellow flags: all flags, in a race long enough to have them (the shorter lengths turn them off).
			TrackSettingsConfig.RaceLengthType length = SetRaceLength(TrackSettingsConfig.RaceLengthType.PERCENT_7);
			TrackSettingsConfig.FlagSettingsType flags = SetRaceSetting("Flags", "GetFlagPayloadById", TrackSettingsConfig.FlagSettingsType.ALL_FLAGS);
			ToRaceDay();
			PressUntil(KeyCode.Return, () => Shows<VSRaceDayFlow>("RacedayPracticeMenu"));
			PressUntil(KeyCode.Y, () => Shows<VSRaceDayFlow>("RacedayQualifyMenu"));
			PressUntil(KeyCode.Y, () => Shows<VSRaceDayFlow>("RacedayRaceMenu"));
			PressUntil(KeyCode.Return, () => PhysDLL.GetRaceMode() == PhysType.RaceMode.RM_RACE);
			int car = DORNEMEXGameMaster.GetGlobal().GetPlayerCar(0);

			// No keys: the field goes green and leaves the player's car standing on its first lap, last.
			Assert.True(BootedGame.RunUntil(() => Flag() == PhysType.RaceFlag.RF_GREEN, 1200));
			PhysType.LPlaceList places;
			PhysDLL.LMPhysicsGetPlaceList(out places);
			Assert.True(BootedGame.RunUntil(() => PlayerStats().place == places.cnt, 300));
			// Standing under green it brings out a caution: the caution's leaderboard, the pits open.
			Assert.True(BootedGame.RunUntil(() => Flag() == PhysType.RaceFlag.RF_YELLOW_MAYHEM && Shows<CautionLeaderboardController>(), 600));
			Assert.Equal(1, PlayerLap());
			Assert.True(PlayerStats().is_pit_open);
			BootedGame.RunUntil(() => false, 100);
			// Its rows: the last places, down to the player's car, not pitting yet.
			LeaderRowController[] rows = Field<LeaderRowController[]>(Object.FindObjectOfType<CautionLeaderboardController>(), "m_leader_rows");
			Assert.Equal(Enumerable.Range(places.cnt - rows.Length + 1, rows.Length).Select(p => p.ToString()), rows.Select(r => r.place));
			Assert.Equal(NMGIEngineCore.CarList.GetGlobal()[car].driver_name, rows[rows.Length - 1].driverName);
			Assert.Equal("---", rows[rows.Length - 1].pitting);

			// Enter: the pit options; Down to the tires, Left from none to four; Enter pits, Enter is ready to skip the caution.
			PressUntil(KeyCode.Return, () => Shows<CautionPittingOptionsController>());
			BasicPittingOptionController tires = Object.FindObjectsOfType<BasicPittingOptionController>().Single(o => o.name == "Tires");
			BootedGame.Press(KeyCode.DownArrow);
			BootedGame.Press(KeyCode.LeftArrow);
			Assert.Equal((int)NHostData.PitTires.PIT_TIRES_FOUR, tires.GetValue());
			PressUntil(KeyCode.Return, () => PhysDLL.YF_PlayerCarWillPit(0));
			Assert.True(BootedGame.RunUntil(() => rows[rows.Length - 1].pitting == "Pitting", 60));
			// The skip: the player's car stands in its stall for the pit tasks while the field rolls on to the restart,
			// as long as four tires (a second each) and the half can of fuel left chosen (two seconds a can) take.
			BootedGame.Press(KeyCode.Return);
			PhysType.LCarPitStopStatus stop = new PhysType.LCarPitStopStatus();
			Assert.True(BootedGame.RunUntil(() => { PhysDLL.LMPhysicsGetPitStopStatus(out stop, car); return stop.status == PhysType.PitStopStatus.PitTasks; }, 600));
			Assert.Equal(5f, stop.total_pit_time);
			// The caution's summary: the player's car last, pitted, its place kept; the field did not pit.
			Assert.True(BootedGame.RunUntil(() => Shows<CautionSummaryController>(), 300));
			SummaryRowController[] summary = Field<SummaryRowController[]>(Object.FindObjectOfType<CautionSummaryController>(), "m_summary_rows");
			Assert.Equal(places.cnt + ".", summary[summary.Length - 1].place);
			Assert.Equal("Pitted", summary[summary.Length - 1].pitting);
			Assert.Equal("--", Field<TMPro.TextMeshProUGUI>(summary[summary.Length - 1], "m_position_change").text);
			Assert.Equal("---", summary[0].pitting);
			// W drives off at the green.
			Input.SetKey(KeyCode.W, true);
			try
			{
				Assert.True(BootedGame.RunUntil(() => Flag() == PhysType.RaceFlag.RF_GREEN && Shows<RearViewMirror>(), 1200));
				Assert.True(BootedGame.RunUntil(() => DORNEMEXPhysXProvider.GetGlobal().IsCarEngaged(car), 300));
			}
			finally { Input.SetKey(KeyCode.W, false); }
			Assert.True(BootedGame.Errors.Count == 0, string.Join("\n", BootedGame.Errors));

			// Quit the race from the pause menu, leave the track, put the settings back.
			PressUntil(KeyCode.P, () => Shows<VisualComponent>("RacePauseMenu"));
			PressUntil(KeyCode.Escape, () => Shows<DORNEMEXCautionConfirmView>());
			Assert.Equal("Quit Race", Field<TMPro.TextMeshProUGUI>(Object.FindObjectOfType<DORNEMEXCautionConfirmView>(), "m_title_text").text);
			PressUntil(KeyCode.Return, () => Shows<VSRaceDayFlow>("RacedayRaceMenu"));
			BootedGame.Press(KeyCode.Escape);
			Step(KeyCode.Return, "Common_MachTrackSelectionHandler");
			BootedGame.RunUntil(() => false, 300);
			SetRaceSetting("Flags", "GetFlagPayloadById", flags);
			SetRaceLength(length);
			Step(KeyCode.Escape, "Common_MachDriverSelectionHandler");
			Step(KeyCode.Escape, "Common_MachLeagueSelectionHandler");
			Step(KeyCode.Escape, "Common_GridMainMenuHandler");
			Assert.Empty(BootedGame.Errors);
		}
	}

	[Fact]
	public void The_pause_menu_resumes_restarts_and_quits_the_race_and_the_race_day_is_left_from_its_menu()
	{
		using (BootedGame.PaidLicence())
		{
			ToQuickRaceTrack();
			ToRaceDay();
			IEventInfo race = DORNEMEXOptionsHub.GetGlobal().GetEventInfo();
			LeagueType league = DORNEMEXOptionsHub.GetGlobal().GetLeague();
			int races = GSProxy.playerState.GetTrackRecord(league, race.track.id, 0).races;
			PressUntil(KeyCode.Return, () => Shows<VSRaceDayFlow>("RacedayPracticeMenu"));
			PressUntil(KeyCode.Y, () => Shows<VSRaceDayFlow>("RacedayQualifyMenu"));
			try
			{
				// Off late (W once qualifying runs), after one lap the qualifying pause menu's Y qualifies with it, once confirmed (Enter):
				// the results, the player behind AI cars with that lap, then the race, which starts from that place.
				PressUntil(KeyCode.Return, () => PhysDLL.GetRaceMode() == PhysType.RaceMode.RM_QUALIFY);
				Input.SetKey(KeyCode.W, true);
				Assert.True(BootedGame.RunUntil(() => PlayerLap() == 2, 3000));
				PressUntil(KeyCode.P, () => PhysDLL._PhysicsIsPaused());
				PressUntil(KeyCode.Y, () => Shows<DORNEMEXCautionConfirmView>());
				PressUntil(KeyCode.Return, () => Shows<VSQualifyResults>());
				DORNEMEX.ResultsDisplay.ContestResult qualified = Field<DORNEMEX.ResultsDisplay.ContestResult[]>(Object.FindObjectOfType<VSQualifyResults>(), "m_results").Single(r => r.car == DORNEMEXGameMaster.GetGlobal().GetPlayerCar(0));
				Assert.Equal((VSUtil.FormatLapTime(PlayerStats().fastest_lap), true), (VSUtil.FormatLapTime(qualified.time), qualified.place > 1));
				PressUntil(KeyCode.Return, () => Shows<VSRaceDayFlow>("RacedayRaceMenu"));
				PressUntil(KeyCode.Return, () => PhysDLL.GetRaceMode() == PhysType.RaceMode.RM_RACE);
				Assert.Equal(qualified.place, PlayerStats().place);
				Assert.True(BootedGame.RunUntil(() => PlayerLap() == 2, 3000));
			}
			finally { Input.SetKey(KeyCode.W, false); }

			// P pauses (the pause menu over the race, the simulation stopped) and P again resumes.
			PressUntil(KeyCode.P, () => Shows<VisualComponent>("RacePauseMenu") && PhysDLL._PhysicsIsPaused());
			PressUntil(KeyCode.P, () => !Shows<VisualComponent>("RacePauseMenu") && !PhysDLL._PhysicsIsPaused());
			// X opens the driving aids and Esc leaves them; Y's confirm window cancelled (Esc) is left too; P still resumes.
			PressUntil(KeyCode.P, () => Shows<VisualComponent>("RacePauseMenu"));
			PressUntil(KeyCode.X, () => Shows<VSDrivingAids>());
			PressUntil(KeyCode.Escape, () => !Shows<VSDrivingAids>() && Shows<VisualComponent>("RacePauseMenu"));
			PressUntil(KeyCode.Y, () => Shows<DORNEMEXCautionConfirmView>());
			PressUntil(KeyCode.Escape, () => !Shows<DORNEMEXCautionConfirmView>() && Shows<VisualComponent>("RacePauseMenu"));
			PressUntil(KeyCode.P, () => !Shows<VisualComponent>("RacePauseMenu") && !PhysDLL._PhysicsIsPaused());
			// Y restarts the race once confirmed: the field back on its first lap behind the pace car.
			PressUntil(KeyCode.P, () => Shows<VisualComponent>("RacePauseMenu"));
			PressUntil(KeyCode.Y, () => Shows<DORNEMEXCautionConfirmView>());
			PressUntil(KeyCode.Return, () => PlayerLap() == 1);
			var message = new PhysType.LDeityMessage();
			PhysDLL.DeityGetMessage(message);
			Assert.Equal(PhysType.RaceFlag.RF_YELLOW_ROLLING_START, message.race_flag);
			// Esc quits it once confirmed, back to the race-day menu; Esc there leaves the track.
			PressUntil(KeyCode.P, () => Shows<VisualComponent>("RacePauseMenu"));
			PressUntil(KeyCode.Escape, () => Shows<DORNEMEXCautionConfirmView>());
			PressUntil(KeyCode.Return, () => Shows<VSRaceDayFlow>("RacedayRaceMenu"));
			BootedGame.Press(KeyCode.Escape);
			Step(KeyCode.Return, "Common_MachTrackSelectionHandler");
			Assert.True(BootedGame.Errors.Count == 0, string.Join("\n", BootedGame.Errors));

			// A race left unfinished records nothing; the quick race is there for the next one.
			Assert.Equal(races, GSProxy.playerState.GetTrackRecord(league, race.track.id, 0).races);
			BootedGame.RunUntil(() => false, 300);
			Step(KeyCode.Escape, "Common_MachDriverSelectionHandler");
			Step(KeyCode.Escape, "Common_MachLeagueSelectionHandler");
			Step(KeyCode.Escape, "Common_GridMainMenuHandler");
			Assert.Empty(BootedGame.Errors);
		}
	}

	/// <summary>From the landing screen on to the race-day menu in practice, then (Y twice) the race's.</summary>
	static void ToRaceMenu()
	{
		PressUntil(KeyCode.Return, () => Shows<VSRaceDayFlow>("RacedayPracticeMenu"));
		PressUntil(KeyCode.Y, () => Shows<VSRaceDayFlow>("RacedayQualifyMenu"));
		PressUntil(KeyCode.Y, () => Shows<VSRaceDayFlow>("RacedayRaceMenu"));
	}

	/// <summary>From the winner's results (the burnout declined) to the trophy, the finish event and out of the track to the track screen.</summary>
	static void LeaveFromResults()
	{
		PressUntil(KeyCode.Return, () => Shows<VSTrophy>());
		BootedGame.RunUntil(() => false, 200);
		PressUntil(KeyCode.Return, () => Shows<DORNEMEXRaceSummaryView>());
		BootedGame.Press(KeyCode.Return);
		BootedGame.Press(KeyCode.Return);
		Step(KeyCode.Return, "Common_MachTrackSelectionHandler");
	}

	[Fact]
	public void The_finished_race_replays_from_its_results_to_its_end_and_back()
	{
		using (BootedGame.PaidLicence())
		{
			ToQuickRaceTrack();
			TrackSettingsConfig.RaceLengthType length = SetRaceLength(TrackSettingsConfig.RaceLengthType.PERCENT_2);
			ToRaceDay();
			ToRaceMenu();
			// The player drives on the throttle (W held) to the flag.
			Input.SetKey(KeyCode.W, true);
			try
			{
				PressUntil(KeyCode.Return, () => PhysDLL.GetRaceMode() == PhysType.RaceMode.RM_RACE);
				Assert.True(BootedGame.RunUntil(() => Shows<DORNEMEXSpeedRatingPresenter>(), 6000));
			}
			finally { Input.SetKey(KeyCode.W, false); }
			BootedGame.RunUntil(() => false, 300);
			// Esc declines the burnout: the results, the race replaying behind them.
			BootedGame.Press(KeyCode.Escape);
			Assert.True(DORNEMEXReplayController.GetGlobal().IsPlaybackMode());

			// Y: the replay, its medium highlights first; Y cycles to the long ones, then to the full replay, which runs from the start to its end.
			DORNEMEXReplayHighlightsController replay = DORNEMEXGameMaster.GetGlobal().GetReplayHighlightsController();
			PressUntil(KeyCode.Y, () => Shows<VSReplay>());
			Assert.Equal("Medium Replay", replay.GetFriendlyModeName());
			PressUntil(KeyCode.Y, () => replay.GetFriendlyModeName() == "Long Replay");
			PressUntil(KeyCode.Y, () => replay.GetFriendlyModeName() == "Full Replay" && replay.GetCurrentTick() < 100);
			Assert.True(BootedGame.RunUntil(() => PhysDLL.PhysReplayIsAtEnd(), 6000));
			System.Console.WriteLine("TICK " + replay.GetCurrentTick());
			// Esc: back to the results, then on out of the track.
			PressUntil(KeyCode.Escape, () => !Shows<VSReplay>());
			LeaveFromResults();
			Assert.True(BootedGame.Errors.Count == 0, string.Join("\n", BootedGame.Errors));
			BootedGame.RunUntil(() => false, 300);
			SetRaceLength(length);
			Step(KeyCode.Escape, "Common_MachDriverSelectionHandler");
			Step(KeyCode.Escape, "Common_MachLeagueSelectionHandler");
			Step(KeyCode.Escape, "Common_GridMainMenuHandler");
			Assert.Empty(BootedGame.Errors);
		}
	}

	[Fact]
	public void A_longer_race_in_stages_shows_the_stage_results_at_its_stage_ends_and_runs_to_its_end()
	{
		using (BootedGame.PaidLicence())
		{
			ToQuickRaceTrack();
			// Stages are offered from 13% of the race on (20 laps here, the first stage ending on lap 5).
			TrackSettingsConfig.RaceLengthType length = SetRaceLength(TrackSettingsConfig.RaceLengthType.PERCENT_13);
			TrackSettingsConfig.EnableStagesType stages = SetRaceSetting("Stages", "GetEnableStages", TrackSettingsConfig.EnableStagesType.ENABLED);
			ToRaceDay();
			ToRaceMenu();
			PressUntil(KeyCode.Return, () => PhysDLL.GetRaceMode() == PhysType.RaceMode.RM_RACE);
			var status = new PhysType.StageStatus();
			PhysDLL.StageGetStatus(status);
			Assert.Equal(new[] { 3, 5, 10, 20 }, new[] { status.cfg.stage_cnt, status.cfg.end_lap[0], status.cfg.end_lap[1], status.cfg.end_lap[2] });
			// Each stage has its laps up to its end lap: 5, 5 and 10.
			Assert.Equal(new[] { 5, 5, 10 }, new[] { VSLapPanelHelper.GetLapsInStage(0), VSLapPanelHelper.GetLapsInStage(1), VSLapPanelHelper.GetLapsInStage(2) });

			// The player drives on the throttle (W held); the first stage ends under a stage yellow: the player's live, then final stage results.
			Input.SetKey(KeyCode.W, true);
			try
			{
				Assert.True(BootedGame.RunUntil(() => Shows<DORNEMEXStageResult>(), 6000));
				Assert.Equal("STAGE 1", Field<TMPro.TextMeshProUGUI>(Object.FindObjectOfType<DORNEMEXStageResult>(), "m_title_text").text);
				Assert.True(BootedGame.RunUntil(() => Shows<VSStageResults>(), 600));
				Assert.Equal(5, PlayerLap() - 1);
				Assert.True(BootedGame.RunUntil(() => Object.FindObjectsOfType<VSStageResults>().Any(v => Field<bool>(v, "m_is_final")), 1800));
				VSStageResults final = Object.FindObjectsOfType<VSStageResults>().First();
				Assert.Equal("STAGE 1 FINAL RESULTS", Field<TMPro.TextMeshProUGUI>(final, "m_title_text").text);
				// Its rows: each car's own time at the stage's end, in stage order.
				float[] times = Field<DORNEMEX.ResultsDisplay.ContestResult[]>(final, "m_results").Take(5).Select(r => r.time).ToArray();
				Assert.Equal(times.Where(t => t > 0).OrderBy(t => t).Select(t => VSUtil.FormatLapTime(t)), Enumerable.Range(1, 5).Select(r => final.transform.Find("Row" + r + "/TimeText").GetComponent<TMPro.TextMeshProUGUI>().text));
				// Then the stage's caution: its screens, the pits open, skipped after a while (no one asked), the restart,
				// and the green of the second stage.
				Assert.True(BootedGame.RunUntil(() => Shows<CautionLeaderboardController>(), 900));
				Assert.True(PlayerStats().is_pit_open);
				Assert.True(BootedGame.RunUntil(() => Flag() == PhysType.RaceFlag.RF_GREEN && Shows<RearViewMirror>(), 3000));
				PhysDLL.StageGetStatus(status);
				Assert.Equal(new[] { 1, (int)PhysType.StageState.StageGreen }, new[] { status.cur_stage, (int)status.state });
				// The second stage ends the same way, the last with the race: the winner's speed rating.
				Assert.True(BootedGame.RunUntil(() => Shows<DORNEMEXSpeedRatingPresenter>(), 30000));
				PhysDLL.StageGetStatus(status);
				Assert.Equal(new[] { 2, (int)PhysType.StageState.StageComplete }, new[] { status.cur_stage, (int)status.state });
			}
			finally { Input.SetKey(KeyCode.W, false); }
			// Esc declines the burnout; Y the replay: its medium highlights hold the stage wins. Esc back, on out of the track; the settings put back.
			BootedGame.RunUntil(() => false, 300);
			BootedGame.Press(KeyCode.Escape);
			DORNEMEXReplayHighlightsController replay = DORNEMEXGameMaster.GetGlobal().GetReplayHighlightsController();
			PressUntil(KeyCode.Y, () => Shows<VSReplay>());
			Assert.Equal("Medium Replay", replay.GetFriendlyModeName());
			// Its passes of the first laps come first.
			Assert.True(BootedGame.RunUntil(() => replay.GetCurrentClipDescription().Contains("makes a pass"), 600));
			Assert.True(BootedGame.RunUntil(() => replay.GetCurrentClipDescription().EndsWith("wins stage 1"), 3000));
			Assert.True(BootedGame.RunUntil(() => replay.GetCurrentClipDescription().EndsWith("wins stage 2"), 1200));
			PressUntil(KeyCode.Escape, () => !Shows<VSReplay>());
			LeaveFromResults();
			Assert.True(BootedGame.Errors.Count == 0, string.Join("\n", BootedGame.Errors));
			BootedGame.RunUntil(() => false, 300);
			SetRaceSetting("Stages", "GetEnableStages", stages);
			SetRaceLength(length);
			Step(KeyCode.Escape, "Common_MachDriverSelectionHandler");
			Step(KeyCode.Escape, "Common_MachLeagueSelectionHandler");
			Step(KeyCode.Escape, "Common_GridMainMenuHandler");
			Assert.Empty(BootedGame.Errors);
		}
	}

	/// <summary>The setup the simulation stand-in last gave a car (a getter of the stand-in's own, not the game's).</summary>
	[System.Runtime.InteropServices.DllImport("phys")]
	static extern void PhysTestGetCarSetup(out NHostData.GarageSetup dst, int car);

	[Fact]
	public void A_setup_changed_in_the_garage_reaches_the_car()
	{
		using (BootedGame.PaidLicence())
		{
			ToQuickRaceTrack();
			ToRaceDay();
			PressUntil(KeyCode.Return, () => Shows<VSRaceDayFlow>("RacedayPracticeMenu"));
			GarageSetupManager setups = DORNEMEXProviderManager.GetGlobal().GetGarageSetupManager();
			int car = DORNEMEXGameMaster.GetGlobal().GetPlayerCar(0), preset = setups.GetSelectedSetupIdx(0);
			PhysTestGetCarSetup(out NHostData.GarageSetup before, car);

			// X: the setups to choose from; Down to the custom race setup, X opens the garage on it.
			PressUntil(KeyCode.X, () => Shows<VSGarageSetupChooser>());
			BootedGame.Press(KeyCode.DownArrow);
			Assert.Equal("Custom Race", setups.GetCurrentSetupInfo(0).name);
			PressUntil(KeyCode.X, () => Shows<VSGarage>());
			VSGarage garage = Object.FindObjectOfType<VSGarage>();

			// Enter takes the first list (the shocks), Right steps its first row (left front bump) up, Esc leaves
			// the list and Esc the garage, which asks to keep the change: Enter saves it.
			BootedGame.Press(KeyCode.Return);
			BootedGame.Press(KeyCode.RightArrow);
			BootedGame.Press(KeyCode.Escape);
			Assert.True(garage.IsDirty());
			PressUntil(KeyCode.Escape, () => Shows<VisualComponent>("GarageSetupConfirm"));
			PressUntil(KeyCode.Return, () => !Shows<VSGarage>() && Shows<VSRaceDayFlow>("RacedayPracticeMenu"));
			NHostData.GarageSetup saved = setups.GetCurrentSetupInfo(0).setup;
			Assert.Equal(before.wheel_lf.bump + 0.05f, saved.wheel_lf.bump, 3);
			Assert.Equal(saved.wheel_lf.bump, NMGIEngineCore.CarDataProvider.GetGlobal().GetPlayerSetup(0).wheel_lf.bump);

			// On to the race: its car runs the setup saved.
			PressUntil(KeyCode.Y, () => Shows<VSRaceDayFlow>("RacedayQualifyMenu"));
			PressUntil(KeyCode.Y, () => Shows<VSRaceDayFlow>("RacedayRaceMenu"));
			PressUntil(KeyCode.Return, () => PhysDLL.GetRaceMode() == PhysType.RaceMode.RM_RACE);
			PhysTestGetCarSetup(out NHostData.GarageSetup raced, car);
			Assert.Equal(new[] { saved.wheel_lf.bump, saved.wheel_rf.bump, saved.front.swaybar }, new[] { raced.wheel_lf.bump, raced.wheel_rf.bump, raced.front.swaybar });

			// Quit the race to its menu (P, Esc, Enter), back to the recommended setup it had (X, Up to the first, Right to it,
			// Enter), and leave the track.
			PressUntil(KeyCode.P, () => Shows<VisualComponent>("RacePauseMenu"));
			PressUntil(KeyCode.Escape, () => Shows<DORNEMEXCautionConfirmView>());
			PressUntil(KeyCode.Return, () => Shows<VSRaceDayFlow>("RacedayRaceMenu"));
			PressUntil(KeyCode.X, () => Shows<VSGarageSetupChooser>());
			BootedGame.Press(KeyCode.UpArrow);
			for (int i = 0; i < preset; i++) BootedGame.Press(KeyCode.RightArrow);
			PressUntil(KeyCode.Return, () => !Shows<VSGarageSetupChooser>());
			Assert.Equal(preset, setups.GetSelectedSetupIdx(0));
			BootedGame.Press(KeyCode.Escape);
			Step(KeyCode.Return, "Common_MachTrackSelectionHandler");
			Assert.True(BootedGame.Errors.Count == 0, string.Join("\n", BootedGame.Errors));
			BootedGame.RunUntil(() => false, 300);
			Step(KeyCode.Escape, "Common_MachDriverSelectionHandler");
			Step(KeyCode.Escape, "Common_MachLeagueSelectionHandler");
			Step(KeyCode.Escape, "Common_GridMainMenuHandler");
			Assert.Empty(BootedGame.Errors);
		}
	}
}
