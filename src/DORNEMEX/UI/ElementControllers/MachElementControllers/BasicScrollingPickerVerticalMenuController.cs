/*
 * Drives a scrolling vertical picker. Initialize pairs the data elements with the picker
 * components found under the attach point, in child order. After that, every selection move slides
 * the RectTransform so the chosen row sits near the middle. Up and down moves are ignored while
 * the controller is disabled.
 */
using System.Collections.Generic;

using UnityEngine;

using DORNEMEX.UI.Elements.MachElements;





namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
public class BasicScrollingPickerVerticalMenuController : MachVerticalMenuController<MachBasicMenuDataElement, Mach_BasicImagePicker>
{
  [SerializeField]
  private Transform m_button_attach_point;

  [SerializeField]
  private RectTransform m_rect_transform;

  [SerializeField]
  private float extra_offset_slide_y;

  public BasicScrollingPickerVerticalMenuController()
  {
  }

  private void decal_set_as_hidden(string id)
  {
  SetIsEnabledById(id, false);
  SetIsSelectableById(id, false);
  SetIsVisibleById(id, false);
  }


  public void Initialize(List<MachBasicMenuDataElement> data_els, string starting_id, DORNEMEXAnimationSystem anim_system)
  {
  // Put them back in the proper order.
  List<Mach_BasicImagePicker> visual_els = new List<Mach_BasicImagePicker>();

  // Child order under the attach point decides the order of the pickers. A child without a
  // Mach_BasicImagePicker adds a null entry.
  for(int i = 0; i < m_button_attach_point.childCount; ++i)
  {
  	Transform child = m_button_attach_point.GetChild(i);
  	Mach_BasicImagePicker b = child.GetComponent<Mach_BasicImagePicker>();

  	visual_els.Add(b);
  }

  // Init it up!
  init_list_controller(
  data_els,
  visual_els,
  starting_id,
  anim_system);

  // The edges are refreshed and the list is scrolled once, so the starting selection is in place
  // before any input arrives.
  UpdateControllerSelectableEdges();
  scroll_list();
  }

  public override void SelectUp()
  {
  if(m_is_enabled) {
  base.SelectUp();
  scroll_list();
  }
  }

  public override void SelectDown()
  {
  if(m_is_enabled) {
  base.SelectDown();
  scroll_list();
  }
  }


  /// <summary>
  /// Offset = row spacing × (half the child count − selected index − 0.5) + extra_offset_slide_y.
  /// With 5 children spaced −100 apart, index 2 gives 0 and index 0 gives −200, before the extra
  /// offset is added. At least two display buttons are needed to measure the spacing.
  /// </summary>
  private void scroll_list()
  {
  int x = m_button_attach_point.childCount;

  float diff = m_display_btns[1].transform.localPosition.y - m_display_btns[0].transform.localPosition.y;
  float mid_point = ((float)x) * 0.5f;
  float dist_to_mid = (mid_point - m_selected_display_idx);
  dist_to_mid -= 0.5f;

  Vector2 q = m_rect_transform.anchoredPosition;
  q.y = (diff * dist_to_mid) + extra_offset_slide_y;
  m_rect_transform.anchoredPosition = q;
  }
}
}
