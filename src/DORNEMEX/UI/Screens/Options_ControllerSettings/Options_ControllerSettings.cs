/*
 * Drives an input settings screen with two parts: a horizontal picker that chooses between a
 * gamepad card and a steering wheel card, and a vertical list of option rows whose visibility
 * follows that choice, the platform and the capability flags of player 0's devices. mach_init
 * builds the slider helper, then the picker, then the list, and registers message handlers, which
 * are the way other code reaches this screen. FillInData pushes a ControlSettings value into the
 * rows and the picker, and GetSettings reads every row back into a new ControlSettings. Each mode
 * or data change runs setup_screen_for_wheel_or_controller, which shows and hides rows while
 * trying to keep the current selection.
 */
using static DORNEMEX.GameState.Settings;
using DORNEMEX.Input;
using static DORNEMEX.Input.TelemetryData;
using DORNEMEX.Types;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.MachUI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Screens.Options_ControllerSettings
{
  /// <summary>
  /// A screen whose behaviour is reached through the string-keyed handlers registered in mach_init.
  /// Rows in the vertical list are addressed by their string ids, so each id constant is both the
  /// row key and the text used for any row built without a separate label.
  /// </summary>
  public class Options_ControllerSettings : AMachScreen
  {
    /// <summary>
    /// The vertical option list. Every row id below is looked up in it for visibility, selection
    /// and payload reads.
    /// </summary>
    [SerializeField] MachBasicVerticalListController m_controller_settings_controller;
    /// <summary>
    /// Alpha is set to 1 when the device picker popup opens. Nothing in this class sets it back.
    /// </summary>
    [SerializeField] CanvasGroup m_popup_canvas_group;
    /// <summary>
    /// Pushed under OUR_SCREEN_DARKENER_NAME when the picker opens and popped by the same name when
    /// a device is confirmed, so the push and the pop must use the same key.
    /// </summary>
    [SerializeField] MUI_ScreenDarkener m_local_screen_darkener;
    const string OUR_SCREEN_DARKENER_NAME = "Options_ControllerSettings";

    /// <summary>
    /// Holds exactly two cards: the controller card with payload 0 and the wheel card with payload
    /// 1. get_is_wheel and set_is_wheel depend on that order and those payloads.
    /// </summary>
    [SerializeField] InputHorizontalListController m_input_selection_list_controller;
    /// <summary>
    /// Plays "HorizontalMenuMoveOff" when the picker closes.
    /// </summary>
    [SerializeField] Animator m_input_selection_list_anim;
    const string TITLE = "Choose Your Input Device";
    /// <summary>
    /// Fallback card title for platforms that are neither PS4 nor XBOXONE. fill_in_data selects the
    /// card by this same title, so the two must stay in step.
    /// </summary>
    const string CONTROLLER_TITLE = "Gamepad";
    const string XBOX_CONTROLLER_TITLE = "Controller";
    const string PS4_CONTROLLER_TITLE = "Wireless Controller";
    const string WHEEL_TITLE = "Steering Wheel";

    /// <summary>
    /// Shown in normal mode, hidden while the picker popup is open.
    /// set_config_button_prompts_active toggles this array.
    /// </summary>
    [SerializeField] MUI_ButtonPrompt[] m_button_prompts_to_hide_while_in_popup_mode;
    /// <summary>
    /// Shown only while the picker popup is open. set_popup_button_prompts_active toggles this
    /// array.
    /// </summary>
    [SerializeField] MUI_ButtonPrompt[] m_button_prompts_to_hide_while_in_normal_mode;

    [SerializeField] Sprite m_controller_xbox_logo;
    [SerializeField] Sprite m_controller_ps4_logo;
    [SerializeField] Sprite m_wheel_logo;

    /// <summary>
    /// Exactly one of these three diagram objects is active at a time. The wheel diagram shows in
    /// wheel mode; otherwise the PS4 or Xbox diagram follows the platform.
    /// </summary>
    [SerializeField] GameObject wheelController;
    [SerializeField] GameObject ps4Controller;
    [SerializeField] GameObject xboxController;

    /// <summary>
    /// Button labels on the diagrams. set_configuration_display rewrites them for configuration 0
    /// or 1.
    /// </summary>
    [SerializeField] TextMeshProUGUI[] m_left_shoulder_text;
    [SerializeField] TextMeshProUGUI[] m_right_shoulder_text;
    [SerializeField] TextMeshProUGUI[] m_alt_1_text;
    [SerializeField] TextMeshProUGUI[] m_alt_2_text;
    /// <summary>
    /// Active only on PC platforms; set again on every setup pass.
    /// </summary>
    [SerializeField] UnityEngine.GameObject m_pc_diagram_tip;
    [SerializeField] UnityEngine.GameObject m_test_button;

    // ---------------------------------------
    // settings

    const string INPUT_CATEGORY_ID = "Settings";

    const string CTL_CONFIGURATION_ID = "Configuration";
    public const string CTL_TRANSMISSION_ID = "Transmission";
    /// <summary>
    /// Index 0 is "Automatic", which is why get_is_auto_transmission treats payload 0 as automatic
    /// and fill_in_data writes "0" for an automatic setting.
    /// </summary>
    readonly string[] TRANSMISSION_LABELS = { "Automatic", "Manual" };

    const string DEADZONES_CATEGORY_ID = "Deadzones";
    const string CTL_STEERING_DZ_ID = "CTL Steering Deadzone";
    const string CTL_STEERING_DZ_LABEL = "Steering";

    const string SENSITIVITY_CATEGORY_ID = "Sensitivity";
    const string CTL_STEERING_SENSITIVITY_ID = "CTL Steering Sensitivity";
    const string CTL_STEERING_SENSITIVITY_LABEL = "Steering Sensitivity";
    const string CTL_STEERING_SPEED_ID = "Steering Rate";
    const string CTL_BRAKE_RANGE_ID = "CTL Brake Sensitivity";
    const string CTL_BRAKE_RANGE_LABEL = "Brake Range";
    const string CTL_BRAKE_RATE_ID = "CTL Brake Rate";
    const string CTL_BRAKE_RATE_LABEL = "Brake Rate";
    const string CTL_THROTTLE_RANGE_ID = "CTL Throttle Sensitivity";
    const string CTL_THROTTLE_RANGE_LABEL = "Throttle Range";
    const string CTL_THROTTLE_RATE_ID = "CTL Throttle Rate";
    const string CTL_THROTTLE_RATE_LABEL = "Throttle Rate";

    const string WHL_DEVICE_ROTATION_RANGE_ID = "Device Rotation Angle";
    const string WHL_STEERING_SENSITIVITY_ID = "WHL Steering Sensitivity";
    const string WHL_BRAKE_SENSITIVITY_ID = "WHL Brake Sensitivity";
    const string WHL_BRAKE_SENSITIVITY_LABEL = "Brake Sensitivity";
    const string WHL_THROTTLE_SENSITIVITY_ID = "WHL Throttle Sensitivity";
    const string WHL_THROTTLE_SENSITIVITY_LABEL = "Throttle Sensitivity";
    const string WHL_STEERING_DZ_ID = "WHL Steering Deadzone";
    const string WHL_THROTTLE_DZ_ID = "WHL Throttle Deadzone";
    const string WHL_THROTTLE_DZ_LABEL = "Throttle";
    /// <summary>
    /// The id keeps its spelling as is. Changing it changes the row key, and the key must match
    /// everywhere it is used.
    /// </summary>
    const string WHL_BRAKE_DZ_ID = "WHL Break Deadzone";
    const string WHL_BRAKE_DZ_LABEL = "Break";
    const string WHL_CLUTCH_DZ_ID = "WHL Clutch Deadzone";
    const string WHL_CLUTCH_DZ_LABEL = "Clutch";
    const string WHL_STEERING_RANGE_ID = "Steering Range";
    const string WHL_SHIFT_TYPE_ID = "Shift Type";
    const string WHL_CLUTCH_W_STICK_SHIFT_ID = "Clutch w/ Stick Shift";

    const string VIB_LABEL_ID = "Vibration";
    const string VIB_DRIVING_ID = "Driving Effects";
    const string VIB_DRAFT_ID = "Draft Effect";
    const string VIB_ENGINE_ID = "Engine (Gas Pedal)";
    const string VIB_SKID_ID = "Skid (Brake Pedal)";

    const string FF_LABEL_ID = "Force Feedback";
    const string FF_STRENGTH_ID = "Effect Strength";
    const string FF_IMPACT_ID = "Impact Effects";
    const string FF_CENTER_SPRING_ID = "Centering Spring";

    const string NUM_LABEL_ID = "Numeric Display";
    const string NUM_TYPE_ID = "Display";


    /// <summary>
    /// Shared by the throttle, brake and clutch deadzone sliders: from 0 to 0.6 in steps of 0.02
    /// gives 30 step intervals.
    /// </summary>
    public const float DZ_STEP = 0.02f;
    public const float DZ_MIN = 0.0f;
    public const float DZ_MAX = 0.6f;

    /// <summary>
    /// The mode used by the previous setup pass. Comparing it with get_is_wheel tells setup whether
    /// the device type has just changed, and a change moves the list selection to index 0.
    /// </summary>
    bool m_is_in_wheel_mode;

    /// <summary>
    /// Built first in mach_init, because init_settings_controller, fill_in_data and get_settings
    /// all convert between float values and step indices through it.
    /// </summary>
    SliderHelper m_sh;

    /// <summary>
    /// Returns false, so the device rotation range row stays hidden in both modes, and
    /// get_initial_selection picks the steering range row for a wheel.
    /// </summary>
    bool should_show_steering_range() 
    {
      return false;
    }

    /// <summary>
    /// Reads the transmission row's integer payload. Only 0 counts as automatic; any other index
    /// reads as manual.
    /// </summary>
    bool get_is_auto_transmission()
    {
      int idx = m_controller_settings_controller.GetPayloadById<int>(CTL_TRANSMISSION_ID);
      if (idx == 0) {
        return true;
      }
      return false;
    }

    /// <summary>
    /// True only when the selected picker card carries payload 1, which is the wheel card built in
    /// init_controller_select_controller.
    /// </summary>
    bool get_is_wheel()
    {
      return m_input_selection_list_controller.GetSelectedPayload<int>() == 1;
    }

    /// <summary>
    /// Selects by index, so it depends on the wheel card being second in the picker.
    /// </summary>
    void set_is_wheel(bool is_wheel)
    {
      m_input_selection_list_controller.SetSelectedByIdx(is_wheel ? 1 : 0);
    }

    void select_controller_wheel_left()
    {
      m_input_selection_list_controller.SelectLeft();
    }

    void select_controller_wheel_right()
    {
      m_input_selection_list_controller.SelectRight();
    }

    /// <summary>
    /// Closes the picker popup. It lays out the list again, moving the selection to the top only
    /// when the confirmed device type differs from was_originally_wheel. It then pops the darkener,
    /// waits for the move-off animation to finish, restores the normal-mode prompts and hides the
    /// popup prompts.
    /// </summary>
    IEnumerator select_controller_select(bool was_originally_wheel)
    {
      setup_screen_for_wheel_or_controller(was_originally_wheel != get_is_wheel());
      m_local_screen_darkener.PopDarkener(OUR_SCREEN_DARKENER_NAME);
      DORNEMEXAnimator anim = new DORNEMEXAnimator(m_input_selection_list_anim, "HorizontalMenuMoveOff");
      yield return m_anim_system.PlayTransition(anim);

      // Does the same as set_config_button_prompts_active(true), one prompt at a time, skipping
      // null slots.
      for (int i = 0; i < m_button_prompts_to_hide_while_in_popup_mode.Length; ++i) {
        if (m_button_prompts_to_hide_while_in_popup_mode[i] != null) {
          m_button_prompts_to_hide_while_in_popup_mode[i].gameObject.SetActive(true);
        }
      }
      set_popup_button_prompts_active(false);
    }

    void show_controller_options()
    {
      set_as_selectable(CTL_CONFIGURATION_ID);
      set_as_selectable(CTL_STEERING_SPEED_ID);
      set_as_selectable(CTL_STEERING_DZ_ID);
      set_as_selectable(CTL_STEERING_SENSITIVITY_ID);
      set_as_selectable(CTL_BRAKE_RANGE_ID);
      set_as_selectable(CTL_THROTTLE_RANGE_ID);
      set_as_selectable(CTL_BRAKE_RATE_ID);
      set_as_selectable(CTL_THROTTLE_RATE_ID);
    }

    /// <summary>
    /// On non-PC platforms the throttle, brake and clutch deadzone rows are hidden even in wheel
    /// mode. The steering deadzone stays selectable on every platform.
    /// </summary>
    void show_wheel_options()
    {
      set_as_selectable(WHL_DEVICE_ROTATION_RANGE_ID);
      set_as_selectable(WHL_STEERING_SENSITIVITY_ID);
      set_as_selectable(WHL_BRAKE_SENSITIVITY_ID);
      set_as_selectable(WHL_THROTTLE_SENSITIVITY_ID);
      set_as_selectable(WHL_STEERING_DZ_ID);
      // The platform check is repeated here and in setup; each call asks PlatformProxy again.
      if (PlatformProxy.platformFeatures.GetPlatformType().isPC) {
        set_as_selectable(WHL_THROTTLE_DZ_ID);
        set_as_selectable(WHL_BRAKE_DZ_ID);
        set_as_selectable(WHL_CLUTCH_DZ_ID);
      } else {
        set_as_hidden(WHL_THROTTLE_DZ_ID);
        set_as_hidden(WHL_BRAKE_DZ_ID);
        set_as_hidden(WHL_CLUTCH_DZ_ID);
      }
      set_as_selectable(WHL_STEERING_RANGE_ID);
      set_as_selectable(WHL_SHIFT_TYPE_ID);
      set_as_selectable(WHL_CLUTCH_W_STICK_SHIFT_ID);
    }

    /// <summary>
    /// Hides all eight gamepad rows. The transmission row is left alone, so it stays in the list in
    /// both modes.
    /// </summary>
    void hide_controller_options()
    {
      set_as_hidden(CTL_CONFIGURATION_ID);
      set_as_hidden(CTL_STEERING_SPEED_ID);
      set_as_hidden(CTL_STEERING_DZ_ID);
      set_as_hidden(CTL_STEERING_SENSITIVITY_ID);
      set_as_hidden(CTL_BRAKE_RANGE_ID);
      set_as_hidden(CTL_THROTTLE_RANGE_ID);
      set_as_hidden(CTL_BRAKE_RATE_ID);
      set_as_hidden(CTL_THROTTLE_RATE_ID);
    }

    void hide_wheel_options()
    {
      set_as_hidden(WHL_DEVICE_ROTATION_RANGE_ID);
      set_as_hidden(WHL_STEERING_SENSITIVITY_ID);
      set_as_hidden(WHL_BRAKE_SENSITIVITY_ID);
      set_as_hidden(WHL_THROTTLE_SENSITIVITY_ID);
      set_as_hidden(WHL_STEERING_DZ_ID);
      set_as_hidden(WHL_THROTTLE_DZ_ID);
      set_as_hidden(WHL_BRAKE_DZ_ID);
      set_as_hidden(WHL_CLUTCH_DZ_ID);
      set_as_hidden(WHL_STEERING_RANGE_ID);
      set_as_hidden(WHL_SHIFT_TYPE_ID);
      set_as_hidden(WHL_CLUTCH_W_STICK_SHIFT_ID);
    }

    /// <summary>
    /// Handler for "InitScreenForWheelOrController". It always moves the selection to the first row
    /// after layout.
    /// </summary>
    void init_screen_for_wheel_or_controller()
    {
      setup_screen_for_wheel_or_controller(true);
    }

    /// <summary>
    /// Rebuilds row visibility for the current picker choice. It first records the selected row id,
    /// shows the rows of the chosen mode, hides those of the other mode, adds or removes the
    /// Settings category header, and restores the recorded selection if that row is still
    /// selectable. It then refreshes the device-specific rows, records the mode and finally resets
    /// the selection when asked. The last reset wins over the restore, so
    /// should_reset_selection=true always ends at index 0.
    /// </summary>
    void setup_screen_for_wheel_or_controller(bool should_reset_selection)
    {
      if(PlatformProxy.platformFeatures.GetPlatformType().isPC)
      {
        m_pc_diagram_tip.SetActive(true);
      } else
      {
        m_pc_diagram_tip.SetActive(false);
      }

      // Captured before any row is hidden, because hiding the selected row may move the list's
      // selection.
      string old_cur_sel = m_controller_settings_controller.GetCurrentSelectedID();
      if (get_is_wheel()) {
        show_wheel_options();
        // On a switch from gamepad to wheel, the selection jumps to index 0 after the wheel rows
        // become selectable and before the gamepad rows are hidden.
        if (!m_is_in_wheel_mode) {
          m_controller_settings_controller.SetSelectedByIdx(0);
        }
        hide_controller_options();
        wheelController.SetActive(true);
        ps4Controller.SetActive(false);
        xboxController.SetActive(false);

          // should_show_steering_range returns false, so this branch hides the rotation range row
          // that show_wheel_options just made selectable.
          if(should_show_steering_range()) {
              set_as_selectable(WHL_DEVICE_ROTATION_RANGE_ID);
            } else {
              set_as_hidden(WHL_DEVICE_ROTATION_RANGE_ID);
            }
      } else {
        show_controller_options();
        // Same jump to index 0, here on a switch from wheel to gamepad.
        if (m_is_in_wheel_mode) {
          m_controller_settings_controller.SetSelectedByIdx(0);
        }
          hide_wheel_options();

        // The Default/Alternate button configuration row is hidden on PC even in gamepad mode.
        if (PlatformProxy.platformFeatures.GetPlatformType().isPC)
        {
          set_as_hidden(CTL_CONFIGURATION_ID);
        }

        PlatformType.Platform Platform = PlatformProxy.platformFeatures.GetPlatformType().platform;
        wheelController.SetActive(false);
        // PS4 gets the PS4 diagram; every other platform, PC included, gets the Xbox diagram.
        ps4Controller.SetActive(Platform == PlatformType.Platform.PS4);
        xboxController.SetActive(Platform != PlatformType.Platform.PS4);

                set_as_hidden(WHL_DEVICE_ROTATION_RANGE_ID);

      }
      // Runs after both mode branches, because the header depends on which rows those branches
      // left visible.
      if (should_show_settings_label()) {
        set_as_visible_but_not_selectable(INPUT_CATEGORY_ID);
      } else {
        set_as_hidden(INPUT_CATEGORY_ID);
      }

      // Restores the earlier selection only if the row still exists as selectable after the mode
      // switch. For example, moving from the gamepad steering deadzone row to wheel mode leaves
      // that row hidden, so the restore is skipped.
      if (old_cur_sel != null && old_cur_sel != string.Empty && m_controller_settings_controller.GetIsSelectableById(old_cur_sel)) {
        m_controller_settings_controller.SetSelectedById(old_cur_sel);
      }

      // Must come after the restore, because it spares whichever row is selected at this point.
      setup_device_special_options();
      // Updated only after the comparisons above, so the next call compares against this pass.
      m_is_in_wheel_mode = get_is_wheel();

      if (should_reset_selection) {
        m_controller_settings_controller.SetSelectedByIdx(0);
      }

      // Scrolls the list back to its starting window on every pass, even when the selection was
      // kept.
      m_controller_settings_controller.ResetScrollWindow();
    }

    void select_up()
    {
      m_controller_settings_controller.SelectUp();
    }

    void select_down()
    {
      m_controller_settings_controller.SelectDown();
    }

    /// <summary>
    /// Forwards the list's coroutine, so slider or choice changes can animate before the handler
    /// completes.
    /// </summary>
    IEnumerator select_left()
    {
      yield return m_controller_settings_controller.SelectLeft();
    }

    IEnumerator select_right()
    {
      yield return m_controller_settings_controller.SelectRight();
    }

    /// <summary>
    /// Sends the interact to the device picker, not to the vertical list.
    /// </summary>
    IEnumerator on_interact()
    {
      yield return m_input_selection_list_controller.Interact();
    }

    /// <summary>
    /// The payload stored here (0 or 1) is what get_is_wheel reads back.
    /// </summary>
    BasicTitleImageDataElement make_input_card_data(string title, Sprite logo, int payload)
    {
      var ret = new BasicTitleImageDataElement(title, logo);
      ret.SetPayload(payload);
      return ret;
    }

    /// <summary>
    /// Maps the platform to a card title: PS4 gives "Wireless Controller", XBOXONE gives
    /// "Controller", and anything else gives "Gamepad".
    /// </summary>
    static string get_controller_title()
    {
      switch (PlatformProxy.platformFeatures.GetPlatformType().platform) {
        case PlatformType.Platform.PS4: return PS4_CONTROLLER_TITLE;
        case PlatformType.Platform.XBOXONE: return XBOX_CONTROLLER_TITLE;
      }
      return CONTROLLER_TITLE;
    }

    /// <summary>
    /// Builds the two picker cards and selects the controller card first. It must run before
    /// init_settings_controller, whose initial selection and mode flag assume the controller card
    /// is selected.
    /// </summary>
    void init_controller_select_controller()
    {
      List<BasicTitleImageDataElement> data_list = new List<BasicTitleImageDataElement>();
      bool is_ps4 = PlatformProxy.platformFeatures.GetPlatformType().platform == PlatformType.Platform.PS4;
      data_list.Add(make_input_card_data(get_controller_title(), is_ps4 ? m_controller_ps4_logo : m_controller_xbox_logo, 0));
      data_list.Add(make_input_card_data(WHEEL_TITLE, m_wheel_logo, 1));

      string initial_selection = data_list[0].GetId();

      m_input_selection_list_controller.Initialize(data_list, initial_selection, m_anim_system);

      m_input_selection_list_controller.SetTitle(TITLE);
    }

    /// <summary>
    /// Picks the first selected row in the list. In wheel mode that is the steering range row,
    /// since should_show_steering_range is false. In gamepad mode PC gets the steering speed row,
    /// because the configuration row is hidden there, and other platforms get the configuration
    /// row.
    /// </summary>
    string get_initial_selection()
    {
      if (get_is_wheel()) {
        if (should_show_steering_range()) {
          return WHL_DEVICE_ROTATION_RANGE_ID;
        } else {
          return WHL_STEERING_RANGE_ID;
        }
      }

      if (PlatformProxy.platformFeatures.GetPlatformType().isPC) {
        return CTL_STEERING_SPEED_ID;
      } else {
        return CTL_CONFIGURATION_ID;
      }
    }

    /// <summary>
    /// True only when every bit of flag is present in caps. For a single-bit flag this is a plain
    /// bit test.
    /// </summary>
    static bool is_flag_set(DeviceCaps caps, DeviceCaps flag)
    {
      return (caps & flag) == flag;
    }

    /// <summary>
    /// The Settings header stays visible while any of these five rows is visible. In gamepad mode
    /// on PC the transmission row alone keeps it up.
    /// </summary>
    bool should_show_settings_label()
    {
      return
        is_visible(CTL_TRANSMISSION_ID) ||
        is_visible(CTL_CONFIGURATION_ID) ||
        is_visible(WHL_DEVICE_ROTATION_RANGE_ID) ||
        is_visible(WHL_SHIFT_TYPE_ID) ||
        is_visible(WHL_CLUTCH_W_STICK_SHIFT_ID);
    }

    /// <summary>
    /// Reads the combined capability flags of player 0's devices and only turns rows on; hiding is
    /// left to setup_device_special_options. Example: caps with RUMBLE and FORCE_FEEDBACK but not
    /// PEDAL_RUMBLE or CENTER_SPRING show the Vibration header, Driving Effects, Draft Effect, the
    /// Force Feedback header, Effect Strength and Impact Effects, and leave the engine, skid and
    /// centering spring rows hidden.
    /// </summary>
    void enable_appropriate_els_for_devices()
    {
      var pc = InputSys.Global().GetPlayerControls(0);
      DeviceCaps device_caps = pc.GetAllDeviceCaps();

      bool rumble = is_flag_set(device_caps, DeviceCaps.RUMBLE);
      bool ped_rumble = is_flag_set(device_caps, DeviceCaps.PEDAL_RUMBLE);
      // The Vibration header appears if either rumble kind is present, even when only one pair of
      // its rows will be shown.
      bool has_any_vib = rumble || ped_rumble;
      if (has_any_vib) {
        set_as_visible_but_not_selectable(VIB_LABEL_ID);
      }
      if (rumble) {
        set_as_selectable(VIB_DRIVING_ID);
        set_as_selectable(VIB_DRAFT_ID);
      }
      if (ped_rumble) {
        set_as_selectable(VIB_ENGINE_ID);
        set_as_selectable(VIB_SKID_ID);
      }

      bool fffb = is_flag_set(device_caps, DeviceCaps.FORCE_FEEDBACK);
      if (fffb) {
        set_as_visible_but_not_selectable(FF_LABEL_ID);
        set_as_selectable(FF_STRENGTH_ID);
        set_as_selectable(FF_IMPACT_ID);
        // Centering spring is checked only inside the force feedback branch, so a device reporting
        // CENTER_SPRING without FORCE_FEEDBACK shows neither.
        bool cs = is_flag_set(device_caps, DeviceCaps.CENTER_SPRING);
        if (cs) {
          set_as_selectable(FF_CENTER_SPRING_ID);
        }
      }

      bool led = is_flag_set(device_caps, DeviceCaps.NUMERIC_LED);
      if (led) {
        set_as_visible_but_not_selectable(NUM_LABEL_ID);
        set_as_selectable(NUM_TYPE_ID);
      }
    }

    /// <summary>
    /// Hides all vibration, force feedback and numeric display rows, then re-enables those that the
    /// current devices support. The selected row is skipped during hiding, so it stays in the list
    /// even if the devices no longer support it.
    /// </summary>
    void setup_device_special_options()
    {
      string cur_sel_id = m_controller_settings_controller.GetCurrentSelectedID();
      optionally_set_as_hidden(VIB_LABEL_ID, cur_sel_id);
      optionally_set_as_hidden(VIB_DRIVING_ID, cur_sel_id);
      optionally_set_as_hidden(VIB_DRAFT_ID, cur_sel_id);
      optionally_set_as_hidden(VIB_ENGINE_ID, cur_sel_id);
      optionally_set_as_hidden(VIB_SKID_ID, cur_sel_id);

      optionally_set_as_hidden(FF_LABEL_ID, cur_sel_id);
      optionally_set_as_hidden(FF_STRENGTH_ID, cur_sel_id);
      optionally_set_as_hidden(FF_IMPACT_ID, cur_sel_id);
      optionally_set_as_hidden(FF_CENTER_SPRING_ID, cur_sel_id);

      optionally_set_as_hidden(NUM_LABEL_ID, cur_sel_id);
      optionally_set_as_hidden(NUM_TYPE_ID, cur_sel_id);

      enable_appropriate_els_for_devices();
    }

    /// <summary>
    /// Builds the vertical list in display order: category header rows followed by their choice or
    /// slider rows, then 12 blank rows. Every row starts enabled until the first setup pass. Row
    /// ids must be unique because every later call addresses rows by id.
    /// </summary>
    void init_settings_controller()
    {
      string[] set_labels = { "Default", "Alternate" };

      List<string> rotation_range_list_labels = new List<string>();
      int[] rotation_range_list = Options_ControllerSettingsHandler.GetWheelRotationRangeList();
      for (int i = 0; i < rotation_range_list.Length; ++i) {
        // Each rotation option is labelled from the handler's list, so a list entry of 900 shows
        // as "900 degrees". The saved whl_rot_range_idx is an index into this same list.
        rotation_range_list_labels.Add(string.Format("{0} degrees", rotation_range_list[i]));
      }

      string[] disabled_enabled_labels = { "Off", "On" };
      string[] shift_type_labels = { "Paddle", "Stick Shift" };
      string[] numeric_display_labels = { "Speed", "Fuel Remaining", "Laps Remaining" };

      List<MachVListSubDataElement> elements = new List<MachVListSubDataElement>();

      // Sets the diagram labels to the Default layout before any saved data is loaded.
      set_configuration_display(0);
      elements.Add(MachDataElementUtil.MakeVListCategory(INPUT_CATEGORY_ID));
      elements.Add(MachDataElementUtil.MakeVListSubDataElement(CTL_TRANSMISSION_ID, MachDataElementUtil.CreateControlNodes(TRANSMISSION_LABELS), ""));
      elements.Add(MachDataElementUtil.MakeVListSubDataElement(CTL_CONFIGURATION_ID, MachDataElementUtil.CreateControlNodes(set_labels), ""));

      elements.Add(MachDataElementUtil.MakeVListSubDataElement(WHL_DEVICE_ROTATION_RANGE_ID, MachDataElementUtil.CreateControlNodes(rotation_range_list_labels.ToArray()), ""));
      // Choice rows built from an enum type return that enum from GetPayloadById, which
      // get_settings relies on for ShiftType and NumericDisplayType.
      elements.Add(MachDataElementUtil.MakeVListSubDataElement(WHL_SHIFT_TYPE_ID, MachDataElementUtil.CreateControlNodes(typeof(ShiftType), shift_type_labels), ""));
      // Bool choice rows pair "Off"/"On" with false/true payloads that get_settings reads as bool.
      elements.Add(MachDataElementUtil.MakeVListSubDataElement(WHL_CLUTCH_W_STICK_SHIFT_ID, MachDataElementUtil.CreateBoolControlNodes(disabled_enabled_labels, false), ""));

      elements.Add(MachDataElementUtil.MakeVListCategory(VIB_LABEL_ID));
      elements.Add(MachDataElementUtil.MakeVListSubDataElement(VIB_DRIVING_ID, MachDataElementUtil.CreateBoolControlNodes(disabled_enabled_labels, false), ""));
      elements.Add(MachDataElementUtil.MakeVListSubDataElement(VIB_DRAFT_ID, MachDataElementUtil.CreateBoolControlNodes(disabled_enabled_labels, false), ""));
      elements.Add(MachDataElementUtil.MakeVListSubDataElement(VIB_ENGINE_ID, MachDataElementUtil.CreateBoolControlNodes(disabled_enabled_labels, false), ""));
      elements.Add(MachDataElementUtil.MakeVListSubDataElement(VIB_SKID_ID, MachDataElementUtil.CreateBoolControlNodes(disabled_enabled_labels, false), ""));

      elements.Add(MachDataElementUtil.MakeVListCategory(FF_LABEL_ID));
      elements.Add(m_sh.MakeSlider(FF_STRENGTH_ID));
      elements.Add(MachDataElementUtil.MakeVListSubDataElement(FF_IMPACT_ID, MachDataElementUtil.CreateBoolControlNodes(disabled_enabled_labels, false), ""));
      elements.Add(MachDataElementUtil.MakeVListSubDataElement(FF_CENTER_SPRING_ID, MachDataElementUtil.CreateBoolControlNodes(disabled_enabled_labels, false), ""));

      elements.Add(MachDataElementUtil.MakeVListCategory(NUM_LABEL_ID));
      elements.Add(MachDataElementUtil.MakeVListSubDataElement(NUM_TYPE_ID, MachDataElementUtil.CreateControlNodes(typeof(NumericDisplayType), numeric_display_labels), ""));

      elements.Add(MachDataElementUtil.MakeVListCategory(DEADZONES_CATEGORY_ID));
      elements.Add(m_sh.MakeSlider(CTL_STEERING_DZ_ID));
      elements.Add(m_sh.MakeSlider(WHL_STEERING_DZ_ID));
      elements.Add(m_sh.MakeSlider(WHL_THROTTLE_DZ_ID));
      elements.Add(m_sh.MakeSlider(WHL_BRAKE_DZ_ID));
      elements.Add(m_sh.MakeSlider(WHL_CLUTCH_DZ_ID));

      elements.Add(MachDataElementUtil.MakeVListCategory(SENSITIVITY_CATEGORY_ID));
      elements.Add(m_sh.MakeSlider(CTL_STEERING_SENSITIVITY_ID));
      elements.Add(m_sh.MakeSlider(CTL_STEERING_SPEED_ID));
      elements.Add(m_sh.MakeSlider(CTL_BRAKE_RANGE_ID));
      elements.Add(m_sh.MakeSlider(CTL_BRAKE_RATE_ID));
      elements.Add(m_sh.MakeSlider(CTL_THROTTLE_RANGE_ID));
      elements.Add(m_sh.MakeSlider(CTL_THROTTLE_RATE_ID));
      elements.Add(m_sh.MakeSlider(WHL_STEERING_RANGE_ID));
      elements.Add(m_sh.MakeSlider(WHL_STEERING_SENSITIVITY_ID));
      elements.Add(m_sh.MakeSlider(WHL_BRAKE_SENSITIVITY_ID));
      elements.Add(m_sh.MakeSlider(WHL_THROTTLE_SENSITIVITY_ID));

      // Pads the end of the list with 12 blank rows after the last slider.
      const int EMPTY_LINE_COUNT = 12;
      for (int i = 0; i < EMPTY_LINE_COUNT; ++i) {
        elements.Add(MachDataElementUtil.MakeVListBlankLine());
      }

      // Matches the controller card that the picker starts on, so the first setup pass compares
      // against gamepad mode.
      m_is_in_wheel_mode = false;

      m_controller_settings_controller.Initialize(elements, get_initial_selection(), m_anim_system);
    }

    /// <summary>
    /// Converts a stored float into the slider's step id through the helper and selects that step.
    /// Which step a value between two steps lands on is decided by the helper.
    /// </summary>
    void set_float_slider(string id, float val)
    {
      m_controller_settings_controller.SetSubControlSelectedById(id, m_sh.GetNearestStepId(id, val));
    }

    /// <summary>
    /// Loads saved settings into the screen. The picker card is chosen before setup, because setup
    /// reads get_is_wheel to decide which rows to show. Bool and int values are turned into
    /// sub-control ids with ToString, and floats go through set_float_slider.
    /// </summary>
    void fill_in_data(Options_ControllerSettingsHandler.ControlSettings settings)
    {
      // Updates the diagram labels directly, since selecting the configuration row by id does not
      // run set_configuration_display here.
      set_configuration_display(settings.ctl_config);
      m_controller_settings_controller.SetSubControlSelectedById(CTL_CONFIGURATION_ID, settings.ctl_config.ToString());
      // Selects the card by title, so get_controller_title must return the same title the card was
      // built with.
      m_input_selection_list_controller.SetSelectedById(settings.is_wheel ? WHEEL_TITLE : get_controller_title());
      m_controller_settings_controller.SetSubControlSelectedById(CTL_TRANSMISSION_ID, settings.auto_transmission ? "0" : "1");
      m_controller_settings_controller.SetSubControlSelectedById(WHL_DEVICE_ROTATION_RANGE_ID, settings.whl_rot_range_idx.ToString());
      set_float_slider(CTL_STEERING_SPEED_ID, settings.ctl_steering_speed);
      set_float_slider(CTL_STEERING_DZ_ID, settings.ctl_steering_dz);
      set_float_slider(CTL_STEERING_SENSITIVITY_ID, settings.ctl_steering_sens);
      set_float_slider(CTL_BRAKE_RANGE_ID, settings.ctl_brake_range);
      set_float_slider(CTL_THROTTLE_RANGE_ID, settings.ctl_throttle_range);
      set_float_slider(CTL_BRAKE_RATE_ID, settings.ctl_brake_rate);
      set_float_slider(CTL_THROTTLE_RATE_ID, settings.ctl_throttle_rate);
      set_float_slider(WHL_STEERING_DZ_ID, settings.whl_steering_dz);
      set_float_slider(WHL_STEERING_RANGE_ID, settings.whl_steering_range);
      set_float_slider(WHL_STEERING_SENSITIVITY_ID, settings.whl_steering_sens);
      set_float_slider(WHL_BRAKE_SENSITIVITY_ID, settings.whl_brake_sens);
      set_float_slider(WHL_THROTTLE_SENSITIVITY_ID, settings.whl_throttle_sens);
      m_controller_settings_controller.SetSubControlSelectedById(WHL_SHIFT_TYPE_ID, settings.whl_shift_type.ToString());
      m_controller_settings_controller.SetSubControlSelectedById(WHL_CLUTCH_W_STICK_SHIFT_ID, settings.whl_use_clutch.ToString());
      set_float_slider(FF_STRENGTH_ID, settings.ff_strength);
      m_controller_settings_controller.SetSubControlSelectedById(FF_IMPACT_ID, settings.ff_impact.ToString());
      m_controller_settings_controller.SetSubControlSelectedById(FF_CENTER_SPRING_ID, settings.ff_center_spring.ToString());
      set_float_slider(WHL_THROTTLE_DZ_ID, settings.whl_throttle_dz);
      set_float_slider(WHL_BRAKE_DZ_ID, settings.whl_brake_dz);
      set_float_slider(WHL_CLUTCH_DZ_ID, settings.whl_clutch_dz);
      m_controller_settings_controller.SetSubControlSelectedById(VIB_DRIVING_ID, settings.vib_driving.ToString());
      m_controller_settings_controller.SetSubControlSelectedById(VIB_DRAFT_ID, settings.vib_draft.ToString());
      m_controller_settings_controller.SetSubControlSelectedById(VIB_ENGINE_ID, settings.vib_engine.ToString());
      m_controller_settings_controller.SetSubControlSelectedById(VIB_SKID_ID, settings.vib_skid.ToString());
      m_controller_settings_controller.SetSubControlSelectedById(NUM_TYPE_ID, settings.num_type.ToString());

      bool should_reset_selection = false;
      // Keeps the current selection only when the screen history holds a stored selection; a null
      // or empty entry sends setup back to the first row.
      string cur_selected = BaseSingleton<UIScreenHistory>.Instance.SelectionStorageGetSelected();
      if (cur_selected == null || cur_selected == string.Empty) {
        should_reset_selection = true;
      }
      setup_screen_for_wheel_or_controller(should_reset_selection);
    }

    int get_ctl_configuration()
    {
      return m_controller_settings_controller.GetPayloadById<int>(CTL_CONFIGURATION_ID);
    }

    /// <summary>
    /// Index 0 puts Toggle Mirror and Change Camera on the shoulder buttons and manual shifting on
    /// the alt buttons; index 1 swaps the two pairs. Any other index leaves the labels unchanged.
    /// </summary>
    void set_configuration_display(int configuration_idx)
    {
      if (configuration_idx == 0) {
        foreach(var t in m_left_shoulder_text) {
          t.text = "Toggle Mirror";
        }
        foreach (var t in m_right_shoulder_text) {
          t.text = "Change Camera";
        }
        foreach (var t in m_alt_1_text) {
          t.text = "Shift Down (Manual)";
        }
        foreach (var t in m_alt_2_text) {
          t.text = "Shift Up (Manual)";
        }
      } else if (configuration_idx == 1) {
        foreach (var t in m_left_shoulder_text) {
          t.text = "Shift Down (Manual)";
        }
        foreach (var t in m_right_shoulder_text) {
          t.text = "Shift Up (Manual)";
        }
        foreach (var t in m_alt_1_text) {
          t.text = "Change Camera";
        }
        foreach (var t in m_alt_2_text) {
          t.text = "Toggle Mirror";
        }
      }
    }

    /// <summary>
    /// Used for category headers: shown and enabled but skipped by navigation.
    /// </summary>
    void set_as_visible_but_not_selectable(string id)
    {
      m_controller_settings_controller.SetIsEnabledById(id, true);
      m_controller_settings_controller.SetIsSelectableById(id, false);
      m_controller_settings_controller.SetIsVisibleById(id, true);
    }

    void set_as_selectable(string id)
    {
      m_controller_settings_controller.SetIsEnabledById(id, true);
      m_controller_settings_controller.SetIsSelectableById(id, true);
      m_controller_settings_controller.SetIsVisibleById(id, true);
    }

    /// <summary>
    /// Spares the currently selected row from hiding, so the list keeps a valid selection.
    /// </summary>
    void optionally_set_as_hidden(string id, string cur_sel)
    {
      // do not unselect current selected option
      if (id == cur_sel) { return; }

      set_as_hidden(id);
    }

    /// <summary>
    /// Also registered as the "HideOption" handler, so outside code can hide any row by id. A later
    /// setup pass may show that row again.
    /// </summary>
    void set_as_hidden(string id)
    {
      m_controller_settings_controller.SetIsEnabledById(id, false);
      m_controller_settings_controller.SetIsSelectableById(id, false);
      m_controller_settings_controller.SetIsVisibleById(id, false);
    }

    bool is_visible(string id)
    {
      return m_controller_settings_controller.GetIsVisibleById(id);
    }

    /// <summary>
    /// Does nothing when no test button is assigned.
    /// </summary>
    void hide_test_button_prompt()
    {
      if (m_test_button != null)
      {
        m_test_button.SetActive(false);
      }
    }

    /// <summary>
    /// Skips null slots, so an array with unassigned entries is allowed.
    /// </summary>
    static void set_buttonprompts_active(MUI_ButtonPrompt[] prompts, bool b)
    {
      for (int i = 0; i < prompts.Length; ++i) {
        if (prompts[i] != null) {
          prompts[i].gameObject.SetActive(b);
        }
      }
    }

    void set_config_button_prompts_active(bool b)
    {
      set_buttonprompts_active(m_button_prompts_to_hide_while_in_popup_mode, b);
    }

    void set_popup_button_prompts_active(bool b)
    {
      set_buttonprompts_active(m_button_prompts_to_hide_while_in_normal_mode, b);
    }

    /// <summary>
    /// Inverse of set_float_slider: reads the row's step index and converts it back to a float
    /// through the helper.
    /// </summary>
    float get_float_slider(string id)
    {
      int idx = m_controller_settings_controller.GetPayloadById<int>(id);
      return m_sh.GetVal(id, idx);
    }

    /// <summary>
    /// Reads every row, hidden ones included, so values for the mode not in use still carry
    /// whatever they were last set to. The payload types requested must match how each row was
    /// built in init_settings_controller.
    /// </summary>
    Options_ControllerSettingsHandler.ControlSettings get_settings()
    {
      var cc = m_controller_settings_controller;
      return new Options_ControllerSettingsHandler.ControlSettings
      {
        is_wheel = get_is_wheel(),
        auto_transmission = get_is_auto_transmission(),
        ctl_config = cc.GetPayloadById<int>(CTL_CONFIGURATION_ID),
        ctl_steering_sens = get_float_slider(CTL_STEERING_SENSITIVITY_ID),
        ctl_brake_range = get_float_slider(CTL_BRAKE_RANGE_ID),
        ctl_throttle_range = get_float_slider(CTL_THROTTLE_RANGE_ID),
        ctl_brake_rate = get_float_slider(CTL_BRAKE_RATE_ID),
        ctl_throttle_rate = get_float_slider(CTL_THROTTLE_RATE_ID),
        ctl_steering_dz = get_float_slider(CTL_STEERING_DZ_ID),
        ctl_steering_speed = get_float_slider(CTL_STEERING_SPEED_ID),
        whl_rot_range_idx = cc.GetPayloadById<int>(WHL_DEVICE_ROTATION_RANGE_ID),
        whl_steering_sens = get_float_slider(WHL_STEERING_SENSITIVITY_ID),
        whl_brake_sens = get_float_slider(WHL_BRAKE_SENSITIVITY_ID),
        whl_throttle_sens = get_float_slider(WHL_THROTTLE_SENSITIVITY_ID),
        whl_steering_dz = get_float_slider(WHL_STEERING_DZ_ID),
        whl_throttle_dz = get_float_slider(WHL_THROTTLE_DZ_ID),
        whl_brake_dz = get_float_slider(WHL_BRAKE_DZ_ID),
        whl_clutch_dz = get_float_slider(WHL_CLUTCH_DZ_ID),
        whl_steering_range = get_float_slider(WHL_STEERING_RANGE_ID),
        whl_shift_type = cc.GetPayloadById<ShiftType>(WHL_SHIFT_TYPE_ID),
        whl_use_clutch = cc.GetPayloadById<bool>(WHL_CLUTCH_W_STICK_SHIFT_ID),
        vib_driving = cc.GetPayloadById<bool>(VIB_DRIVING_ID),
        vib_draft = cc.GetPayloadById<bool>(VIB_DRAFT_ID),
        vib_engine = cc.GetPayloadById<bool>(VIB_ENGINE_ID),
        vib_skid = cc.GetPayloadById<bool>(VIB_SKID_ID),
        ff_impact = cc.GetPayloadById<bool>(FF_IMPACT_ID),
        ff_strength = get_float_slider(FF_STRENGTH_ID),
        ff_center_spring = cc.GetPayloadById<bool>(FF_CENTER_SPRING_ID),
        num_type = cc.GetPayloadById<NumericDisplayType>(NUM_TYPE_ID),
      };
    }

    /// <summary>
    /// Each definition gives a row id, its label, a minimum, a maximum and a step. For example, the
    /// wheel steering deadzone runs from 0 to 0.05 in 0.005 steps, which is 10 intervals, and brake
    /// rate runs from 0.5 to 1.5 in 0.1 steps, which is also 10 intervals. Three rows use their id
    /// as the label, and the two wheel steering rows share the gamepad steering labels.
    /// </summary>
    static SliderHelper create_slider_helper()
    {
      var sdefs = new List<SliderHelper.SliderDef>
      {
        new SliderHelper.SliderDef(CTL_STEERING_SPEED_ID, CTL_STEERING_SPEED_ID, 0.0f, 1.0f, 0.05f),
        new SliderHelper.SliderDef(WHL_STEERING_RANGE_ID, WHL_STEERING_RANGE_ID, 0.0f, 1.0f, 0.1f),
        new SliderHelper.SliderDef(FF_STRENGTH_ID, FF_STRENGTH_ID, 0.0f, 1.0f, 0.1f),

        new SliderHelper.SliderDef(CTL_STEERING_DZ_ID, CTL_STEERING_DZ_LABEL, 0.0f, 0.75f, 0.05f),
        new SliderHelper.SliderDef(WHL_STEERING_DZ_ID, CTL_STEERING_DZ_LABEL, 0.0f, 0.05f, 0.005f),
        new SliderHelper.SliderDef(WHL_THROTTLE_DZ_ID, WHL_THROTTLE_DZ_LABEL, 0.0f, DZ_MAX, DZ_STEP),
        new SliderHelper.SliderDef(WHL_BRAKE_DZ_ID, WHL_BRAKE_DZ_LABEL, 0.0f, DZ_MAX, DZ_STEP),
        new SliderHelper.SliderDef(WHL_CLUTCH_DZ_ID, WHL_CLUTCH_DZ_LABEL, 0.0f, DZ_MAX, DZ_STEP),

        new SliderHelper.SliderDef(CTL_STEERING_SENSITIVITY_ID, CTL_STEERING_SENSITIVITY_LABEL, 0.0f, 1.0f, 0.05f),
        new SliderHelper.SliderDef(CTL_BRAKE_RANGE_ID, CTL_BRAKE_RANGE_LABEL, 0.0f, 1.0f, 0.1f),
        new SliderHelper.SliderDef(CTL_THROTTLE_RANGE_ID, CTL_THROTTLE_RANGE_LABEL, 0.0f, 1.0f, 0.1f),
        new SliderHelper.SliderDef(CTL_BRAKE_RATE_ID, CTL_BRAKE_RATE_LABEL, 0.5f, 1.5f, 0.1f),
        new SliderHelper.SliderDef(CTL_THROTTLE_RATE_ID, CTL_THROTTLE_RATE_LABEL, 0.5f, 1.5f, 0.1f),

        new SliderHelper.SliderDef(WHL_STEERING_SENSITIVITY_ID, CTL_STEERING_SENSITIVITY_LABEL, 0.0f, 1.0f, 0.1f),
        new SliderHelper.SliderDef(WHL_BRAKE_SENSITIVITY_ID, WHL_BRAKE_SENSITIVITY_LABEL, 0.0f, 1.0f, 0.1f),
        new SliderHelper.SliderDef(WHL_THROTTLE_SENSITIVITY_ID, WHL_THROTTLE_SENSITIVITY_LABEL, 0.0f, 1.0f, 0.1f),
      };

      return new SliderHelper(sdefs);
    }

    /// <summary>
    /// Opens the picker popup: it swaps which prompt set is active, makes the popup visible, and
    /// activates and pushes the darkener. select_controller_select undoes the prompts and the
    /// darkener.
    /// </summary>
    void enable_input_selection_screen()
    {
      set_config_button_prompts_active(false);
      set_popup_button_prompts_active(true);
      m_popup_canvas_group.alpha = 1.0f;
      m_local_screen_darkener.gameObject.SetActive(true);
      m_local_screen_darkener.PushDarkener(OUR_SCREEN_DARKENER_NAME, true);
    }

    /// <summary>
    /// Order matters here: the slider helper must exist before the list is built, and the picker
    /// must be initialised before the list, because get_initial_selection reads the picker.
    /// </summary>
    protected override void mach_init()
    {
      m_sh = create_slider_helper();

      set_config_button_prompts_active(true);
      set_popup_button_prompts_active(false);
      // The darkener object stays inactive until enable_input_selection_screen turns it on.
      m_local_screen_darkener.gameObject.SetActive(false);


      init_controller_select_controller();
      init_settings_controller();

      // The message strings are the contract with outside callers; renaming one breaks any sender
      // using the old name.
      m_msg_handler_registry.RegisterRequest("GetIsWheel", get_is_wheel);

      m_msg_handler_registry.RegisterImmediateAction("SelectControllerWheelLeft", select_controller_wheel_left);
      m_msg_handler_registry.RegisterImmediateAction("SelectControllerWheelRight", select_controller_wheel_right);
      // The bool argument is the wheel state from before the popup opened, and
      // select_controller_select compares it with the confirmed choice.
      m_msg_handler_registry.RegisterAction<bool>("SelectControllerSelect", select_controller_select);
      m_msg_handler_registry.RegisterImmediateAction("InitScreenForWheelOrController", init_screen_for_wheel_or_controller);

      m_msg_handler_registry.RegisterImmediateAction("SelectUp", select_up);
      m_msg_handler_registry.RegisterImmediateAction("SelectDown", select_down);
      m_msg_handler_registry.RegisterAction("SelectLeft", select_left);
      m_msg_handler_registry.RegisterAction("SelectRight", select_right);

      m_msg_handler_registry.RegisterImmediateAction<Options_ControllerSettingsHandler.ControlSettings>("FillInData", fill_in_data);
      m_msg_handler_registry.RegisterImmediateAction<int>("SetConfigurationDisplay", set_configuration_display);
      m_msg_handler_registry.RegisterAction("OnInteract", on_interact);
      m_msg_handler_registry.RegisterImmediateAction<string>("HideOption", set_as_hidden);
      m_msg_handler_registry.RegisterImmediateAction("HideTestButtonPrompt", hide_test_button_prompt);

      m_msg_handler_registry.RegisterImmediateAction("EnableInputSelectionScreen", enable_input_selection_screen);
      m_msg_handler_registry.RegisterImmediateAction<bool>("SetInputSelectionScreenChoice", set_is_wheel);

      m_msg_handler_registry.RegisterRequest("GetCTLConfiguration", get_ctl_configuration);
      m_msg_handler_registry.RegisterRequest("GetSettings", get_settings);
    }
  }
}
