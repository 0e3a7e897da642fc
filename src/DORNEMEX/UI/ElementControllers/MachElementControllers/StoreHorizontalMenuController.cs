/*
 * Closes MachHorizontalListController over MachStoreMenuDataElement data shown as
 * DLCStoreListDisplayElement items, adding no members.
 */
using DORNEMEX.UI.Elements.MachElements;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


using DORNEMEX.UI.Elements;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
	public class StoreHorizontalMenuController : MachHorizontalListController
						<MachStoreMenuDataElement, DLCStoreListDisplayElement>
	{
	}
}
