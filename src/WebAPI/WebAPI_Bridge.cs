/*
 * Wraps a JSON-over-HTTP game service in coroutine-style enumerators that yield null while waiting
 * and then one IWWWResult. WebapiBridge builds each endpoint's path and body, sends it, retries
 * transient failures about a second apart, and turns the reply into a success, failure or
 * transport-error result. BrowseServiceAPI exposes those calls through IWWWService and adds three
 * things: a gate that lets one authenticated operation run at a time, an automatic re-login with a
 * single retry after a 403 reply, and, for creating and joining sessions, a platform online step
 * first. The retry pause counts Time.deltaTime, so these enumerators are stepped once per frame
 * until a non-null result appears.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace WebAPI
{
	/// <summary>
	/// Holds no per-call state beyond the base URL and a failed-state flag. Each public method
	/// returns a fresh enumerator, and nothing is sent until its first MoveNext because
	/// generic_request is an iterator.
	/// </summary>
	internal class WebapiBridge
	{
		public WebapiBridge(string url_base)
		{
			m_url_base = url_base;
		}

		/// <summary>
		/// Chooses the transport by platform: PC builds get a UnityWWW and every other platform
		/// gets a CryptoWWW. Both receive the full URI, the JSON body (null when there is none) and
		/// the token.
		/// </summary>
		private static IMGIWWW CreateWWW(string uri, string post_data, string dornemex_token)
		{
			// on PC we can do a regular unity www, so do that.
			if (DORNEMEX.PlatformProxy.platformFeatures.GetPlatformType().isPC)
			{
				return new UnityWWW(uri, post_data, dornemex_token);
			}
			return new CryptoWWW(uri, post_data, dornemex_token);
		}

		/// <summary>
		/// Accepts the whole 2xx range inclusive, so 200 and 204 count as success while 199, 301 or
		/// 404 do not.
		/// </summary>
		private static bool is_success_status_code(int code)
		{
			return 200 <= code && code <= 299;
		}

		/// <summary>
		/// Joins base URL and command by plain concatenation, so m_url_base must already end with
		/// the separator; a base ending in '/' plus "game/7" gives ".../game/7". A null post_data
		/// stays null instead of being serialized.
		/// </summary>
		private IMGIWWW do_request(string cmd, object post_data, string dornemex_token)
		{
			string jsonbuf = null;
			if (post_data != null)
			{
				jsonbuf = JsonConvert.SerializeObject(post_data);
			}

			return CreateWWW(m_url_base + cmd, jsonbuf, dornemex_token);
		}

		/// <summary>
		/// Yields null each frame while the transport is busy, then exactly one result. That result
		/// is a TransportError for connection trouble or an unusable status, a SuccessWWWResult
		/// with the body deserialized as SuccessResultT for 2xx codes, or a FailureWWWResult with
		/// an ErrorResponse otherwise.
		/// </summary>
		private IEnumerator<IWWWResult> generic_request<SuccessResultT>(string path, object post_data, string dornemex_token) where SuccessResultT : class
		{
			// shortcut so we don't log every request to the logs.
			if (m_in_failed_state)
			{
				// While the flag is set the request is never sent, and this error, carrying
				// EIsMultiplayerAllowed.No, is returned at once.
				yield return new TransportError("Failed to connect to ELBETIA Heat 4 server.", EIsMultiplayerAllowed.No);
				yield break;
			}

			// Allows up to 16 sends in all. The counter starts at 15 and drops after each
			// retryable failure, so the 16th failure takes it to -1 and ends the loop.
			const int retry_count = 15;
			int max_retries = retry_count;

			IMGIWWW www;

			while (true)
			{
				www = do_request(path, post_data, dornemex_token);
				while (!www.IsDone())
				{
					yield return null;
				}

				// Success leaves the loop at once. A failure the transport does not flag with
				// TryAgainShortly also leaves it, so only those flagged failures are retried.
				if (!www.Failed())
					break;
				if (!www.TryAgainShortly())
				{
					break;
				}

				if (--max_retries < 0)
				{
					break;
				}

				// 1 second wait before trying again.
				for (float w = 1.0f; w > 0.0f; w -= Time.deltaTime)
				{
					// The pause counts Time.deltaTime down from 1.0, so at 60 frames per second it
					// spans about 60 yields; stepping less often than once per frame lengthens it.
					yield return null;
				}
			}

			// Reached both after exhausting retries and after a non-retryable failure; either way
			// the caller sees the same connection error.
			if (www.Failed())
			{
				yield return new TransportError("Failed to connect to ELBETIA Heat 4 server.");
				yield break;
			}

			int actual_status_code = www.ActualStatusCode();
			// A finished, non-failed transfer that still reports zero or a negative status is
			// reported as unrecognized instead of being parsed.
			if (actual_status_code <= 0)
			{
				yield return new TransportError("Unrecognized HTTP response.");
				yield break;
			}

			string json_text = www.GetData();

			// Both branches parse the body, and a non-2xx reply is always parsed as ErrorResponse
			// whatever SuccessResultT is.
			if (is_success_status_code(actual_status_code))
			{
				yield return new SuccessWWWResult(actual_status_code, JsonConvert.DeserializeObject<SuccessResultT>(json_text));
			}
			else
			{
				yield return new FailureWWWResult(actual_status_code, JsonConvert.DeserializeObject<WebAPI.InternalResponse.ErrorResponse>(json_text));
			}
		}

		/// <summary>
		/// Forwards unchanged to generic_request, which already hands the token to CreateWWW.
		/// Authenticated and plain calls differ only in whether a token is supplied.
		/// </summary>
		private IEnumerator<IWWWResult> generic_authenticated_request<SuccessResultT>(string path, object post_data, string dornemex_token) where SuccessResultT : class
		{
			return generic_request<SuccessResultT>(path, post_data, dornemex_token);
		}

		/// <summary>
		/// Tracks whether the next query parameter opens the query string or follows an earlier
		/// one.
		/// </summary>
		private enum UrlQueryState
		{
			Begin,
			Continue
		}

		/// <summary>
		/// Begin maps to '?', and every other state maps to '&amp;'.
		/// </summary>
		private static char get_query_char(UrlQueryState qs)
		{
			switch (qs)
			{
				case UrlQueryState.Begin:
					return '?';
			}
			return '&';
		}

		/// <summary>
		/// Appends one val=key pair per key, the first using the separator for qs and the rest
		/// using '&amp;'. For example, keys ["a","b"] from Begin turn "game/5" into
		/// "game/5?val=a&amp;val=b". Null keys leave the builder untouched, and an empty sequence
		/// returns qs unchanged.
		/// </summary>
		private static UrlQueryState append_config_query(System.Text.StringBuilder sb, System.Collections.Generic.IEnumerable<string> keys, UrlQueryState qs)
		{
			if (keys == null)
				return qs;

			foreach (var key in keys)
			{
				sb.AppendFormat("{0}val={1}", get_query_char(qs), key);
				qs = UrlQueryState.Continue;
			}
			return qs;
		}


		public IEnumerator<IWWWResult> Login(WebAPI.Request.UserSessionCreateRequest req)
		{
			return generic_request<WebAPI.InternalResponse.UserSessionCreateResponse>("user", req, null);
		}

		public IEnumerator<IWWWResult> TestAuth(string dornemex_token)
		{
			return generic_authenticated_request<WebAPI.Responses.EmptyResponse>("auth", null, dornemex_token);
		}

		public IEnumerator<IWWWResult> Browse(string dornemex_token, int start_idx, int max_results, string category, System.Collections.Generic.IEnumerable<string> keys)
		{
			System.Text.StringBuilder path = new System.Text.StringBuilder();
			// The fixed parameters already open the query with '?', so the config keys start from
			// Continue and are joined with '&'.
			path.AppendFormat("game?start_idx={0}&max_results={1}&category={2}", start_idx, max_results, category);
			append_config_query(path, keys, UrlQueryState.Continue);

			return generic_authenticated_request<WebAPI.Responses.BrowseResponse>(path.ToString(), null, dornemex_token);
		}

		/// <summary>
		/// Get the information about the state of a given session, including config values.
		/// </summary>
		/// <param name="dornemex_token">Authentication token.</param>
		/// <param name="game_session_id">The ID of the session to get configuration for.</param>
		/// <param name="keys">Keys to fetch.</param>
		/// <returns>An iterator of completing service calls.</returns>
		public IEnumerator<IWWWResult> GetGameInfo(string dornemex_token, string game_session_id, System.Collections.Generic.IEnumerable<string> keys)
		{
			System.Text.StringBuilder path = new System.Text.StringBuilder();
			// Starts from Begin because the path has no query yet; with no keys the path is just
			// game/{id}.
			path.AppendFormat("game/{0}", game_session_id);
			append_config_query(path, keys, UrlQueryState.Begin);

			return generic_authenticated_request<WebAPI.Responses.BrowseResponse>(path.ToString(), null, dornemex_token);

		}

		/// <summary>
		/// Info about the given round for a given event.
		/// </summary>
		/// <param name="dornemex_token">Auth token.</param>
		/// <param name="game_session_id">Game session ID.</param>
		/// <param name="round_id">Round the event is for.</param>
		/// <returns>Web service operation response.</returns>
		public IEnumerator<IWWWResult> GetRoundInfo(string dornemex_token, string game_session_id, string round_id, System.Collections.Generic.IEnumerable<string> keys)
		{
			System.Text.StringBuilder path = new System.Text.StringBuilder();
			path.AppendFormat("game/{0}/round/{1}", game_session_id, round_id);
			append_config_query(path, keys, UrlQueryState.Begin);

			return generic_authenticated_request<WebAPI.Responses.BrowseResponse>(path.ToString(), null, dornemex_token);
		}

		public IEnumerator<IWWWResult> ReserveSlots(string dornemex_token, string game_session_id, int slots)
		{
			string path = string.Format("game/{0}/reservation", game_session_id);
			WebAPI.Request.ReservationRequest req = new WebAPI.Request.ReservationRequest
			{
				count = slots
			};
			return generic_authenticated_request<WebAPI.Responses.ReservationResponse>(path, req, dornemex_token);
		}

		public IEnumerator<IWWWResult> CreateGameSession(string dornemex_token, TournamentIdentification tid, int capacity, string category, Dictionary<string, string> config)
		{
			WebAPI.Request.GSCR_BackendParams backend_config = new WebAPI.Request.GSCR_BackendParams
			{
				capacity = capacity
			};

			WebAPI.Request.GameSessionCreateRequest req = new WebAPI.Request.GameSessionCreateRequest
			{
				backend = backend_config,
				config = config,
				category = category,
				tid = tid
			};

			return generic_authenticated_request<WebAPI.Responses.GameSessionCreateResponse>("game", req, dornemex_token);
		}

		public IEnumerator<IWWWResult> JoinGameSession(string dornemex_token, string game_session_id, string reservation_id, string trn_user_subgroup)
		{
			string path = string.Format("game/{0}/add_user", game_session_id);
			WebAPI.Request.JoinRequest req = new WebAPI.Request.JoinRequest
			{
				reservation = reservation_id,
				trn_user_subgroup = trn_user_subgroup
			};
			return generic_authenticated_request<WebAPI.Responses.JoinResponse>(path, req, dornemex_token);
		}

		public IEnumerator<IWWWResult> SetGameInfo(string dornemex_token, string game_session_id, Dictionary<string, string> config)
		{
			string path = string.Format("game/{0}", game_session_id);
			WebAPI.Request.GameSessionConfigRequest req = new WebAPI.Request.GameSessionConfigRequest
			{
				config = config
			};
			return generic_authenticated_request<WebAPI.Responses.EmptyResponse>(path, req, dornemex_token);
		}

		public IEnumerator<IWWWResult> DoGameOperation(string dornemex_token, string game_session_id, string op)
		{
			string path = string.Format("game/{0}/op/{1}", game_session_id, op);
			// An empty request object is sent rather than null, so do_request serializes a body
			// for this call; KickUser does the same.
			WebAPI.Request.EmptyRequest req = new WebAPI.Request.EmptyRequest { };
			return generic_authenticated_request<WebAPI.Responses.OperationResponse>(path, req, dornemex_token);
		}

		public IEnumerator<IWWWResult> LeaveGameSession(string dornemex_token, string game_session_id, string reason)
		{
			string path = string.Format("game/{0}/del_user", game_session_id);
			WebAPI.Request.LeaveRequest req = new WebAPI.Request.LeaveRequest
			{
				reason = reason
			};
			return generic_authenticated_request<WebAPI.Responses.EmptyResponse>(path, req, dornemex_token);
		}

		public IEnumerator<IWWWResult> KickUser(string dornemex_token, string user_session_id, string game_session_id)
		{
			string path = string.Format("game/{0}/del_user/{1}", game_session_id, user_session_id);
			WebAPI.Request.EmptyRequest req = new WebAPI.Request.EmptyRequest { };
			return generic_authenticated_request<WebAPI.Responses.EmptyResponse>(path, req, dornemex_token);
		}

		public IEnumerator<IWWWResult> GetParticipantInfoForRound(string dornemex_token, string game_session_id, string round_id, System.Collections.Generic.IEnumerable<string> keys)
		{
			System.Text.StringBuilder path = new System.Text.StringBuilder();
			path.AppendFormat("game/{0}/round/{1}/participants", game_session_id, round_id);
			append_config_query(path, keys, UrlQueryState.Begin);

			return generic_authenticated_request<WebAPI.Responses.UserSessionInfoList>(path.ToString(), null, dornemex_token);
		}

		/// <summary>
		/// Get user information for a particular game session.
		/// </summary>
		/// <param name="dornemex_token">Token authenticating the user.</param>
		/// <param name="game_session_id">The ID of the game session to fetch users from.</param>
		public IEnumerator<IWWWResult> GetUserInfoForGameSession(string dornemex_token, string game_session_id, System.Collections.Generic.IEnumerable<string> keys)
		{
			System.Text.StringBuilder path = new System.Text.StringBuilder();
			path.AppendFormat("game/{0}/users", game_session_id);
			append_config_query(path, keys, UrlQueryState.Begin);

			return generic_authenticated_request<WebAPI.Responses.UserSessionInfoList>(path.ToString(), null, dornemex_token);
		}

		public IEnumerator<IWWWResult> GetUserInfo(string dornemex_token, string user_session_id, System.Collections.Generic.IEnumerable<string> keys)
		{
			System.Text.StringBuilder path = new System.Text.StringBuilder();
			path.AppendFormat("user/{0}", user_session_id);
			append_config_query(path, keys, UrlQueryState.Begin);

			return generic_authenticated_request<WebAPI.Responses.UserSessionInfo>(path.ToString(), null, dornemex_token);
		}

		public IEnumerator<IWWWResult> SetUserInfo(string dornemex_token, Dictionary<string, string> config)
		{
			WebAPI.Request.UserSessionConfigRequest req = new WebAPI.Request.UserSessionConfigRequest
			{
				config = config
			};
			return generic_authenticated_request<WebAPI.Responses.EmptyResponse>("user/config", req, dornemex_token);
		}

		public IEnumerator<IWWWResult> PostScoreEvent(string dornemex_token, string game_session_id, string round_id,
			WebAPI.ApplicationData.LapData lap_data, WebAPI.ApplicationData.RaceTimeData racetime_data)
		{
			// BrowseServiceAPI passes null for one of the two data fields, and that null goes into
			// the request as given.
			var req = new WebAPI.Request.GameSessionScoreEvent()
			{
				data = lap_data,
				racetime_data = racetime_data
			};
			string path = string.Format("game/{0}/round/{1}/score", game_session_id, round_id);
			return generic_authenticated_request<WebAPI.Responses.EmptyResponse>(path, req, dornemex_token);
		}

		public IEnumerator<IWWWResult> ConsumeInvitation(string dornemex_token, string invitation_id)
		{
			var req = new WebAPI.Request.ConsumeInvitationRequest
			{
				invitation_id = invitation_id,
			};
			string path = "invitation/consume";
			return generic_authenticated_request<WebAPI.Responses.EmptyResponse>(path, req, dornemex_token);
		}

		public IEnumerator<IWWWResult> InviteABunchOfPeople(string dornemex_token, string platform_session_id, string[] platform_user_ids)
		{
			var req = new WebAPI.Request.MultipleInviteRequest
			{
				platform_session_id = platform_session_id,
				platform_user_ids = platform_user_ids
			};

			string path = "invitation/send";
			return generic_authenticated_request<WebAPI.Responses.EmptyResponse>(path, req, dornemex_token);
		}

		public IEnumerator<IWWWResult> ReportConnectionInfo(string dornemex_token, ConnectionInfoMessage conn)
		{
			string path = "info/connection";
			return generic_authenticated_request<WebAPI.Responses.EmptyResponse>(path, conn, dornemex_token);
		}

		public IEnumerator<IWWWResult> GetNewsfeedList()
		{
			// Sent without a token: generic_request passes null through to CreateWWW.
			string path = "newsfeed/list";
			return generic_request<WebAPI.Responses.NewsfeedListResponse>(path, null, null);
		}

		public IEnumerator<IWWWResult> GetNewsfeedItem(int item_id)
		{
			string path = $"newsfeed/{item_id}";
			return generic_request<WebAPI.Responses.NewsfeedItemResponse>(path, null, null);
		}

		public IEnumerator<IWWWResult> SubmitPostRaceAnalytics(PostRaceAnalyticsData d)
		{
			string path = "analytics/postrace";
			return generic_request<WebAPI.Responses.EmptyResponse>(path, d, null);
		}

		public IEnumerator<IWWWResult> LeaderboardQuery(string dornemex_token, string lb_name, string kind, int start_at, int count)
		{
			// The query string is built inline here, so append_config_query is not involved and
			// lb_name and kind enter the path as given.
			string path = $"leaderboard/{lb_name}/{kind}?start_at={start_at}&count={count}";
			return generic_authenticated_request<WebAPI.Responses.LeaderboardQueryResponse>(path, null, dornemex_token);
		}

		public IEnumerator<IWWWResult> LeaderboardPost(string dornemex_token, LeaderboardPost[] posts)
		{
			string path = "leaderboard";
			var req = new WebAPI.Request.LeaderboardPostRequest
			{
				posts = posts
			};
			return generic_authenticated_request<WebAPI.Responses.LeaderboardQueryResponse>(path, req, dornemex_token);
		}

		public IEnumerator<IWWWResult> AdvanceLeaderboardTime(string dornemex_token, string[] names)
		{
			string path = "leaderboard/advance_time";
			var req = new WebAPI.Request.LeaderboardAdvanceTimeRequest
			{
				names = names
			};
			return generic_authenticated_request<WebAPI.Responses.LeaderboardQueryResponse>(path, req, dornemex_token);
		}

		public IEnumerator<IWWWResult> GetStats(string dornemex_token, string category)
		{
			string path = $"stats?category={category}";
			return generic_authenticated_request<WebAPI.Responses.StatsResponse>(path, null, dornemex_token);
		}

		public IEnumerator<IWWWResult> GetTournamentEventInfo(string dornemex_token, TournamentIdentification tid)
		{
			// The tournament id contributes its Adv and Subgroup members as two path segments.
			string stem = $"tournament/event_info/{tid.Adv}/{tid.Subgroup}";
			return generic_authenticated_request<WebAPI.Responses.TRNEventInfoResponse>(stem.ToString(), null, dornemex_token);
		}

		public IEnumerator<IWWWResult> GetTournamentHistory(string dornemex_token, TournamentIdentification tid)
		{
			string stem = $"tournament/history/{tid.Adv}/{tid.Subgroup}";
			return generic_authenticated_request<WebAPI.Responses.TRNHistory>(stem, null, dornemex_token);
		}

		/// <summary>
		/// Resets the flag that makes generic_request fail immediately, so the next request is
		/// actually sent.
		/// </summary>
		public void ClearErrorState()
		{
			m_in_failed_state = false;
		}

		private string m_url_base;
		/// <summary>
		/// When true, every generic_request yields a TransportError without contacting the server
		/// until ClearErrorState runs.
		/// </summary>
		private bool m_in_failed_state;
	}

	/// <summary>
	/// Layers session handling over WebapiBridge. It holds the current token and user session id,
	/// serializes authenticated calls, and logs in again through IPlatformAuth after a 403.
	/// Operations are delegates returning enumerators, and run_op_then chains them.
	/// </summary>
	internal class BrowseServiceAPI : IWWWService
	{
		public BrowseServiceAPI(string url_base, IPlatformAuth plat_auth)
		{
			m_wb = new WebapiBridge(url_base);
			m_plat_auth = plat_auth;
			// Placeholder token and id that stay until a re-login stores real ones. Authenticated
			// calls send this placeholder, and if the server rejects it with 403 the login chain
			// runs.
			m_auth_key = "invalid";
			m_user_session_id = "invalid";
		}

		/// <summary>
		/// An operation starts a request. A chain operation receives the first result of a previous
		/// operation and returns the enumerator that continues from it.
		/// </summary>
		private delegate IEnumerator<IWWWResult> www_operation_f();
		private delegate IEnumerator<IWWWResult> www_chain_operation_f(IWWWResult r);

		/// <summary>
		/// Runs f and passes null waits straight through. If next_op is set, the first non-null
		/// result is not yielded but handed to next_op, whose enumerator replaces op_enum. next_op
		/// is then cleared, so only one handoff happens and every later result is yielded.
		/// </summary>
		private IEnumerator<IWWWResult> run_op_then(www_operation_f f, www_chain_operation_f next_op)
		{
			var op_enum = f();
			while (op_enum.MoveNext())
			{
				if (op_enum.Current != null)
				{
					if (next_op != null)
					{
						op_enum = next_op(op_enum.Current);
						next_op = null;
						continue;
					}
					yield return op_enum.Current;
				}
				else
				{
					yield return null;
				}
			}
		}

		/// <summary>
		/// Wraps an already known result as a one-item enumerator so a chain handler can end the
		/// chain with it.
		/// </summary>
		private IEnumerator<IWWWResult> finish_operation(IWWWResult r)
		{
			yield return r;
		}

		/// <summary>
		/// Handles the result of a login attempt. On success it stores the new token and session id
		/// and reruns retry_f; on error the login's own result becomes the operation's result.
		/// </summary>
		private www_chain_operation_f handle_reauth_result(www_operation_f retry_f)
		{
			return (IWWWResult r) =>
			{
				if (r.Error() == null)
				{
					// The cast matches the type Login deserializes into on success.
					var success_result = (r.Data() as WebAPI.InternalResponse.UserSessionCreateResponse);
					m_auth_key = success_result.dornemex_token;
					m_user_session_id = success_result.session_id;
					// The wrapped operations read m_auth_key only when called, so this rerun sends
					// the token stored just above.
					return retry_f();
				}
				return finish_operation(r);
			};
		}

		/// <summary>
		/// Takes the platform's result, whose data must be a UserSessionCreateRequest, logs in with
		/// it, and hands the login result to handle_reauth_result. A platform error ends the chain
		/// with that error.
		/// </summary>
		private www_chain_operation_f handle_create_request(www_operation_f retry_f)
		{
			return (IWWWResult r) =>
			{
				if (r.Error() == null)
				{
					var create_request = r.Data() as WebAPI.Request.UserSessionCreateRequest;

					return run_op_then(
						() => m_wb.Login(create_request),
						handle_reauth_result(retry_f)
					);
				}
				return finish_operation(r);
			};
		}

		/// <summary>
		/// Only a 403 status with a platform auth available starts a re-login: platform request,
		/// then login, then one rerun of retry_f. Any other result, success or failure, passes on
		/// unchanged.
		/// </summary>
		private www_chain_operation_f attempt_reauth_func(www_operation_f retry_f)
		{
			return (IWWWResult r) =>
			{
				if (r.StatusCode() == 403 &&
					m_plat_auth != null)
				{
					return run_op_then(
						m_plat_auth.MakeUserCreateRequest,
						handle_create_request(retry_f)
					);
				}
				return finish_operation(r);
			};
		}

		/// <summary>
		/// Lets one operation hold m_pending_operation at a time. A newcomer yields null until the
		/// holder clears the slot on its first non-null result, or until 10 seconds after the
		/// holder started, after which the newcomer proceeds anyway. An enumerator abandoned before
		/// its result keeps the slot until that deadline.
		/// </summary>
		private IEnumerator<IWWWResult> do_only_one_simultaneous_operation(www_operation_f f)
		{
			while (m_pending_operation != null)
			{
				// Uses wall-clock time through DateTime.Now, unlike the frame-based retry pause in
				// WebapiBridge.
				if (System.DateTime.Now < m_pending_op_expire)
				{
					yield return null;
				}
				else
				{
					break;
				}
			}

			// The deadline and slot are set before f's first step, so an operation started this
			// frame already blocks others.
			m_pending_op_expire = System.DateTime.Now.AddSeconds(10.0);
			var op_enum = m_pending_operation = f();
			while (op_enum.MoveNext())
			{
				if (op_enum.Current != null)
				{
					// Cleared as soon as the first non-null result appears, before that result is
					// yielded to the caller.
					m_pending_operation = null;
				}
				yield return op_enum.Current;
			}
		}

		/// <summary>
		/// The retry handed to the reauth handler is the bare f, not another auto_reauth, so a
		/// second 403 after logging in is returned rather than triggering another login.
		/// </summary>
		private www_operation_f auto_reauth(www_operation_f f)
		{
			return () => run_op_then(f, attempt_reauth_func(f));
		}

		/// <summary>
		/// The gate wraps the reauth chain, so the login and rerun happen while the slot is still
		/// held.
		/// </summary>
		private IEnumerator<IWWWResult> run_authenticated_op(www_operation_f f)
		{
			return do_only_one_simultaneous_operation(auto_reauth(f));
		}

		/// <summary>
		/// Continues with f only when the previous result has no error; otherwise it ends with that
		/// result.
		/// </summary>
		private www_chain_operation_f run_if_successful_func(www_operation_f f)
		{
			return (IWWWResult r) =>
			{
				if (r.Error() == null)
				{
					return f();
				}
				return finish_operation(r);
			};
		}

		/// <summary>
		/// When the platform offers an online hook, BecomeOnline runs first and f starts only after
		/// it succeeds. With no platform auth or no hook, f runs directly.
		/// </summary>
		private IEnumerator<IWWWResult> become_online_then(www_operation_f f)
		{
			if (m_plat_auth != null)
			{
				var hook = m_plat_auth.OnlineHook();
				if (hook != null)
				{
					return run_op_then(
						hook.BecomeOnline,
						run_if_successful_func(f)
					);
				}
			}
			return f();
		}

		/// <summary>
		/// Returns "invalid" until a re-login has stored a session id.
		/// </summary>
		string IWWWService.UserID()
		{
			return m_user_session_id;
		}

		IEnumerator<IWWWResult> IWWWService.TestAuth()
		{
			return run_authenticated_op(() =>
			{
				return m_wb.TestAuth(m_auth_key);
			});
		}

		IEnumerator<IWWWResult> IWWWService.Browse(int start_idx, int max_results, string category, System.Collections.Generic.IEnumerable<string> keys)
		{
			return run_authenticated_op(() =>
			{
				return m_wb.Browse(m_auth_key, start_idx, max_results, category, keys);
			});
		}

		IEnumerator<IWWWResult> IWWWService.CreateGameSession(TournamentIdentification tid, int capacity, string category, Dictionary<string, string> config)
		{
			// The gate is entered only after the online step, so becoming online does not hold the
			// single-operation slot.
			return become_online_then(() =>
			{
				return run_authenticated_op(() =>
				{
					return m_wb.CreateGameSession(m_auth_key, tid, capacity, category, config);
				});
			});
		}

		IEnumerator<IWWWResult> IWWWService.ReserveSlots(string game_session_id, int slots)
		{
			return run_authenticated_op(() =>
			{
				return m_wb.ReserveSlots(m_auth_key, game_session_id, slots);
			});
		}

		IEnumerator<IWWWResult> IWWWService.JoinGameSession(string game_session_id, string reservation_id, string trn_user_subgroup)
		{
			return become_online_then(() =>
			{
				return run_authenticated_op(() =>
				{
					return m_wb.JoinGameSession(m_auth_key, game_session_id, reservation_id, trn_user_subgroup);
				});
			});
		}

		IEnumerator<IWWWResult> IWWWService.LeaveGameSession(string game_session_id, string reason)
		{
			return run_authenticated_op(() =>
			{
				return m_wb.LeaveGameSession(m_auth_key, game_session_id, reason);
			});
		}

		IEnumerator<IWWWResult> IWWWService.KickUser(string user_session_id, string game_session_id)
		{
			return run_authenticated_op(() =>
			{
				return m_wb.KickUser(m_auth_key, user_session_id, game_session_id);
			});
		}

		IEnumerator<IWWWResult> IWWWService.SetGameInfo(string game_session_id, Dictionary<string, string> config)
		{
			return run_authenticated_op(() =>
			{
				return m_wb.SetGameInfo(m_auth_key, game_session_id, config);
			});
		}

		IEnumerator<IWWWResult> IWWWService.DoGameOperation(string game_session_id, string operation)
		{
			return run_authenticated_op(() =>
			{
				return m_wb.DoGameOperation(m_auth_key, game_session_id, operation);
			});
		}

		IEnumerator<IWWWResult> IWWWService.GetGameInfo(string game_session_id, IEnumerable<string> keys)
		{
			return run_authenticated_op(() =>
			{
				return m_wb.GetGameInfo(m_auth_key, game_session_id, keys);
			});
		}

		IEnumerator<IWWWResult> IWWWService.GetRoundInfo(string game_session_id, string round_id, IEnumerable<string> keys)
		{
			return run_authenticated_op(() =>
			{
				return m_wb.GetRoundInfo(m_auth_key, game_session_id, round_id, keys);
			});
		}

		IEnumerator<IWWWResult> IWWWService.SetUserInfo(Dictionary<string, string> config)
		{
			return run_authenticated_op(() =>
			{
				return m_wb.SetUserInfo(m_auth_key, config);
			});
		}

		IEnumerator<IWWWResult> IWWWService.GetUserInfo(string user_session_id, IEnumerable<string> keys)
		{
			return run_authenticated_op(() =>
			{
				return m_wb.GetUserInfo(m_auth_key, user_session_id, keys);
			});
		}

		IEnumerator<IWWWResult> IWWWService.GetUserInfoForGameSession(string game_session_id, IEnumerable<string> keys)
		{
			return run_authenticated_op(() =>
			{
				return m_wb.GetUserInfoForGameSession(m_auth_key, game_session_id, keys);
			});
		}

		IEnumerator<IWWWResult> IWWWService.GetParticipantInfoForRound(string game_session_id, string round_id, IEnumerable<string> keys)
		{
			return run_authenticated_op(() =>
			{
				return m_wb.GetParticipantInfoForRound(m_auth_key, game_session_id, round_id, keys);
			});
		}

		IEnumerator<IWWWResult> IWWWService.PostLapEvent(string game_session_id, string round_id, WebAPI.ApplicationData.LapData lap_event)
		{
			return run_authenticated_op(() =>
			{
				// Lap events send null race-time data, PostRaceTimeEvent below does the reverse,
				// and both share the score endpoint.
				return m_wb.PostScoreEvent(m_auth_key, game_session_id, round_id, lap_event, null);
			});
		}

		IEnumerator<IWWWResult> IWWWService.PostRaceTimeEvent(string game_session_id, string round_id, WebAPI.ApplicationData.RaceTimeData racetime_event)
		{
			return run_authenticated_op(() =>
			{
				return m_wb.PostScoreEvent(m_auth_key, game_session_id, round_id, null, racetime_event);
			});
		}

		IEnumerator<IWWWResult> IWWWService.ConsumeInvitation(string invitation_id)
		{
			return run_authenticated_op(() =>
			{
				return m_wb.ConsumeInvitation(m_auth_key, invitation_id);
			});
		}

		IEnumerator<IWWWResult> IWWWService.InviteABunchOfPeople(string platform_session_id, string[] platform_user_ids)
		{
			return run_authenticated_op(() =>
			{
				return m_wb.InviteABunchOfPeople(m_auth_key, platform_session_id, platform_user_ids);
			});
		}

		void IWWWService.ClearErrorState()
		{
			m_wb.ClearErrorState();
		}

		IEnumerator<IWWWResult> IWWWService.ReportConnectionInfo(ConnectionInfoMessage conn)
		{
			return run_authenticated_op(() =>
			{
				return m_wb.ReportConnectionInfo(m_auth_key, conn);
			});
		}

		IEnumerator<IWWWResult> IWWWService.GetNewsfeedList()
		{
			// Newsfeed and analytics calls bypass the gate and re-login and send no token.
			return m_wb.GetNewsfeedList();
		}

		IEnumerator<IWWWResult> IWWWService.GetNewsfeedItem(int item_id)
		{
			return m_wb.GetNewsfeedItem(item_id);
		}

		IEnumerator<IWWWResult> IWWWService.SubmitPostRaceAnalytics(PostRaceAnalyticsData d)
		{
			return m_wb.SubmitPostRaceAnalytics(d);
		}

		IEnumerator<IWWWResult> IWWWService.LeaderboardQuery(string lb_name, string kind, int start_at, int count)
		{
			return run_authenticated_op(() =>
			{
				return m_wb.LeaderboardQuery(m_auth_key, lb_name, kind, start_at, count);
			});
		}

		IEnumerator<IWWWResult> IWWWService.SubmitLeaderboardPosts(LeaderboardPost[] posts)
		{
			return run_authenticated_op(() =>
			{
				return m_wb.LeaderboardPost(m_auth_key, posts);
			});
		}

		IEnumerator<IWWWResult> IWWWService.AdvanceLeaderboardTime(string[] names)
		{
			return run_authenticated_op(() =>
			{
				return m_wb.AdvanceLeaderboardTime(m_auth_key, names);
			});
		}

		IEnumerator<IWWWResult> IWWWService.GetStats(string category)
		{
			return run_authenticated_op(() =>
			{
				return m_wb.GetStats(m_auth_key, category);
			});
		}

		IEnumerator<IWWWResult> IWWWService.GetTournamentEventInfo(TournamentIdentification tid)
		{
			return run_authenticated_op(() =>
			{
				return m_wb.GetTournamentEventInfo(m_auth_key, tid);
			});
		}

		IEnumerator<IWWWResult> IWWWService.GetTournamentHistory(TournamentIdentification tid)
		{
			return run_authenticated_op(() =>
			{
				return m_wb.GetTournamentHistory(m_auth_key, tid);
			});
		}

		private WebapiBridge m_wb;
		private IPlatformAuth m_plat_auth;

		/// <summary>
		/// Read by each operation lambda at call time and replaced only by handle_reauth_result.
		/// </summary>
		private string m_auth_key;
		private string m_user_session_id;
		/// <summary>
		/// Deadline after which a waiting operation stops deferring to m_pending_operation.
		/// </summary>
		private DateTime m_pending_op_expire;
		/// <summary>
		/// Enumerator of the operation currently holding the gate, or null when the gate is free.
		/// </summary>
		private IEnumerator<IWWWResult> m_pending_operation;
	}
}
