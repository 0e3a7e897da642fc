/*
 * Drives a vertical list of career stats panels. Initialize collects the LeagueStatsPanel on each
 * child of the attach point, in child order, and hands them with the data to the shared list
 * setup.
 */
using UnityEngine;
using System.Collections.Generic;

using DORNEMEX.UI.Elements.MachElements;





namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
public class CareerStatsVerticalListController : MachVerticalMenuController<CareerStatsDataElement, LeagueStatsPanel>
{
  [SerializeField]
  private Transform m_button_attach_point;

public CareerStatsVerticalListController()
{ }


  public void Initialize(List<CareerStatsDataElement> data_els, string starting_id, DORNEMEXAnimationSystem anim_sys)
  {
  // Put them back in the proper order.
  List<LeagueStatsPanel> visual_els = new List<LeagueStatsPanel>();

  // Hierarchy order decides the panel order, so reordering the children changes which row shows
  // which data element.
  for(int i = 0; i < m_button_attach_point.childCount; ++i)
  {
  	Transform child = m_button_attach_point.GetChild(i);
  	LeagueStatsPanel p = child.GetComponent<LeagueStatsPanel>();

  	visual_els.Add(p);
  }

  init_list_controller(
  data_els,
  visual_els,
  starting_id,
  anim_sys);
  
   }
  }
}
