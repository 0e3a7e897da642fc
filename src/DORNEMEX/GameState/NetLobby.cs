/*
 * Presents one browsed game session as a read-only lobby. Nearly every property forwards to the
 * stored session info. A countdown snapshot taken at construction drives the timer text and the
 * pause or unpause permission. Because the snapshot records real time when the lobby is built, the
 * remaining time keeps falling between browse refreshes without new data.
 */
using System.Text;

using DORNEMEX.NG;
using DORNEMEX.Types;

namespace DORNEMEX.GameState {
	public class NetLobby : INetLobby {
		public DORNEMEX.NG.NetGameId id { get { return m_data.id; } }
		public LeagueType league { get { return m_data.league; } }
		public PhysType.StageConfiguration stageCfg { get { return m_data.stageCfg; } }
		public string platformSessionId { get { return m_data.platformSessionId; } }
		public string platformCorrelationId { get { return m_data.platformCorrelationId; } }
		public string debug_name { get {return m_data.id._id; } }
		public TrackSettingsConfig.RaceLengthType raceLength { get { return m_data.raceLength; } }
		public TrackSettingsConfig.WearFactorType wearFactor { get { return m_data.wearFactor; } }
		public PhysType.DraftInfluenceFactor draftInfluence { get { return m_data.draftInfluence; } }
		public TrackSettingsConfig.FlagSettingsType flagSetting { get { return m_data.flagSetting; } }
		public int numLaps { get { return m_data.numLaps; } }

		public int curPlayers { get { return m_data.curPlayers; } }
		public int maxPlayers { get { return m_data.maxPlayers; } }
		public string friendlyStatus { get { return m_data.friendlyState; } }
		public DORNEMEX.NG.NetGameSessionState status { get { return m_data.state; } }

		public EventId eventId { get { return m_data.eventId; } }
		public EventSetId eventSetId { get { return m_data.eventSetId; } }
		public DORNEMEX.NG.NetGameSessionType sessionType { get { return m_data.sessionType; } }
		public string masterName { get { return m_data.masterName; } }
		public bool masterIsVerified { get { return m_data.masterIsVerified; } }
		public bool sessionIsPrivate { get { return m_data.sessionIsPrivate; } }
		public bool forceSimPhysics { get { return m_data.forceSimPhysics; } }
		public bool allowCustomSetups { get { return m_data.allowCustomSetups; } }
		public TrackSettingsConfig.DamageSettings damageMode { get { return m_data.damageMode; } }
		public bool enableChat { get { return m_data.enableChat; } }
		public bool enableAI { get { return m_data.enableAI; } }
		public string drivingBackwardsRule { get { return m_data.drivingBackwardsRule; } }
		public string masterUserId { get { return m_data.masterUserId; } }
		public string roundId { get { return m_data.roundId; } }
		public TournamentClass tournamentClass { get { return m_data.tournamentClass; } }
		public string friendlyTrackName { get { return m_data.friendlyTrackName; } }
		public GameYearManager.GameYear gameYear { get { return m_data.gameYear; } }
		public int liveDataInterval { get { return m_data.liveDataInterval; } }
		public string purpose { get { return m_data.purpose; } }
		public bool isProMode { get { return m_data.isProMode; } }
		public int minimumUsersForScoring { get { return m_data.minUsersForScoring; } }
		public string lobbyTimeoutString {
			get { return m_timeout.GetLobbyTimeString (friendlyStatus); }
		}
		/// <summary>
		/// Tournament lobbies never allow timer control. Otherwise only a HOST session type or a
		/// private session can, and the timeout snapshot then chooses between None, CanPause and
		/// CanUnpause.
		/// </summary>
		public LobbyTimerPermission get_lobby_timer_permission () {
			if (tournamentClass != TournamentClass.Invalid) {
				return LobbyTimerPermission.None;
			}

			bool can_want_timer = (sessionType == DORNEMEX.NG.NetGameSessionType.HOST) || sessionIsPrivate;
			if (!can_want_timer) {
				return LobbyTimerPermission.None;
			}
			else return m_timeout.get_lobby_timer_permission ();
		}

		/// <summary>
		/// Immutable snapshot of the session's timeout, taken together with the moment it was
		/// captured.
		/// </summary>
		private struct TimeoutData {
			private readonly float m_value;
			private readonly DORNEMEX.NG.NetGameTimeoutState m_state;
			private readonly DORNEMEX.NG.NetGameSessionState m_session_state;
			private readonly float m_refresh_t;

			public TimeoutData (int value, DORNEMEX.NG.NetGameTimeoutState state, 
			                         DORNEMEX.NG.NetGameSessionState session_state) {
				// The raw value is scaled by 0.001, so 90000 becomes a 90.0 second countdown.
				m_value = value * 0.001f;
				m_state = state;
				m_session_state = session_state;

				// Unity's realtimeSinceStartup ignores time scale, so the countdown advances even
				// while game time is scaled.
				m_refresh_t = now ();
			}
			static private float now () { return UnityEngine.Time.realtimeSinceStartup; }

			/// <summary>
			/// Returns -1 for states with no usable countdown and 0 once expired. While counting,
			/// elapsed real time is subtracted and the result is clamped at zero: 90 seconds
			/// captured 10 seconds ago gives 80.
			/// </summary>
			public float GetTimeRemaining () {
				switch (m_state) {
				case DORNEMEX.NG.NetGameTimeoutState.EXPIRED: return 0.0f;
				case DORNEMEX.NG.NetGameTimeoutState.INVALID: return -1.0f;
				case DORNEMEX.NG.NetGameTimeoutState.UNKNOWN: return -1.0f;
				case DORNEMEX.NG.NetGameTimeoutState.INFINITE: return -1.0f;
				case DORNEMEX.NG.NetGameTimeoutState.COUNTING:
					float dt = now () - m_refresh_t;
					float value = UnityEngine.Mathf.Max (0.0f, m_value - dt);
					return value;
				default: return -1.0f;
				}
			}

			/// <summary>
			/// A remaining time above 3600 seconds is read as a paused timer rather than a real
			/// countdown.
			/// </summary>
			static private bool is_timer_paused (float time) { return time > 3600; }

			/// <summary>
			/// Control is offered only in the LOBBY session state with a COUNTING timer.
			/// </summary>
			public LobbyTimerPermission get_lobby_timer_permission () {
				if (m_session_state != DORNEMEX.NG.NetGameSessionState.LOBBY) {
					return LobbyTimerPermission.None;
				}
				if (m_state != DORNEMEX.NG.NetGameTimeoutState.COUNTING) {
					return LobbyTimerPermission.None;
				}
				float time = GetTimeRemaining ();
				if (is_timer_paused (time)) {
					return LobbyTimerPermission.CanUnpause;
				}
				else {
					return LobbyTimerPermission.CanPause;
				}
			}

			public string GetLobbyTimeString (string friendlyStatus) {
				// Loading shows no text; any other non-lobby state shows the session's friendly
				// status instead of a countdown.
				if (m_session_state == DORNEMEX.NG.NetGameSessionState.LOAD_AND_SYNC) {
					return string.Empty;
				}
				if (m_session_state != DORNEMEX.NG.NetGameSessionState.LOBBY) {
					return friendlyStatus;
				}

				switch (m_state) {
				case DORNEMEX.NG.NetGameTimeoutState.UNKNOWN:
				case DORNEMEX.NG.NetGameTimeoutState.INVALID:
					return string.Empty;
				case DORNEMEX.NG.NetGameTimeoutState.EXPIRED:
					return string.Empty;
				case DORNEMEX.NG.NetGameTimeoutState.INFINITE:
					return "Waiting . . .";

				// Reached for COUNTING and for any state not listed above. For example, 125.7
				// seconds truncates to 125, giving 125 / 60 = 2 and 125 % 60 = 5, printed as "2:05
				// UNTIL RACE".
				default:
					float time = GetTimeRemaining ();
					if (is_timer_paused (time)) {
						return "Paused";
					}
					StringBuilder sb = new StringBuilder (64);
					sb.AppendFormat ("{0}:{1} UNTIL RACE", ((int)time / 60).ToString (),
						((int)time % 60).ToString ("D2"));
					return sb.ToString ();
				}
			}
		}

		private TimeoutData m_timeout;
		private DORNEMEX.NG.NetGameSessionInfo m_data;

		public NetLobby (DORNEMEX.NG.NetGameSessionInfo info) {
			m_data = info;
			// The timeout snapshot is built only here, so fresh timeout values require a new lobby
			// from a new browse.
			m_timeout = new TimeoutData (info.timeoutValue, info.timeoutState, info.state);
		}
	}
}
