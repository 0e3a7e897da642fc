/*
 * Display data for a hot seat, built from its definition: the car number and its image, the
 * required finish, the payout, and the car of the persona being replaced.
 */
using UnityEngine;
using DORNEMEX.UI;
using DORNEMEX.Types;
using DORNEMEX.Game;

namespace DORNEMEX.GameState
{
	public class HotSeatDisplay
	{
		public HotSeatId id;
		public int finishPosRequired;
		public int payout;
		public int carNumber;
		public Sprite carNumberImg;
		public CarAppearanceId carToDrive;
		public TeamDisplay team;

		public HotSeatDisplay(){}
		
		public HotSeatDisplay(IHotSeat hot_seat, TeamDisplay _team)
		{
			carNumber = hot_seat.personaToReplace.carNumber;
			carNumberImg = PersonaAssetWarehouse.GetCarNumberImage(hot_seat.personaToReplace);
			finishPosRequired = hot_seat.finishPosRequired;
			id = hot_seat.id;
			payout = hot_seat.payout;
			team = _team;
			// The car to drive is the default appearance found by the replaced persona's id.
			carToDrive = CarAppearanceManager.GetDefaultCarAppearanceForPersona(hot_seat.personaToReplace.id);
		}
	}
}
