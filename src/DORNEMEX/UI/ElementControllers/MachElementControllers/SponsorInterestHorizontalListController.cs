/*
 * Closes MachHorizontalListController over SponsorInterestCardDataElement data shown as
 * SponsorInterestCard items, adding no members.
 */
using DORNEMEX.UI.Elements.MachElements;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems; 

using DORNEMEX.UI.Elements;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
	public class SponsorInterestHorizontalListController : MachHorizontalListController
						<SponsorInterestCardDataElement, SponsorInterestCard>
	{
		
	}
}
