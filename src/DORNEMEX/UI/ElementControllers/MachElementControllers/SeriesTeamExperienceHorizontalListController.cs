/*
 * Closes MachHorizontalListController over BasicTitleSubTitleImageDataElement data shown as
 * SeriesTeamExperienceListDisplayElement items, adding no members of its own.
 */
using DORNEMEX.UI.Elements.MachElements;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


using DORNEMEX.UI.Elements;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
	public class SeriesTeamExperienceHorizontalListController : MachHorizontalListController
						<BasicTitleSubTitleImageDataElement, SeriesTeamExperienceListDisplayElement>
	{
	}
}
