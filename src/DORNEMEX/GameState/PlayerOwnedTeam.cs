/*
 * Team display for the player's custom team. The constructor resolves the team and league logos
 * and picks a fixed team id for the league. Requirement fields are constants that ignore writes,
 * and payout comes from the sponsor. Members and ranking come from a facility attached later
 * through SetFacility. Until then there are no members and the ranking is 3.
 */
using UnityEngine;
using System.Collections.Generic;
using DORNEMEX.Types;
using DORNEMEX.UI;
using DORNEMEX.Game;

namespace DORNEMEX.GameState
{
	public class PlayerOwnedTeam : ITeamDisplay
	{
		private CustomTeamLogoId m_team_logo_id;
		private Game.TeamFacility m_team_facility;
		
		public PlayerOwnedTeam(string team_name, CustomTeamLogoId team_logo_id, LeagueType league_type, SponsorDisplay _sponsor)
		{
			m_team_logo_id = team_logo_id;
			teamLogo = DORNEMEX.Game.TeamDataLibrary.GetCustomTeamLogoList().GetById(team_logo_id).sprite;
			teamName = team_name;
			league = league_type;
			leagueLogo = LeagueManager.Instance.GetLeagueInfo(league_type).logo;
			sponsor = _sponsor;
			// This must run after league is set. A league outside the four listed cases leaves id
			// at its default.
			init_id(league);

			// From TeamDisplay
			manufacturerLogo = _sponsor == null ? null : DORNEMEX.Utility.CareerProgressUtil.GetCarModelLogo(_sponsor.model);
			// A dirt league team gets no manufacturer name even when it has a sponsor, but it
			// still gets the logo.
			manufacturerName = _sponsor == null || league_type == LeagueType.DIRT ? string.Empty : DORNEMEX.Utility.CareerProgressUtil.GetCarModelDisplayName(_sponsor.model);
		}

		public TeamId id { get; set; }
		public string teamName { get; set; }
		public Sprite teamLogo { get; set; }
		public LeagueType league { get; set; }
		public Sprite leagueLogo { get; set; }
		public int unlockFinishPosition { get; set; }
		public Sprite manufacturerLogo { get; set; }
		public string manufacturerName { get; set; }
		public string description { get; set; }
		public bool isPlayerOwned { get { return true; } }
		public SponsorDisplay sponsor { get; set; }
		/// <summary>
		/// These setters discard the value, so writes through the interface cannot change the fixed
		/// requirements.
		/// </summary>
		public int reputationReq { get { return 0; } set { } }
		public bool noRivalsOnTeamReq { get { return false; } set { } }
		public int friendInviteReq { get { return 0; } set { } }
		/// <summary>
		/// Ranking and incentive rating use the same calculation, and it runs again on every read.
		/// </summary>
		public int ranking { get { return calculate_player_owned_ranking(); } set { } }
		public int incentiveRating { get { return calculate_player_owned_ranking(); } set { } }
		public int payout { get { return sponsor != null ? sponsor.racePayout : 0; } set { } }
		public List<IPersona> members
		{
			// With no facility this returns a new empty list each time, so anything added to it is
			// lost.
			get { return m_team_facility != null ? m_team_facility.GetMembers() : new List<IPersona>(); }
			set { }
		}

		private void init_id(LeagueType league)
		{
			switch (league)
			{
				case LeagueType.CUP: id = TeamId.CUP_CUSTOM_TEAM_ID; break;
				case LeagueType.DIRT: id = TeamId.DIRT_CUSTOM_TEAM_ID; break;
				case LeagueType.TRUCK: id = TeamId.TRUCK_CUSTOM_TEAM_ID; break;
				case LeagueType.XFINITY: id = TeamId.XFINITY_CUSTOM_TEAM_ID; break;
				default: break;
			}
		}

        public CustomTeamLogoId GetTeamLogoId() { return m_team_logo_id; }
		public SponsorDisplay GetSponsor() { return sponsor; }

		public void SetFacility(Game.TeamFacility facility)
		{
			m_team_facility = facility;
		}
		
		private int calculate_player_owned_ranking()
		{
			// Needed because of an execution order issue at startup
			if (m_team_facility == null)
				return 3;
			
			// Only the player's bay is rated.
			int player_bay = m_team_facility.GetPlayerBayIdx();
			TeamDepartment[] departments = m_team_facility.GetDepartments(player_bay);
			int count_chassis = m_team_facility.GetChassisCount(player_bay);

			float chassis_avg = 0;
			for (int i = 0; i < departments.Length; ++i)
                chassis_avg += departments[i].chassisQualityMax;
            // This is the mean of the departments' maximum chassis quality; for example, 92, 90
            // and 88 give 90. With no departments the mean is NaN, so every comparison below fails
            // and the result is 3.
            chassis_avg /= departments.Length;

			// The top rating needs the mean strictly above 89 in dirt or 90 elsewhere, so a mean
			// of exactly 90 outside dirt cannot reach 5.
			float min_top_chassis_quality = (league == LeagueType.DIRT) ? 89 : 90;
			// Leagues at or after TRUCK in the enum need 3 chassis for the top rating, and the
			// others need 4.
			int min_chassis_count = (league >= LeagueType.TRUCK) ? 3 : 4;

			int ret = 3;

			// For example, a mean of 91 with enough chassis gives 5. A mean of 85 with 2 chassis
			// gives 4. A mean of 80 or less, or fewer than 2 chassis, gives 3.
			if (chassis_avg > min_top_chassis_quality && count_chassis >= min_chassis_count)
				ret = 5;
			else if (chassis_avg > 80 && count_chassis >= 2)
				ret = 4;
			
			return ret;
		}
	}
}
