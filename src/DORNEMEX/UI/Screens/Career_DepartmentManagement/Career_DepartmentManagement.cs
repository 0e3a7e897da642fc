using UnityEngine;
using System.Collections;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.Elements.MachElements;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;
using DORNEMEX.Utility;
using DORNEMEX.UI.ElementControllers.MachElementControllers;

namespace DORNEMEX.UI.Screens.Career_DepartmentManagement
{
    /// <summary>
    /// This screen handles all department upgrades that can be purchased and also displays
    /// the wallet of the player
    /// </summary>
    public class Career_DepartmentManagement : MachUI.AMachScreen
    {
        [SerializeField]
        private TextMeshProUGUI m_wallet_text;

        /// <summary>
        /// Owns the five department rows. Row selection, left and right value changes and the
        /// payload queries all go through this controller, so the screen itself keeps no copy of
        /// the chosen levels.
        /// </summary>
        [SerializeField]
        private DepartmentHorizontalListController m_department_controller;

        [SerializeField]
        private TextMeshProUGUI m_description_title;

        [SerializeField]
        private TextMeshProUGUI m_description_text;

        [SerializeField]
        private TextMeshProUGUI m_engine_cost_text;

        [SerializeField]
        private TextMeshProUGUI m_aero_cost_text;

        [SerializeField]
        private TextMeshProUGUI m_suspension_cost_text;

        [SerializeField]
        private TextMeshProUGUI m_pit_speed_cost_text;

        [SerializeField]
        private TextMeshProUGUI m_pit_accuracy_cost_text;

        [SerializeField]
        private GameObject m_pit_duration_display;

        /// <summary>
        /// Played through m_anim_system as a decoration, using the Appear or Disappear name,
        /// whenever the pit-crew display needs to change between shown and hidden.
        /// </summary>
        [SerializeField]
        private Animator m_pit_duration_display_animator;

        /// <summary>
        /// Tinted with the pit-crew colour in mach_init. It gets its full four-value range from
        /// update_description, and update_pit_range later moves only its lowest and highest marks.
        /// </summary>
        [SerializeField]
        private FillRangeBar m_pit_duration_bar;

        [SerializeField]
        private TextMeshProUGUI m_total_cost_text;

        /// <summary>
        /// Recoloured by update_cost_description to signal whether the wallet covers the total
        /// cost.
        /// </summary>
        [SerializeField]
        private Image m_total_background;

        [SerializeField]
        private MUI_ButtonPrompt m_purchase_button;

        private const string ANIM_PIT_DURATION_TRANSITION_ON = "Appear";
        private const string ANIM_PIT_DURATION_TRANSITION_OFF = "Disappear";

        /// <summary>
        /// Lets the first InitializeButtons message build the list, while every later message only
        /// refreshes the existing rows through update_menu.
        /// </summary>
        private bool m_menu_has_been_initialized = false;
        /// <summary>
        /// Records the display state that was last animated, so Appear or Disappear plays only on
        /// an actual change and never twice in a row.
        /// </summary>
        private bool pit_duration_display_on = false;

        /// <summary>
        /// Hooks every message this screen answers into the handler registry. SelectUp and
        /// SelectDown hand back enumerators, so they go through RegisterAction. Left, right and the
        /// data updates are plain methods registered as immediate actions. The Get requests return
        /// the row payloads or the selected row id to the caller.
        /// </summary>
        protected override void mach_init()
        {
            m_pit_duration_bar.SetFillColor(MachStyleSupplier.pitCrewDepartmentColor);
            m_pit_duration_bar.SetLabel("sec");

            m_msg_handler_registry.RegisterAction("SelectUp", select_up);
            m_msg_handler_registry.RegisterAction("SelectDown", select_down);
            
            m_msg_handler_registry.RegisterImmediateAction("SelectLeft", select_left);
            m_msg_handler_registry.RegisterImmediateAction("SelectRight", select_right);

            m_msg_handler_registry.RegisterImmediateAction<AllDepartmentInfo>("InitializeButtons", initialize_menu);
            m_msg_handler_registry.RegisterImmediateAction<DescriptionDisplayInfo>("UpdateDescription", update_description);
            m_msg_handler_registry.RegisterImmediateAction<DescriptionDisplayInfo>("UpdatePitRange", update_pit_range);
            m_msg_handler_registry.RegisterImmediateAction<CostDisplay>("UpdateCost", update_cost_description);
            m_msg_handler_registry.RegisterImmediateAction<bool>("ShowPurchaseButton", show_purchase_button);
            m_msg_handler_registry.RegisterImmediateAction<int>("SetWallet", set_wallet_value);

            m_msg_handler_registry.RegisterRequest<int>("GetAeroValue", get_aero_value);
            m_msg_handler_registry.RegisterRequest<int>("GetEngineValue", get_engine_value);
            m_msg_handler_registry.RegisterRequest<int>("GetSuspensionValue", get_suspension_value);
            m_msg_handler_registry.RegisterRequest<int>("GetSpeedValue", get_speed_value);
            m_msg_handler_registry.RegisterRequest<int>("GetAccuracyValue", get_accuracy_value);
            m_msg_handler_registry.RegisterRequest<string>("GetSelectedDepartment", get_selected_department);
        }


        /// <summary>
        /// Builds the five rows in a fixed order (engine, aero, suspension, pit speed, pit
        /// accuracy) and gives them positions 0 to 4. Each row's selected id is the first entry's
        /// level as a string, which matches the id create_control_node gives that entry. Each list
        /// therefore needs at least one entry, or the [0] index throws. For example,
        /// engineDepartment [(2,5),(3,5)] gives nodes "2" and "3", each with value 5, and "2" is
        /// selected. The two pit rows pass hasPitCrew, so they are hidden when there is no pit
        /// crew.
        /// </summary>
        private List<MachVListSubTrainingDataElement> make_data_elements(AllDepartmentInfo departments)
        {
            List<MachVListSubTrainingDataElement> all_data = new List<MachVListSubTrainingDataElement>()
            {
                make_v_list_sub_training_data_element(DeptManageConstants.ENGINE_ID, 0, 0, create_department_control_nodes(departments.engineDepartment), departments.engineDepartment[0].level.ToString()),
                make_v_list_sub_training_data_element(DeptManageConstants.AERO_ID, 1, 0, create_department_control_nodes(departments.aeroDepartment), departments.aeroDepartment[0].level.ToString()),
                make_v_list_sub_training_data_element(DeptManageConstants.SUSP_ID, 2, 0, create_department_control_nodes(departments.suspensionDepartment), departments.suspensionDepartment[0].level.ToString()),
                make_v_list_sub_training_data_element(DeptManageConstants.SPEED_ID, 3, 0, create_department_control_nodes(departments.pitSpeed), departments.pitSpeed[0].level.ToString(), departments.hasPitCrew),
                make_v_list_sub_training_data_element(DeptManageConstants.ACCURACY_ID, 4, 0, create_department_control_nodes(departments.pitAccuracy), departments.pitAccuracy[0].level.ToString(), departments.hasPitCrew)
            };

            return all_data;
        }

        /// <summary>
        /// The first call initialises the controller with ENGINE selected and animates the pit
        /// display to match hasPitCrew. Later calls only replace row data. After that, the pit
        /// display is switched by update_description.
        /// </summary>
        private void initialize_menu(AllDepartmentInfo departments)
        {
            if (m_menu_has_been_initialized)
            {
                update_menu(departments);
                return;
            }

            List<MachVListSubTrainingDataElement> all_data = make_data_elements(departments);

            // The literal matches DeptManageConstants.ENGINE_ID, so the engine row starts out
            // selected.
            m_department_controller.Initialize(all_data, "ENGINE", m_anim_system);
            activate_pit_crew_displays(departments.hasPitCrew);

            m_menu_has_been_initialized = true;
        }

        /// <summary>
        /// Rebuilds all five rows from the new data and swaps each one into the controller by its
        /// id, leaving the controller set up from the first initialisation in place.
        /// </summary>
        private void update_menu(AllDepartmentInfo departments)
        {
            List<MachVListSubTrainingDataElement> all_data = make_data_elements(departments);

            foreach (MachVListSubTrainingDataElement department in all_data)
            {
                m_department_controller.UpdateDataElement(department.GetId(), department);
            }
        }

        /// <summary>
        /// Both branches check the tracked state, so calling this again with the same value plays
        /// nothing.
        /// </summary>
        private void activate_pit_crew_displays(bool show)
        {
            if(show && !pit_duration_display_on)
            {
                DORNEMEXAnimator pit_duration = new DORNEMEXAnimator(m_pit_duration_display_animator, ANIM_PIT_DURATION_TRANSITION_ON);
                m_anim_system.PlayDecoration(pit_duration);

                pit_duration_display_on = true;
            }

            if(!show && pit_duration_display_on)
            {
                DORNEMEXAnimator pit_duration = new DORNEMEXAnimator(m_pit_duration_display_animator, ANIM_PIT_DURATION_TRANSITION_OFF);
                m_anim_system.PlayDecoration(pit_duration);

                pit_duration_display_on = false;
            }
        }

        /// <summary>
        /// Passes the controller's enumerator outward, so whatever runs this registered action can
        /// wait until the move has finished.
        /// </summary>
        private IEnumerator select_up()
        {
            yield return m_department_controller.SelectUp();
        }

        private IEnumerator select_down()
        {
            yield return m_department_controller.SelectDown();
        }

        private void select_left()
        {
            m_department_controller.SelectLeft();
        }

        private void select_right()
        {
            m_department_controller.SelectRight();
        }

        /// <summary>
        /// The department list runs its own transition before the base screen transition.
        /// mach_transition_off keeps the same order on the way out.
        /// </summary>
        protected override IEnumerator mach_transition_on()
        {
            yield return m_department_controller.TransitionOn();
            yield return base.mach_transition_on();
        }

        protected override IEnumerator mach_transition_off()
        {
            yield return m_department_controller.TransitionOff();
            yield return base.mach_transition_off();
        }

        /// <summary>
        /// Formats the amount with StringUtil.MakeCashString, the same formatter used for every
        /// cost label.
        /// </summary>
        private void set_wallet_value(int amount)
        {
            m_wallet_text.text = StringUtil.MakeCashString(amount);
        }

        /// <summary>
        /// Returns the payload the controller holds for the AERO row. The payloads placed in rows
        /// are the level ints set by create_control_node. The four getters below work the same way
        /// for their own row ids.
        /// </summary>
        private int get_aero_value()
        {
            return m_department_controller.GetPayloadById<int>(DeptManageConstants.AERO_ID);
        }

        private int get_engine_value()
        {
            return m_department_controller.GetPayloadById<int>(DeptManageConstants.ENGINE_ID);
        }

        private int get_suspension_value()
        {
            return m_department_controller.GetPayloadById<int>(DeptManageConstants.SUSP_ID);
        }

        private int get_speed_value()
        {
            return m_department_controller.GetPayloadById<int>(DeptManageConstants.SPEED_ID);
        }

        private int get_accuracy_value()
        {
            return m_department_controller.GetPayloadById<int>(DeptManageConstants.ACCURACY_ID);
        }


        /// <summary>
        /// Returns the id of the currently selected row. It is expected to be one of the
        /// DeptManageConstants ids that make_data_elements assigns.
        /// </summary>
        private string get_selected_department()
        {
            return m_department_controller.GetCurrentSelectedID();
        }

        private void show_purchase_button(bool show)
        {
            m_purchase_button.gameObject.SetActive(show);
        }

        /// <summary>
        /// Sets the text and animates the pit display in or out to follow showPitRange. The bar
        /// gets new values only when the range is shown, so a hidden bar keeps its old values.
        /// </summary>
        private void update_description(DescriptionDisplayInfo description_info)
        {
            m_description_title.text = description_info.title;
            m_description_text.text = description_info.bodyText;
            activate_pit_crew_displays(description_info.showPitRange);

            if(description_info.showPitRange)
            {
                m_pit_duration_bar.SetFillBar(description_info.lowestTime, description_info.highestTime, description_info.minTime, description_info.maxTime);
            }
        }

        /// <summary>
        /// Unlike update_description, this switches the bar's own GameObject rather than animating
        /// the display around it. It moves only the lowest and highest marks, so the min and max
        /// from the last SetFillBar call still apply.
        /// </summary>
        private void update_pit_range(DescriptionDisplayInfo description_info)
        {
            m_pit_duration_bar.gameObject.SetActive(description_info.showPitRange);

            if(description_info.showPitRange)
            {
                m_pit_duration_bar.UpdateFillBar(description_info.lowestTime, description_info.highestTime);
            }
        }

        /// <summary>
        /// A negative total hides the total label, although its text is still written. The
        /// background turns to maxStatColor only when the wallet is strictly less than the cost.
        /// For example, wallet 500 and cost 800 gives maxStatColor, while wallet 800 and cost 800
        /// gives modeTopBarCareerColor.
        /// </summary>
        private void update_cost_description(CostDisplay cost_info)
        {
            m_total_cost_text.gameObject.SetActive(cost_info.cost >= 0);
            m_engine_cost_text.text = StringUtil.MakeCashString(cost_info.engineCost);
            m_aero_cost_text.text = StringUtil.MakeCashString(cost_info.aeroCost);
            m_suspension_cost_text.text = StringUtil.MakeCashString(cost_info.suspensionCost);
            m_pit_speed_cost_text.text = StringUtil.MakeCashString(cost_info.speedCost);
            m_pit_accuracy_cost_text.text = StringUtil.MakeCashString(cost_info.accuracyCost);
            m_total_cost_text.text = StringUtil.MakeCashString(cost_info.cost);
            m_total_background.color = cost_info.wallet < cost_info.cost ? MachStyleSupplier.maxStatColor : MachStyleSupplier.modeTopBarCareerColor;
        }


        /// <summary>
        /// The id is passed as both of the first two constructor arguments, and show is passed
        /// twice, so hiding a row applies to both flags together. Callers pass the row position as
        /// int_value and 0 as int_2_value.
        /// </summary>
        private MachVListSubTrainingDataElement make_v_list_sub_training_data_element(string id, int int_value, int int_2_value, List<MachVListIntControlNode> values, string selected_id, bool show = true)
        {
            MachVListSubTrainingDataElement new_data = new MachVListSubTrainingDataElement(id, id, int_value, int_2_value, values, show, show, true, selected_id);

            return new_data;
        }

        /// <summary>
        /// Makes one node per entry, in list order. An empty list gives an empty node list.
        /// </summary>
        private List<MachVListIntControlNode> create_department_control_nodes(List<LevelMaxCombo> level_max_combos)
        {
            List<MachVListIntControlNode> all_nodes = new List<MachVListIntControlNode>();

            for(int level_index = 0; level_index < level_max_combos.Count; ++level_index)
            {
                all_nodes.Add(create_control_node(level_max_combos[level_index].level, level_max_combos[level_index].max));
            }

            return all_nodes;
        }

        /// <summary>
        /// The node id is payload.ToString() and the payload itself is stored. With a level of 3
        /// and a max of 5, this gives id "3", value 5 and payload 3.
        /// </summary>
        private MachVListIntControlNode create_control_node<TPayload>(TPayload payload, int value)
        {
            MachVListIntControlNode new_node = new MachVListIntControlNode(payload.ToString(), value, payload);

            return new_node;
        }
    }

    /// <summary>
    /// Row ids shared by make_data_elements, the payload getters and the selected-department
    /// request.
    /// </summary>
    public class DeptManageConstants
    {
        public const string AERO_ID = "AERO";
        public const string ENGINE_ID = "ENGINE";
        public const string SUSP_ID = "SUSP";
        public const string SPEED_ID = "SPEED";
        public const string ACCURACY_ID = "ACCURACY";
    }

    /// <summary>
    /// Each list must hold at least one entry, because make_data_elements reads element [0] of each
    /// one to pick the row's starting selection. hasPitCrew sets whether the two pit rows are
    /// shown.
    /// </summary>
    public class AllDepartmentInfo
    {
        public bool hasPitCrew;
        public List<LevelMaxCombo> aeroDepartment;
        public List<LevelMaxCombo> engineDepartment;
        public List<LevelMaxCombo> suspensionDepartment;
        public List<LevelMaxCombo> pitSpeed;
        public List<LevelMaxCombo> pitAccuracy;

        public AllDepartmentInfo(bool has_pit_crew, List<LevelMaxCombo> aero_department, List<LevelMaxCombo> engine_department, List<LevelMaxCombo> suspension_department, List<LevelMaxCombo> pit_speed, List<LevelMaxCombo> pit_accuracy)
        {
            hasPitCrew = has_pit_crew;
            aeroDepartment = aero_department;
            engineDepartment = engine_department;
            suspensionDepartment = suspension_department;
            pitSpeed = pit_speed;
            pitAccuracy = pit_accuracy;
        }
    }

    /// <summary>
    /// level becomes both the node id (as a string) and its payload. max becomes the node's int
    /// value.
    /// </summary>
    public class LevelMaxCombo
    {
        public int level;
        public int max;

        public LevelMaxCombo(int _level, int _max)
        {
            level = _level;
            max = _max;
        }
    }

    /// <summary>
    /// A negative cost hides the total label. wallet is compared with cost only to choose the
    /// colour of the total background.
    /// </summary>
    public class CostDisplay
    {
        public int cost;
        public int wallet;
        public int engineCost;
        public int aeroCost;
        public int suspensionCost;
        public int speedCost;
        public int accuracyCost;

        public CostDisplay(int _cost, int _wallet, int engine_cost, int aero_cost, int suspension_cost, int speed_cost, int accuracy_cost)
        {
            cost = _cost;
            wallet = _wallet;
            engineCost = engine_cost;
            aeroCost = aero_cost;
            suspensionCost = suspension_cost;
            speedCost = speed_cost;
            accuracyCost = accuracy_cost;
        }
    }

    /// <summary>
    /// The first constructor leaves showPitRange false with zero times; minTime is zero too, as the
    /// field default. The second sets showPitRange true and fills all four times.
    /// </summary>
    public class DescriptionDisplayInfo
    {
        public string title;
        public string bodyText;

        public bool showPitRange;
        public float lowestTime;
        public float highestTime;
        public float minTime;
        public float maxTime;

        public DescriptionDisplayInfo(string _title, string body_text)
        {
            title = _title;
            bodyText = body_text;
            showPitRange = false;
            lowestTime = 0.0f;
            highestTime = 0.0f;
            maxTime = 0.0f;
        }

        public DescriptionDisplayInfo(string _title, string body_text, float lowest_time, float highest_time, float min_time, float max_time)
        {
            title = _title;
            bodyText = body_text;
            showPitRange = true;
            lowestTime = lowest_time;
            highestTime = highest_time;
            minTime = min_time;
            maxTime = max_time;
        }
    }



    public class Career_DepartmentManagementReturn : HandlerReturn
    {
        public Career_DepartmentManagementReturn(HandlerAction action_to_exit) : base(action_to_exit)
        {

        }
        /// <summary>
        /// A public field that is never set in the constructor, so it stays false until a caller
        /// assigns it.
        /// </summary>
        public bool accept;
    }
}
