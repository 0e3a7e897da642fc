/*
 * Drives the championship calendar carousel. InitSeasonSchedule turns a season's event list into
 * one data element per race, with the race index as its id text and its payload. It marks the next
 * race and the chase-bracket races, rebuilds the dots under the attach point and runs the
 * inherited list setup. A label shows the selected race number over the total; it is rewritten
 * after setup and after every step left or right.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using DORNEMEX.GameState;
using DORNEMEX.Utility;
using DORNEMEX.UI.Elements.MachElements;





namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
public class ChampionshipRaceSelectorController : MachHorizontalListController<BasicDoubleBoolListDataElement, CalendarListDisplayElement>
{
  [SerializeField]
  private CalendarListDisplayElement m_button_prefab;

  [SerializeField]
  private TextMeshProUGUI m_label_text;

  private int m_current_race_index;
  //////////////////////////////////////////Top Carousel with the Race Cards
  private List<BasicDoubleBoolListDataElement> m_data_list = new List<BasicDoubleBoolListDataElement>();

  public ChampionshipRaceSelectorController()
  {
  }

  private BasicDoubleBoolListDataElement make_season_card_data(int index, bool is_current, bool is_chase)
  {
  BasicDoubleBoolListDataElement info = new BasicDoubleBoolListDataElement(index.ToString(), is_current, is_chase);
  info.SetPayload(index);
  return info;
  }

  private string get_selected_event_element_id( int index)
  {
  IMachMenuButtonDisplayable selected_element = m_data_list[index];
  return selected_element.GetId();
  }



  /// <summary>
  /// Walks backwards and detaches each child before destroying it. Object.Destroy only takes effect
  /// at the end of the frame, so detaching keeps childCount correct for the dots added straight
  /// after.
  /// </summary>
  private void clear_all_dots()
  {
  for(int child_index = m_button_attach_point.childCount - 1; child_index >= 0; --child_index)
  {
  	Transform child = m_button_attach_point.GetChild(child_index);
  	child.SetParent(null);
  	Object.Destroy(child.gameObject);
  }
  }

  private CalendarListDisplayElement instantiate_race_dot( bool completed_race, bool is_chase)
  {
  CalendarListDisplayElement b = Object.Instantiate(m_button_prefab) as CalendarListDisplayElement;
  b.transform.SetParent(m_button_attach_point);
  b.transform.localPosition = Vector3.zero;
  b.transform.localScale = Vector3.one;
  return b;
  }

  /// <summary>
  /// selected_race_index indexes the new list directly, so it must lie between 0 and count − 1
  /// whenever the season has races.
  /// </summary>
  public void InitSeasonSchedule(ISeasonInfo season_info, int next_race_index, int selected_race_index, bool season_finished, DORNEMEXAnimationSystem anim_sys)
  {
  m_current_race_index = next_race_index;
  m_data_list.Clear();
  for(int i = 0; i < season_info.seasonEventList.Count; ++i)
  {
  	bool is_chase = season_info.seasonBracketList[season_info.seasonEventList[i].seasonBracketIdx].isChase;
  	// A race is current only while the season is unfinished and its index equals next_race_index.
  	// A finished season marks no race as current.
  	m_data_list.Add(make_season_card_data(i, ((season_finished == true) ? false : (i == m_current_race_index)), is_chase));
  }
  
 // The clamp comes after the current flags are set, so a next_race_index past the end marks no
 // race as current.
 if (next_race_index >= m_data_list.Count)
  {
  	next_race_index = m_data_list.Count - 1;
  }
  
  clear_all_dots();
  // With no races the list setup is skipped, but the label is still rewritten below.
  if(m_data_list.Count > 0)
  {
  	int completed_race_idx = next_race_index;
  	bool sess_complete = season_finished;
  
  	for(int i = 0; i < m_data_list.Count; ++i)
  	{
  		instantiate_race_dot((sess_complete || (i < completed_race_idx)), m_data_list[i].GetBool());
  	}
  
  	string selected_event_elem_id = get_selected_event_element_id(selected_race_index);
  	Initialize(m_data_list, selected_event_elem_id, anim_sys);
  }
  
  //////////////////RACE SELECTOR TOP TEXT LOGIC ////////////////////////
  
   m_label_text.text = get_selected_race_string();
  }

  /// <summary>
  /// The base moves the selection first, so the label reads the new payload.
  /// </summary>
  protected override bool increment_selected()
  {
  bool b = base.increment_selected();
   m_label_text.text = get_selected_race_string();
  return b;
  }

  protected override bool decrement_selected()
  {
  bool b = base.decrement_selected();
   m_label_text.text = get_selected_race_string();
  return b;
  }
  
  private string get_selected_race_string() 
{
	 int temp_display = GetSelectedPayload<int>();
	  string mode = MachStyleSupplier.modeColorLocalFont;
	 
	 if(GSProxy.IsCareerMode())
	 {
mode = MachStyleSupplier.modeColorCareerFont;
	 }
	 
	string s1 = "<size=28>";
	string s2 = "<size=44>";
	
	   // Payload 2 in a 10-race season shows RACE, the MachStyleSupplier mode text, then 3 at size
	   // 44, followed by / 10 in grey at size 28.
	   return s1  + "RACE" + mode  + s2  + " " + (temp_display + 1).ToString() + s1 + " <color=#919191FF>/ " + m_data_list.Count.ToString();
	 
}

}
}
