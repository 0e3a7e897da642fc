/*
 * Closes MachHorizontalListController over MachBasicMenuDataElement data shown as
 * ShapedHorizontalMenuButton items, adding no members.
 */
using DORNEMEX.UI.Elements.MachElements;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


using DORNEMEX.UI.Elements;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
	public class ShapedHorizontalMenuController : MachHorizontalListController
						<MachBasicMenuDataElement, ShapedHorizontalMenuButton>
	{
	}
}
