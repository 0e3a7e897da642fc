using static Tests.Flow.MultiplayerFlowTests;
// Online multiplayer driven from the main menu's Online Multiplayer tile with keys, against the web
// service stand-in this class starts on a free local port (a lobby's race shortens its timers). A second player is
// another user of the service, talking to it through its routes as the game's web layer does.
using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Reflection;
using DORNEMEX;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.Screens.Common_GridMainMenu;
using DORNEMEX.UI.Screens.Multiplayer_ESports;
using DORNEMEX.UI.Screens.Multiplayer_TabRoot;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Tests.Flow
{
	/// <summary>
	/// The web service stand-in of the flow tests' machine. It runs before the program starts, as
	/// the README's start has it, on a free local port, holding one news item whose publisher left
	/// out the attribution and source; WEB_SERVICE_URL points the program at it.
	/// </summary>
	public static class FlowWebService
	{
		public static WebServiceStandIn.Server Server { get; private set; }

		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void Start()
		{
			Server = BootedGame.StartWebService();
			Environment.SetEnvironmentVariable("WEB_SERVICE_URL", Server.BaseUrl);
			Call("POST", "admin/news", "{\"Id\":3,\"Title\":\"Lobbies open\",\"Text\":\"Race online tonight.\"}");
		}

		/// <summary>A request to the service as a client sends it; the answer's JSON.</summary>
		public static JsonNode Call(string method, string route, string json = null, string token = null)
		{
			using var c = new HttpClient();
			var rq = new HttpRequestMessage(new HttpMethod(method), Server.BaseUrl + route);
			if (json != null) rq.Content = new StringContent(json, Encoding.UTF8, "application/json");
			if (token != null) rq.Headers.Add("dornemex-token", token);
			HttpResponseMessage r = c.Send(rq);
			Assert.True(r.IsSuccessStatusCode, route + " " + (int)r.StatusCode);
			return JsonNode.Parse(r.Content.ReadAsStringAsync().Result);
		}

		/// <summary>Another player signed in through the service's user route, as the game's test sign-in does.</summary>
		public static string SignIn(string name)
		{
			var auth = new JsonObject { ["username"] = name, ["device_uid"] = "0000002A" };
			var rq = new JsonObject { ["platform"] = "test", ["auth_token"] = auth.ToJsonString(), ["version"] = "v7", ["client_version"] = "c19" };
			return (string)Call("POST", "user", rq.ToJsonString())["dornemex_token"];
		}
	}

	[Collection("Game")]
	public class MultiplayerFlowTests
	{

		/// <summary>Steps frames until the condition holds, giving the service wall time to answer.</summary>
		internal static bool until(Func<bool> condition, int seconds = 30)
		{
			DateTime deadline = DateTime.UtcNow.AddSeconds(seconds);
			while (!condition() && DateTime.UtcNow < deadline)
			{
				Engine.Step();
				Thread.Sleep(1);
			}
			return condition();
		}

		/// <summary>Presses the key until the condition holds (a screen busy with the service takes no keys).</summary>
		internal static bool press_until(KeyCode key, Func<bool> condition, int tries = 20)
		{
			for (int i = 0; i < tries && !condition(); i++)
			{
				BootedGame.Press(key);
				until(condition, 1);
			}
			return condition();
		}

		/// <summary>The users of the game session the program is in, as its connection lists them.</summary>
		internal static int lobby_users()
		{
			var c = DORNEMEX.GameState.GSProxy.gameState.GetNetGameModel()?.Connection();
			return c == null ? 0 : c.GetUsers().Count;
		}

		/// <summary>
		/// The second player joins the one game session on the service as the game's join does: it
		/// finds it by browsing, reserves a slot, joins with the reservation and sends its user data.
		/// </summary>
		internal static (string game, string token) second_player_joins()
		{
			string token = FlowWebService.SignIn("Second Driver");
			JsonArray games = FlowWebService.Call("GET", "game?category=ALL_PLATFORMS&start_idx=0&max_results=20&val=s.master_name", null, token)["games"].AsArray();
			string id = (string)games.Single()["id"];
			string rid = (string)FlowWebService.Call("POST", "game/" + id + "/reservation", "{\"count\":1}", token)["id"];
			FlowWebService.Call("POST", "game/" + id + "/add_user", new JsonObject { ["reservation"] = rid }.ToJsonString(), token);
			FlowWebService.Call("POST", "user/config", new JsonObject { ["config"] = new JsonObject { ["rolling_points"] = "0", ["c.state"] = "lobby" } }.ToJsonString(), token);
			return (id, token);
		}

		/// <summary>The second player leaves the game session (the last one out ends it on the service).</summary>
		internal static void leave(string game, string token) { FlowWebService.Call("POST", "game/" + game + "/del_user", "{\"reason\":\"UserRequest\"}", token); }

		/// <summary>An id as the game's client serializes it for the service.</summary>
		static string id(string value) { return DORNEMEX.NG.NGUtil.EncodeBase64("{\"__m_temp_serialize_val\":\"" + value + "\"}"); }

		/// <summary>
		/// The second player makes a lobby of its own as the game's create does: the game session with
		/// the create's settings (a Cup lobby, or a series' tournament lobby), joined, its user data, then the event's settings as its master.
		/// </summary>
		internal static (string game, string token) second_player_hosts(LeagueType? tournament = null)
		{
			string token = FlowWebService.SignIn("Second Driver");
			string series = (tournament ?? LeagueType.CUP).ToString();
			var config = new JsonObject
			{
				["event_set_id"] = id(series + "_ALL"), ["c.randomize_user_list"] = "false", ["session_type"] = "NORMAL", ["c.force_sim_physics"] = "false",
				["c.allow_custom_setups"] = "false", ["c.is_private"] = "false", ["league"] = series, ["enable_ai"] = "false", ["enable_chat"] = "false", ["game_year"] = "PRESENT",
			};
			var create = new JsonObject { ["backend"] = new JsonObject { ["capacity"] = 20 }, ["config"] = config, ["category"] = "N2019", ["tid"] = tournament == null ? null : new JsonObject { ["Adv"] = "release-" + tournament, ["Subgroup"] = "unified" } };
			string game = (string)FlowWebService.Call("POST", "game", create.ToJsonString(), token)["id"];
			FlowWebService.Call("POST", "game/" + game + "/add_user", "{\"reservation\":\"none\",\"trn_user_subgroup\":\"unified\"}", token);
			var user = new JsonObject
			{
				["c.state"] = "lobby", ["user_driver"] = id(series + "_DRIVER_01"), ["appearance_id"] = id(series + "_DRIVER_01_CAR"), ["custom_paintjob"] = "", ["jingle"] = "None", ["rolling_points"] = "0",
			};
			FlowWebService.Call("POST", "user/config", new JsonObject { ["config"] = user }.ToJsonString(), token);
			var settings = new JsonObject
			{
				["event_id"] = id(series + "_EVENT_1"), ["race_length"] = "PERCENT_4", ["num_laps"] = "6", ["wear_factor"] = "WEAR_1X", ["draft_influence"] = "DIF_NORMAL", ["flags"] = "NO_FLAGS",
				["damage"] = "NO_DAMAGE", ["csenv.track_name"] = "RedRidge", ["stage_cfg"] = "{\"stage_cnt\":0,\"end_lap\":[0,0,0]}", ["friendly_track_name"] = "Red Ridge",
			};
			FlowWebService.Call("POST", "game/" + game, new JsonObject { ["config"] = settings }.ToJsonString(), token);
			return (game, token);
		}

		internal static bool top(string name) { return BootedGame.TopScreen == name; }

		/// <summary>The home's selected tab, -1 before its tabs are made.</summary>
		internal static int selected_tab()
		{
			try { return UnityEngine.Object.FindObjectOfType<TabHorizontalMenuController>().GetSelectedPayload<int>(); }
			catch (NullReferenceException) { return -1; }
		}

		/// <summary>The main menu's Online Multiplayer tile (top row, right of Career) selected with the arrows, then Enter.</summary>
		internal static void enter_the_tile()
		{
			Assert.True(BootedGame.ToMainMenu(), BootedGame.TopScreen);
			var grid = UnityEngine.Object.FindObjectOfType<GridMenuController>();
			for (int i = 0; i < 8; i++)
			{
				string tile = grid.GetSelectedPayload<string>();
				if (tile == "MULTIPLAYER") break;
				BootedGame.Press(tile == "CHALLENGES" || tile == "CAREER" ? KeyCode.RightArrow : tile == "CHAMPIONSHIP" ? KeyCode.LeftArrow : KeyCode.UpArrow);
			}
			BootedGame.Press(KeyCode.Return);
		}

		/// <summary>Connected and signed in from the tile: the multiplayer home.</summary>
		internal static void to_multiplayer_home()
		{
			enter_the_tile();
			Assert.True(until(() => top("Multiplayer_TabRootHandler") && selected_tab() >= 0), BootedGame.TopScreen);
		}

		/// <summary>Pages with the right bumper to a tab: 0 home, 1 e-sports, 2 leaderboards.</summary>
		internal static void to_tab(int tab) { Assert.True(press_until(KeyCode.E, () => selected_tab() == tab, 6)); }

		/// <summary>From the tile through the home's lobby list to the create-lobby screen.</summary>
		internal static void to_create_lobby()
		{
			to_multiplayer_home();
			to_tab(0);
			Assert.True(press_until(KeyCode.Return, () => top("Multiplayer_MachLobbySelectHandler")), BootedGame.TopScreen);
			Assert.True(press_until(KeyCode.Y, () => top("Multiplayer_MachCreateLobbyHandler")), BootedGame.TopScreen);
		}

		/// <summary>The home's e-sports page (null before it opens).</summary>
		internal static Multiplayer_ESportsHandler esports_page()
		{
			var root = BootedGame.ScreenHandlers.OfType<Multiplayer_TabRootHandler>().FirstOrDefault();
			return (Multiplayer_ESportsHandler)typeof(Multiplayer_TabRootHandler).GetField("m_esports_handler", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(root);
		}

		/// <summary>The e-sports page's count of tournaments it lists.</summary>
		internal static int listed_tournaments() { return esports_page()?.TournamentCount() ?? 0; }

		internal static void back_to_main_menu()
		{
			Assert.True(press_until(KeyCode.Escape, () => top("Common_GridMainMenuHandler")), BootedGame.TopScreen);
			Assert.Empty(BootedGame.Errors);
		}

		[Fact]
		public void Signs_in_and_pages_through_the_home_tabs_on_the_bumpers()
		{
			using var paid = BootedGame.PaidLicence();
			to_multiplayer_home();
			// Home, e-sports, leaderboards; the bumpers wrap around (the home opens on the tab last shown).
			int first = selected_tab();
			Assert.True(press_until(KeyCode.E, () => selected_tab() == (first + 1) % 3));
			Assert.True(press_until(KeyCode.E, () => selected_tab() == (first + 2) % 3));
			Assert.True(press_until(KeyCode.Q, () => selected_tab() == (first + 1) % 3));
			Assert.True(press_until(KeyCode.Q, () => selected_tab() == first));
			back_to_main_menu();
		}

		[Fact]
		public void Creates_a_lobby_a_second_player_joins_and_it_is_listed_when_browsing()
		{
			using var paid = BootedGame.PaidLicence();
			to_create_lobby();
			BootedGame.Press(KeyCode.Return);
			Assert.True(until(() => top("Multiplayer_MachLobbyViewerHandler") && lobby_users() == 1), BootedGame.TopScreen);
			var (game, second) = second_player_joins();
			Assert.True(until(() => lobby_users() == 2));
			// The lobby's timer counts down to the race; the lobby shows the track its host's game set.
			var viewer = BootedGame.ScreenOf("Multiplayer_MachLobbyViewerHandler");
			var countdown = field<TMPro.TextMeshProUGUI>(viewer, "m_countdown_text");
			Func<int> seconds_left = () =>
			{
				var m = System.Text.RegularExpressions.Regex.Match(countdown.text, @"^(\d+):(\d\d) UNTIL RACE$");
				return m.Success ? int.Parse(m.Groups[1].Value) * 60 + int.Parse(m.Groups[2].Value) : -1;
			};
			Assert.True(until(() => seconds_left() > 0), countdown.text);
			int first = seconds_left();
			Assert.True(until(() => seconds_left() > 0 && seconds_left() < first), countdown.text);
			string track = (string)FlowWebService.Call("GET", "game/" + game + "?val=friendly_track_name", null, second)["games"][0]["fields"][0];
			Assert.False(string.IsNullOrEmpty(track));
			Assert.Equal(track, field<TMPro.TextMeshProUGUI[]>(viewer, "m_track_text")[0].text);
			// Leaving keeps the lobby on the service with the second player, who hosts it now; the
			// lobby list shows it.
			BootedGame.Press(KeyCode.Escape);
			Assert.True(until(() => top("MachPopupHandler")), BootedGame.TopScreen);
			BootedGame.Press(KeyCode.Return);
			var browser = DORNEMEX.GameState.GSProxy.gameState.GetNetGameModel().Browser();
			Assert.True(until(() => top("Multiplayer_MachLobbySelectHandler") && lobby_users() == 0 && browser.GetList()?.Count == 1), BootedGame.TopScreen);
			DORNEMEX.GameState.INetLobby listed = browser.GetList().Single();
			Assert.Equal(game, listed.id.ToString());
			Assert.Equal(1, listed.curPlayers);
			Assert.Equal("Second Driver", listed.masterName);
			BootedGame.Press(KeyCode.Escape);
			Assert.True(until(() => top("Multiplayer_TabRootHandler")), BootedGame.TopScreen);
			leave(game, second);
			back_to_main_menu();
		}

		[Fact]
		public void A_lobby_created_with_AI_cars_fills_its_open_slots_with_AI_drivers()
		{
			using var paid = BootedGame.PaidLicence();
			to_create_lobby();
			var list = UnityEngine.Object.FindObjectOfType<MachBasicVerticalListController>();
			Assert.True(press_until(KeyCode.DownArrow, () => list.GetCurrentSelectedID() == "AI Cars", 16), list.GetCurrentSelectedID());
			Assert.True(press_until(KeyCode.RightArrow, () => list.GetPayloadById<bool>("AI Cars"), 2));
			BootedGame.Press(KeyCode.Return);
			Assert.True(until(() => top("Multiplayer_MachLobbyViewerHandler") && lobby_users() == 1 && BootedGame.ScreenOf("Multiplayer_MachLobbyViewerHandler") != null), BootedGame.TopScreen);
			// The rows below the player's are AI drivers, not open slots.
			var rows = field<System.Collections.Generic.List<DORNEMEX.UI.Elements.MachElements.MultiplayerEntryListDriverRowDataElement>>(BootedGame.ScreenOf("Multiplayer_MachLobbyViewerHandler"), "m_data_list");
			Assert.True(until(() => rows.Count > 1 && rows.Skip(1).All(r => r.GetTitle() != null), 5));
			Assert.True(press_until(KeyCode.Escape, () => top("MachPopupHandler")), BootedGame.TopScreen);
			BootedGame.Press(KeyCode.Return);
			Assert.True(until(() => top("Multiplayer_MachLobbySelectHandler")), BootedGame.TopScreen);
			Assert.True(press_until(KeyCode.Escape, () => top("Multiplayer_TabRootHandler")), BootedGame.TopScreen);
			back_to_main_menu();
		}

		[Fact]
		public void Joins_a_lobby_another_player_made_from_the_lobby_list()
		{
			using var paid = BootedGame.PaidLicence();
			// Its timer ends at once and the host loads: the lobby is racing when the player joins.
			FlowWebService.Server.LobbySeconds = 0;
			var (game, host) = second_player_hosts();
			FlowWebService.Server.LobbySeconds = 60;
			FlowWebService.Call("POST", "user/config", "{\"config\":{\"c.state\":\"loaded_and_synced\"}}", host);
			try
			{
				to_multiplayer_home();
				to_tab(0);
				Assert.True(press_until(KeyCode.Return, () => top("Multiplayer_MachLobbySelectHandler")), BootedGame.TopScreen);
				var browser = DORNEMEX.GameState.GSProxy.gameState.GetNetGameModel().Browser();
				Assert.True(until(() => browser.GetList()?.Count == 1));
				Assert.Equal("Second Driver", browser.GetList().Single().masterName);
				// Enter on the listed lobby joins it: the lobby viewer with both players.
				Assert.True(press_until(KeyCode.Return, () => top("Multiplayer_MachLobbyViewerHandler") && lobby_users() == 2), BootedGame.TopScreen);
				// P spectates its race (the spectator's view), P again leaves it for the lobby list.
				Assert.True(press_until(KeyCode.P, () => DORNEMEXGameMaster.TryGlobal() != null, 5), BootedGame.TopScreen);
				Assert.True(until(() => RaceFlowTests.Shows<VSMultiplayerRaceTimeLimit>("MultiplayerSpectator")), string.Join("\n", BootedGame.Errors));
				Assert.Empty(BootedGame.Errors);
				Assert.True(press_until(KeyCode.P, () => !RaceFlowTests.Shows<VSMultiplayerRaceTimeLimit>("MultiplayerSpectator"), 5));
				Assert.True(until(() => top("Multiplayer_MachLobbySelectHandler") && lobby_users() == 0), BootedGame.TopScreen);
				Assert.True(press_until(KeyCode.Escape, () => top("Multiplayer_TabRootHandler")), BootedGame.TopScreen);
			}
			finally { leave(game, host); }
			back_to_main_menu();
		}

		/// <summary>The create lobby screen's settings: down to the race length row, Left to the shortest length.</summary>
		internal static void choose_shortest_race_length()
		{
			var list = UnityEngine.Object.FindObjectOfType<MachBasicVerticalListController>();
			var els = typeof(MachBasicVerticalListController).BaseType.BaseType;
			Func<string> row = () =>
			{
				int idx = (int)els.GetField("m_selected_data_idx", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(list);
				var data = (System.Collections.IList)els.GetField("m_data_els", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(list);
				return ((DORNEMEX.UI.Elements.MachElements.MachVListSubDataElement)data[idx]).GetId();
			};
			Assert.True(press_until(KeyCode.DownArrow, () => row() == "Race Length", 16), row());
			for (int i = 0; i < 8; i++) BootedGame.Press(KeyCode.LeftArrow);
			Assert.Equal(TrackSettingsConfig.RaceLengthType.PERCENT_2, list.GetPayloadById<TrackSettingsConfig.RaceLengthType>("Race Length"));
		}

		/// <summary>
		/// From the create lobby screen, with the service's lobby timer shortened: Enter creates the
		/// lobby; its timer ends and the lobby viewer hands over to DoRace, whose race day loads, syncs
		/// its start with the title connection and starts the race. The driver holds the throttle (W)
		/// from the green flag, as the game disconnects a player who never touches the controls, to the results.
		/// </summary>
		internal static void race_when_the_timer_ends()
		{
			BootedGame.Press(KeyCode.Return);
			Assert.True(until(() => top("Multiplayer_MachLobbyViewerHandler") && lobby_users() == 1), BootedGame.TopScreen);
			Assert.True(until(() => DORNEMEXGameMaster.TryGlobal() != null && DORNEMEXGameMaster.GetGlobal().HasPhysicsStarted(), 60), BootedGame.TopScreen + " " + string.Join("\n", BootedGame.Errors));
			FlowWebService.Server.LobbySeconds = 60;
			Input.SetKey(KeyCode.W, true);
			try { Assert.True(until(() => UnityEngine.Object.FindObjectOfType<VSMultiplayerResults>() != null || BootedGame.Errors.Count > 0, 120)); }
			finally { Input.SetKey(KeyCode.W, false); }
			Assert.True(BootedGame.Errors.Count == 0, string.Join("\n", BootedGame.Errors));
		}

		/// <summary>The service's record of the game session's rounds: per round, the best lap of each user and the count of race times.</summary>
		internal static System.Collections.Generic.List<(double[] best_laps, int race_times)> service_rounds()
		{
			const BindingFlags any = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;
			var games = (System.Collections.IDictionary)typeof(WebServiceStandIn.Server).GetField("m_games", any).GetValue(FlowWebService.Server);
			var rounds = new System.Collections.Generic.List<(double[], int)>();
			foreach (object g in games.Values)
				foreach (object r in ((System.Collections.IDictionary)g.GetType().GetField("rounds").GetValue(g)).Values)
					rounds.Add((((System.Collections.Generic.IDictionary<string, double>)r.GetType().GetField("best_lap").GetValue(r)).Values.ToArray(), ((System.Collections.ICollection)r.GetType().GetField("race_time").GetValue(r)).Count));
			return rounds;
		}

		/// <summary>An event of a series (0 its first), serialized as the service's tournament posts name it, its track and its laps at the tournaments' race length.</summary>
		static (string id, string track, int laps) series_event(LeagueType league, int index)
		{
			IEventInfo e = DORNEMEX.Types.InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetLeagueDataProvider(league).eventList.Cast<IEventInfo>().ElementAt(index);
			return (DORNEMEX.NG.NGUtil.SerializeId(e.id), e.track.trackName, DORNEMEX.Utility.MultiplayerUtil.GetLapCount(e, TrackSettingsConfig.RaceLengthType.PERCENT_2));
		}

		/// <summary>Whoever runs the service publishes a regular-season tournament for the series on one of its events.</summary>
		static void publish_tournament(LeagueType league, int index, int minutes)
		{
			var (event_id, track, laps) = series_event(league, index);
			var info = new JsonObject
			{
				["RaceStartPermission"] = 1, ["State"] = (int)WebAPI.Responses.TRNEventState.ES_RegularSeason, ["MinutesRemainingInState"] = minutes,
				["Config"] = new JsonObject { ["EventId"] = event_id, ["RaceLength"] = "PERCENT_2", ["WearFactor"] = "WEAR_1X", ["DraftEffect"] = "DIF_NORMAL", ["LapCount"] = laps.ToString(), ["TrackName"] = track, ["League"] = league.ToString() },
			};
			FlowWebService.Call("POST", "admin/tournament", new JsonObject { ["Adv"] = "release-" + league, ["Subgroup"] = "unified", ["EventInfo"] = info }.ToJsonString());
		}

		/// <summary>
		/// Another player races in the series' tournament as the game's client does: a tournament
		/// lobby of its own, whose (shortened) timer starts the round, and its race time posted for it.
		/// </summary>
		static void player_races_in(string name, LeagueType league, double race_time)
		{
			string token = FlowWebService.SignIn(name);
			var create = new JsonObject { ["backend"] = new JsonObject { ["capacity"] = 20 }, ["config"] = new JsonObject { ["league"] = league.ToString() }, ["category"] = "N2019", ["tid"] = new JsonObject { ["Adv"] = "release-" + league, ["Subgroup"] = "unified" } };
			string game = (string)FlowWebService.Call("POST", "game", create.ToJsonString(), token)["id"];
			FlowWebService.Server.LobbySeconds = 0;
			try { FlowWebService.Call("POST", "game/" + game + "/add_user", "{\"reservation\":\"none\"}", token); }
			finally { FlowWebService.Server.LobbySeconds = 60; }
			Assert.Equal("load_and_sync", (string)FlowWebService.Call("GET", "game/" + game + "?val=s.state", null, token)["games"][0]["fields"][0]);
			FlowWebService.Call("POST", "game/" + game + "/round/1/score", new JsonObject { ["racetime_data"] = new JsonObject { ["racetime"] = race_time, ["laps_down"] = 0, ["finish_place"] = 1 } }.ToJsonString(), token);
			leave(game, token);
		}

		static T field<T>(object o, string name) { return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o); }

		[Fact]
		public void Lists_published_tournaments_on_the_esports_page_and_opens_their_stats()
		{
			using var paid = BootedGame.PaidLicence();
			// Tournaments for two series, neither the one the stats open on, the first on its series'
			// second event; two other players have raced in the first, the second faster than the
			// player's race below, the first slower.
			publish_tournament(LeagueType.XFINITY, 1, 1565);
			publish_tournament(LeagueType.TRUCK, 0, 95);
			player_races_in("Second Driver", LeagueType.XFINITY, 321.5);
			player_races_in("Third Driver", LeagueType.XFINITY, 30.25);
			to_multiplayer_home();
			to_tab(1);
			Assert.True(until(() => listed_tournaments() == 2));
			// The panel of the one selected, then Down to the next: its track, round and time left;
			// the player, who has not raced in it, is not ranked.
			Func<Multiplayer_ESports> shown = () => (Multiplayer_ESports)((DORNEMEX.UI.MachUI.IMachScreenHandler)esports_page()).GetScreen();
			var page = shown();
			Func<string> panel = () => field<TMPro.TextMeshProUGUI>(page, "m_competition_track_name").text + ", " + field<TMPro.TextMeshProUGUI>(page, "m_competition_round_title").text + ", " + field<TMPro.TextMeshProUGUI>(page, "m_competition_round_countdown").text;
			string xfinity = series_event(LeagueType.XFINITY, 1).track + ", Qualify Round, 1d 2h 5m", truck = series_event(LeagueType.TRUCK, 0).track + ", Qualify Round, 1h 35m";
			Assert.True(until(() => panel() == xfinity), panel());
			Assert.True(field<GameObject>(page, "m_competition_nonparticipant_display").activeSelf);
			Assert.True(press_until(KeyCode.DownArrow, () => panel() == truck), panel());
			// The stats open on the first series, which has no tournament; Y goes through the others.
			Assert.True(press_until(KeyCode.X, () => top("Multiplayer_CompetitionStatsHandler")), BootedGame.TopScreen);
			var stats = BootedGame.ScreenOf("Multiplayer_CompetitionStatsHandler");
			var rows = field<System.Collections.Generic.List<DORNEMEX.UI.Elements.MachElements.MachMultiplayerGlobalLeaderboardRowDataElement>>(stats, "m_data_list");
			Func<bool> no_competition = () => field<GameObject>(stats, "m_no_competition_display").activeSelf && field<TMPro.TextMeshProUGUI>(stats, "m_no_competition_text").text == "No Competition\nCurrently Active";
			Func<string> first_row = () => rows.Count == 0 ? "" : rows[0].GetTitle() + " " + rows[0].GetSubHeading();
			Assert.True(until(no_competition));
			Assert.True(press_until(KeyCode.Y, () => first_row() == "Third Driver " + VSUtil.FormatRaceTime(30.25f)), first_row());
			Assert.False(no_competition());
			Assert.True(press_until(KeyCode.Y, () => first_row() == "-- --"), first_row());
			Assert.True(press_until(KeyCode.Y, no_competition));
			Assert.Empty(BootedGame.Errors);
			Assert.True(press_until(KeyCode.Escape, () => top("Multiplayer_TabRootHandler")), BootedGame.TopScreen);
			// The player races once in the first: Enter opens its lobby list, Y the create screen of
			// a tournament lobby, which races the tournament's event. Back in the lobby, which has no
			// host, Enter changes nothing there; back on the page, its panel shows the player's place among three.
			page = shown();
			Assert.True(press_until(KeyCode.UpArrow, () => panel() == xfinity), panel());
			var (other_lobby, other) = second_player_hosts(LeagueType.XFINITY);
			Assert.True(press_until(KeyCode.Return, () => top("Multiplayer_MachLobbySelectHandler")), BootedGame.TopScreen);
			// Another player's tournament lobby is listed, its host the service's.
			var browser = DORNEMEX.GameState.GSProxy.gameState.GetNetGameModel().Browser();
			try { Assert.True(until(() => browser.GetList()?.SingleOrDefault()?.masterName == "Tournament")); }
			finally { leave(other_lobby, other); }
			Assert.True(press_until(KeyCode.Y, () => top("Multiplayer_MachCreateLobbyHandler")), BootedGame.TopScreen);
			FlowWebService.Server.LobbySeconds = FlowWebService.Server.PostRaceSeconds = 3;
			try
			{
				race_when_the_timer_ends();
				Assert.Equal(series_event(LeagueType.XFINITY, 1).track, DORNEMEXOptionsHub.GetGlobal().GetEventInfo().track.trackName);
				Assert.Equal(series_event(LeagueType.XFINITY, 1).laps, DORNEMEXGameMaster.GetGlobal().GetNumLaps());
				Assert.True(until(() => top("Multiplayer_MachLobbyViewerHandler"), 60), BootedGame.TopScreen);
			}
			finally { FlowWebService.Server.LobbySeconds = 60; FlowWebService.Server.PostRaceSeconds = 30; }
			var lobby_viewer = BootedGame.ScreenHandlers.Peek();
			Assert.True(until(() => field<EventId>(lobby_viewer, "m_last_known_event_id") != null));
			BootedGame.Press(KeyCode.Return);
			Assert.True(press_until(KeyCode.Escape, () => top("MachPopupHandler")), BootedGame.TopScreen);
			BootedGame.Press(KeyCode.Return);
			Assert.True(until(() => top("Multiplayer_MachLobbySelectHandler")), BootedGame.TopScreen);
			Assert.True(press_until(KeyCode.Escape, () => top("Multiplayer_TabRootHandler")), BootedGame.TopScreen);
			to_tab(1);
			page = shown();
			Func<string> place = () => field<TMPro.TextMeshProUGUI>(page, "m_competition_rank_text").text;
			Assert.True(until(() => panel() == xfinity && place() == "2nd<alpha=#aa><size=75%> / 3</size>"), panel() + " " + place());
			Assert.False(field<GameObject>(page, "m_competition_nonparticipant_display").activeSelf);
			// The tournament lobby took its series; the player takes the first again on the home (Y:
			// the series, then Enter keeps the driver), which the tests after start on.
			to_tab(0);
			Assert.True(press_until(KeyCode.Y, () => top("Common_MachLeagueSelectionHandler")), BootedGame.TopScreen);
			BootedGame.Press(KeyCode.LeftArrow);
			Assert.True(press_until(KeyCode.Return, () => top("Common_MachDriverSelectionHandler")), BootedGame.TopScreen);
			Assert.True(press_until(KeyCode.Return, () => top("Multiplayer_TabRootHandler")), BootedGame.TopScreen);
			Assert.Equal(LeagueType.CUP, LeagueManager.Instance.GetCurrentLeagueInfo().leagueType);
			back_to_main_menu();
		}

		[Fact]
		public void Without_the_service_the_connection_popup_shows_the_error_and_exits()
		{
			using var paid = BootedGame.PaidLicence();
			Environment.SetEnvironmentVariable("WEB_SERVICE_URL", "http://127.0.0.1:1/");
			try
			{
				enter_the_tile();
				var popup = UnityEngine.Object.FindObjectOfType<DORNEMEX.UI.Screens.Common_MachBasicScreen.Common_MachBasicScreen>();
				var title = (TMPro.TextMeshProUGUI)typeof(DORNEMEX.UI.Screens.Common_MachBasicScreen.Common_MachBasicScreen).GetField("m_title_bar_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(popup);
				Assert.True(until(() => title.text == "Multiplayer Error"), title.text);
				Assert.True(top("Multiplayer_ConnectionHandler"));
				BootedGame.Press(KeyCode.Return);
				Assert.True(until(() => top("Common_GridMainMenuHandler")), BootedGame.TopScreen);
			}
			finally { Environment.SetEnvironmentVariable("WEB_SERVICE_URL", FlowWebService.Server.BaseUrl); }
			Assert.Empty(BootedGame.Errors);
		}

		[Fact]
		public void An_expired_session_is_signed_in_again()
		{
			using var paid = BootedGame.PaidLicence();
			to_multiplayer_home();
			FlowWebService.Call("POST", "admin/expire_sessions", "{}");
			// The lobby list's requests are refused with the old session; the game signs in again.
			to_tab(0);
			Assert.True(press_until(KeyCode.Return, () => top("Multiplayer_MachLobbySelectHandler")), BootedGame.TopScreen);
			Assert.True(until(() => DORNEMEX.GameState.GSProxy.gameState.GetNetGameModel().Browser().GetList() != null));
			string observer = FlowWebService.SignIn("Observer");
			Assert.Equal(2, (int)FlowWebService.Call("GET", "stats?category=ALL_PLATFORMS", null, observer)["active_players"]);
			Assert.True(press_until(KeyCode.Escape, () => top("Multiplayer_TabRootHandler")), BootedGame.TopScreen);
			back_to_main_menu();
		}

		[Fact]
		public void The_main_menu_lists_a_news_item_posted_without_its_credits()
		{
			using var paid = BootedGame.PaidLicence();
			Assert.True(BootedGame.ToMainMenu(), BootedGame.TopScreen);
			var menu = (Common_GridMainMenuHandler)BootedGame.ScreenHandlers.Peek();
			var news = (System.Collections.Generic.List<Common_GridMainMenuHandler.news_item>)typeof(Common_GridMainMenuHandler).GetField("m_our_news_items", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(menu);
			Common_GridMainMenuHandler.news_item item = news.Single();
			Assert.Equal("Lobbies open", item.news_title);
			// Neither credit part came with the post: the credit line stays unset.
			Assert.Null(item.news_credit);
			Assert.Empty(BootedGame.Errors);
		}
	}

	/// <summary>The online race, then a quick race's race day in the same run.</summary>
	[Collection("Game")]
	public class MultiplayerRaceFlowTests
	{
		[Fact]
		public void A_lobby_races_when_its_timer_ends_reports_the_times_and_comes_back_to_the_lobby()
		{
			using var paid = BootedGame.PaidLicence();
			string lap = null;
			to_create_lobby();
			choose_shortest_race_length();
			// The test's service: a short lobby timer and post-race wait.
			FlowWebService.Server.LobbySeconds = FlowWebService.Server.PostRaceSeconds = 3;
			try
			{
				race_when_the_timer_ends();
				var message = new PhysType.LDeityMessage();
				PhysDLL.DeityGetMessage(message);
				Assert.Equal(3, message.num_laps);
				// The game's client posted its lap and race time for the round.
				var round = service_rounds().Single(r => r.best_laps.Length == 1 && r.race_times == 1);
				lap = VSUtil.FormatLapTime((float)round.best_laps[0]);
				// The service's post-race wait ends: back through DoRace to the rolling season update (a normal lobby), then the lobby.
				Assert.True(until(() => top("Multiplayer_RollingSeasonUpdateHandler") || top("Multiplayer_MachLobbyViewerHandler"), 60), BootedGame.TopScreen);
				Assert.True(press_until(KeyCode.Return, () => top("Multiplayer_MachLobbyViewerHandler")), BootedGame.TopScreen);
			}
			finally { FlowWebService.Server.LobbySeconds = 60; FlowWebService.Server.PostRaceSeconds = 30; }
			Assert.True(press_until(KeyCode.Escape, () => top("MachPopupHandler")), BootedGame.TopScreen);
			BootedGame.Press(KeyCode.Return);
			Assert.True(until(() => top("Multiplayer_MachLobbySelectHandler")), BootedGame.TopScreen);
			// The lobby's polls end with it: no error popup for the session gone from the service.
			Assert.False(until(() => top("MachPopupHandler"), 2));
			Assert.True(press_until(KeyCode.Escape, () => top("Multiplayer_TabRootHandler")), BootedGame.TopScreen);
			// The race's posts read back on the leaderboards tab, for each period it offers: the races
			// raced (its first board) and, at the race's series and track (the second track by name),
			// the lap time.
			to_tab(2);
			string me = DORNEMEX.GameState.GSProxy.GetPlayerName(0);
			Assert.Contains(me + " 1", board_rows("Daily Races Raced"));
			BootedGame.Press(KeyCode.DownArrow);
			BootedGame.Press(KeyCode.RightArrow);
			Assert.Contains(me + " 1", board_rows("Weekly Races Raced"));
			// Another period refills the rows, still ranked from 1.
			Assert.Equal(1, first_rank());
			BootedGame.Press(KeyCode.RightArrow);
			Assert.Contains(me + " 1", board_rows("All Time Races Raced"));
			BootedGame.Press(KeyCode.UpArrow);
			BootedGame.Press(KeyCode.RightArrow);
			Assert.Contains(me + " 1", board_rows("All Time Races Won"));
			BootedGame.Press(KeyCode.RightArrow);
			BootedGame.Press(KeyCode.DownArrow);
			BootedGame.Press(KeyCode.DownArrow);
			BootedGame.Press(KeyCode.RightArrow);
			Assert.Contains(me + " " + lap, board_rows("All Time Fastest Lap Red Ridge"));
			BootedGame.Press(KeyCode.DownArrow);
			BootedGame.Press(KeyCode.LeftArrow);
			Assert.Contains(me + " " + lap, board_rows("Weekly Fastest Lap Red Ridge"));
			BootedGame.Press(KeyCode.LeftArrow);
			Assert.Contains(me + " " + lap, board_rows("Daily Fastest Lap Red Ridge"));
			back_to_main_menu();
			// A quick race after it: its landing takes Enter (the way back released its loading screen), then out of the track.
			RaceFlowTests.ToQuickRaceTrack();
			RaceFlowTests.ToRaceDay();
			RaceFlowTests.PressUntil(KeyCode.Return, () => RaceFlowTests.Shows<VSRaceDayFlow>("RacedayPracticeMenu"));
			BootedGame.Press(KeyCode.Escape);
			BootedGame.Step(KeyCode.Return, "Common_MachTrackSelectionHandler");
			back_to_main_menu();
		}

		/// <summary>
		/// The leaderboards page once its title names the board and period and its query is answered:
		/// each filled row's name and value, as shown.
		/// </summary>
		internal static string[] board_rows(string title)
		{
			var page = UnityEngine.Object.FindObjectOfType<DORNEMEX.UI.Screens.Multiplayer_Leaderboards.Multiplayer_Leaderboards>();
			const BindingFlags any = BindingFlags.NonPublic | BindingFlags.Instance;
			var bar = (TMPro.TextMeshProUGUI)typeof(DORNEMEX.UI.Screens.Multiplayer_Leaderboards.Multiplayer_Leaderboards).GetField("m_leaderboard_style_title_bar", any).GetValue(page);
			var rows = (System.Collections.Generic.List<DORNEMEX.UI.Elements.MachElements.MachMultiplayerGlobalLeaderboardRowDataElement>)typeof(DORNEMEX.UI.Screens.Multiplayer_Leaderboards.Multiplayer_Leaderboards).GetField("m_data_list", any).GetValue(page);
			Func<string[]> shown = () => rows.Where(r => r.GetTitle() != null && r.GetTitle() != "--").Select(r => r.GetTitle() + " " + r.GetSubHeading()).ToArray();
			Assert.True(until(() => bar.text == title && shown().Length > 0), bar.text + ": " + string.Join(", ", shown()));
			return shown();
		}

		/// <summary>The rank the leaderboards page's first row shows.</summary>
		internal static int first_rank()
		{
			var page = UnityEngine.Object.FindObjectOfType<DORNEMEX.UI.Screens.Multiplayer_Leaderboards.Multiplayer_Leaderboards>();
			var rows = (System.Collections.Generic.List<DORNEMEX.UI.Elements.MachElements.MachMultiplayerGlobalLeaderboardRowDataElement>)typeof(DORNEMEX.UI.Screens.Multiplayer_Leaderboards.Multiplayer_Leaderboards).GetField("m_data_list", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(page);
			return rows[0].GetInt();
		}
	}
}
