/*
 * Display copies of sponsor data. SponsorDisplay takes the sponsor's payouts, requirements, car
 * model and paint kit index. SponsorStatusDisplay adds a flag for each requirement saying whether
 * it is met.
 */
using UnityEngine;
using DORNEMEX.UI;

namespace DORNEMEX.GameState
{
	public class SponsorDisplay
	{
		public SponsorDisplay(){}

		/// <summary>
		/// The caller supplies the logo; it is not taken from the sponsor info.
		/// </summary>
		public SponsorDisplay(ISponsorInfo sponsor, Sprite _logo)
		{
			id = sponsor.id;
			name = sponsor.sponsorName;
			logo = _logo;
			racePayout = sponsor.perRacePayout;
			signingBonus = sponsor.signingBonus;
			description = sponsor.description;
			rank = sponsor.rank;
			standingsPosRequirement = sponsor.posReq;
			fanCountRequirement = sponsor.fanReq;
			alignmentRequirement = sponsor.alignReq;
			model = sponsor.model;
			paintKitSkinIdx = sponsor.paintKitSkinIdx;
		}
		
		public SponsorId id;
		public string name;
		public Sprite logo;
		public int racePayout;
		public int signingBonus;
		public string description;
		public int rank;
		public int standingsPosRequirement;
		public int fanCountRequirement;
		public int alignmentRequirement;
		/// <summary>
		/// Team displays take the manufacturer logo and name from this model.
		/// </summary>
		public CarManager.CarModel model;
		public int paintKitSkinIdx;
	}

	public class SponsorStatusDisplay
	{
		public SponsorStatusDisplay() {}

		public SponsorDisplay sponsor;
		public bool metPositionReq;
		public bool metFanCountReq;
		public bool metAlignmentRequirement;
	}
}
