/*
 * Lets the player pick one of four experience levels (Casual, Normal, Hard, Expert) from a
 * horizontal card list, and fills a table with the default settings that level would produce. The
 * handler drives the screen only through named messages. On init it sends "InitializeButtons" with
 * the experience to preselect. Each frame it turns LEFT/RIGHT input into
 * "SelectLeft"/"SelectRight", which move the list and rebuild the table. On accept it asks
 * "GetSelection" and converts the Experience into a ReturnValue; on cancel it returns EXIT. The
 * list controller is initialized only in init_buttons, so the selection messages depend on
 * "InitializeButtons" having run first.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using static DORNEMEX.GameState.Settings;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.ElementControllers;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.Screens.Options_DrivingSettings;
using DORNEMEX.UI.Screens.Options_MachAdjustSettings;

namespace DORNEMEX.UI.Screens.Options_MachDifficultySelection
{
    public class Options_MachDifficultySelection : AMachScreen
    {
        /// <summary>
        /// Holds the selection state; the screen reads the current choice only by asking this
        /// controller for the selected card's payload.
        /// </summary>
        [SerializeField] private MachExperienceHorizontalListController m_list_controller;
        [SerializeField] private MachExperienceListDisplayElement m_button_prefab;
        [SerializeField] private Transform m_button_attach_point;
        [SerializeField] private Sprite m_casual_logo;
        [SerializeField] private Sprite m_normal_logo;
        [SerializeField] private Sprite m_hard_logo;
        [SerializeField] private Sprite m_expert_logo;

        /// <summary>
        /// Every image here is recoloured to the selected difficulty's colour each time the table
        /// is rebuilt.
        /// </summary>
        [SerializeField] private Image[] m_title_bars;

        [SerializeField] private TextMeshProUGUI m_transmission;
        [SerializeField] private TextMeshProUGUI m_anti_lock_brakes;
        [SerializeField] private TextMeshProUGUI m_car_hats;
        [SerializeField] private TextMeshProUGUI m_ai_difficulty;
        [SerializeField] private TextMeshProUGUI m_damage;
        [SerializeField] private TextMeshProUGUI m_race_length;
        [SerializeField] private TextMeshProUGUI m_tire_wear;
        [SerializeField] private TextMeshProUGUI m_flags;
        [SerializeField] private TextMeshProUGUI m_stages;
        [SerializeField] private TextMeshProUGUI m_qualify;

        [SerializeField] private TextMeshProUGUI m_driving_aids_title;
        /// <summary>
        /// update_data_table writes indices 0 to 5 of both this array and m_driving_aid_val, so
        /// each needs at least six entries.
        /// </summary>
        [SerializeField] private TextMeshProUGUI[] m_driving_aid_label;
        [SerializeField] private TextMeshProUGUI[] m_driving_aid_val;

        [SerializeField] private TextMeshProUGUI m_skill_range;
        [SerializeField] private TextMeshProUGUI m_stability;
        [SerializeField] private TextMeshProUGUI m_recovery;
        [SerializeField] private TextMeshProUGUI m_starting_grid_spread;
        [SerializeField] private TextMeshProUGUI m_mechanical_failures;
        [SerializeField] private TextMeshProUGUI m_impact_forces;
        [SerializeField] private TextMeshProUGUI m_draft_partners_enabled;

        /// <summary>
        /// Display instances created for the list; they are added here but not read anywhere else
        /// in this class.
        /// </summary>
        List<MachExperienceListDisplayElement> m_visual_list;
        /// <summary>
        /// The four cards passed to the controller, always in the order Casual, Normal, Hard,
        /// Expert; init_buttons relies on that order to pick the starting id by index.
        /// </summary>
        List<MachExperienceListDataElement> data_list;

        /// <summary>
        /// Moves the selection, then rebuilds the table so it describes the newly highlighted card.
        /// </summary>
        private void select_left()
        {
            m_list_controller.SelectLeft();
            update_data_table();
        }

        private void select_right()
        {
            m_list_controller.SelectRight();
            update_data_table();
        }

        /// <summary>
        /// Coroutine action: yielding the controller's Interact makes the caller wait until that
        /// interaction finishes.
        /// </summary>
        IEnumerator on_interact()
        {
            yield return m_list_controller.Interact();
        }

        /// <summary>
        /// Returns the Experience payload attached in make_experience_card_data, so the result
        /// comes from the card itself rather than from its position.
        /// </summary>
        Experience get_selection()
        {
            return m_list_controller.GetSelectedPayload<Experience>();
        }

        /// <summary>
        /// The card title comes from the enum name, e.g. Experience.Hard gives "Hard". The second
        /// text is empty, and the Experience is stored as the payload.
        /// </summary>
        MachExperienceListDataElement make_experience_card_data(Sprite difficulty_icon, string title, Experience payload)
        {
            var element = new MachExperienceListDataElement(title, String.Empty, difficulty_icon);
            element.SetPayload<Experience>(payload);

            return element;
        }

        /// <summary>
        /// Each instance is parented under the attach point and reset to the local origin at unit
        /// scale, so it sits in the attach point's frame whatever the prefab's own transform was.
        /// </summary>
        MachExperienceListDisplayElement make_visual_element()
        {
            var display = Instantiate(m_button_prefab);
            display.transform.SetParent(m_button_attach_point);
            display.transform.localPosition = Vector3.zero;
            display.transform.localScale = Vector3.one;

            return display;
        }

        /// <summary>
        /// Both lists are replaced on every call, so each call builds a fresh set of cards and
        /// display elements.
        /// </summary>
        private void init_buttons(Experience exp)
        {
            m_visual_list = new List<MachExperienceListDisplayElement>();
            data_list = new List<MachExperienceListDataElement>();

            data_list.Add(make_experience_card_data(m_casual_logo, Experience.Casual.ToString(), Experience.Casual));
            data_list.Add(make_experience_card_data(m_normal_logo, Experience.Normal.ToString(), Experience.Normal));
            data_list.Add(make_experience_card_data(m_hard_logo, Experience.Hard.ToString(), Experience.Hard));
            data_list.Add(make_experience_card_data(m_expert_logo, Experience.Expert.ToString(), Experience.Expert));

            // Starts at zero because the list was just reset, and creates one display per card up
            // to the controller's visible size. For example, a visible size of 3 with 4 cards
            // gives 3 display elements.
            for (int i = m_visual_list.Count; i < data_list.Count; i++)
            {
                if (i >= m_list_controller.GetVisibleListSize())
                {
                    break;
                }
                m_visual_list.Add(make_visual_element());
            }

            // Normal (index 1) is the fallback. Casual, Hard and Expert map to indices 0, 2 and 3,
            // and any other value stays on Normal.
            string id = data_list[1].GetId();
            if (exp == Experience.Casual)
            {
                id = data_list[0].GetId();
            }
            else if (exp == Experience.Hard)
            {
                id = data_list[2].GetId();
            }
            else if (exp == Experience.Expert)
            {
                id = data_list[3].GetId();
            }
            // The table is refreshed after Initialize so that it reflects the preselected card.
            m_list_controller.Initialize(data_list, id, m_anim_system);

            update_data_table();
        }

        /// <summary>
        /// Builds everything for the selected experience from default factories and freshly made
        /// patch objects: the Settings defaults, Day1 defaults and a reset Day3. It then derives
        /// driving settings and track defaults from these, so the table shows what choosing that
        /// level would give.
        /// </summary>
        private void update_data_table()
        {
            var exp = get_selection();
            var settings = Defaults.MakeDefaults(exp);
            var day1 = new GameState.SettingsAddenda.Day1PatchData();
            day1.SetDefaults(exp);
            var day3 = new GameState.SettingsAddenda.Day3PatchData();
            day3.Reset();
            var ds = DrivingSettings.GetDrivingSettingsFromSettings(settings, day1, day3);
            var track_settings = GameState.TrackSettingsDefaults.MakeDefaults(exp);

            // Starts as the easy colour, so Casual and any unmatched value use it.
            Color color = MachStyleSupplier.difficultyEasyColor;
            if (exp == Experience.Normal)
            {
                color = MachStyleSupplier.difficultyNormalColor;
            }
            else if (exp == Experience.Hard)
            {
                color = MachStyleSupplier.difficultyHardColor;
            }
            else if (exp == Experience.Expert)
            {
                color = MachStyleSupplier.difficultyExpertColor;
            }

            for (int i = 0; i < m_title_bars.Length; i++)
            {
                m_title_bars[i].color = color;
            }

            // Only the first entry of the per-player settings is shown.
            var perPlayerSetting = settings.perPlayerSettings[0];
            // Most label arrays below are indexed directly by an enum value or a bool (true gives
            // index 0), so each array's order must match its enum.
            m_transmission.text = Options_MachAdjustSettingsConstants.TRANSMISSION_LABELS[perPlayerSetting.automaticTransmission ? 0 : 1];
            m_anti_lock_brakes.text = Options_MachAdjustSettingsConstants.ANTILOCK_BRAKES_LABELS[(int)perPlayerSetting.absBraking];

            m_car_hats.text = Options_MachAdjustSettingsConstants.CARHAT_LABELS[(int)settings.carHats];

            var ais = TrackSettingsConfig.GetAvailableAIFactors();
            // A CUSTOM AI factor also gets its custom value appended in parentheses after the
            // display text.
            m_ai_difficulty.text = ais[(int)track_settings.aiFactor].displayText;
            if (track_settings.aiFactor == TrackSettingsConfig.AIFactorType.CUSTOM)
            {
                m_ai_difficulty.text += " (" + track_settings.custom_ai + ")";
            }

            m_damage.text = Options_MachAdjustSettingsConstants.DAMAGE_LABELS[(int)track_settings.damage];

            // Race lengths are matched by value rather than by index. If no entry matches, the
            // text keeps whatever it showed before.
            var raceLengths = TrackSettingsConfig.GetAvailableRaceLengths();
            for (int i = 0; i < raceLengths.Count; i++)
            {
                if (raceLengths[i].t == track_settings.raceLength)
                {
                    m_race_length.text = raceLengths[i].displayText;
                }
            }

            var wears = TrackSettingsConfig.GetAvailableWearFactors();
            m_tire_wear.text = wears[(int)track_settings.wearFactor].displayText;

            var flags = TrackSettingsConfig.GetAvailableFlagSettings();
            m_flags.text = flags[(int)track_settings.flag].displayText;

            var stages = TrackSettingsConfig.GetAvailableEnableStages();
            m_stages.text = stages[(int)track_settings.enableStages].displayText;

            m_qualify.text = Options_MachAdjustSettingsConstants.SESSION_SETTINGS_LABELS[(int)settings.racePracticeQualify];

            m_driving_aids_title.text = "DRIVING AIDS - " + VSDrivingAids.GetPresetFriendlyName(ds.drivingAidPreset);
            // The driving aids 0 to 5 are cast from the loop index; each value is read from the
            // derived preset and converted to percent-step text.
            for (int i = 0; i < 6; i++)
            {
                m_driving_aid_label[i].text = VSDrivingAids.GetDrivingAidFriendlyName((VSDrivingAids.DrivingAid)i);
                m_driving_aid_val[i].text = DrivingSettings.ConvertPercentToPercentStep(VSDrivingAids.GetDrivingAid(ds.drivingAidPreset, (VSDrivingAids.DrivingAid)i));
            }

            m_skill_range.text = Options_DrivingSettingsConstants.SKILL_RANGE_LABELS[(int)ds.aiPackSpread];
            m_stability.text = Options_DrivingSettingsConstants.STABILITY_LABELS[(int)ds.aiStability];
            m_recovery.text = Options_DrivingSettingsConstants.RECOVERY_LABELS[(int)ds.aiRecovery];
            m_starting_grid_spread.text = Options_DrivingSettingsConstants.STARTING_GRID_SPREAD_LABELS[(int)ds.aiStartingGridSpread];
            m_mechanical_failures.text = Options_DrivingSettingsConstants.MECHANICAL_FAILURES_LABELS[(int)ds.aiMechanicalFailures];
            m_impact_forces.text = Options_DrivingSettingsConstants.IMPACT_FORCES_LABELS[(int)ds.aiImpactForces];
            m_draft_partners_enabled.text = Options_DrivingSettingsConstants.ENABLED_LABELS[ds.aiDraftPartnersEnabled ? 0 : 1];
        }

        /// <summary>
        /// These message names must match the strings the handler sends exactly.
        /// "InitializeButtons" takes an Experience argument, "GetSelection" is a request that
        /// returns a value, and "OnInteract" is registered as a coroutine action.
        /// </summary>
        protected override void mach_init()
        {
            m_msg_handler_registry.RegisterImmediateAction<Experience>("InitializeButtons", init_buttons);
            m_msg_handler_registry.RegisterImmediateAction("SelectLeft", select_left);
            m_msg_handler_registry.RegisterImmediateAction("SelectRight", select_right);
            m_msg_handler_registry.RegisterAction("OnInteract", on_interact);
            m_msg_handler_registry.RegisterRequest<Experience>("GetSelection", get_selection);
        }
    }

    /// <summary>
    /// Result of the difficulty screen: the exit action plus the chosen level, or EXIT on cancel.
    /// </summary>
    public class Options_MachDifficultySelectionReturn : HandlerReturn
    {
        public enum ReturnValue
        {
            CASUAL,
            NORMAL,
            HARD,
            EXPERT,
            CUSTOM,
            EXIT
        }
        public ReturnValue selection;

        public Options_MachDifficultySelectionReturn(HandlerAction action_to_exit) : base(action_to_exit) { }
    }

    public class Options_MachDifficultySelectionHandler : AMachScreenHandler<Options_MachDifficultySelectionReturn>
    {
        /// <summary>
        /// Experience to preselect; Normal until the constructor overwrites it.
        /// </summary>
        private Experience m_diff_to_init = Experience.Normal;

        public Options_MachDifficultySelectionHandler(HandlerAction action_to_enter, Experience diff_selected) :
            base(typeof(Options_MachDifficultySelection).ToString(), action_to_enter)
        {
            m_diff_to_init = diff_selected;
        }

        /// <summary>
        /// Base initialization runs before the screen is sent "InitializeButtons" with the stored
        /// experience.
        /// </summary>
        protected override void mach_init()
        {
            base.mach_init();
            m_screen.DoImmediateAction<Experience>("InitializeButtons", m_diff_to_init);
        }

        /// <summary>
        /// Polls input once per frame until cancel or accept. LEFT and RIGHT can both fire in the
        /// same frame. If cancel and accept arrive together, accept's return value is set last and
        /// replaces cancel's.
        /// </summary>
        protected override IEnumerator mach_update()
        {
            bool m_should_exit = false;
            while (m_should_exit == false)
            {
                if (m_input_state.LEFT == true)
                {
                    m_screen.DoImmediateAction("SelectLeft");
                }

                if (m_input_state.RIGHT == true)
                {
                    m_screen.DoImmediateAction("SelectRight");
                }

                if (m_input_state.CANCEL_BTN == true)
                {
                    var ret = new Options_MachDifficultySelectionReturn(HandlerAction.HA_BACK_ALT);
                    ret.selection = Options_MachDifficultySelectionReturn.ReturnValue.EXIT;
                    SetReturnValue(ret);
                    m_should_exit = true;
                }

                if (m_input_state.ACCEPT_BTN == true)
                {
                    var ret = new Options_MachDifficultySelectionReturn(HandlerAction.HA_ACCEPT);

                    // The selection is read back from the screen at the moment of accept, so it
                    // matches the card last moved to.
                    var selection = m_screen.GetValue<Experience>("GetSelection");
                    switch (selection)
                    {
                        case Experience.Casual: ret.selection = Options_MachDifficultySelectionReturn.ReturnValue.CASUAL; break;
                        case Experience.Normal: ret.selection = Options_MachDifficultySelectionReturn.ReturnValue.NORMAL; break;
                        case Experience.Hard: ret.selection = Options_MachDifficultySelectionReturn.ReturnValue.HARD; break;
                        case Experience.Expert: ret.selection = Options_MachDifficultySelectionReturn.ReturnValue.EXPERT; break;
                    }
                    SetReturnValue(ret);
                    m_should_exit = true;

                }

                yield return null;
            }

            yield break;
        }

        /// <summary>
        /// Exit value carries HA_EXIT and leaves selection at its field default.
        /// </summary>
        public override Options_MachDifficultySelectionReturn GetExitValue()
        {
            return new Options_MachDifficultySelectionReturn(HandlerAction.HA_EXIT);
        }
    }

}
