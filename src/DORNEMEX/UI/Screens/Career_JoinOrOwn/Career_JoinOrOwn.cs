/*
 * Presents a two-card horizontal choice between joining a team as a driver and racing on the
 * player's own team, with a description line that follows the focused card. Registered messages
 * let a handler set the title with SetSeries, build the cards with InitializeButtons, move focus
 * with SelectLeft and SelectRight, and read the focused card's int payload with GetSelection. The
 * payloads are the integer values of Career_JoinOrOwnReturn.ReturnValue.
 */
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.Types;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.MachUI;
using DORNEMEX.Utility;
using TMPro;
using UnityEngine;

namespace DORNEMEX.UI.Screens.Career_JoinOrOwn
{
  public class Career_JoinOrOwn : AMachScreen
  {
    [SerializeField]
    private TextMeshProUGUI m_title_subtitle = null;
    [SerializeField]
    private SeriesTeamExperienceHorizontalListController m_list_controller = null;
    [SerializeField]
    private TextMeshProUGUI m_description_text = null;
    [SerializeField]
    private Sprite m_join_logo = null;
    [SerializeField]
    private Sprite m_own_logo = null;

    private const string JOIN_TITLE = "JOIN A TEAM";
    private const string JOIN_TEXT = 
      "Join a team as a driver. Focus on driving your car and winning races.";
    private const string OWNER_START_TITLE = "START A TEAM";
    private const string OWNER_CONTINUE_TITLE = "RACE ON YOUR TEAM";
    private const string OWNER_TEXT =
      "Drive for your own team. " +
      "Take on the responsibilites of managing your team's resources while racing as a driver.";

    private void select_left()
    {
      // The text is refreshed after each move so the description matches the newly focused card.
      m_list_controller.SelectLeft();
      update_text();
    }

    private void select_right()
    {
      m_list_controller.SelectRight();
      update_text();
    }

    private int get_selection()
    {
      return m_list_controller.GetSelectedPayload<int>();
    }

    private IEnumerator on_interact()
    {
      yield return m_list_controller.Interact();
    }

    private void update_text()
    {
      int index = get_selection();
      // Payload 0 is JOIN, so any other payload shows the owner text.
      m_description_text.text = index == 0 ? JOIN_TEXT : OWNER_TEXT;
    }

    private BasicTitleSubTitleImageDataElement make_experience_card_data(string title,
                                                                         string body, Sprite track_logo, int payload, bool is_enabled = true)
    {
      BasicTitleSubTitleImageDataElement datum = new BasicTitleSubTitleImageDataElement(title, body, track_logo);
      IMachMenuButtonDisplayable btn = datum;
      // A disabled card is also made unselectable.
      btn.SetIsEnabled(is_enabled);
      btn.SetIsSelectable(is_enabled);
      datum.SetPayload(payload);
      return datum;
    }

    private void init_buttons (bool is_continuing)
    {
      var data = new List<BasicTitleSubTitleImageDataElement>();
      data.Add(make_experience_card_data(JOIN_TITLE, JOIN_TEXT, m_join_logo, (int)Career_JoinOrOwnReturn.ReturnValue.JOIN, is_driver_mode_enabled()));
      // is_continuing only switches the owner card's title between starting a team and racing on
      // it.
      data.Add(make_experience_card_data(is_continuing ? OWNER_CONTINUE_TITLE : OWNER_START_TITLE, OWNER_TEXT, m_own_logo, (int)Career_JoinOrOwnReturn.ReturnValue.OWN));
      // This works because the cards are added in enum order, JOIN at index 0 and OWN at index 1,
      // so the enum value doubles as the list index.
      int focus_index = is_driver_mode_enabled() ? (int)Career_JoinOrOwnReturn.ReturnValue.JOIN : (int)Career_JoinOrOwnReturn.ReturnValue.OWN;
      string focus_id = data[focus_index].GetId();
      m_list_controller.Initialize(data, focus_id, m_anim_system);
    }

    private void set_series(LeagueType series)
    {
      // For a league whose shortName is X, the title reads "How do you want to race in X next
      // season?".
      string title = "How do you want to race in ";
      var league_info = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetLeagueInfo(series);
      title += league_info.shortName + " next season?";
      m_title_subtitle.text = title;
      string sub_title = "Team Participation";
      m_list_controller.SetTitle(sub_title);
    }

    protected override void mach_init()
    {
      m_msg_handler_registry.RegisterImmediateAction<bool>("InitializeButtons", init_buttons);
      m_msg_handler_registry.RegisterImmediateAction("SelectLeft", select_left);
      m_msg_handler_registry.RegisterImmediateAction("SelectRight", select_right);
      m_msg_handler_registry.RegisterImmediateAction<LeagueType>("SetSeries", set_series);
      m_msg_handler_registry.RegisterAction("OnInteract", on_interact);
      m_msg_handler_registry.RegisterRequest<int>("GetSelection", get_selection);
    }

    private bool is_driver_mode_enabled()
    {
      // Always true, so the join card is enabled and takes the initial focus.
      return true;
    }
  }
}
