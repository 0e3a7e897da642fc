/*
 * Pairs chassis card data with chassis selection cards using the inherited horizontal list
 * behaviour unchanged.
 */
using DORNEMEX.UI.Elements.MachElements;
using UnityEngine;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
public class ChassisSelectionHorizontalListController : MachHorizontalListController<ChassisCardDataElement, ChassisSelectionCard>
{
  public ChassisSelectionHorizontalListController()
  {
  }
}
}
