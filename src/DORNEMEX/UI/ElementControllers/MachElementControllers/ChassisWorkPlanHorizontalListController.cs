/*
 * Drives a horizontal list of chassis work buttons. Up and down change the selected department in
 * the chosen entry's work plan, stepping through engine, aerodynamics and suspension. A change is
 * copied to every data element and the selected button is refreshed. A Select sound marks a
 * change, and a Bonk sound marks a move past either end. DoWork plays every button's work
 * animation at once.
 */
using System.Collections.Generic;

using System;

using UnityEngine;

using DORNEMEX.AudioSystem;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.Utility;
using DORNEMEX.GameState;





namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
public class ChassisWorkPlanHorizontalListController : MachHorizontalListController<ChassisWorkHorizontalDataElement, ChassisWorkHorizontalButton>
{
  private List<ChassisWorkHorizontalButton> m_display_buttons;

  public ChassisWorkPlanHorizontalListController()
  { }

  /// <summary>
  /// Every data element gets the new type, then OnSelected is called again on the selected display
  /// button so that it redraws.
  /// </summary>
  private void update_selected_department_type(TeamDepartmentType type)
  {
  for(int i = 0; i < m_data_els.Count; ++i)
  {
  	m_data_els[i].SetSelectedType(type);
  }

  IMachListable<IMachMenuButtonDisplayable> b = m_display_btns[m_selected_display_idx];
  b.OnSelected();
  }

  private void play_vertical_select_sounds(TeamDepartmentType old_type, TeamDepartmentType new_type)
  {
  if(old_type != new_type)
  {
  	DORNEMEXAudio.PlayUISound(UISound.Select);
  }
  else
  {
  	DORNEMEXAudio.PlayUISound(UISound.Bonk);
  }
  }

  /// <summary>
  /// Up moves towards engine. Engine, and any type not listed, stays put.
  /// </summary>
  private TeamDepartmentType select_up(ChassisWorkPlanDisplay wpd)
  {
  if(wpd.selectedType == TeamDepartmentType.TDT_AERODYNAMICS)
  	return TeamDepartmentType.TDT_ENGINE;
  if(wpd.selectedType == TeamDepartmentType.TDT_SUSPENSION)
  	return TeamDepartmentType.TDT_AERODYNAMICS;

  return wpd.selectedType;
  }
  /// <summary>
  /// Down moves towards suspension. Suspension, and any type not listed, stays put.
  /// </summary>
  private TeamDepartmentType select_down(ChassisWorkPlanDisplay wpd)
  {
  	if (wpd.selectedType == TeamDepartmentType.TDT_ENGINE)
  		return TeamDepartmentType.TDT_AERODYNAMICS;
  	if (wpd.selectedType == TeamDepartmentType.TDT_AERODYNAMICS)
  		return TeamDepartmentType.TDT_SUSPENSION;

  	return wpd.selectedType;
  }


  /// <summary>
  /// Without a work plan display, the type falls back to engine and the Bonk sound plays. Example:
  /// aerodynamics with SelectUp becomes engine, updates all elements and plays Select; engine with
  /// SelectUp stays engine and plays Bonk.
  /// </summary>
  private void vertical_select(Func<ChassisWorkPlanDisplay, TeamDepartmentType> get_new_selected_type)
  {
  ChassisWorkPlanDisplay wpd = m_data_els[m_selected_data_idx].GetWorkPlanDisplay();

  TeamDepartmentType old_type = wpd != null ?
  	wpd.selectedType :
  	TeamDepartmentType.TDT_ENGINE;

  if(wpd != null)
  {
  	wpd.selectedType = get_new_selected_type(wpd);
  	if(wpd.selectedType != old_type)
  	{
  		update_selected_department_type(wpd.selectedType);
  	}
  }

  TeamDepartmentType selected_type = wpd != null ?
  	wpd.selectedType :
  	old_type;
  play_vertical_select_sounds(old_type, selected_type);
  }


  /// <summary>
  /// Rebuilds the display button list from the attach point's children, in child order, replacing
  /// any earlier list before the shared setup runs.
  /// </summary>
  public override void Initialize(List<ChassisWorkHorizontalDataElement> data_els, string starting_id, DORNEMEXAnimationSystem anim_sys)
  {
  m_display_btns = new List<ChassisWorkHorizontalButton>();

  for(int i = 0; i < m_button_attach_point.childCount; ++i)
  {
  	Transform child = m_button_attach_point.GetChild(i);
  	ChassisWorkHorizontalButton b = child.GetComponent<ChassisWorkHorizontalButton>();

  	m_display_btns.Add(b);
  }

  init_list_controller(data_els, m_display_btns, starting_id, anim_sys);
  }

  public void SelectUp()
  {
  vertical_select( select_up );
  }
  public void SelectDown()
  {
  vertical_select( select_down );
  }

  private System.Collections.IEnumerator wait_helper(float time)
  {
  yield return new UnityEngine.WaitForSeconds(time);
  }

  /// <summary>
  /// Each button's DoWork gets its own index. The coroutine ends once ParallelCoroutine has
  /// finished them all.
  /// </summary>
  public System.Collections.IEnumerator DoWork()
  {
  List<System.Collections.IEnumerator> do_work_anims = new List<System.Collections.IEnumerator>();

  for(int i = 0; i < m_display_btns.Count; ++i)
  {
  	do_work_anims.Add(m_display_btns[i].DoWork(i));
  }

  yield return ParallelCoroutine.StartCoroutine(do_work_anims);
  }
}
}
