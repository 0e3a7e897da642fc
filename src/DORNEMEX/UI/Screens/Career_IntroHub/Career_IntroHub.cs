/*
 * Renders the career intro hub: a grid of menu cards plus a start banner whose background, logo
 * and text depend on the given league. A handler sends InitializeButtons with an IntroInitParams,
 * then moves focus through the registered SelectUp, SelectDown, SelectLeft and SelectRight actions
 * and reads the focused card's ReturnValue payload with the GetSelection request. LeagueType.MAX
 * produces the "FULL CAREER" banner with no starting series shown.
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
using UnityEngine.UI;

namespace DORNEMEX.UI.Screens.Career_IntroHub
{
  public class Career_IntroHub : AMachScreen
  {
    [SerializeField]
    private GridMenuController m_grid_controller = null;
    /// <summary>
    /// Indexed by LeagueType integer value, so the entries must follow the enum order at least up
    /// to DIRT.
    /// </summary>
    [SerializeField]
    private Sprite[] m_series_headers = null;
    [SerializeField]
    private Image m_series_start_image_selected = null;
    [SerializeField]
    private Image m_series_start_image_deselected = null;
    [SerializeField]
    private Image m_series_start_logo_selected = null;
    [SerializeField]
    private Image m_series_start_logo_deselected = null;
    [SerializeField]
    private TextMeshProUGUI m_start_type_text = null;
    [SerializeField]
    private GameObject m_starting_series_label = null;
    [SerializeField]
    private TextMeshProUGUI m_starting_series_text = null;

    private void select_up()
    {
      m_grid_controller.SelectUp();
    }

    private void select_down()
    {
      m_grid_controller.SelectDown();
    }

    private void select_left()
    {
      m_grid_controller.SelectLeft();
    }

    private void select_right()
    {
      m_grid_controller.SelectRight();
    }

    private Career_IntroHubReturn.ReturnValue get_selection()
    {
      return m_grid_controller.GetSelectedPayload<Career_IntroHubReturn.ReturnValue>();
    }

    private IEnumerator on_interact()
    {
      yield return m_grid_controller.Interact();
    }

    private MachBasicMenuDataElement make_intro_card(string label, Career_IntroHubReturn.ReturnValue payload)
    {
      MachBasicMenuDataElement datum = new MachBasicMenuDataElement(label);
      datum.SetPayload(payload);
      return datum;
    }

    private Sprite get_series_sprite(LeagueType league)
    {
      // MAX has no header of its own and falls back to the DIRT sprite.
      return m_series_headers[(int)(league == LeagueType.MAX ? LeagueType.DIRT : league)];
    }

    private void init_buttons(IntroInitParams init_params)
    {
      // Initialize backgrounds.
      var series_logo = get_series_sprite(init_params.league);
      m_series_start_image_selected.sprite = series_logo;
      m_series_start_image_deselected.sprite = series_logo;

      // MAX has no league info to query, so both logo images are cleared.
      Sprite logo = init_params.league == LeagueType.MAX ? null : InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetLeagueInfo(init_params.league).logo;
      m_series_start_logo_selected.sprite = logo;
      m_series_start_logo_deselected.sprite = logo;

      // Custom series text.
      bool start_option_enabled = (init_params.league != LeagueType.MAX);
      m_start_type_text.text = start_option_enabled ? "CUSTOM START" : "FULL CAREER";
      m_starting_series_label.SetActive(start_option_enabled);
      m_starting_series_text.gameObject.SetActive(start_option_enabled);
      m_starting_series_text.text = start_option_enabled ? InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetLeagueInfo(init_params.league).shortName : string.Empty;

      // Construct data.
      var data = new List<MachBasicMenuDataElement>();
      for (int i = 0; i < init_params.introItems.Count; ++i)
        data.Add(make_intro_card(init_params.introItems[i].label, init_params.introItems[i].payload));
      // introItems must hold at least one entry, because data[0] is read to put focus on the first
      // card.
      const int focus_index = 0;
      string focus_id = data[focus_index].GetId();
      m_grid_controller.Initialize(data, focus_id, m_anim_system);
    }

    protected override void mach_init()
    {
      // Each name registered here is the key a handler passes to DoImmediateAction, DoAction or
      // GetValue; OnInteract is registered as a coroutine action and GetSelection as a typed
      // request.
      m_msg_handler_registry.RegisterImmediateAction<IntroInitParams>("InitializeButtons", init_buttons);
      m_msg_handler_registry.RegisterImmediateAction("SelectUp", select_up);
      m_msg_handler_registry.RegisterImmediateAction("SelectDown", select_down);
      m_msg_handler_registry.RegisterImmediateAction("SelectLeft", select_left);
      m_msg_handler_registry.RegisterImmediateAction("SelectRight", select_right);
      m_msg_handler_registry.RegisterAction("OnInteract", on_interact);
      m_msg_handler_registry.RegisterRequest<Career_IntroHubReturn.ReturnValue>("GetSelection", get_selection);
    }
  }

  /// <summary>
  /// Input for InitializeButtons: the cards in display order, plus the league that chooses the
  /// banner art.
  /// </summary>
  public struct IntroInitParams
  {
    public List<IntroItem> introItems;
    public LeagueType league;
    public IntroInitParams(List<IntroItem> intro_items, LeagueType l)
    {
      introItems = intro_items;
      league = l;
    }
  }

  /// <summary>
  /// One card: its label and the ReturnValue given back when it is the focused card on accept.
  /// </summary>
  public struct IntroItem
  {
    public Career_IntroHubReturn.ReturnValue payload;
    public string label;
    public IntroItem(Career_IntroHubReturn.ReturnValue p, string lbl)
    {
      payload = p;
      label = lbl;
    }
  }
}
