/*
 * Converts between the string forms used by the net session service and the game's typed session
 * and user records. Values travel as JSON, Base64-wrapped JSON for ids, case-insensitive enum
 * names, literal "true"/"false" strings and integer text. Session and user records arrive as a
 * keys array and a fields array read side by side: fields[i] is the value for keys[i]. The two
 * record converters first run FieldsAreValid over the pair, then walk the keys and parse each
 * known one into the matching output field. Unknown keys are ignored. The service address comes
 * from a command-line flag or an environment variable.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using WebAPI.Responses;
using DORNEMEX.GameState;

namespace DORNEMEX
{
namespace NG
{
// Static collection of various utility functions for the net engine code.
//
// All functions on this class are stateless and pure.
// 
// (Generally only needed by classes that are part of the NG module;
// in other cases, the functionality should be available through a GameRoom
// or GameSession object)
public static class NGUtil
{
	#region Serialization
	// Serialize an object on the assumption that it can be round-tripped to/from a string.
	public static string SerializeObject<T>(T obj)
	{
		// Uses Json.NET's default settings, so DeserializeObject must be called with a type whose
		// JSON shape matches the one written here.
		return Newtonsoft.Json.JsonConvert.SerializeObject(obj);
	}

	public static T DeserializeObject<T>(string str)
	{
		return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(str);
	}

	public static string EncodeBase64(string text)
	{
		// The text is UTF-8 encoded before Base64, so TryDecodeBase64 has to decode with UTF-8 to
		// get the same string back.
		if(text == null)
			{
				return null;
			}
		byte[] bytes = System.Text.Encoding.UTF8.GetBytes(text);
		return System.Convert.ToBase64String(bytes);
	}

	public static bool TryDecodeBase64(string encoded_text, out string decoded_text)
	{
		// Null input returns false without logging. Malformed Base64 makes FromBase64String throw
		// FormatException, which is logged and also returned as false.
		if(encoded_text == null)
			{
				decoded_text = null;
				return false;
			}
		try
			{
				byte[] bytes = System.Convert.FromBase64String(encoded_text);
				decoded_text = System.Text.Encoding.UTF8.GetString(bytes);
				return true;
			}
		catch(Exception e)
			{
				DORNEMEX.Debug.Log.LogErrorFormat("NetBridge.try_decode_base64: caught exception: {0}", e);
				decoded_text = null;
				return false;
			}
	}

	/// <summary>
	/// Ids are turned into JSON and then Base64. For example, the int 5 becomes the JSON "5", whose
	/// single UTF-8 byte encodes to "NQ==".
	/// </summary>
	public static string SerializeId<T>(T id)
	{
		string s0 = SerializeObject(id);
		return EncodeBase64(s0);
	}

	public static T DeserializeId<T>(string text)
	{
		string s0;
		// Null or malformed Base64 gives default(T). Only the decode step is guarded, so text that
		// decodes but is not valid JSON for T will throw from Json.NET.
		if(TryDecodeBase64(text, out s0))
			{
				return DeserializeObject<T>(s0);
			}
		else
			{
				return default(T);
			}
	}

	public static bool StringIsValid(string s)
	{
		// Only null and "" are rejected; whitespace-only strings count as valid.
		return s != null && s != string.Empty;
	}

	public static bool TryParseEnum<T>(string s, out T e)
	{
		try
			{
				// ignoreCase is true, so "racing" matches RACING. Enum.Parse also accepts numeric
				// text. Null or unknown names throw, and the exception is turned into false with
				// default(T).
				e = (T)Enum.Parse(typeof(T), s, true);
			}
		catch(Exception)
			{
				e = default(T);
				return false;
			}
		return true;
	}

	public static string EnumToString<T>(System.Enum e)
	{
		// Enum.GetName returns null when e is not a named value of T.
		return Enum.GetName(typeof(T), e);
	}

	public static T StringToEnum<T>(string s)
	{
		T e;
		// On a parse failure the result is default(T), which is the enum member with value 0, if
		// one exists.
		bool result = TryParseEnum<T>(s, out e);
		if(!result)
			{
				e = default(T);
			}
		return e;
	}
	#endregion

	#region Conversions
	public static string BoolToString(bool b)
	{
		return (b ? "true" : "false");
	}

	public static bool StringToBool(string s)
	{
		// Matching is exact and case-sensitive, so "True" or "1" give false, just like an invalid
		// string.
		if(s == "true")
			{
				return true;
			}
		else if(s == "false")
			{
				return false;
			}
		else
			{
				return false; // StringToBool: INVALID string value.
			}
	}

	public static string UserStateToString(NetGameUserState s)
	{
		// Only these three user states have a wire form; any other state maps to null.
		switch(s)
			{
			case NetGameUserState.LOBBY:
				return "lobby";
			case NetGameUserState.LOADED_AND_SYNCED:
				return "loaded_and_synced";
			case NetGameUserState.FINISHED:
				return "finished";
			default:
				return null;
			}
	}

	public static NetGameSessionState StringToSessionState(string s)
	{
		// Unknown strings, including null, map to INVALID instead of throwing.
		switch(s)
			{
			case "lobby":
				return NetGameSessionState.LOBBY;
			case "load_and_sync":
				return NetGameSessionState.LOAD_AND_SYNC;
			case "racing":
				return NetGameSessionState.RACING;
			case "postrace":
				return NetGameSessionState.POSTRACE;
			default:
				return NetGameSessionState.INVALID;
			}
	}
	#endregion

	static bool should_report_empty_strings_as_invalid()
	{
		// Always false, so FieldsAreValid logs nothing for an empty field but still counts it as
		// invalid.
		return false;
	}

	#region Validation
	public static bool FieldsAreValid(string[] fields, string[] keys)
	{
		// Doing this the tedious way because I wanna print something
		// every time the validation fails.
		bool result = true;
		// Both arrays must be non-null. A length mismatch rejects the whole set before any field
		// is checked.
		if(fields.Length != keys.Length)
			{
				DORNEMEX.Debug.Log.LogReportFormat("NetBridge: Fields are invalid (requested {0} keys, got {1} fields)", keys.Length, fields.Length);
				return false;
			}
		// Checking continues after a failure, so every bad field gets its own log line.
		for(int i = 0; i < keys.Length; ++i)
			{
				if(!NGKeys.ValidateItem(keys[i], fields[i]))
				{
					if(fields[i] == null)
						{
							DORNEMEX.Debug.Log.LogReportFormat("NetBridge: Field is invalid (key {0}, field is null)", keys[i]);
						}
					else if(should_report_empty_strings_as_invalid() || fields[i] != string.Empty)
						{
							DORNEMEX.Debug.Log.LogReportFormat("NetBridge: Field is invalid (key {0}, field {1})", keys[i], fields[i]);
						}
					result = false;
				}
			}
		return result;
	}

	public static bool GameSessionInfoIsValid(GameSessionInfo gs, string[] keys)
	{
		// Both wrappers just hand the record's fields array to FieldsAreValid with the caller's
		// keys.
		bool result = FieldsAreValid(gs.fields, keys);
		return result;
	}

	public static bool UserSessionInfoIsValid(UserSessionInfo us, string[] keys)
	{
		bool result = FieldsAreValid(us.fields, keys);
		return result;
	}
	#endregion

	#region Structure conversions
	// Convert a string to an integer, but return 0 on a conversion failure.
	//
	// Returning zero means more than one thing here, unfortunately.
	static void parse_int32(out int i, string s)
	{
		// A parse failure, including overflow, also yields 0, so it cannot be told apart from a
		// real "0".
		if(!int.TryParse(s, out i))
			{
				i = 0;
			}
	}

	static void parse_timeout(out int time, out NetGameTimeoutState state, string val)
	{
		// Set reasonable defaults in case of a parse failure
		state = NetGameTimeoutState.INVALID;
		// Examples: "15" gives time 15 and COUNTING. "-2" gives time -2 and state
		// (NetGameTimeoutState)(-2). "abc" gives time 0 and INVALID.
		time = 0;
		if(int.TryParse(val, out time))
			{
				if(time >= 0)
					{
						state = NetGameTimeoutState.COUNTING;
					}
				else
					{
						// Negative numbers are not durations; the number itself is taken as the
						// timeout state value.
						state = (NetGameTimeoutState)time;
					}
			}
	}

	public static NetGameSessionInfo GameSessionInfo2NetGameSessionInfo(GameSessionInfo gs,
																			string[] keys)
	{
		NetGameSessionInfo tr = new NetGameSessionInfo();
		// The valid flag is only recorded; conversion goes on regardless, so callers must check
		// tr.valid.
		tr.valid = GameSessionInfoIsValid(gs, keys);
		tr.id = new NetGameId(gs.id);
		tr.curPlayers = gs.srv.users;
		tr.maxPlayers = gs.srv.cap;
		// gs.fields[j] is read in parallel with keys[j], so fields needs at least keys.Length
		// entries. Unknown keys are skipped. If a key appears twice, the later value wins.
		for(int j = 0; j < keys.Length; ++j)
			{
				string val = gs.fields[j];
				switch(keys[j])
					{
					case "enable_ai":
						tr.enableAI = StringToBool(val);
						break;
					case "enable_chat":
						tr.enableChat = StringToBool(val);
						break;
					case "num_laps":
						parse_int32(out tr.numLaps, val);
						break;
					case "league":
						tr.league = StringToEnum<LeagueType>(val);
						break;
					case "flags":
						tr.flagSetting = StringToEnum<TrackSettingsConfig.FlagSettingsType>(val);
						break;
					case "stage_cfg":
						// An empty or null config yields CreateEmpty() instead of a Json.NET call
						// on empty text.
						if(val != null && val != string.Empty)
							{
								tr.stageCfg = DeserializeObject<PhysType.StageConfiguration>(val);
							}
						else
							{
								tr.stageCfg = PhysType.StageConfiguration.CreateEmpty();
							}
						break;
					case "s.driving_backwards_rule":
						tr.drivingBackwardsRule = val;
						break;
					case "s.platform_session_id":
						tr.platformSessionId = val;
						break;
					case "s.platform_correlation_id":
						tr.platformCorrelationId = val;
						break;
					case "s.master_user_id":
						tr.masterUserId = val;
						break;
					case "s.master_name":
						tr.masterName = val;
						break;
					case "s.master_is_verified":
						tr.masterIsVerified = StringToBool(val);
						break;
					case "c.is_private":
						tr.sessionIsPrivate = StringToBool(val);
						break;
					case "c.force_sim_physics":
						tr.forceSimPhysics = StringToBool(val);
						break;
					case "c.allow_custom_setups":
						tr.allowCustomSetups = StringToBool(val);
						break;
					case "s.state":
						tr.state = StringToSessionState(val);
						break;
					case "s.friendly_state":
						tr.friendlyState = val;
						break;
					case "s.round_id":
						tr.roundId = val;
						break;
					case "s.state_timeout":
						// A single string fills both timeoutValue and timeoutState; see
						// parse_timeout.
						parse_timeout(out tr.timeoutValue, out tr.timeoutState, val);
						break;
					case "race_length":
						tr.raceLength = StringToEnum<TrackSettingsConfig.RaceLengthType>(val);
						break;
					case "wear_factor":
						tr.wearFactor = StringToEnum<TrackSettingsConfig.WearFactorType>(val);
						break;
					case "draft_influence":
						tr.draftInfluence = StringToEnum<PhysType.DraftInfluenceFactor>(val);
						break;
					case "event_id":
						// Ids arrive Base64-wrapped as JSON, as written by SerializeId. Bad text
						// gives a default id.
						tr.eventId = DeserializeId<EventId>(val);
						break;
					case "event_set_id":
						tr.eventSetId = DeserializeId<EventSetId>(val);
						break;
					case "session_type":
						tr.sessionType = StringToEnum<NetGameSessionType>(val);
						break;
					case "s.trnclass":
						// An empty class is mapped to Invalid explicitly. Any other unparseable
						// text becomes default(TournamentClass).
						if(val == string.Empty)
							{
								tr.tournamentClass = TournamentClass.Invalid;
							}
						else
							{
								tr.tournamentClass = StringToEnum<TournamentClass>(val);
							}
						break;
					case "game_year":
						tr.gameYear = StringToEnum<GameYearManager.GameYear>(val);
						break;
					case "friendly_track_name":
						tr.friendlyTrackName = val;
						break;
					case "damage":
						tr.damageMode = StringToEnum<TrackSettingsConfig.DamageSettings>(val);
						break;
					case "s.purpose":
						tr.purpose = val;
						break;
					case "s.livedata_interval":
						parse_int32(out tr.liveDataInterval, val);
						break;
					case "s.is_pro_mode":
						tr.isProMode = StringToBool(val);
						break;
					case "s.min_users_for_scoring":
						parse_int32(out tr.minUsersForScoring, val);
						break;
					default:
						break;
					}
			}
		return tr;
	}

	public static NetGameUserInfo UserSessionInfo2NetGameUserInfo(UserSessionInfo us, string my_user_id, string[] keys)
	{
		NetGameUserInfo tr = new NetGameUserInfo();
		tr.valid = UserSessionInfoIsValid(us, keys);
		// A user is treated as local only when the service user id exactly equals my_user_id.
		tr.isLocalUser = (us.user.user == my_user_id);
		tr.userId = us.user.user;
		tr.mpIdx = us.user.idx;
		for(int j = 0; j < keys.Length; ++j)
			{
				string val = us.fields[j];
				string key = keys[j];
				// Every key with the badge prefix goes into the single badge field, handled before
				// the switch. If several are present, the last one wins.
				if(key.StartsWith("s.badge_"))
					{
						tr.badge = DeserializeObject<TournamentBadge>(val);
						continue;
					}
				switch(key)
					{
					case "s.name":
						tr.name = val;
						break;
					case "s.platform_user_id":
						tr.platformUserId = val;
						break;
					case "s.sort_val":
						// The invariant culture means "1.5" parses the same way under any system
						// locale. On failure, the large fallback value is stored instead.
						bool success = float.TryParse(val, NumberStyles.Float, CultureInfo.InvariantCulture, out tr.sortVal);
						if(!success)
							{
								tr.sortVal = 9999999.0f;
							}
						break;
					case "s.is_verified":
						tr.isVerified = StringToBool(val);
						break;
					case "user_driver":
						tr.base_persona_id = DeserializeId<PersonaId>(val);
						break;
					case "appearance_id":
						tr.appearance_id = DeserializeId<CarAppearanceId>(val);
						break;
					case "jingle":
						tr.jingle = val;
						break;
					case "rolling_points":
						parse_int32(out tr.rollingPoints, val);
						break;
					default:
						break;
					}
			}
		return tr;
	}
	#endregion

	#region Other utilities
	// Return a valid URL for base new API requests.
	public static string GetBaseURL()
	{
		// The service address is a setting pointing at this machine: "--web-service-url URL" on
		// the command line, else WEB_SERVICE_URL, else the local default port.
		string url = web_service_url_setting();
		if(url != null)
			{
				return url;
			}
		if(InputSys.Global().Debug_GetKeyDown(DORNEMEX.Input.DORNEMEXKeyCode.LEFT_SHIFT))
			{
				return "http://192.168.1.132:8000/";
			}
		else
			{
				return "https://n2019.game-server.example/";
			}
	}

	static string web_service_url_setting()
	{
		// args[0] is the program path, so the search starts at 1. The i + 1 bound makes sure the
		// flag has a following value. The first occurrence wins, and a trailing flag with no value
		// is ignored. A missing or empty variable falls back to the local default.
		string[] args = System.Environment.GetCommandLineArgs();
		for(int i = 1; i + 1 < args.Length; ++i)
			{
				if(args[i] == "--web-service-url")
					{
						return args[i + 1];
					}
			}
		string env = System.Environment.GetEnvironmentVariable("WEB_SERVICE_URL");
		return string.IsNullOrEmpty(env) ? "http://127.0.0.1:5080/" : env;
	}
	#endregion

	#region Key dictionary caching
	static Dictionary<string, int> djb = null;
	static Dictionary<string, int> djc = null;
	#endregion
}
}
}
