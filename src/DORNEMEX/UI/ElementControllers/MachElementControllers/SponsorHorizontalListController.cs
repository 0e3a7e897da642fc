/*
 * Closes MachHorizontalListController over SponsorCardDataElement data shown as SponsorCard items,
 * adding no members.
 */
using DORNEMEX.UI.Elements.MachElements;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


using DORNEMEX.UI.Elements;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
	public class SponsorHorizontalListController : MachHorizontalListController
						<SponsorCardDataElement, SponsorCard>
	{
	}
}
