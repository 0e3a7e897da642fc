// Stand-in for the game's online web service: the routes the game's WebAPI layer calls, kept in
// memory. Tokens travel in the "dornemex-token" header; an unknown or expired token is answered 403,
// a user removed from a game session 499. Routes under admin/ are for whoever runs the service
// (publishing news, setting a tournament event, expiring sessions); the game never calls them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace WebServiceStandIn
{
	public sealed class Server : IDisposable
	{
		public const int DefaultPort = 5080;

		// Lobby countdown and the load/post-race limits, in seconds; a paused lobby timer holds for
		// PauseSeconds (the game reads more than an hour left as paused).
		public double LobbySeconds = 60, LoadSeconds = 60, PostRaceSeconds = 30, PauseSeconds = 24 * 3600;

		readonly HttpListener m_listener = new HttpListener();
		readonly object m_lock = new object();
		public string BaseUrl { get; }

		class User
		{
			public string id, token, name, platform, platform_user_id, game;
			public bool expired;
			public DateTime last_seen;
			public Dictionary<string, string> config = new Dictionary<string, string>();
		}
		class Round
		{
			public string id;
			public List<string> participants = new List<string>();
			public Dictionary<string, double> best_lap = new Dictionary<string, double>();
			public Dictionary<string, JsonNode> race_time = new Dictionary<string, JsonNode>();
			public DateTime? finished;
		}
		class Game
		{
			public string id, category, master, tid_adv, tid_sub;
			public int cap, next_idx, reserved;
			public Dictionary<string, string> config = new Dictionary<string, string>();
			public List<string> users = new List<string>();
			public Dictionary<string, int> mpidx = new Dictionary<string, int>();
			public HashSet<string> kicked = new HashSet<string>();
			public Dictionary<string, int> reservations = new Dictionary<string, int>();
			public string state = "lobby";
			public int round;
			public DateTime state_end = DateTime.MaxValue;
			public bool paused;
			public Dictionary<string, Round> rounds = new Dictionary<string, Round>();
		}
		class Post { public string user; public float val; public DateTime at; }
		class Tournament { public JsonObject info; public string event_id; public DateTime posted; public List<JsonObject> history = new List<JsonObject>(); }

		readonly Dictionary<string, User> m_users = new Dictionary<string, User>();
		readonly Dictionary<string, Game> m_games = new Dictionary<string, Game>();
		readonly Dictionary<string, List<Post>> m_boards = new Dictionary<string, List<Post>>();
		readonly Dictionary<string, DateTime> m_board_advanced = new Dictionary<string, DateTime>();
		readonly Dictionary<int, JsonObject> m_news = new Dictionary<int, JsonObject>();
		readonly Dictionary<string, Tournament> m_tournaments = new Dictionary<string, Tournament>();
		readonly List<JsonNode> m_analytics = new List<JsonNode>();
		readonly List<DateTime> m_finished_races = new List<DateTime>();
		bool m_store_enabled, m_ps4_store_enabled;
		int m_next_id = 1;
		// The master of a tournament's game: the service itself (users' ids are "u" and a number).
		const string ServiceMaster = "service", ServiceMasterName = "Tournament";

		public static int PortSetting(string[] args)
		{
			for (int i = 0; i + 1 < args.Length; ++i)
				if (args[i] == "--port") return int.Parse(args[i + 1], CultureInfo.InvariantCulture);
			string env = Environment.GetEnvironmentVariable("WEB_SERVICE_PORT");
			return string.IsNullOrEmpty(env) ? DefaultPort : int.Parse(env, CultureInfo.InvariantCulture);
		}

		public Server(int port)
		{
			BaseUrl = "http://127.0.0.1:" + port + "/";
			m_listener.Prefixes.Add(BaseUrl);
		}

		public void Start()
		{
			m_listener.Start();
			Task.Run(async () =>
			{
				while (m_listener.IsListening)
				{
					HttpListenerContext ctx;
					try { ctx = await m_listener.GetContextAsync(); } catch { break; }
					_ = Task.Run(() => serve(ctx));
				}
			});
		}

		public void Dispose()
		{
			try { m_listener.Stop(); m_listener.Close(); } catch { }
		}

		class Reply : Exception
		{
			public int code; public JsonNode body;
			public Reply(int code, JsonNode body) { this.code = code; this.body = body; }
		}
		static Reply refuse(int code, string msg) { return new Reply(code, new JsonObject { ["error"] = msg }); }

		void serve(HttpListenerContext ctx)
		{
			int code; JsonNode body;
			try
			{
				string text = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
				JsonNode req = string.IsNullOrWhiteSpace(text) ? null : JsonNode.Parse(text);
				string path = ctx.Request.Url.AbsolutePath.Trim('/');
				var query = parse_query(ctx.Request.Url.Query);
				lock (m_lock)
				{
					tick();
					code = 200;
					body = route(ctx.Request.HttpMethod, path.Split('/'), query, req, ctx.Request.Headers["dornemex-token"], ref code);
				}
			}
			catch (Reply r) { code = r.code; body = r.body; }
			catch (Exception e) { code = 400; body = new JsonObject { ["error"] = e.Message }; }
			byte[] bytes = Encoding.UTF8.GetBytes((body ?? new JsonObject()).ToJsonString());
			try
			{
				ctx.Response.StatusCode = code;
				ctx.Response.ContentType = "application/json";
				ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
				ctx.Response.Close();
			}
			catch { }
		}

		static Dictionary<string, List<string>> parse_query(string q)
		{
			var d = new Dictionary<string, List<string>>();
			foreach (string part in q.TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				int eq = part.IndexOf('=');
				string k = Uri.UnescapeDataString(eq < 0 ? part : part.Substring(0, eq));
				string v = eq < 0 ? "" : Uri.UnescapeDataString(part.Substring(eq + 1));
				if (!d.TryGetValue(k, out var l)) d[k] = l = new List<string>();
				l.Add(v);
			}
			return d;
		}
		static string query_value(Dictionary<string, List<string>> q, string k, string def = null) { return q.TryGetValue(k, out var l) ? l[0] : def; }
		static List<string> keys_of(Dictionary<string, List<string>> q) { return q.TryGetValue("val", out var l) ? l : new List<string>(); }
		static string str(JsonNode n, string k) { return n?[k]?.GetValue<string>(); }
		static Dictionary<string, string> dict(JsonNode n)
		{
			var d = new Dictionary<string, string>();
			if (n is JsonObject o) foreach (var kv in o) d[kv.Key] = kv.Value?.ToString();
			return d;
		}
		string new_id(string prefix) { return prefix + (m_next_id++).ToString(CultureInfo.InvariantCulture); }
		static string new_secret(int n) { return Convert.ToHexString(RandomNumberGenerator.GetBytes(n)).ToLowerInvariant(); }

		User authenticate(string token)
		{
			User u = token == null ? null : m_users.Values.FirstOrDefault(x => x.token == token);
			if (u == null || u.expired) throw refuse(403, "Your session has expired. Please sign in again.");
			u.last_seen = DateTime.UtcNow;
			return u;
		}

		Game game_for(User u, string id)
		{
			if (!m_games.TryGetValue(id, out Game g)) throw refuse(404, "No such game session.");
			if (g.kicked.Contains(u.id)) throw refuse(499, "You were removed from the game session.");
			return g;
		}

		JsonNode route(string method, string[] p, Dictionary<string, List<string>> q, JsonNode req, string token, ref int code)
		{
			bool post = method == "POST";
			switch (p[0])
			{
				case "user":
					if (p.Length == 1 && post) { code = 201; return login(req); }
					if (p.Length == 2 && p[1] == "config" && post)
					{
						User u = authenticate(token);
						foreach (var kv in dict(req["config"])) u.config[kv.Key] = kv.Value;
						advance_game_on_user_state(u);
						return new JsonObject();
					}
					if (p.Length == 2)
					{
						authenticate(token);
						if (!m_users.TryGetValue(p[1], out User other)) throw refuse(404, "No such user session.");
						return user_info(other, keys_of(q), null);
					}
					break;
				case "auth":
					authenticate(token);
					return new JsonObject();
				case "game":
					return game_route(post, p, q, req, authenticate(token), ref code);
				case "invitation":
					authenticate(token);
					return new JsonObject();
				case "info":
					authenticate(token);
					return new JsonObject();
				case "newsfeed":
					if (p.Length == 2 && p[1] == "list")
					{
						var versions = new JsonArray();
						foreach (var n in m_news.Values.OrderBy(n => (int)n["Order"]))
							versions.Add(new JsonObject { ["Id"] = (int)n["Id"], ["Version"] = (int)n["Version"] });
						return new JsonObject { ["is_store_enabled"] = m_store_enabled, ["is_ps4_store_enabled"] = m_ps4_store_enabled, ["version"] = versions };
					}
					if (p.Length == 2 && m_news.TryGetValue(int.Parse(p[1], CultureInfo.InvariantCulture), out JsonObject item))
						return new JsonObject { ["post"] = item.DeepClone() };
					throw refuse(404, "No such news item.");
				case "analytics":
					m_analytics.Add(req?.DeepClone());
					return new JsonObject();
				case "leaderboard":
					return leaderboard_route(post, p, q, req, authenticate(token));
				case "stats":
				{
					authenticate(token);
					string category = query_value(q, "category");
					DateTime now = DateTime.UtcNow;
					return new JsonObject
					{
						["active_players"] = m_users.Values.Count(u => !u.expired && now - u.last_seen < TimeSpan.FromMinutes(10)),
						["active_lobbies"] = m_games.Values.Count(g => g.category == category),
						["races_in_last_24hours"] = m_finished_races.Count(t => now - t < TimeSpan.FromHours(24)),
						["total_races"] = m_finished_races.Count,
					};
				}
				case "tournament":
					if (p.Length == 4) return tournament_route(p[1], p[2] + "/" + p[3], authenticate(token));
					break;
				case "admin":
					return admin_route(p, req);
			}
			throw refuse(404, "No such route.");
		}

		JsonNode login(JsonNode req)
		{
			string platform = str(req, "platform");
			if (str(req, "version") != "v7") throw refuse(400, "Unsupported API version.");
			JsonNode auth = JsonNode.Parse(str(req, "auth_token") ?? "{}");
			string name = str(auth, "username");
			if (string.IsNullOrEmpty(name)) throw refuse(400, "A user name is required.");
			string esport = str(auth, "esport_platform_uid");
			string platform_user_id = string.IsNullOrEmpty(esport) ? platform + ":" + str(auth, "device_uid") + ":" + name : esport;
			// A known platform user id signs that user in again, with a new token.
			User u = m_users.Values.FirstOrDefault(x => x.platform_user_id == platform_user_id);
			if (u == null)
			{
				u = new User { id = new_id("u"), platform = platform, platform_user_id = platform_user_id };
				m_users[u.id] = u;
			}
			u.token = new_secret(24); u.name = name; u.expired = false; u.last_seen = DateTime.UtcNow;
			return new JsonObject { ["dornemex_token"] = u.token, ["session_id"] = u.id };
		}

		JsonNode game_route(bool post, string[] p, Dictionary<string, List<string>> q, JsonNode req, User u, ref int code)
		{
			if (p.Length == 1 && post)
			{
				var g = new Game { id = new_id("g"), category = str(req, "category"), cap = (int)req["backend"]["capacity"], master = u.id };
				g.config = dict(req["config"]);
				g.tid_adv = str(req["tid"], "Adv"); g.tid_sub = str(req["tid"], "Subgroup");
				// A game created for a tournament (its tid) is the service's own: its master is the
				// service, an id no user has, so no client is its host.
				if (g.tid_adv != null) g.master = ServiceMaster;
				m_games[g.id] = g;
				code = 201;
				return new JsonObject { ["id"] = g.id };
			}
			if (p.Length == 1)
			{
				int start = int.Parse(query_value(q, "start_idx", "0"), CultureInfo.InvariantCulture), max = int.Parse(query_value(q, "max_results", "20"), CultureInfo.InvariantCulture);
				string category = query_value(q, "category");
				var games = new JsonArray();
				foreach (Game g in m_games.Values.Where(g => category == "ALL_PLATFORMS" || g.category == category).Skip(start).Take(max))
					games.Add(game_info(g, keys_of(q)));
				return new JsonObject { ["games"] = games };
			}
			Game game = game_for(u, p[1]);
			string sub = p.Length > 2 ? p[2] : null;
			if (sub == null && !post) return new JsonObject { ["games"] = new JsonArray(game_info(game, keys_of(q))) };
			if (sub == null)
			{
				// A tournament's game takes the settings its players' clients send; it races its tournament's event (game_field).
				if (game.master != u.id && game.tid_adv == null) throw refuse(400, "Only the session master can change the game session.");
				foreach (var kv in dict(req["config"])) game.config[kv.Key] = kv.Value;
				return new JsonObject();
			}
			switch (sub)
			{
				case "reservation":
				{
					int count = (int)req["count"];
					if (game.users.Count + game.reserved + count > game.cap) throw refuse(409, "The game session is full.");
					string rid = new_id("r");
					game.reservations[rid] = count;
					game.reserved += count;
					return new JsonObject { ["id"] = rid };
				}
				case "add_user":
					return join(game, u, str(req, "reservation"));
				case "del_user":
					if (p.Length == 4)
					{
						if (game.master != u.id) throw refuse(400, "Only the session master can remove users.");
						if (!game.users.Contains(p[3])) throw refuse(404, "That user is not in the game session.");
						game.kicked.Add(p[3]);
						remove_user(game, m_users[p[3]]);
						return new JsonObject();
					}
					if (!game.users.Contains(u.id)) throw refuse(404, "You are not in this game session.");
					remove_user(game, u);
					return new JsonObject();
				case "op":
					if (game.master != u.id) return new JsonObject { ["error"] = "Only the session master can run game operations." };
					if (p[3] == "PauseTimer") { game.paused = true; game.state_end = DateTime.UtcNow.AddSeconds(PauseSeconds); return new JsonObject { ["error"] = null }; }
					if (p[3] == "UnpauseTimer") { game.paused = false; if (game.state == "lobby") restart_lobby_timer(game); return new JsonObject { ["error"] = null }; }
					return new JsonObject { ["error"] = "Unknown operation " + p[3] + "." };
				case "users":
					return user_list(game.users, keys_of(q), null);
				case "round":
				{
					if (!game.rounds.TryGetValue(p[3], out Round r)) throw refuse(404, "No such round.");
					if (p.Length == 4) return new JsonObject { ["games"] = new JsonArray(game_info(game, keys_of(q))) };
					if (p[4] == "participants") return user_list(r.participants, keys_of(q), r);
					if (p[4] == "score" && post) return score(game, r, u, req);
					break;
				}
			}
			throw refuse(404, "No such route.");
		}

		JsonNode join(Game g, User u, string reservation)
		{
			if (g.users.Contains(u.id)) throw refuse(409, "You are already in this game session.");
			if (reservation != null && g.reservations.TryGetValue(reservation, out int count))
			{
				g.reservations.Remove(reservation);
				g.reserved -= count;
			}
			else if (g.users.Count + g.reserved >= g.cap) throw refuse(409, "The game session is full.");
			if (u.game != null && m_games.TryGetValue(u.game, out Game old)) remove_user(old, u);
			g.users.Add(u.id);
			g.mpidx[u.id] = g.next_idx++;
			u.game = g.id;
			if (g.tid_adv == null && !g.users.Contains(g.master)) g.master = u.id;
			if (g.state == "lobby" && g.state_end == DateTime.MaxValue) restart_lobby_timer(g);
			var isn = new JsonObject { ["srv_seq"] = RandomNumberGenerator.GetInt32(int.MaxValue), ["cli_seq"] = RandomNumberGenerator.GetInt32(int.MaxValue) };
			var cipher = new JsonObject
			{
				["iv"] = Convert.ToBase64String(RandomNumberGenerator.GetBytes(16)),
				["aes_key"] = Convert.ToBase64String(RandomNumberGenerator.GetBytes(32)),
				["hmac_key"] = Convert.ToBase64String(RandomNumberGenerator.GetBytes(32)),
				["conn_suffix"] = Convert.ToBase64String(RandomNumberGenerator.GetBytes(8)),
				["conn_message"] = Convert.ToBase64String(Encoding.UTF8.GetBytes("join " + g.id + " " + u.id)),
				["resp_message"] = Convert.ToBase64String(Encoding.UTF8.GetBytes("welcome " + u.id)),
			};
			return new JsonObject
			{
				["game_id"] = g.id,
				["backend"] = new JsonObject { ["error"] = null, ["mpidx"] = g.mpidx[u.id], ["cipher"] = cipher, ["isn"] = isn, ["ip"] = "127.0.0.1" },
			};
		}

		void remove_user(Game g, User u)
		{
			g.users.Remove(u.id);
			if (u.game == g.id) u.game = null;
			if (g.master == u.id && g.users.Count > 0) g.master = g.users[0];
			if (g.users.Count == 0) m_games.Remove(g.id);
		}

		void restart_lobby_timer(Game g)
		{
			g.state = "lobby";
			g.state_end = DateTime.UtcNow.AddSeconds(LobbySeconds);
		}

		void start_round(Game g)
		{
			var r = new Round { id = (++g.round).ToString(CultureInfo.InvariantCulture) };
			r.participants.AddRange(g.users);
			g.rounds[r.id] = r;
			foreach (string uid in g.users) m_users[uid].config.Remove("c.state");
			g.state = "load_and_sync";
			g.state_end = DateTime.UtcNow.AddSeconds(LoadSeconds);
		}

		void finish_round(Game g)
		{
			Round r = g.rounds[g.round.ToString(CultureInfo.InvariantCulture)];
			r.finished = DateTime.UtcNow;
			m_finished_races.Add(r.finished.Value);
			g.state = "postrace";
			g.state_end = DateTime.UtcNow.AddSeconds(PostRaceSeconds);
		}

		bool all_participants(Game g, Func<User, bool> f)
		{
			Round r = g.rounds[g.round.ToString(CultureInfo.InvariantCulture)];
			return r.participants.Where(m_users.ContainsKey).Select(x => m_users[x]).All(f);
		}

		// Users report "loaded_and_synced" and "finished" through c.state in user/config.
		void advance_game_on_user_state(User u)
		{
			if (u.game == null || !m_games.TryGetValue(u.game, out Game g)) return;
			if (g.state == "load_and_sync" && all_participants(g, x => x.config.GetValueOrDefault("c.state") == "loaded_and_synced"))
			{
				g.state = "racing";
				g.state_end = DateTime.MaxValue;
			}
			else if (g.state == "racing" && all_participants(g, x => x.config.GetValueOrDefault("c.state") == "finished"))
				finish_round(g);
		}

		// Runs the timed steps of every game session before each request is answered.
		void tick()
		{
			DateTime now = DateTime.UtcNow;
			foreach (Game g in m_games.Values)
			{
				if (now < g.state_end) continue;
				if (g.paused && g.state == "lobby") { g.paused = false; restart_lobby_timer(g); }
				else if (g.state == "lobby") start_round(g);
				else if (g.state == "load_and_sync") { g.state = "racing"; g.state_end = DateTime.MaxValue; }
				else if (g.state == "postrace") restart_lobby_timer(g);
			}
		}

		JsonNode score(Game g, Round r, User u, JsonNode req)
		{
			if (!r.participants.Contains(u.id)) throw refuse(400, "You did not take part in this round.");
			if (r.finished != null) throw refuse(400, "The round is over.");
			JsonNode lap = req["data"], race = req["racetime_data"];
			if (lap != null)
			{
				double t = (double)lap["laptime"];
				if (!r.best_lap.TryGetValue(u.id, out double best) || t < best) r.best_lap[u.id] = t;
			}
			if (race != null)
			{
				r.race_time[u.id] = race.DeepClone();
				record_tournament_time(g, u, (double)race["racetime"]);
				if (r.participants.All(r.race_time.ContainsKey)) finish_round(g);
			}
			return new JsonObject();
		}

		JsonObject game_info(Game g, List<string> keys)
		{
			var fields = new JsonArray();
			foreach (string k in keys) fields.Add(game_field(g, k));
			return new JsonObject { ["id"] = g.id, ["srv"] = new JsonObject { ["users"] = g.users.Count, ["cap"] = g.cap }, ["fields"] = fields };
		}

		string game_field(Game g, string k)
		{
			User master = m_users.GetValueOrDefault(g.master);
			switch (k)
			{
				case "s.master_user_id": return g.master;
				case "s.master_name": return g.master == ServiceMaster ? ServiceMasterName : master?.name ?? "";
				case "s.master_is_verified": return "false";
				case "s.state": return g.state;
				case "s.friendly_state":
					return g.state == "lobby" ? (g.paused ? "Waiting for host" : "Starting soon") : g.state == "load_and_sync" ? "Loading" : g.state == "racing" ? "Racing" : "Results";
				case "s.round_id": return g.round.ToString(CultureInfo.InvariantCulture);
				case "s.state_timeout":
					// Milliseconds left; -20 (infinite) for a state without a limit.
					if (g.state_end == DateTime.MaxValue) return "-20";
					return Math.Max(0, (int)Math.Ceiling((g.state_end - DateTime.UtcNow).TotalMilliseconds)).ToString(CultureInfo.InvariantCulture);
				case "s.platform_session_id": return g.id;
				case "s.trnclass": return g.tid_adv != null ? "RegularSeason" : "";
				case "s.min_users_for_scoring": return "2";
				case "s.is_pro_mode": return "false";
			}
			// A tournament's game races the tournament's event (with its track's name and lap count,
			// when the tournament names them) in place of the event its creator's client sends,
			// once that client has sent one.
			JsonNode trn = g.config.ContainsKey(k) ? tournament_of(g)?.info["Config"] : null;
			if (k == "event_id" && trn != null) return str(trn, "EventId");
			if (k == "friendly_track_name" && str(trn, "TrackName") != null) return str(trn, "TrackName");
			if (k == "num_laps" && str(trn, "LapCount") != null) return str(trn, "LapCount");
			return g.config.GetValueOrDefault(k) ?? "";
		}

		// The published tournament a game was created for; null for any other game.
		Tournament tournament_of(Game g)
		{
			if (g.tid_adv == null || !m_tournaments.TryGetValue(g.tid_adv + "/" + g.tid_sub, out Tournament t) || t.info == null) return null;
			return t;
		}

		JsonObject user_info(User u, List<string> keys, Round r)
		{
			var fields = new JsonArray();
			foreach (string k in keys)
			{
				string v;
				switch (k)
				{
					case "s.name": v = u.name; break;
					case "s.platform_user_id": v = u.platform_user_id; break;
					case "s.is_verified": v = "false"; break;
					case "s.sort_val":
						double sv = r != null && r.best_lap.TryGetValue(u.id, out double lap) ? lap : 9999999.0;
						v = sv.ToString("R", CultureInfo.InvariantCulture);
						break;
					default: v = u.config.GetValueOrDefault(k) ?? ""; break;
				}
				fields.Add(v);
			}
			int idx = m_games.TryGetValue(u.game ?? "", out Game g) ? g.mpidx.GetValueOrDefault(u.id) : -1;
			return new JsonObject { ["user"] = new JsonObject { ["user"] = u.id, ["idx"] = idx }, ["fields"] = fields };
		}

		JsonNode user_list(IEnumerable<string> ids, List<string> keys, Round r)
		{
			var users = new JsonArray();
			foreach (string id in ids) if (m_users.TryGetValue(id, out User u)) users.Add(user_info(u, keys, r));
			return new JsonObject { ["users"] = users };
		}

		// A name with "_LAPTIME_" and a tournament's race times ("trn.") keep each user's lowest
		// value, ranked lowest first; any other board adds the values up, ranked highest first.
		static bool is_laptime(string name) { return name.Contains("_LAPTIME_") || name.StartsWith("trn."); }

		JsonNode leaderboard_route(bool post, string[] p, Dictionary<string, List<string>> q, JsonNode req, User u)
		{
			DateTime now = DateTime.UtcNow;
			if (p.Length == 1 && post)
			{
				var entries = new JsonArray();
				foreach (JsonNode post_node in req["posts"].AsArray())
				{
					string name = str(post_node, "name");
					if (!m_boards.TryGetValue(name, out var l)) m_boards[name] = l = new List<Post>();
					l.Add(new Post { user = u.id, val = (float)post_node["val"], at = now });
					entries.Add(entry(u, board(name, "alltime").First(e => e.Key == u.id).Value));
				}
				return new JsonObject { ["entries"] = entries };
			}
			if (p.Length == 2 && p[1] == "advance_time" && post)
			{
				foreach (JsonNode n in req["names"].AsArray()) m_board_advanced[n.GetValue<string>()] = now;
				return new JsonObject { ["entries"] = new JsonArray() };
			}
			if (p.Length == 3 && !post)
			{
				int start = int.Parse(query_value(q, "start_at", "0"), CultureInfo.InvariantCulture), count = int.Parse(query_value(q, "count", "10"), CultureInfo.InvariantCulture);
				var entries = new JsonArray();
				foreach (var kv in board(p[1], p[2]).Skip(start).Take(count)) entries.Add(entry(m_users[kv.Key], kv.Value));
				return new JsonObject { ["entries"] = entries };
			}
			throw refuse(404, "No such route.");
		}

		List<KeyValuePair<string, float>> board(string name, string kind)
		{
			TimeSpan window = kind == "hourly" ? TimeSpan.FromHours(1) : kind == "daily" ? TimeSpan.FromDays(1) : kind == "weekly" ? TimeSpan.FromDays(7) : TimeSpan.MaxValue;
			if (kind != "hourly" && kind != "daily" && kind != "weekly" && kind != "alltime") throw refuse(400, "Unknown leaderboard kind.");
			DateTime from = window == TimeSpan.MaxValue ? DateTime.MinValue : DateTime.UtcNow - window;
			if (window != TimeSpan.MaxValue && m_board_advanced.TryGetValue(name, out DateTime adv) && adv > from) from = adv;
			bool lap = is_laptime(name);
			var posts = m_boards.GetValueOrDefault(name) ?? new List<Post>();
			var per_user = posts.Where(x => x.at >= from).GroupBy(x => x.user)
				.Select(gr => new KeyValuePair<string, float>(gr.Key, lap ? gr.Min(x => x.val) : gr.Sum(x => x.val)));
			return (lap ? per_user.OrderBy(x => x.Value) : per_user.OrderByDescending(x => x.Value)).ToList();
		}

		static JsonObject entry(User u, float val)
		{
			return new JsonObject { ["platform_user_id"] = u.platform_user_id, ["display_name"] = u.name, ["val"] = val, ["is_verified_user"] = false };
		}

		void record_tournament_time(Game g, User u, double race_time)
		{
			Tournament t = tournament_of(g);
			if (t == null) return;
			string name = "trn." + g.tid_adv + "." + g.tid_sub + "." + t.event_id;
			if (!m_boards.TryGetValue(name, out var l)) m_boards[name] = l = new List<Post>();
			l.Add(new Post { user = u.id, val = (float)race_time, at = DateTime.UtcNow });
		}

		const double NoTime = 1e37;
		// TournamentClass: RegularSeason, and Invalid for a player without a place; TRNEventState.ES_Invalid.
		const int RegularSeason = 4, Unranked = 6, NoEvent = 7;

		JsonNode tournament_route(string what, string key, User u)
		{
			m_tournaments.TryGetValue(key, out Tournament t);
			if (what == "history")
			{
				var past = new JsonArray();
				if (t != null) foreach (JsonObject e in t.history) past.Add(past_event(key, e, u));
				return new JsonObject { ["PastEvents"] = past };
			}
			if (what != "event_info") throw refuse(404, "No such route.");
			// A series without a tournament: an event in no state, without a config.
			if (t == null || t.info == null)
				return new JsonObject { ["EventInfo"] = new JsonObject { ["State"] = NoEvent, ["ClassBrackets"] = new JsonArray() }, ["LeaderboardClass"] = RegularSeason, ["CompletedEventsPerClass"] = new JsonArray() };
			var b = board("trn." + key.Replace('/', '.') + "." + t.event_id, "alltime");
			int rank = b.FindIndex(x => x.Key == u.id);
			var lb = new JsonArray();
			foreach (var kv in b) lb.Add(entry(m_users[kv.Key], kv.Value));
			var info = (JsonObject)t.info.DeepClone();
			info["ClassBrackets"] = new JsonArray(new JsonObject { ["PlayerCount"] = b.Count });
			// The minutes posted count down from the time of the post.
			DateTime ends = t.posted.AddMinutes((int?)info["MinutesRemainingInState"] ?? 0);
			info["MinutesRemainingInState"] = Math.Max(0, (int)Math.Ceiling((ends - DateTime.UtcNow).TotalMinutes));
			return new JsonObject
			{
				["EventInfo"] = info,
				["RegularSeasonRank"] = rank_of(b, rank),
				["FinalRank"] = null,
				["LeaderboardClass"] = RegularSeason,
				["Leaderboard"] = lb,
				["CompletedEventsPerClass"] = new JsonArray(0, 0, 0, 0, t.history.Count),
				["WorstResultInLeaderboard"] = b.Count > 0 ? entry(m_users[b[^1].Key], b[^1].Value) : null,
				["PopupMessage"] = null,
			};
		}

		JsonObject past_event(string key, JsonObject e, User u)
		{
			string id = str(e, "EventId");
			var b = board("trn." + key.Replace('/', '.') + "." + id, "alltime");
			int rank = b.FindIndex(x => x.Key == u.id);
			JsonObject past = rank_of(b, rank);
			past["EventId"] = id; past["StartDate"] = str(e, "StartDate"); past["EndDate"] = str(e, "EndDate");
			return past;
		}

		// The player's zero-based place on the event's board; without a time, unranked (-1).
		static JsonObject rank_of(List<KeyValuePair<string, float>> b, int rank)
		{
			return new JsonObject { ["RSClass"] = rank >= 0 ? RegularSeason : Unranked, ["Rank"] = rank, ["RaceTime"] = rank >= 0 ? b[rank].Value : NoTime };
		}

		JsonNode admin_route(string[] p, JsonNode req)
		{
			switch (p.Length > 1 ? p[1] : "")
			{
				case "expire_sessions":
					foreach (User u in m_users.Values) u.expired = true;
					return new JsonObject();
				case "news":
				{
					int id = (int)req["Id"];
					var item = (JsonObject)req.DeepClone();
					item["Version"] = m_news.TryGetValue(id, out JsonObject old) ? (int)old["Version"] + 1 : 1;
					if (item["Order"] == null) item["Order"] = id;
					// Every text field the game reads is answered; one the post leaves out is empty.
					foreach (string k in new[] { "Title", "Brief", "Text", "TextAttribution", "TextSource", "ImageAttribution", "Category" })
						if (item[k] == null) item[k] = "";
					m_news[id] = item;
					return new JsonObject { ["Version"] = (int)item["Version"] };
				}
				case "store":
					m_store_enabled = (bool)req["is_store_enabled"];
					m_ps4_store_enabled = (bool)req["is_ps4_store_enabled"];
					return new JsonObject();
				case "tournament":
				{
					// Body: { Adv, Subgroup, EventInfo: TRNActiveEventInfo }. A new EventId moves
					// the previous event into the history.
					string key = str(req, "Adv") + "/" + str(req, "Subgroup");
					if (!m_tournaments.TryGetValue(key, out Tournament t)) m_tournaments[key] = t = new Tournament();
					var info = (JsonObject)req["EventInfo"].DeepClone();
					string event_id = str(info["Config"], "EventId");
					if (t.info != null && t.event_id != event_id)
						t.history.Add(new JsonObject { ["EventId"] = t.event_id, ["StartDate"] = "", ["EndDate"] = DateTime.UtcNow.ToString("o") });
					t.info = info;
					t.event_id = event_id;
					t.posted = DateTime.UtcNow;
					return new JsonObject();
				}
			}
			throw refuse(404, "No such route.");
		}
	}
}
