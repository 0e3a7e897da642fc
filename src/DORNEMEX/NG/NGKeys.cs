namespace DORNEMEX.NG
{
	// Provides access to a strongly-typed collection of the keys
	// that are valid for data that is transfered from Front to the NG
	// servers when interacting with gamesessions/usersessions.
	//
	// This is the single source of truth about what data we support transporting.
	public static class NGKeys
	{
		#region NGKey definitions

		// Used to decide if the sim thread is 'hanging' because we're not getting server responses at all
		public const string hackLobbyIdleTime = "hack.lobby_idle_time";

		// Information about who has control of the game session
		public const string masterUser = "s.master_user_id";
		public const string masterName = "s.master_name";
		public const string masterIsVerified = "s.master_is_verified";

		// The current state of the game session and the round
		public const string sessionState = "s.state";
		public const string friendlyState = "s.friendly_state";
		public const string roundId = "s.round_id";
		public const string stateTimeout = "s.state_timeout";

		public const string platformSessionId = "s.platform_session_id";
		public const string platformCorrelationId = "s.platform_correlation_id";

		public const string drivingBackwardsRule = "s.driving_backwards_rule";

		public const string tournamentClass = "s.trnclass";

		public const string purpose = "s.purpose";

		public const string liveDataInterval = "s.livedata_interval";

		public const string isProMode = "s.is_pro_mode";

		public const string raceLength = "race_length";
		public const string numLaps = "num_laps";
		public const string wearFactor = "wear_factor";
		public const string flagSetting = "flags";

		public const string eventId = "event_id";
		public const string eventSetId = "event_set_id";

		// General game session settings
		public const string sessionType = "session_type";

		public const string randomizeUserList = "c.randomize_user_list";
		public const string sessionIsPrivate = "c.is_private";
		public const string forceSimPhysics = "c.force_sim_physics";
		public const string allowCustomSetups = "c.allow_custom_setups";

		// Misc game settings that might be specified by the user
		public const string league = "league";
		public const string stageConfiguration = "stage_cfg";
		public const string enableChat = "enable_chat";
		public const string enableAI = "enable_ai";
		public const string gameYear = "game_year";
		public const string friendlyTrackName = "friendly_track_name";
		public const string damageMode = "damage";
		public const string draftInfluence = "draft_influence";

		// CSEnv setting to set a custom track resource on the C# side before the scene loads
		public const string CSENVHelper_trackResourceId = "csenv.track_name";

		// User Details
		public const string userName = "s.name";
		public const string userSortVal = "s.sort_val";
		public const string userIsVerified = "s.is_verified";
		public const string platformUserId = "s.platform_user_id";

		public const string badgePrefix = "s.badge_"; // followed by trn_user_subgroup, e.g. trn_universal_finalists

		public const string minUsersForScoring = "s.min_users_for_scoring";
		public const string userState = "c.state";

		public const string userDriver = "user_driver";
		public const string appearanceId = "appearance_id";
		public const string customPaintjob = "custom_paintjob";

		public const string jingle = "jingle";
		public const string rollingPoints = "rolling_points";
		public const string kioskAffirmRound = "kiosk_affirm_round";

		public const string Opinion_numLaps = "c.num_laps";
		public const string Opinion_ghostcarTime = "c.ghostcar_time";

		#endregion

		#region validators
		/// <summary>
		/// Only checks that the text parses as a 32-bit int in the current culture; the parsed
		/// value is thrown away and the type argument is ignored.
		/// </summary>
		private static bool validate_int(string s, System.Type t)
		{
			int v;
			return System.Int32.TryParse(s, out v);
		}
		/// <summary>
		/// Uses the invariant culture so "1.5" passes on every machine locale; thousands separators
		/// are rejected because AllowThousands is not in the style flags.
		/// </summary>
		private static bool validate_float(string s, System.Type t)
		{
			float v;
			return System.Single.TryParse(s,
			                              System.Globalization.NumberStyles.AllowLeadingWhite
			                              | System.Globalization.NumberStyles.AllowTrailingWhite
			                              | System.Globalization.NumberStyles.AllowLeadingSign
			                              | System.Globalization.NumberStyles.AllowDecimalPoint
			                              | System.Globalization.NumberStyles.AllowExponent,
			                              System.Globalization.CultureInfo.InvariantCulture,
			                              out v);
		}
		/// <summary>
		/// Matching is exact and case-sensitive against the enum member names, so "True" or a
		/// numeric value such as "1" fails for a name-based enum.
		/// </summary>
		private static bool validate_enum(string s, System.Type t)
		{
			var names = System.Enum.GetNames(t);
			if(names != null)
			{
				var found = System.Array.Find(names, x => x == s);
				return found != null;
			}
			return false;
		}
		private static bool validate_string(string s, System.Type t)
		{
			return true;
		}
		private static bool validate_bool(string s, System.Type t)
		{
			// Only the lowercase literals pass; "True" or "1" are rejected, so callers must format
			// bools in lowercase before validating.
			return s == "true" || s == "false";
		}
		/// <summary>
		/// Accepts a stage count from 0 to 9 inclusive; the parsed configuration is not
		/// null-checked before its count is read.
		/// </summary>
		private static bool validate_stage_cfg(string s, System.Type t)
		{
			PhysType.StageConfiguration cfg = NGUtil.DeserializeObject<PhysType.StageConfiguration>(s);
			return cfg.stage_cnt >= 0 && cfg.stage_cnt <= 9;
		}
		private static bool validate_session_state(string s, System.Type t)
		{
			// Any string that maps to INVALID is rejected; every other recognised state passes.
			NetGameSessionState v = NGUtil.StringToSessionState(s);
			return v != NetGameSessionState.INVALID;
		}
		/// <summary>
		/// Valid only if the id parses and some league knows the event, so the result depends on
		/// what leagues are loaded when this runs.
		/// </summary>
		private static bool validate_event_id(string s, System.Type t)
		{
			EventId eventId = NGUtil.DeserializeId<EventId>(s);
			if(eventId == null)
				return false;
			var eventInfo = DORNEMEX.Types.InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetEventInfoFromAnyLeagueByEventId(eventId);
			return eventInfo != null;
		}
		private static bool validate_event_set_id(string s, System.Type t)
		{
			EventSetId eventSetId = NGUtil.DeserializeId<EventSetId>(s);
			if(eventSetId == null)
				return false;
			var eventSetInfo = DORNEMEX.Types.InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetEventSetFromAnyLeague(eventSetId);
			return (eventSetInfo != null);
		}
		private static bool validate_appearance_id(string s, System.Type t)
		{
			CarAppearanceId id = NGUtil.DeserializeId<CarAppearanceId>(s);
			return id != null;
		}
		/// <summary>
		/// Custom persona ids are accepted without a league lookup; all others must resolve to a
		/// persona in some league.
		/// </summary>
		private static bool validate_persona_id(string s, System.Type t)
		{
			PersonaId id = NGUtil.DeserializeId<PersonaId>(s);
			if(id == null)
				return false;
			if (PersonaId.IsCustomPersonaId(id))
				return true;
			var personaConfig = DORNEMEX.Types.InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetPersonaFromAnyLeagueByPersonaId(id);
			return personaConfig != null;
		}
		#endregion

		/// <summary>
		/// Pairs a check function with the type it validates against and whether an empty entry is
		/// allowed.
		/// </summary>
		public class Validator
		{
			public delegate bool validate_fn(string s, System.Type t);

			/// <summary>
			/// The optional flag only matters when the entry is not a valid string; see
			/// ValidateItem.
			/// </summary>
			public Validator(System.Type t, validate_fn v, bool optional)
			{
				m_t = t;
				m_validate = v;
				m_optional = optional;
			}

			public bool Validate(string s)
			{
				return m_validate(s, m_t);
			}

			public bool IsOptional()
			{
				return m_optional;
			}

			private System.Type m_t;
			private validate_fn m_validate;
			private bool m_optional;
		}


		#region validator mapping
		// Validation of all entries before 'upload' to the NG servers
		private static System.Collections.Generic.Dictionary<string, Validator> m_validators =
			new System.Collections.Generic.Dictionary<string, Validator>
			{
				{ masterUser, new Validator(typeof(string), validate_string, false) },
				{ masterName, new Validator(typeof(string), validate_string, false) },
				{ masterIsVerified, new Validator(typeof(bool), validate_bool, true) },
				{ sessionState, new Validator(typeof(string), validate_string, false) },
				{ friendlyState, new Validator(typeof(string), validate_string, false) },
				{ roundId, new Validator(typeof(string), validate_string, false) },
				{ platformSessionId, new Validator(typeof(string), validate_string, true) },
				{ platformCorrelationId, new Validator(typeof(string), validate_string, true) },
				{ stateTimeout, new Validator(typeof(System.Int32), validate_int, false) },
				{ randomizeUserList, new Validator(typeof(bool), validate_bool, false) },
				{ sessionIsPrivate, new Validator(typeof(bool), validate_bool, false) },
				{ sessionType, new Validator(typeof(NetGameSessionType), validate_enum, false) },
				{ league, new Validator(typeof(LeagueType), validate_enum, false) },
				{ stageConfiguration, new Validator(typeof(PhysType.StageConfiguration), validate_stage_cfg, false) },
				{ forceSimPhysics, new Validator(typeof(bool), validate_bool, false) },
				{ allowCustomSetups, new Validator(typeof(bool), validate_bool, false) },
				{ enableAI, new Validator(typeof(bool), validate_bool, false) },
				{ enableChat, new Validator(typeof(bool), validate_bool, false) },
				{ tournamentClass, new Validator(typeof(string), validate_string, true) },
				{ gameYear, new Validator(typeof(GameYearManager.GameYear), validate_enum, false) },
				{ friendlyTrackName, new Validator(typeof(string), validate_string, false) },
				{ purpose, new Validator(typeof(string), validate_string, true) },
				{ liveDataInterval, new Validator(typeof(System.Int32), validate_int, true) },
				{ isProMode, new Validator(typeof(bool), validate_bool, true) },
				{ damageMode, new Validator(typeof(TrackSettingsConfig.DamageSettings), validate_enum, false) },
				{ raceLength, new Validator(typeof(TrackSettingsConfig.RaceLengthType), validate_enum, false) },
				{ numLaps, new Validator(typeof(int), validate_int, false) },
				{ wearFactor, new Validator(typeof(TrackSettingsConfig.WearFactorType), validate_enum, false) },
				{ draftInfluence, new Validator(typeof(PhysType.DraftInfluenceFactor), validate_enum, true) },
				{ flagSetting, new Validator(typeof(TrackSettingsConfig.FlagSettingsType), validate_enum, false) },
				{ eventId, new Validator(typeof(EventId), validate_event_id, false) },
				{ eventSetId, new Validator(typeof(EventSetId), validate_event_set_id, false) },
				{ userName, new Validator(typeof(string), validate_string, false) },
				{ userSortVal, new Validator(typeof(float), validate_float, false) },
				{ userIsVerified, new Validator(typeof(bool), validate_bool, true) },
				{ platformUserId, new Validator(typeof(string), validate_string, true) },
				// This is a bit redundent, but it's still supported.
				{ minUsersForScoring, new Validator(typeof(string), validate_string, true) },
				{ userDriver, new Validator(typeof(PersonaId), validate_persona_id, false) },
				{ appearanceId, new Validator(typeof(CarAppearanceId), validate_appearance_id, false) },
				{ drivingBackwardsRule, new Validator(typeof(string), validate_string, true) },
				{ jingle, new Validator(typeof(string), validate_string, true) },
				{ rollingPoints, new Validator(typeof(int), validate_int, false) },
			};
		#endregion

		// Single function to determine is a key is both present in the key list and that its
		// contents are valid as supplied to NG. This should be called on all items before they
		// are inserted to a MultiplayerGameSessionInfo.
		// It should also be called on all items before they are to be forwarded to the NG servers
		public static bool ValidateItem(string key, string entry)
		{
			// This is something of a hack, to not need to account for each badge individually
			if(key.StartsWith(badgePrefix))
				return true;

			// A key must be registered in the map to pass, so a new key constant also needs an
			// entry here or it will always be rejected with a warning.
			if(m_validators.ContainsKey(key)) {
				// An empty entry passes for optional keys without running the check; for required
				// keys it fails.
				if(!NGUtil.StringIsValid(entry) && m_validators[key].IsOptional()) // defer to the caller to determine if no entry is a problem for this key
					return true;
				return NGUtil.StringIsValid(entry) && m_validators[key].Validate(entry);
			}
			// Unknown keys are logged and rejected rather than silently forwarded.
			DORNEMEX.Debug.Log.LogWarningFormat("NetBridge: no validator for key {0}", key);
			return false;
		}

		// Creates an array of game session browse keys that are known to be valid
		public static string[] GetGameSessionBrowseKeys()
		{
			// Every key listed here except the badge keys must also be in the validator map, or
			// items under it will fail ValidateItem.
			var result = new string[] {
				masterUser,
				masterName,
				masterIsVerified,
				sessionState,
				friendlyState,
				roundId,
				stateTimeout,
				raceLength,
				numLaps,
				wearFactor,
				flagSetting,
				eventId,
				eventSetId,
				sessionType,
				platformSessionId,
				platformCorrelationId,
				drivingBackwardsRule,
				sessionIsPrivate,
				forceSimPhysics,
				allowCustomSetups,
				damageMode,
				league,
				stageConfiguration,
				enableChat,
				enableAI,
				tournamentClass,
				friendlyTrackName,
				gameYear,
				purpose,
				liveDataInterval,
				isProMode,
				draftInfluence,
				minUsersForScoring
			};
			return result;
		}

		// Creates an array of user session keys that are known to be valid
		public static string[] GetUserSessionInfoKeys(string trn_user_subgroup)
		{
			// The last key is built from the subgroup, for example "s.badge_" plus
			// "trn_universal_finalists"; ValidateItem accepts any key with that prefix.
			var result = new string[] {
				userName,
				platformUserId,
				userSortVal,
				userIsVerified,
				userDriver,
				appearanceId,
				jingle,
				rollingPoints,
				badgePrefix+trn_user_subgroup
			};
			return result;
		}

	}
}
