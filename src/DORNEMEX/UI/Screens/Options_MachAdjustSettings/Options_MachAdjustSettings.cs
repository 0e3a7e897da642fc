/*
 * Drives a settings menu that shows race, difficulty and per-mode qualifying options as rows of
 * one vertical list control, and lets other screens read and change those rows through named
 * messages. mach_init registers every handler, and an "InitializeButtons" message has to come
 * before any selection or payload request, because init_settings_controller builds the rows from
 * the stored player and track settings, picks each row's starting value and fills the help lookup.
 * Rows are addressed by string ids, and the same id string is used to build a row, to select a
 * value in it, to read its payload and to find its help text. Setters build a control node for a
 * value only to learn its id, then ask the list to select that id; getters read back the selected
 * node's payload, and get_gamesettings gathers them all into one GameSettings. A flag shared by
 * show_menu, hide_menu and mach_transition_off makes a transition off after hide_menu do nothing.
 */
using System.Collections.Generic;

using UnityEngine;

using UnityEngine.UI;

using TMPro;

using DORNEMEX.UI.MachUI;

using DORNEMEX.UI.Elements;

using DORNEMEX.UI.ElementControllers.MachElementControllers;

namespace DORNEMEX.UI.Screens.Options_MachAdjustSettings
{
	/// <summary>
	/// Screen subclass whose behavior is reached through the message handlers registered in
	/// mach_init; apart from the constructor, its public methods are static node builders.
	/// </summary>
	public class Options_MachAdjustSettings : AMachScreen
	{
    public Options_MachAdjustSettings()
    {

    }
    #region SUBELEMENTS

		/// <summary>
		/// List control that holds every row; every row read, write, navigation step, enable or
		/// visibility change and list transition goes through it.
		/// </summary>
		[SerializeField]
		MachBasicVerticalListController m_settings_controller;

		/// <summary>
		/// Button prompt group that is switched on when the screen transitions on and switched off
		/// when it transitions off.
		/// </summary>
		[SerializeField]
		GameObject m_button_prompt_controller;

		/// <summary>
		/// Optional: show_accept_button checks it for null, while the back and default prompts are
		/// used without a check.
		/// </summary>
		[SerializeField]
		MUI_ButtonPrompt m_accept_button;

		[SerializeField]
		MUI_ButtonPrompt m_back_button;

		/// <summary>
		/// Its prompt text is rewritten by set_defalut_button when the list is built and whenever
		/// the preset is set.
		/// </summary>
		[SerializeField]
		MUI_ButtonPrompt m_default_button;

		[SerializeField]
		GameObject m_black_background; // Parent GameObject for Black Background, Image and Solid Black Modifier

		/// <summary>
		/// The list is moved under this parent in the standalone context; the tabbed context does
		/// not move it back.
		/// </summary>
		[SerializeField]
		RectTransform m_standalone_parent;

		// The dimensions of the standalone options menu.
		[SerializeField]
		RectTransform m_standalone_rect_xf;

		/// <summary>
		/// Enabled for the standalone context and disabled for the tabbed one.
		/// </summary>
		[SerializeField]
		Image m_standalone_bg;

		/// <summary>
		/// Shown for the standalone context, with the first text component found in it or its
		/// children set to STANDALONE_TITLE; hidden for the tabbed context.
		/// </summary>
		[SerializeField]
		GameObject m_standalone_title_bar;

    /// <summary>
    /// Panel that update_help_text fills with the help for the selected row.
    /// </summary>
    [SerializeField]
    DORNEMEX.UI.Elements.MachElements.HelpText m_help_text;

    /// <summary>
    /// Help strings edited in the inspector; init_settings_controller adds each one to help_dict
    /// under a fixed id string.
    /// </summary>
    [SerializeField, TextArea]
    string m_ai_factor_help;
    [SerializeField, TextArea]
    string m_career_ai_factor_help;
    [SerializeField, TextArea]
    string m_ai_custom_help;
    [SerializeField, TextArea]
    string m_difficulty_preset_help;
    [SerializeField, TextArea]
    string m_damage_help;
    [SerializeField, TextArea]
    string m_tire_wear_help;
    [SerializeField, TextArea]
    string m_player_wear_help;
    [SerializeField, TextArea]
    string m_player_grip_help;
    [SerializeField, TextArea]
    string m_race_length_help;
    [SerializeField, TextArea]
    string m_flag_help;
    [SerializeField, TextArea]
    string m_transmission_help;
    [SerializeField, TextArea]
    string m_antilock_brakes_help;
    [SerializeField, TextArea]
    string m_split_screen_help;
    [SerializeField, TextArea]
    string m_championship_mode_help;
    [SerializeField, TextArea]
    string m_career_mode_help;
    [SerializeField, TextArea]
    string m_qualify_settings_help;
    [SerializeField, TextArea]
    string m_enable_stages_help;
    [SerializeField, TextArea]
    string m_carhat_help;
		#endregion

    /// <summary>
    /// This string has two roles: it is the display label of the "AI Factor" row and the id of the
    /// custom difficulty row. get_ai_custom, set_ai_level, get_gamesettings and the custom
    /// difficulty help entry all reach that row through this string.
    /// </summary>
    const string AI_FACTOR_LABEL = "AI Difficulty";
    const string CAREER_AI_FACTOR_LABEL = "Career AI Difficulty";
    /// <summary>
    /// Display label of the custom difficulty row; its leading spaces are part of the shown text.
    /// </summary>
    const string AI_CUSTOM_LABEL = "    Custom Difficulty";

    const string STANDALONE_TITLE = "SETTINGS";

    /// <summary>
    /// Starts true and is cleared by hide_menu. While it is false, mach_transition_off does
    /// nothing, so a screen that was already hidden is not transitioned off again until show_menu
    /// sets the flag back.
    /// </summary>
    bool m_needs_to_transition_out = true;

    /// <summary>
    /// Maps row ids to help text. Only init_settings_controller fills it, so every lookup misses
    /// before the list is built.
    /// </summary>
    LiteDictionary<string, string> help_dict = new LiteDictionary<string, string>();

    #region GENERAL HELPERS
    /// <summary>
    /// Moving between rows changes which row's help applies, so both vertical moves refresh the
    /// help panel after moving.
    /// </summary>
    void select_up() { m_settings_controller.SelectUp(); update_help_text(); }
    void select_down() { m_settings_controller.SelectDown(); update_help_text(); }
		/// <summary>
		/// Left and right change the value inside the current row. They yield the list's own
		/// coroutine and leave the help text alone, because the selected row stays the same.
		/// </summary>
		System.Collections.IEnumerator select_left() { yield return m_settings_controller.SelectLeft(); }
    System.Collections.IEnumerator select_right() { yield return m_settings_controller.SelectRight(); }

    /// <summary>
    /// Returns the payload of the node currently selected in the row with this id, cast to T. The
    /// typed getters below fix T so that each one can be registered as its own request handler.
    /// </summary>
    T get_payload<T>(string id)
    {
      return m_settings_controller.GetPayloadById<T>(id);
		}

    int get_int_payload_by_id(string id)
    {
      return m_settings_controller.GetPayloadById<int>(id);
    }

    bool get_bool_payload_by_id(string id)
    {
      return m_settings_controller.GetPayloadById<bool>(id);
    }

    TrackSettingsConfig.RaceLengthType get_race_length(string id)
    {
      return m_settings_controller.GetPayloadById<TrackSettingsConfig.RaceLengthType>(id);
    }

    TrackSettingsConfig.WearFactorType get_tire_wear(string id)
    {
      return m_settings_controller.GetPayloadById<TrackSettingsConfig.WearFactorType>(id);
    }

    PhysType.PlayerTireWear get_player_wear(string id)
    {
      return m_settings_controller.GetPayloadById<PhysType.PlayerTireWear>(id);
    }

    PhysType.PlayerTireWearGripFalloff get_player_grip(string id)
    {
      return m_settings_controller.GetPayloadById<PhysType.PlayerTireWearGripFalloff>(id);
    }

    TrackSettingsConfig.FlagSettingsType get_flags(string id)
    {
      return m_settings_controller.GetPayloadById<TrackSettingsConfig.FlagSettingsType>(id);
    }
    TrackSettingsConfig.EnableStagesType get_enable_stages(string id)
    {
      return m_settings_controller.GetPayloadById<TrackSettingsConfig.EnableStagesType>(id);
    }

    /// <summary>
    /// Reads the custom difficulty row, whose id is AI_FACTOR_LABEL.
    /// </summary>
    int get_ai_custom()
    {
      return get_int_payload_by_id(AI_FACTOR_LABEL);
    }

    /// <summary>
    /// Uses the fixed id of the preset row, so unlike the other getters it takes no id argument.
    /// </summary>
    DORNEMEX.GameState.Settings.Experience get_difficulty_preset()
    {
      return m_settings_controller.GetPayloadById<DORNEMEX.GameState.Settings.Experience>("Difficulty Preset");
    }

    TrackSettingsConfig.DamageSettings get_damage(string id)
    {
      return m_settings_controller.GetPayloadById<TrackSettingsConfig.DamageSettings>(id);
    }

    TrackSettingsConfig.AIFactorType get_ai_factor(string id)
    {
      return m_settings_controller.GetPayloadById<TrackSettingsConfig.AIFactorType>(id);
    }

    TrackSettingsConfig.CareerDifficultyType get_career_ai_factor(string id)
    {
      return m_settings_controller.GetPayloadById<TrackSettingsConfig.CareerDifficultyType>(id);
    }

    DORNEMEX.GameState.Settings.PQRSetting get_mode_setting(string id)
    {
      return m_settings_controller.GetPayloadById<DORNEMEX.GameState.Settings.PQRSetting>(id);
    }

    /// <summary>
    /// Collects the current selection of every settings row into a new GameSettings; each id here
    /// must match the one init_settings_controller used when it built the row. customAI comes from
    /// the row whose id is AI_FACTOR_LABEL, while aiFactor comes from "AI Factor". set_gamesettings
    /// applies the same fields in the other direction.
    /// </summary>
    GameSettings get_gamesettings()
    {
      GameSettings gs = new GameSettings();
      gs.experience = get_payload<DORNEMEX.GameState.Settings.Experience>("Difficulty Preset");
      gs.damage = get_payload<TrackSettingsConfig.DamageSettings>("Damage");
      gs.racePQR = get_payload<DORNEMEX.GameState.Settings.PQRSetting>("Quick Race Qualify Setting");
      gs.championshipPQR = get_payload<DORNEMEX.GameState.Settings.PQRSetting>("Championship Mode Qualify Setting");
      gs.careerPQR = get_payload<DORNEMEX.GameState.Settings.PQRSetting>("Career Mode Qualify Setting");
      gs.carHats = get_payload<DORNEMEX.GameState.Settings.CarHatSetting>("Car Identifiers");
      gs.automaticTransmission = get_payload<bool>("Transmission");
      gs.absBraking = get_payload<PhysType.ABSBraking>("Brake Smoothing");
      gs.customAI = get_payload<int>(AI_FACTOR_LABEL);
      gs.raceLength = get_payload<TrackSettingsConfig.RaceLengthType>("Race Length");
      gs.wearFactor = get_payload<TrackSettingsConfig.WearFactorType>("Tire Wear / Fuel Consumption");
      gs.playerTireWear = get_payload<PhysType.PlayerTireWear>("Player Tire Wear Rate");
      gs.playerGrip = get_payload<PhysType.PlayerTireWearGripFalloff>("Player Tire Grip Falloff");
      gs.flagSettings = get_payload<TrackSettingsConfig.FlagSettingsType>("Flags");
      gs.stages = get_payload<TrackSettingsConfig.EnableStagesType>("Stages");
      gs.careerDifficulty = get_payload<TrackSettingsConfig.CareerDifficultyType>("Career AI Factor");
      gs.aiFactor = get_payload<TrackSettingsConfig.AIFactorType>("AI Factor");

      return gs;
    }
    #endregion

    #region SCREEN CONTEXT SWITCHING

    // Because we only have one instance of the options screen
    // we need to call a function to switch context every time
    // the screen is opened.
    static void copy_rect_xf(ref RectTransform dst, RectTransform src)
    {
      // Copies anchors, offsets, pivot and size from the template onto the list's RectTransform so
      // it takes the standalone frame's layout. Unity derives offsets, sizeDelta and
      // anchoredPosition from one another, so where the copied values disagree, the ones assigned
      // last take effect.
      dst.anchoredPosition = src.anchoredPosition;
      dst.anchorMax = src.anchorMax;
      dst.anchorMin = src.anchorMin;
      dst.offsetMax = src.offsetMax;
      dst.offsetMin = src.offsetMin;
      dst.pivot = src.pivot;
      dst.sizeDelta = src.sizeDelta;
    }

    /// <summary>
    /// Adjusts the single list instance for standalone or tabbed display. The standalone rect,
    /// background and title bar are each skipped when unassigned, and other context values pass
    /// through the switch with no change.
    /// </summary>
    void set_screen_context(SettingsScreenContext ctxt)
    {
      switch (ctxt)
      {
        case SettingsScreenContext.STANDALONE:
          if (m_standalone_rect_xf != null)
          {
            // Reparenting first and then copying the template's rect places the list at the
            // standalone frame's position and size within its new parent.
            RectTransform rt_xf = m_settings_controller.GetComponent<RectTransform>();
            rt_xf.SetParent(m_standalone_parent);
            copy_rect_xf(ref rt_xf, m_standalone_rect_xf);
          }
          if (m_standalone_bg != null)
          {
            m_standalone_bg.enabled = true;
          }
          if (m_standalone_title_bar != null)
          {
            m_standalone_title_bar.SetActive(true);
            TextMeshProUGUI title_text = m_standalone_title_bar.GetComponentInChildren<TextMeshProUGUI>();
            if (title_text != null)
            {
              title_text.text = STANDALONE_TITLE;
            }
          }

        break;
        // Only the background and title bar are switched off; the list keeps whatever parent and
        // layout it last had, including any set by an earlier standalone call.
        case SettingsScreenContext.TABBED_INTERFACE:
          if (m_standalone_bg != null)
          {
            m_standalone_bg.enabled = false;
          }
          if (m_standalone_title_bar != null)
          {
            m_standalone_title_bar.SetActive(false);
          }
        break;
        
      }
    }
		#endregion

    #region PERCENT_STEP HELPERS
    /// <summary>
    /// Maps a fraction in 0.05 steps to a whole-percent string by testing each of the 21 steps from
    /// 0 to 1.0; for example 0.25 matches i = 5 and returns "25". Mathf.Approximately is needed
    /// because i * 0.05f seldom equals the input bit for bit. A value off the steps, such as 0.33
    /// or 1.5, returns "0".
    /// </summary>
    string convert_percent_to_percent_step(float percent)
    {
      for (int i = 0; i < 21; i++)
      {
        if (Mathf.Approximately(i * 0.05f, percent))
        {
          return (i * 5).ToString();
        }
      }

      // Default to 0, error
      return "0";
    }
		#endregion


    #region SCREEN_CONFIG_HELPERS

    /// <summary>
    /// Enables the row and makes it selectable together; set_as_not_selectable below clears both.
    /// </summary>
    void set_as_selectable(string id)
    {
      m_settings_controller.SetIsEnabledById(id, true);
      m_settings_controller.SetIsSelectableById(id, true);
    }

    void set_as_not_selectable(string id)
    {
      m_settings_controller.SetIsEnabledById(id, false);
      m_settings_controller.SetIsSelectableById(id, false);
    }

    /// <summary>
    /// Builds all rows in display order: the preset row, then an "ALL MODES" header with
    /// transmission, brake smoothing and car identifiers, then a "RACE SETTINGS" header with the
    /// race options and the three qualify rows. Each row starts at the id of the stored setting,
    /// read from the player's settings data or the game's track settings data. The list is then
    /// initialized, help_dict is filled and the help panel is refreshed.
    /// </summary>
    void init_settings_controller(ButtonInitializationSettings buttonSettings)
    {
      List<Elements.MachElements.MachVListSubDataElement> datas = new List<Elements.MachElements.MachVListSubDataElement>();

      DORNEMEX.GameState.Settings.Data player_settings = DORNEMEX.GameState.GSProxy.playerState.GetSettingsData();
      DORNEMEX.GameState.TrackSettings.Data track_settings = DORNEMEX.GameState.GSProxy.gameState.GetTrackSettingsData();

      // Add Difficulty Options
      datas.Add(Elements.MachElements.MachDataElementUtil.MakeVListSubDataElement("Difficulty Preset", "Difficulty Preset", create_difficulty_nodes(), player_settings.experience.ToString()));
      // Makes the reset prompt name the stored preset from the start.
      set_defalut_button(player_settings.experience);

      // Add Section "All Modes"
      datas.Add(Elements.MachElements.MachDataElementUtil.MakeVListCategory("ALL MODES"));

      // The all-mode options read only the first entry of perPlayerSettings.
      DORNEMEX.GameState.Settings.PerPlayerSettings perplayer = player_settings.perPlayerSettings[0];
      datas.Add(Elements.MachElements.MachDataElementUtil.MakeVListSubDataElement(
          "Transmission",
          Elements.MachElements.MachDataElementUtil.CreateBoolControlNodes(Options_MachAdjustSettingsConstants.TRANSMISSION_LABELS, true),
          perplayer.automaticTransmission.ToString()));

      datas.Add(Elements.MachElements.MachDataElementUtil.MakeVListSubDataElement(
          "Brake Smoothing",
          Elements.MachElements.MachDataElementUtil.CreateControlNodes(typeof(PhysType.ABSBraking), Options_MachAdjustSettingsConstants.ANTILOCK_BRAKES_LABELS),
          perplayer.absBraking.ToString()));

      datas.Add(Elements.MachElements.MachDataElementUtil.MakeVListSubDataElement(
          "Car Identifiers",
          Elements.MachElements.MachDataElementUtil.CreateControlNodes(typeof(DORNEMEX.GameState.Settings.CarHatSetting), Options_MachAdjustSettingsConstants.CARHAT_LABELS),
          player_settings.carHats.ToString()));

      // Add Section "Race Mode Settings"
      datas.Add(Elements.MachElements.MachDataElementUtil.MakeVListCategory("RACE SETTINGS"));



      // Career AI Factor
      List<Elements.MachElements.MachVListBasicControlNode> career_ai_factors = new List<Elements.MachElements.MachVListBasicControlNode>();
      // The career difficulty choices come from TrackSettingsConfig. The starting id is found by
      // building a node for the stored value, which works because make_control_node gives the same
      // id for a given value as the list entries have.
      IList<TrackSettingsConfig.CareerDifficultyInfo> availableCareerOptions = TrackSettingsConfig.GetAvailableCareerDifficulties();
      for (int i = 0; i < availableCareerOptions.Count; i++)
      {
        career_ai_factors.Add(make_control_node<TrackSettingsConfig.CareerDifficultyType>(availableCareerOptions[i]));
      }
      Elements.MachElements.MachVListBasicControlNode careerDifficultyOption = make_control_node(track_settings.careerDifficulty);
      datas.Add(Elements.MachElements.MachDataElementUtil.MakeVListSubDataElement(
          "Career AI Factor",
          CAREER_AI_FACTOR_LABEL,
          career_ai_factors,
          careerDifficultyOption.id));

      // Add AI Options
      List<Elements.MachElements.MachVListBasicControlNode> ai_factors = new List<Elements.MachElements.MachVListBasicControlNode>();
      IList<TrackSettingsConfig.AIFactorInfo> availableAIOptions = TrackSettingsConfig.GetAvailableAIFactors();
      for (int i = 0; i < availableAIOptions.Count; i++)
      {
        ai_factors.Add(make_control_node<TrackSettingsConfig.AIFactorType>(availableAIOptions[i]));
      }
      Elements.MachElements.MachVListBasicControlNode aiFactor = make_control_node(track_settings.aiFactor);
      // This row is shown with the AI_FACTOR_LABEL text, while the next row uses that same string
      // as its id.
      datas.Add(Elements.MachElements.MachDataElementUtil.MakeVListSubDataElement(
          "AI Factor",
          AI_FACTOR_LABEL,
          ai_factors,
          aiFactor.id));

      // The stored custom AI value, as text, is the starting id, so it must equal the id of one of
      // the nodes made from AI_CUSTOM_PAYLOADS.
      string ai_custom_s = track_settings.custom_ai.ToString();
      datas.Add(Elements.MachElements.MachDataElementUtil.MakeVListSubDataElement(
          AI_FACTOR_LABEL,
          AI_CUSTOM_LABEL,
          Elements.MachElements.MachDataElementUtil.CreateControlNodes<int>(Options_MachAdjustSettingsConstants.AI_CUSTOM_PAYLOADS),
          ai_custom_s));


      // Add Damage Options
      List<Elements.MachElements.MachVListBasicControlNode> damages = Elements.MachElements.MachDataElementUtil.CreateControlNodes(typeof(TrackSettingsConfig.DamageSettings), Options_MachAdjustSettingsConstants.DAMAGE_LABELS);
      // The NO_DAMAGE node is located by payload rather than assumed at a position, because
      // removal is done by index.
      if (DORNEMEX.GameState.GSProxy.IsCareerMode()) // Remove No Damage for career mode.
      {
        int none_damage_index = damages.FindIndex(p => (TrackSettingsConfig.DamageSettings)p.payload == TrackSettingsConfig.DamageSettings.NO_DAMAGE);
        damages.RemoveAt(none_damage_index);
      }
      // The stored damage is matched by payload. In career mode a stored NO_DAMAGE no longer has a
      // node, so FindIndex returns -1.
      int dam_control_node_index = damages.FindIndex(
          p => (TrackSettingsConfig.DamageSettings)p.payload == track_settings.damage
      );
      // Passing the index through iMax with 0 turns that -1 into 0, so the first remaining damage
      // option becomes the starting value and the index into damages stays in range.
      dam_control_node_index = DORNEMEXMath.iMax(0, dam_control_node_index);
      datas.Add(Elements.MachElements.MachDataElementUtil.MakeVListSubDataElement(
          "Damage",
          damages,
          damages[dam_control_node_index].id));


      // Add Race Length Options
      IList<TrackSettingsConfig.RaceLengthInfo> availableRaceOptions = TrackSettingsConfig.GetAvailableRaceLengths();
      List<Elements.MachElements.MachVListBasicControlNode> raceOptions = new List<Elements.MachElements.MachVListBasicControlNode>();
      for (int i = 0; i < availableRaceOptions.Count; i++)
      {
        // In career mode, options whose enum value is below 4 are left out; an option whose value
        // casts to 3 is skipped, while one that casts to 4 is kept.
        if (DORNEMEX.GameState.GSProxy.IsCareerMode() && ((int)availableRaceOptions[i].t) < 4)
          continue;

        raceOptions.Add(make_control_node<TrackSettingsConfig.RaceLengthType>(availableRaceOptions[i]));
      }
      Elements.MachElements.MachVListBasicControlNode selected_race_node = make_control_node(track_settings.raceLength);
      // A stored race length below 4 has no node in career mode, so the starting selection falls
      // back to PERCENT_4 and the starting id stays among the listed options.
      if (DORNEMEX.GameState.GSProxy.IsCareerMode() && ((int)track_settings.raceLength) < 4)
        selected_race_node = make_control_node(TrackSettingsConfig.RaceLengthType.PERCENT_4);

      datas.Add(Elements.MachElements.MachDataElementUtil.MakeVListSubDataElement(
          "Race Length",
          raceOptions,
          selected_race_node.id));



      // Add Tire Wear Options
      IList<TrackSettingsConfig.WearFactorInfo> availableWearOptions = TrackSettingsConfig.GetAvailableWearFactors();
      List<Elements.MachElements.MachVListBasicControlNode> wearOptions = new List<Elements.MachElements.MachVListBasicControlNode>();
      for (int i = 0; i < availableWearOptions.Count; i++)
      {
        wearOptions.Add(make_control_node<TrackSettingsConfig.WearFactorType>(availableWearOptions[i]));
      }
      // The starting id comes from a node built for the stored wear factor, matching the ids of
      // the nodes built from GetAvailableWearFactors.
      Elements.MachElements.MachVListBasicControlNode selected_wear_node = make_control_node(track_settings.wearFactor);
      datas.Add(Elements.MachElements.MachDataElementUtil.MakeVListSubDataElement(
          "Tire Wear / Fuel Consumption",
          wearOptions,
          selected_wear_node.id));

      // Add Player Tire Wear Options
      datas.Add(Elements.MachElements.MachDataElementUtil.MakeVListSubDataElement(
          "Player Tire Wear Rate",
          Elements.MachElements.MachDataElementUtil.CreateControlNodes(typeof(PhysType.PlayerTireWear), Options_MachAdjustSettingsConstants.PLAYER_WEAR_LABELS),
          track_settings.playerTireWear.ToString()));

      // Add Player Tire Grip Options
      datas.Add(Elements.MachElements.MachDataElementUtil.MakeVListSubDataElement(
          "Player Tire Grip Falloff",
          Elements.MachElements.MachDataElementUtil.CreateControlNodes(typeof(PhysType.PlayerTireWearGripFalloff), Options_MachAdjustSettingsConstants.PLAYER_GRIP_LABELS),
          track_settings.playerTireWearGripFalloff.ToString()));

      // Add Flag Options
      IList<TrackSettingsConfig.FlagSettingsInfo> availableFlagOptions = TrackSettingsConfig.GetAvailableFlagSettings();
      List<Elements.MachElements.MachVListBasicControlNode> flagOptions = new List<Elements.MachElements.MachVListBasicControlNode>();
      for (int i = 0; i < availableFlagOptions.Count; i++)
      {
				flagOptions.Add(make_control_node<TrackSettingsConfig.FlagSettingsType>(availableFlagOptions[i]));
      }
      // The starting id comes from a node built for the stored flag setting, the same id scheme as
      // the listed options.
      Elements.MachElements.MachVListBasicControlNode selected_flag_node = make_control_node(track_settings.flag);
      datas.Add(Elements.MachElements.MachDataElementUtil.MakeVListSubDataElement(
          "Flags",
          flagOptions,
          selected_flag_node.id));


      // Add Stages Options
      IList<TrackSettingsConfig.EnableStagesInfo> availableStageOptions = TrackSettingsConfig.GetAvailableEnableStages();
      List<Elements.MachElements.MachVListBasicControlNode> stageOptions = new List<Elements.MachElements.MachVListBasicControlNode>();
      for (int i = 0; i < availableStageOptions.Count; i++)
      {
        stageOptions.Add(make_control_node<TrackSettingsConfig.EnableStagesType>(availableStageOptions[i]));
      }
      // The starting id comes from a node built for the stored stages setting, the same id scheme
      // as the listed options.
      Elements.MachElements.MachVListBasicControlNode selected_stages_node = make_control_node(track_settings.enableStages);
      datas.Add(Elements.MachElements.MachDataElementUtil.MakeVListSubDataElement(
          "Stages",
          stageOptions,
          selected_stages_node.id));


      // Each qualify row offers only the sessions from create_session_nodes, and its starting id
      // comes from GameSettings.DetermineAppropriateSession for that mode's stored value. When
      // buttonSettings.affectsAllModes is false, all three rows display "Qualify Setting" but keep
      // their distinct ids.
      datas.Add(Elements.MachElements.MachDataElementUtil.MakeVListSubDataElement(
          "Quick Race Qualify Setting",
          buttonSettings.affectsAllModes ? "Quick Race Qualify Setting" : "Qualify Setting", 
          create_session_nodes(), 
          GameSettings.DetermineAppropriateSession(player_settings.racePracticeQualify)
          ));

      datas.Add(Elements.MachElements.MachDataElementUtil.MakeVListSubDataElement(
          "Championship Mode Qualify Setting",
          buttonSettings.affectsAllModes ? "Championship Mode Qualify Setting" : "Qualify Setting", 
          create_session_nodes(),
          GameSettings.DetermineAppropriateSession(player_settings.championshipPracticeQualify)
          ));

      datas.Add(Elements.MachElements.MachDataElementUtil.MakeVListSubDataElement(
          "Career Mode Qualify Setting",
          buttonSettings.affectsAllModes ? "Career Mode Qualify Setting" : "Qualify Setting",
          create_session_nodes(),
          GameSettings.DetermineAppropriateSession(player_settings.careerPracticeQualify)
          ));

      // The first row added, the difficulty preset, becomes the initial selection; m_anim_system
      // is passed on to the list.
      Elements.MachElements.IMachMenuButtonDisplayable firstElement = datas[0];
      string firstElementId = firstElement.GetId();
      m_settings_controller.Initialize(datas, firstElementId, m_anim_system);
      // Help entries are keyed by row id rather than by display label, because update_help_text
      // looks them up with the selected row's id.
      help_dict.Add("AI Factor", m_ai_factor_help);
      help_dict.Add("Career AI Factor", m_career_ai_factor_help);
      help_dict.Add(AI_FACTOR_LABEL, m_ai_custom_help);
      help_dict.Add("Difficulty Preset", m_difficulty_preset_help);
      help_dict.Add("Damage", m_damage_help);
      help_dict.Add("Tire Wear / Fuel Consumption", m_tire_wear_help);
      help_dict.Add("Player Tire Wear Rate", m_player_wear_help);
      help_dict.Add("Player Tire Grip Falloff", m_player_grip_help);
      help_dict.Add("Race Length", m_race_length_help);
      help_dict.Add("Flags", m_flag_help);
      help_dict.Add("Transmission", m_transmission_help);
      help_dict.Add("Brake Smoothing", m_antilock_brakes_help);
      help_dict.Add("Split Screen Sessions", m_split_screen_help);
      help_dict.Add("Championship Mode Qualify Setting", m_championship_mode_help);
      help_dict.Add("Career Mode Qualify Setting", m_career_mode_help);
      help_dict.Add("Quick Race Qualify Setting", m_qualify_settings_help);
      help_dict.Add("Stages", m_enable_stages_help);
      help_dict.Add("Car Identifiers", m_carhat_help);

      // Shows the help for the initially selected row.
      update_help_text();
    }

    /// <summary>
    /// Applies a whole GameSettings by calling each single-value setter in turn.
    /// set_difficulty_preset runs first and also updates the reset prompt text.
    /// </summary>
    void set_gamesettings(GameSettings gs)
    {
      this.set_difficulty_preset(gs.experience);
      this.set_damage(gs.damage);
      this.set_race_mode(gs.racePQR);
      this.set_championship_mode(gs.championshipPQR);
      this.set_career_mode(gs.careerPQR);
      this.set_carhats(gs.carHats);
      this.set_transmission(gs.automaticTransmission);
      this.set_abs(gs.absBraking);
      this.set_ai_level(gs.customAI);
      this.set_race_length(gs.raceLength);
      this.set_tire_wear(gs.wearFactor);
      this.set_player_tire_wear(gs.playerTireWear);
      this.set_player_tire_grip(gs.playerGrip);
      this.set_flags(gs.flagSettings);
      this.set_enable_stages(gs.stages);
      this.set_career_ai(gs.careerDifficulty);
      this.set_ai_factor(gs.aiFactor);
    }

    /// <summary>
    /// Builds a node for the factor only to get its id, then asks the list to select that id in the
    /// "AI Factor" row.
    /// </summary>
    void set_ai_factor(TrackSettingsConfig.AIFactorType factor)
    {
      Elements.MachElements.MachVListBasicControlNode aiFactor = make_control_node(factor);
      m_settings_controller.SetSubControlSelectedById("AI Factor", aiFactor.id);
    }

    /// <summary>
    /// Same id path as set_ai_factor, applied to the "Career AI Factor" row.
    /// </summary>
    void set_career_ai(TrackSettingsConfig.CareerDifficultyType factor)
    {
      Elements.MachElements.MachVListBasicControlNode careerFactor = make_control_node(factor);
      m_settings_controller.SetSubControlSelectedById("Career AI Factor", careerFactor.id);
    }
    
    /// <summary>
    /// The node built from the int, labelled with its decimal text, only supplies the id to select
    /// in the custom difficulty row.
    /// </summary>
    void set_ai_level(int ai_level)
    {
      Elements.MachElements.MachVListBasicControlNode aiPercentNode = Elements.MachElements.MachDataElementUtil.CreateControlNode(ai_level, ai_level.ToString());
      m_settings_controller.SetSubControlSelectedById(AI_FACTOR_LABEL, aiPercentNode.id);
    }

    /// <summary>
    /// Preset node ids are the enum names, as create_difficulty_nodes builds them, so the name
    /// selects the value directly; the reset prompt is updated to match.
    /// </summary>
    void set_difficulty_preset(DORNEMEX.GameState.Settings.Experience experience)
    {
      m_settings_controller.SetSubControlSelectedById("Difficulty Preset", experience.ToString());
      set_defalut_button(experience);
    }

    /// <summary>
    /// Follows the same career-mode rule as init_settings_controller: NO_DAMAGE has no node there,
    /// so it is changed to LIGHT_DAMAGE before selection. The label comes from DAMAGE_LABELS by the
    /// enum's numeric value, so that table has to be ordered by value.
    /// </summary>
    void set_damage(TrackSettingsConfig.DamageSettings damage_setting)
    {
      if (DORNEMEX.GameState.GSProxy.IsCareerMode() && damage_setting == TrackSettingsConfig.DamageSettings.NO_DAMAGE)
      {
        damage_setting = TrackSettingsConfig.DamageSettings.LIGHT_DAMAGE;
      }

      int index = (int)damage_setting;
      Elements.MachElements.MachVListBasicControlNode dam_control_node = Elements.MachElements.MachDataElementUtil.CreateControlNode(damage_setting, Options_MachAdjustSettingsConstants.DAMAGE_LABELS[index]);
      m_settings_controller.SetSubControlSelectedById("Damage", dam_control_node.id);
    }

    /// <summary>
    /// Looks up the wear info for the value and builds a node from it, so its id matches the nodes
    /// built from GetAvailableWearFactors.
    /// </summary>
    void set_tire_wear(TrackSettingsConfig.WearFactorType tire_wear)
    {
      TrackSettingsConfig.WearFactorInfo wearOption = TrackSettingsConfig.GetWearFactorInfo(tire_wear);
      Elements.MachElements.MachVListBasicControlNode wearControlNode = make_control_node<TrackSettingsConfig.WearFactorType>(wearOption);
      m_settings_controller.SetSubControlSelectedById("Tire Wear / Fuel Consumption", wearControlNode.id);
    }
    void set_player_tire_wear(PhysType.PlayerTireWear player_tire_wear)
    {
      Elements.MachElements.MachVListBasicControlNode player_wear_control_node = make_control_node(player_tire_wear);
      m_settings_controller.SetSubControlSelectedById("Player Tire Wear Rate", player_wear_control_node.id);
    }
    void set_player_tire_grip(PhysType.PlayerTireWearGripFalloff player_tire_grip)
    {
      Elements.MachElements.MachVListBasicControlNode player_grip_control_node = make_control_node(player_tire_grip);
      m_settings_controller.SetSubControlSelectedById("Player Tire Grip Falloff", player_grip_control_node.id);
    }

    /// <summary>
    /// Builds the node through GetRaceLengthInfo, giving the same id the race length list entries
    /// have.
    /// </summary>
    void set_race_length(TrackSettingsConfig.RaceLengthType race_length)
    {
      TrackSettingsConfig.RaceLengthInfo raceOption = TrackSettingsConfig.GetRaceLengthInfo(race_length);
      Elements.MachElements.MachVListBasicControlNode raceControlNode = make_control_node(raceOption);
      m_settings_controller.SetSubControlSelectedById("Race Length", raceControlNode.id);
    }


    void set_flags(TrackSettingsConfig.FlagSettingsType flag_setting)
    {
      TrackSettingsConfig.FlagSettingsInfo flag_options = TrackSettingsConfig.GetFlagSettingsInfo(flag_setting);
      Elements.MachElements.MachVListBasicControlNode flagControlNode = make_control_node(flag_options);
      m_settings_controller.SetSubControlSelectedById("Flags", flagControlNode.id);
    }

    void set_enable_stages(TrackSettingsConfig.EnableStagesType t)
    {
      TrackSettingsConfig.EnableStagesInfo stageOptions = TrackSettingsConfig.GetEnableStagesInfo(t);
      Elements.MachElements.MachVListBasicControlNode stageControlNode = make_control_node(stageOptions);
      m_settings_controller.SetSubControlSelectedById("Stages", stageControlNode.id);

    }

    /// <summary>
    /// True picks the first entry of PHYSICS_LABELS and false picks the second; only the node's id
    /// is used to select the value.
    /// </summary>
    void set_transmission(bool uses_automatic)
    {
      Elements.MachElements.MachVListBasicControlNode physNode = Elements.MachElements.MachDataElementUtil.CreateControlNode(uses_automatic, Options_MachAdjustSettingsConstants.PHYSICS_LABELS[uses_automatic ? 0 : 1]);
      m_settings_controller.SetSubControlSelectedById("Transmission", physNode.id);
    }
    /// <summary>
    /// ABS and car identifier ids are their enum names, matching the starting ids used when these
    /// rows are built.
    /// </summary>
    void set_abs(PhysType.ABSBraking abs)
    {
      m_settings_controller.SetSubControlSelectedById("Brake Smoothing", abs.ToString());
    }

    void set_carhats(DORNEMEX.GameState.Settings.CarHatSetting carhats)
    {
      m_settings_controller.SetSubControlSelectedById("Car Identifiers", carhats.ToString());
    }

    /// <summary>
    /// SESSION_SETTINGS_LABELS is indexed by the numeric mode here, but create_session_nodes
    /// indexes it by enum position; the two agree when the enum values run 0, 1, 2 and so on in
    /// order. The championship and career setters below work the same way on their own rows.
    /// </summary>
    void set_race_mode(DORNEMEX.GameState.Settings.PQRSetting mode)
    {
      Elements.MachElements.MachVListBasicControlNode modeNode = Elements.MachElements.MachDataElementUtil.CreateControlNode(mode, Options_MachAdjustSettingsConstants.SESSION_SETTINGS_LABELS[(int)mode]);
      m_settings_controller.SetSubControlSelectedById("Quick Race Qualify Setting", modeNode.id);
    }

    void set_championship_mode(DORNEMEX.GameState.Settings.PQRSetting mode)
    {
      Elements.MachElements.MachVListBasicControlNode modeNode = Elements.MachElements.MachDataElementUtil.CreateControlNode(mode, Options_MachAdjustSettingsConstants.SESSION_SETTINGS_LABELS[(int)mode]);
      m_settings_controller.SetSubControlSelectedById("Championship Mode Qualify Setting", modeNode.id);
    }

    void set_career_mode(DORNEMEX.GameState.Settings.PQRSetting mode)
    {
      Elements.MachElements.MachVListBasicControlNode modeNode = Elements.MachElements.MachDataElementUtil.CreateControlNode(mode, Options_MachAdjustSettingsConstants.SESSION_SETTINGS_LABELS[(int)mode]);
      m_settings_controller.SetSubControlSelectedById("Career Mode Qualify Setting", modeNode.id);
    }

    /// <summary>
    /// Replaces the "RACE SETTINGS" header with a new category that keeps the same id but shows the
    /// given title.
    /// </summary>
    void set_title_name(string title)
    {
      Elements.MachElements.MachVListCategory category = Elements.MachElements.MachDataElementUtil.MakeVListCategory("RACE SETTINGS", title);
      m_settings_controller.UpdateDataElement("RACE SETTINGS", category);
    }

    /// <summary>
    /// Lets other screens ask, by row id, whether a row can currently be chosen.
    /// </summary>
    bool is_option_selectable(string id)
    {
      return m_settings_controller.GetIsSelectableById(id);
    }
    void set_as_disabled(string id)
    {
      m_settings_controller.SetIsEnabledById(id, false);
      m_settings_controller.SetIsSelectableById(id, false);
    }
    void set_as_enabled(string id)
    {
      m_settings_controller.SetIsEnabledById(id, true);
      m_settings_controller.SetIsSelectableById(id, true);
    }

    /// <summary>
    /// Shows the row first, then enables it; set_as_hidden uses the reverse order, disabling before
    /// hiding, so a hidden row is not left selectable.
    /// </summary>
    void set_as_visible(string id)
    {
      m_settings_controller.SetIsVisibleById(id, true);
      set_as_enabled(id);
    }
    void set_as_hidden(string id)
    {
      set_as_disabled(id);
      m_settings_controller.SetIsVisibleById(id, false);
    }
    void show_accept_button(bool show)
    {
      if (m_accept_button != null)
      {
        m_accept_button.gameObject.SetActive(show);
      }
    }

    void show_back_button(bool show)
    {
      m_back_button.gameObject.SetActive(show);
    }

    void show_default_button(bool show)
    {
      m_default_button.gameObject.SetActive(show);
    }

    /// <summary>
    /// Writes the preset's declared enum name into the prompt, so a value declared as Standard
    /// would give "Reset to Standard Preset Defaults". Enum.GetName returns null for an undeclared
    /// value, which leaves a blank where the name goes.
    /// </summary>
    void set_defalut_button(DORNEMEX.GameState.Settings.Experience preset_selected)
    {
      string current_selection = System.Enum.GetName(typeof(DORNEMEX.GameState.Settings.Experience), preset_selected);
      m_default_button.SetButtonPromptText("Reset to " + current_selection + " Preset Defaults");
    }

    void turn_on_black_background()
    {
      if (m_black_background != null)
      {
        m_black_background.SetActive(true);
      }
    }

    /// <summary>
    /// Hides the preset row, which also disables it, then resets the scroll window so the list is
    /// laid out again without that row.
    /// </summary>
    void remove_presets()
    {
      set_as_hidden("Difficulty Preset");
      m_settings_controller.ResetScrollWindow();
    }

    /// <summary>
    /// Looks up the help for the selected row's id. The title is blank when the stored help text is
    /// empty and otherwise reads "About " plus the id, for example "About Damage"; found tells the
    /// panel whether any entry exists.
    /// </summary>
    void update_help_text()
    {
      string control_node_id = get_current_menu_selection();
      string help_text;
      string title;
      bool found = help_dict.TryGetValue(control_node_id, out help_text);
      title = help_text == string.Empty ? string.Empty : "About " + control_node_id.ToString();
      m_help_text.SetDisplay(found, title, help_text, m_anim_system);
    }

    // AMachScreenImplementtion Overrides
    protected override void mach_init()
    {
      // "Local" Messages
      m_msg_handler_registry.RegisterImmediateAction<SettingsScreenContext>("SetScreenContext", set_screen_context);
      // "InitializeButtons" builds the list, so it has to arrive before setters or getters touch
      // any row.
      m_msg_handler_registry.RegisterImmediateAction<ButtonInitializationSettings>("InitializeButtons", init_settings_controller);
      m_msg_handler_registry.RegisterImmediateAction<string>("SetTitle", set_title_name);

      // Immediate actions take plain methods; RegisterAction entries take IEnumerator methods,
      // used here for side moves and for the show and hide transitions.
      m_msg_handler_registry.RegisterImmediateAction("SelectUp", select_up);
      m_msg_handler_registry.RegisterImmediateAction("SelectDown", select_down);
			m_msg_handler_registry.RegisterAction("SelectLeft", select_left);
			m_msg_handler_registry.RegisterAction("SelectRight", select_right);


			#region COMMON_NAV_BEHAVIORS
			m_msg_handler_registry.RegisterAction("ShowMenu", show_menu);
			m_msg_handler_registry.RegisterAction("HideMenu", hide_menu);
			#endregion

      // Each "Set..." message forwards one value to the matching setter, which selects that
      // value's node in its fixed row.
      m_msg_handler_registry.RegisterImmediateAction<TrackSettingsConfig.AIFactorType>("SetAIFactor", set_ai_factor);
      m_msg_handler_registry.RegisterImmediateAction<TrackSettingsConfig.CareerDifficultyType>("SetCareerAI", set_career_ai);
      m_msg_handler_registry.RegisterImmediateAction<int>("SetAILevel", set_ai_level);
      m_msg_handler_registry.RegisterImmediateAction<TrackSettingsConfig.DamageSettings>("SetDamage", set_damage);
      m_msg_handler_registry.RegisterImmediateAction<TrackSettingsConfig.WearFactorType>("SetTireWear", set_tire_wear);
      m_msg_handler_registry.RegisterImmediateAction<PhysType.PlayerTireWear>("SetPlayerWear", set_player_tire_wear);
      m_msg_handler_registry.RegisterImmediateAction<PhysType.PlayerTireWearGripFalloff>("SetPlayerGrip", set_player_tire_grip);
      m_msg_handler_registry.RegisterImmediateAction<TrackSettingsConfig.RaceLengthType>("SetRaceLength", set_race_length);
      m_msg_handler_registry.RegisterImmediateAction<TrackSettingsConfig.FlagSettingsType>("SetFlags", set_flags);
      m_msg_handler_registry.RegisterImmediateAction<TrackSettingsConfig.EnableStagesType>("SetEnableStages", set_enable_stages);
      m_msg_handler_registry.RegisterImmediateAction<bool>("SetTransmission", set_transmission);
      m_msg_handler_registry.RegisterImmediateAction<DORNEMEX.GameState.Settings.PQRSetting>("SetRaceMode", set_race_mode);
      m_msg_handler_registry.RegisterImmediateAction<DORNEMEX.GameState.Settings.PQRSetting>("SetChampionshipMode", set_championship_mode);
      m_msg_handler_registry.RegisterImmediateAction<DORNEMEX.GameState.Settings.PQRSetting>("SetCareerMode", set_career_mode);
      m_msg_handler_registry.RegisterImmediateAction<string>("SetOptionAsDisabled", set_as_disabled);
      m_msg_handler_registry.RegisterImmediateAction<string>("SetOptionAsEnabled", set_as_enabled);
      m_msg_handler_registry.RegisterImmediateAction<string>("SetOptionAsVisible", set_as_visible);
      m_msg_handler_registry.RegisterImmediateAction<string>("SetOptionAsHidden", set_as_hidden);
      m_msg_handler_registry.RegisterImmediateAction<bool>("ShowAcceptButton", show_accept_button);
      m_msg_handler_registry.RegisterImmediateAction<bool>("ShowBackButton", show_back_button);
      m_msg_handler_registry.RegisterImmediateAction<bool>("ShowDefaultButton", show_default_button);
      m_msg_handler_registry.RegisterImmediateAction<DORNEMEX.GameState.Settings.Experience>("SetDefaultButton", set_defalut_button);
      m_msg_handler_registry.RegisterImmediateAction("TurnOnBlackBackground", turn_on_black_background);
      m_msg_handler_registry.RegisterImmediateAction("RemovePresets", remove_presets);

      m_msg_handler_registry.RegisterImmediateAction<GameSettings>("SetGameSettings", set_gamesettings);
      m_msg_handler_registry.RegisterImmediateAction<DORNEMEX.GameState.Settings.Experience>("SetDifficultyPreset", set_difficulty_preset);

      // Requests return values: most take a row id and return that row's payload as a fixed type,
      // and "GetPayloadById" returns it as an int.
      m_msg_handler_registry.RegisterRequest<string, bool>("IsOptionSelectable", is_option_selectable);

      m_msg_handler_registry.RegisterRequest<string, int>("GetPayloadById", get_int_payload_by_id);
      m_msg_handler_registry.RegisterRequest<string, bool>("GetBoolPayloadById", get_bool_payload_by_id);


      m_msg_handler_registry.RegisterRequest<DORNEMEX.GameState.Settings.Experience>("GetDifficultyPreset", get_difficulty_preset);
      m_msg_handler_registry.RegisterRequest<string, TrackSettingsConfig.DamageSettings>("GetDamagePayloadById", get_damage);
      m_msg_handler_registry.RegisterRequest<string, TrackSettingsConfig.RaceLengthType>("GetRacePayloadById", get_race_length);
      m_msg_handler_registry.RegisterRequest<string, TrackSettingsConfig.WearFactorType>("GetWearPayloadById", get_tire_wear);
      m_msg_handler_registry.RegisterRequest<string, PhysType.PlayerTireWear>("GetPlayerWearPayloadById", get_player_wear);
      m_msg_handler_registry.RegisterRequest<string, PhysType.PlayerTireWearGripFalloff>("GetPlayerGripPayloadById", get_player_grip);
      m_msg_handler_registry.RegisterRequest<string, TrackSettingsConfig.FlagSettingsType>("GetFlagPayloadById", get_flags);
      m_msg_handler_registry.RegisterRequest<string, TrackSettingsConfig.EnableStagesType>("GetEnableStages", get_enable_stages);
      m_msg_handler_registry.RegisterRequest<string, TrackSettingsConfig.AIFactorType>("GetAIFactor", get_ai_factor);
      m_msg_handler_registry.RegisterRequest<string, TrackSettingsConfig.CareerDifficultyType>("GetCareerAIFactor", get_career_ai_factor);
      m_msg_handler_registry.RegisterRequest<string, DORNEMEX.GameState.Settings.PQRSetting>("GetModeSetting", get_mode_setting);
      

      m_msg_handler_registry.RegisterRequest<GameSettings>("GetGameSettings", get_gamesettings);

      // Returns the id of the selected row, which is also the key update_help_text uses.
      m_msg_handler_registry.RegisterRequest<string>("CurrentSelection", get_current_menu_selection);
		}
    string get_current_menu_selection()
    {
      return m_settings_controller.GetCurrentSelectedID();
    }

    /// <summary>
    /// The flag is set only after the list has finished transitioning on, so the next
    /// mach_transition_off runs in full.
    /// </summary>
    System.Collections.IEnumerator show_menu()
    {
      yield return mach_transition_on();
      m_needs_to_transition_out = true;
    }

    /// <summary>
    /// After transitioning off, the flag is cleared so that later mach_transition_off calls do
    /// nothing until show_menu runs again.
    /// </summary>
    System.Collections.IEnumerator hide_menu()
    {
      yield return mach_transition_off();
      m_needs_to_transition_out = false;
    }

		protected override System.Collections.IEnumerator mach_transition_on()
		{
			// Button prompts are switched on before the list animates in.
			m_button_prompt_controller.SetActive(true);
			
			yield return m_settings_controller.TransitionOn();
		}

		protected override System.Collections.IEnumerator mach_transition_off()
		{
			// When hide_menu has already taken the screen off, the whole transition is skipped,
			// including the prompts.
			if (m_needs_to_transition_out)
			{
				m_button_prompt_controller.SetActive(false);
				yield return m_settings_controller.TransitionOff();
			}
			else
			{
				yield break;
				
			}
		}

    /// <summary>
    /// Turns a fraction into a percent string used as both id and label, with the fraction kept as
    /// the payload; 0.25 gives id and label "25".
    /// </summary>
    public static Elements.MachElements.MachVListBasicControlNode make_percent_control_node(float percent)
    {
      string s_percent = (percent * 100.0f).ToString();
      return new Elements.MachElements.MachVListBasicControlNode(s_percent, s_percent, percent);
    }

    /// <summary>
    /// The typed overloads below that take a TrackSettingsConfig value all pass through this one,
    /// so a node built for a stored value and the matching node in the option list both get
    /// p.GetId() as their id.
    /// </summary>
    public static Elements.MachElements.MachVListBasicControlNode make_control_node<T>(TrackSettingsConfig.EnumStringPair<T> p)
    {
      return new Elements.MachElements.MachVListBasicControlNode(p.GetId(), p.displayText, p.t);
    }
		
    public static Elements.MachElements.MachVListBasicControlNode make_control_node(TrackSettingsConfig.AIFactorType ai_factor)
    {
      return make_control_node<TrackSettingsConfig.AIFactorType>(TrackSettingsConfig.GetAIFactorInfo(ai_factor));
    }
		
    public static Elements.MachElements.MachVListBasicControlNode make_control_node(TrackSettingsConfig.CareerDifficultyType career_difficulty)
    {
      return make_control_node<TrackSettingsConfig.CareerDifficultyType>(TrackSettingsConfig.GetCareerDifficultyInfo(career_difficulty));
    }

    public static Elements.MachElements.MachVListBasicControlNode make_control_node(TrackSettingsConfig.WearFactorType wear_factor)
    {
      return make_control_node<TrackSettingsConfig.WearFactorType>(TrackSettingsConfig.GetWearFactorInfo(wear_factor));
    }
		/// <summary>
		/// The id is the enum name, which matches the starting id init_settings_controller gives
		/// this row; the label comes from PLAYER_WEAR_LABELS by numeric value.
		/// </summary>
		public static Elements.MachElements.MachVListBasicControlNode make_control_node(PhysType.PlayerTireWear player_wear)
		{
			string display_text = "Unknown";
			display_text = Options_MachAdjustSettingsConstants.PLAYER_WEAR_LABELS[(int)player_wear];
			return new Elements.MachElements.MachVListBasicControlNode(player_wear.ToString(), display_text, player_wear);
		}
		/// <summary>
		/// The id is the enum name, which matches the starting id init_settings_controller gives
		/// this row; the label comes from PLAYER_GRIP_LABELS by numeric value.
		/// </summary>
		public static Elements.MachElements.MachVListBasicControlNode make_control_node(PhysType.PlayerTireWearGripFalloff player_grip)
		{
			string display_text = "Unknown";
			display_text = Options_MachAdjustSettingsConstants.PLAYER_GRIP_LABELS[(int)player_grip];
			return new Elements.MachElements.MachVListBasicControlNode(player_grip.ToString(), display_text, player_grip);
		}

		public static Elements.MachElements.MachVListBasicControlNode make_control_node(TrackSettingsConfig.RaceLengthType race_length)
    {
      return make_control_node<TrackSettingsConfig.RaceLengthType>(TrackSettingsConfig.GetRaceLengthInfo(race_length));
    }

    public static Elements.MachElements.MachVListBasicControlNode make_control_node(TrackSettingsConfig.FlagSettingsType flag_settings)
    {
      return make_control_node<TrackSettingsConfig.FlagSettingsType>(TrackSettingsConfig.GetFlagSettingsInfo(flag_settings));
    }

    public static Elements.MachElements.MachVListBasicControlNode make_control_node(TrackSettingsConfig.EnableStagesType t)
    {
      return make_control_node<TrackSettingsConfig.EnableStagesType>(TrackSettingsConfig.GetEnableStagesInfo(t));
    }

    /// <summary>
    /// Makes one preset node for each declared Experience value, using its name as both id and
    /// label and the value as payload. GetValues and GetNames list the values in the same order, so
    /// enumIndex pairs each value with its name; unboxing to int in the foreach requires Experience
    /// to have int as its underlying type.
    /// </summary>
    List<Elements.MachElements.MachVListBasicControlNode> create_difficulty_nodes()
    {
      List<Elements.MachElements.MachVListBasicControlNode> nodes = new List<Elements.MachElements.MachVListBasicControlNode>();
      System.Type enumType = typeof(DORNEMEX.GameState.Settings.Experience);
      System.Array enumValues = System.Enum.GetValues(enumType);
      string[] enumArray = System.Enum.GetNames(enumType);

      int enumIndex = 0;
      foreach (int enumValueInt in enumValues)
      {
        DORNEMEX.GameState.Settings.Experience enumValue = (DORNEMEX.GameState.Settings.Experience)enumValueInt;

        nodes.Add(new Elements.MachElements.MachVListBasicControlNode(
            enumArray[enumIndex],
            enumArray[enumIndex],
            enumValue
            )
        );

        ++enumIndex;
      }

      return nodes;
    }

    /// <summary>
    /// Pairs values with names the same way as create_difficulty_nodes, but keeps only
    /// PRACTICE_QUICK_QUALIFY and QUICK_QUALIFY. Labels come from SESSION_SETTINGS_LABELS by enum
    /// position, so that table must reach at least as far as the positions of the two kept values.
    /// </summary>
    List<Elements.MachElements.MachVListBasicControlNode> create_session_nodes()
    {
      List<Elements.MachElements.MachVListBasicControlNode> nodes = new List<Elements.MachElements.MachVListBasicControlNode>();
      System.Type enumType = typeof(DORNEMEX.GameState.Settings.PQRSetting);
      System.Array enumValues = System.Enum.GetValues(enumType);
      string[] enumArray = System.Enum.GetNames(enumType);

      int enumIndex = 0;
      foreach (int enumValueInt in enumValues)
      {
        DORNEMEX.GameState.Settings.PQRSetting enumValue = (DORNEMEX.GameState.Settings.PQRSetting)enumValueInt;

        if (enumValue == DORNEMEX.GameState.Settings.PQRSetting.PRACTICE_QUICK_QUALIFY ||
            enumValue == DORNEMEX.GameState.Settings.PQRSetting.QUICK_QUALIFY)
        {
          nodes.Add(new Elements.MachElements.MachVListBasicControlNode(
              enumArray[enumIndex],
              Options_MachAdjustSettingsConstants.SESSION_SETTINGS_LABELS[enumIndex],
              enumValue
              )
          );
        }
        

        ++enumIndex;
      }

      return nodes;
    }

    /// <summary>
    /// A value at or past LeagueType.MAX gives a fixed "BASE_START" node labelled "Default Start"
    /// with MAX as its payload. Any other league is looked up through the league manager, and its
    /// short name serves as both id and label.
    /// </summary>
    public static Elements.MachElements.MachVListBasicControlNode make_control_node(LeagueType lt)
    {
      if (lt >= LeagueType.MAX)
      {
        return new Elements.MachElements.MachVListBasicControlNode(
            "BASE_START",
            "Default Start",
            LeagueType.MAX
        );
      }

      ILeagueInfo info = DORNEMEX.Types.InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetLeagueInfo(lt);


      return new Elements.MachElements.MachVListBasicControlNode(
          info.shortName,
          info.shortName,
          lt
      );
    }
    #endregion
  }
} // namespace DORNEMEX.UI.Screens.Options_MachAdjustSettings
