/*
 * Drives a vertical list of chassis cards. Initialize gathers the ChassisCard on each child of the
 * attach point, in child order, and passes them with the data to the shared list setup.
 */
using System.Collections.Generic;
using UnityEngine;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.GameState;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
public class ChassisSelectionVerticalMenuController : MachVerticalMenuController<ChassisCardDataElement, ChassisCard>
{
  [SerializeField]
  private Transform m_button_attach_point;

  public ChassisSelectionVerticalMenuController ()
  {
  }

  public void Initialize(List<ChassisCardDataElement> data_els, string starting_id, DORNEMEXAnimationSystem anim_sys)
  {
  // Put them back in the proper order.
  List<ChassisCard> visual_els = new List<ChassisCard>();

  // Hierarchy order decides the card order, so reordering the children changes which card shows
  // which data element.
  for(int i = 0; i < m_button_attach_point.childCount; ++i)
  {
  	Transform child = m_button_attach_point.GetChild(i);
  	ChassisCard cc = child.GetComponent<ChassisCard>();

  	visual_els.Add(cc);
  }

  init_list_controller(data_els, visual_els, starting_id, anim_sys);
  }
}
}
