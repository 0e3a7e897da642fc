/*
 * Drives a vertical menu of challenge buttons whose display buttons are supplied by the caller.
 * PlayCheckMark runs the check-mark animation on the button at the current display selection and
 * yields until it ends.
 */
using System.Collections.Generic;

using UnityEngine;

using DORNEMEX.UI.Elements.MachElements;


using DORNEMEX.UI.Elements;





namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
public class ChallengeVerticalMenuController : MachVerticalMenuController<MachChallengeMenuDataElement, Mach_ChallengeButton>
{
  public ChallengeVerticalMenuController()
  {
  }

  public void Initialize(
  List<MachChallengeMenuDataElement> data_els,
  List<Mach_ChallengeButton> display_btns,
  string starting_id,
  DORNEMEXAnimationSystem anim_sys)
  {
  init_list_controller(
  data_els,
  display_btns,
  starting_id,
  anim_sys);
  }

  public System.Collections.IEnumerator PlayCheckMark()
  {
  Mach_ChallengeButton button_select = m_display_btns[m_selected_display_idx];
  yield return button_select.PlayCheckMark();
  }
}
}
