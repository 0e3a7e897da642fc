/*
 * Display snapshot of a team that is not player-owned, copied from team info plus an optional
 * sponsor. Every field has a working setter. Ranking, payout and members are fixed when the object
 * is built, not recomputed on read.
 */
using UnityEngine;
using System.Collections.Generic;
using DORNEMEX.UI;

namespace DORNEMEX.GameState
{
	public class TeamDisplay : ITeamDisplay
	{
		public TeamDisplay(){}

		public TeamDisplay(ITeamInfo team, SponsorDisplay _sponsor)
		{
			id = team.id;
			teamName = team.teamName;
			teamLogo = team.logo;
			league = team.league;
			leagueLogo = LeagueManager.Instance.GetLeagueInfo(team.league).logo;
			unlockFinishPosition = team.unlockFinishPos;
			ranking = team.ranking;
			incentiveRating = team.incentiveRating;
			// Payout here is the team's per-race salary, not a sponsor payout.
			payout = team.salaryPerRace;
			// Members go into a new list, so later changes to the team's own list do not show
			// here.
			members = convert_to_ipersona_list(team.members);
			// A null sponsor gives no manufacturer logo and no name, and a dirt league team never
			// gets a name.
			manufacturerLogo = _sponsor == null ? null : DORNEMEX.Utility.CareerProgressUtil.GetCarModelLogo(_sponsor.model);
			manufacturerName = _sponsor == null || team.league == LeagueType.DIRT ? string.Empty : DORNEMEX.Utility.CareerProgressUtil.GetCarModelDisplayName(_sponsor.model);
			description = team.description;
			reputationReq = team.reputationReq;
			noRivalsOnTeamReq = team.noRivalsOnTeamReq;
			friendInviteReq = team.inviteFriendReq;

			sponsor = _sponsor;
		}

		public TeamId id { get; set; }
		public string teamName { get; set; }
		public Sprite teamLogo { get; set; }
		public LeagueType league { get; set; }
		public Sprite leagueLogo { get; set; }
		public int unlockFinishPosition { get; set; }
		public int reputationReq { get; set; }
		public bool noRivalsOnTeamReq { get; set; }
		public int friendInviteReq { get; set; }
		public int ranking { get; set; }
		public int incentiveRating { get; set; }
		public int payout { get; set; }
		public List<IPersona> members { get; set; }
		public Sprite manufacturerLogo { get; set; }
		public string manufacturerName { get; set; }
		public string description { get; set; }
		public bool isPlayerOwned { get { return false; } }
		public SponsorDisplay sponsor { get; set; }

		private List<IPersona> convert_to_ipersona_list(List<Persona> personas)
		{
			// The copy keeps the source order and capacity. A null source list throws when Count
			// is read.
			List<IPersona> ipersonas = new List<IPersona>(personas.Count);
			personas.ForEach(p => ipersonas.Add(p));
			return ipersonas;
		}
	}
}
