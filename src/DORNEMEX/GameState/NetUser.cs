/*
 * Wraps one session user's info for display and sorting, adjusting it at construction. The local
 * flag is narrowed to the caller's slot, and remote users' custom personas are swapped for the
 * multiplayer variant. The lap time text, master flag and participant id are derived once.
 * ConvertToList builds the wrappers, and Sort orders them by sort value.
 */
using System.Collections.Generic;

using DORNEMEX.NG;
using DORNEMEX.Types;


namespace DORNEMEX.GameState {
	public class NetUser : INetUser {
		public bool valid { get { return m_data.valid; } }

		public bool isLocalUser { get { return m_data.isLocalUser; } }
		public bool isMasterUser { get { return m_is_master_user; } }
		public string name { get { return m_data.name; } }
		public string bestLapTimeString { get { return m_best_lap_time_string; } }
		public PersonaId basePersonaId { get { return m_data.base_persona_id; } }
		public ParticipantId participantId { get { return m_participant_id; } }
		public CarAppearanceId appearanceId { get { return m_data.appearance_id; } }
		public string platformUserId { get { return m_data.platformUserId; } }
		public bool isVerifiedUser { get { return m_data.isVerified; } }
		public int mpIdx { get { return m_data.mpIdx; } }
		public string userId { get { return m_data.userId; } }
		public string jingleId { get { return m_data.jingle; } }
		public int rollingPoints { get { return m_data.rollingPoints; } }
		public DORNEMEX.NG.TournamentBadge badge { get { return m_data.badge; } }

		private static string format_best_lap_time (float best_lap_time) {
			// Only times strictly between 0.1 and 3600 seconds are formatted; anything else,
			// including 0, yields an empty string.
			bool is_valid = best_lap_time < 3600.0f && best_lap_time > 0.1f; 
			return is_valid ? VSUtil.FormatLapTime (best_lap_time, string.Empty) 
			: string.Empty;
		}
		public static List<NetUser> ConvertToList (IList<DORNEMEX.NG.NetGameUserInfo> info,
			string master_uid, int local_mpidx) {
			var ret = new List<NetUser> (info.Count);
			for (int i = 0; i < info.Count; ++i) {
				ret.Add (new NetUser (info [i], master_uid, local_mpidx));
			}
			return ret;
		}

		static private int compare_floats_ascending (float a, float b) {
			if (b > a) { return -1; }
			if (a > b) { return 1; }
			return 0;
		}
		/// <summary>
		/// Sorts the given list in place, ascending by sort value, and returns that same list.
		/// </summary>
		public static List<NetUser> Sort (List<NetUser> l) {
			l.Sort (delegate (NetUser a, NetUser b) {
				return compare_floats_ascending (a.m_data.sortVal, b.m_data.sortVal);
			});
			return l;
		}

		public NetUser (DORNEMEX.NG.NetGameUserInfo info, string masterUserId, int local_mpidx) {
			// A negative local_mpidx disables this check; otherwise a user flagged local on a
			// different slot is treated as remote.
			if (local_mpidx >= 0 && info.isLocalUser && info.mpIdx != local_mpidx) {
				info.isLocalUser = false;
			}
			m_data = info;
			if (m_data.base_persona_id == PersonaId.CUSTOM_PLAYER_ID && !m_data.isLocalUser) {
				m_data.base_persona_id = PersonaId.MULTIPLAYER_CUSTOM_PLAYER_ID;
			}
			// The sort value is also what gets formatted as the best lap time.
			m_best_lap_time_string = format_best_lap_time (info.sortVal);
			// Plain string equality, so a user is master only when its userId matches exactly.
			m_is_master_user = (info.userId == masterUserId);
			m_participant_id = new ParticipantId (m_data.mpIdx);
		}

		/// <summary>
		/// Fills every field from fooidx; for example, fooidx 3 gives name-3, mpIdx 103 and 554
		/// rolling points. Passing local_mpidx -10 skips the local check, and since every userId
		/// begins with "userid-", none equals the master id passed here.
		/// </summary>
		public static NetUser MakeFake (PersonaId bogus_persona_id,
			CarAppearanceId bogus_car_appearance, int fooidx) {
			return new NetUser (new
				DORNEMEX.NG.NetGameUserInfo () {
					valid = true, isLocalUser = false, userId = string.Format ("userid-{0}", fooidx),
						platformUserId = string.Format ("plat-{0}", fooidx),
						name = string.Format ("name-{0}", fooidx),
						sortVal = fooidx, isVerified = false, base_persona_id = bogus_persona_id,
						appearance_id = bogus_car_appearance, jingle = string.Empty,
						rollingPoints = 551 + fooidx, mpIdx = 100 + fooidx
				}, "fooman", -10);
		}

		private DORNEMEX.NG.NetGameUserInfo m_data;
		private string m_best_lap_time_string;
		private bool m_is_master_user;
		private ParticipantId m_participant_id;
	}
}
