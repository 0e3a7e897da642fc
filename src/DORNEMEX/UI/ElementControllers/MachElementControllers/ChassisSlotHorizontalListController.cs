/*
 * Pairs chassis slot data with slot display elements using the inherited horizontal list behaviour
 * unchanged.
 */
using DORNEMEX.UI.Elements.MachElements;
using UnityEngine;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
public class ChassisSlotHorizontalListController :
		MachHorizontalListController<ChassisSlotListDataElement, ChassisSlotListDisplayElement>
{
  public ChassisSlotHorizontalListController()
  {
  }
}
}
