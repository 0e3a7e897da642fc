/*
 * Drives a vertical list of chassis purchase cards. The caller supplies both the data elements and
 * the card displays, and Initialize passes both straight to the shared list setup.
 */
using System.Collections.Generic;
using UnityEngine;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.GameState;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
public class ChassisPurchaseSelectionVerticalListController : MachVerticalMenuController<BasicTitleImageDataElement, ChassisSimpleCard>
{
  [SerializeField]
  private Transform m_button_attach_point;

  public ChassisPurchaseSelectionVerticalListController()
  {
  }

  public void Initialize(List<BasicTitleImageDataElement> data_els, List<ChassisSimpleCard> visual_els, string starting_id, DORNEMEXAnimationSystem anim_sys)
  {
  init_list_controller(data_els, visual_els, starting_id, anim_sys);
  }
}
}
