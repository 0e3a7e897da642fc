/*
 * Drives a horizontal list of vertical-list sub data elements. Its display elements come from the
 * inherited get_display_elements lookup rather than from the caller, and Initialize passes them
 * with the data to the shared list setup.
 */
using System.Collections.Generic;
using UnityEngine;

using DORNEMEX.UI.Elements.MachElements;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
public class BasicHorizontalListController : HorizontalListController<MachVListSubDataElement, AMachVerticalListBase>
{
  public BasicHorizontalListController()
  {
  }


  public void Initialize(List<MachVListSubDataElement> data_list, string starting_id, DORNEMEXAnimationSystem anim_system)
  {
  init_list_controller(
    data_list,
    get_display_elements(),
    starting_id,
    anim_system);
  }
}
}
