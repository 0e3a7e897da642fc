/*
 * Runs the career screen where each chassis gets a work plan. It shows the chassis as a horizontal
 * list, and beside it the selected slot's employee, empty slot or car purchase, plus department
 * and skill cards, unassigned employees and upcoming tracks. Every update comes in as a named
 * message registered in mach_init. The screen keeps only two first-call flags and reads everything
 * else back from the payload the list has selected. The first UpdateChassis builds the list.
 * UpdateDisplay and the two requests read that list's selection, so they assume the list already
 * exists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX.Utility;
using DORNEMEX.GameState;
using DORNEMEX.Types;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.Elements.MachElements;
using TMPro;
using DORNEMEX.UI.ElementControllers.MachElementControllers;

namespace DORNEMEX.UI.Screens.Career_WorkPlanAssignment
{
    /// <summary>
    /// Holds no career model of its own: the chassis data lives as payloads inside
    /// m_horizontal_list, and money and employee counts are queried from career progress each time
    /// they are needed.
    /// </summary>
    public class Career_WorkPlanAssignment : AMachScreen
    {
        /** Start Exposed Components to the Unity Inspector **/

        [SerializeField]
        private ChassisWorkPlanHorizontalListController m_horizontal_list = null;

        [SerializeField]
        private Transform m_button_attach_point = null;

        // employee slot
        [SerializeField]
        private EmployeeCard_Hireable[] m_unassigned_employee_slots;

        /// <summary>
        /// Its text is set both by the SetCancelButtonText message and by update_info_display,
        /// which writes "Exit" or "Back"; whichever of the two runs last decides what is shown.
        /// </summary>
        [SerializeField]
        private MUI_ButtonPrompt m_cancel_button = null;

        [SerializeField]
        private MUI_ButtonPrompt m_alt1_button = null;

        /// <summary>
        /// Only its alpha is changed, to 1 or 0.5, so a disabled department button stays visible
        /// but dimmed.
        /// </summary>
        [SerializeField]
        private CanvasGroup m_alt2_button_canvas_group = null;

        /// <summary>
        /// Shown when the selected plan has no chassis; m_selected_employee_image_display is always
        /// set to the opposite state.
        /// </summary>
        [SerializeField]
        private GameObject m_new_chassis_image_display = null;

        [SerializeField]
        private GameObject m_selected_employee_image_display = null;

        [SerializeField]
        private Image m_selected_employee_photo = null;

        [SerializeField]
        private TextMeshProUGUI m_main_panel_text = null;

        [SerializeField]
        private TextMeshProUGUI m_main_panel_subtext = null;

        /// <summary>
        /// update_info_display leaves exactly one of m_employee_slot_panel, m_car_purchase_display
        /// and m_selected_employee_panel active, depending on the selected slot.
        /// </summary>
        [SerializeField]
        private GameObject m_employee_slot_panel = null;

        [SerializeField]
        private GameObject m_car_purchase_display = null;

        [SerializeField]
        private TextMeshProUGUI m_car_purchase_cost = null;

        [SerializeField]
        private Image m_car_purchase_background = null;

        [SerializeField]
        private GameObject m_selected_employee_panel = null;

        /// <summary>
        /// Shown only when the employee in the selected slot has employee.workComplete set.
        /// </summary>
        [SerializeField]
        private GameObject m_work_complete_display = null;

        [SerializeField]
        private TextMeshProUGUI m_action_button_text = null;

        /// <summary>
        /// The alpha carries the action state: 0 hides the button, 0.5 dims it, and 1 shows it as
        /// available.
        /// </summary>
        [SerializeField]
        private CanvasGroup m_action_button = null;

        // department cards
        [SerializeField]
        private DepartmentDisplayCard m_engine_department_card = null;

        /// <summary>
        /// The three department cards get Init in mach_init, and their department type on the first
        /// update_departments call.
        /// </summary>
        [SerializeField]
        private DepartmentDisplayCard m_aerodynamics_department_card = null;

        [SerializeField]
        private DepartmentDisplayCard m_suspension_department_card = null;

        // skill cards
        [SerializeField]
        private SkillDisplayCard m_engine_skill_card = null;

        /// <summary>
        /// The skill cards get their department type again on every update_info_display that shows
        /// an employee, not only once.
        /// </summary>
        [SerializeField]
        private SkillDisplayCard m_aerodynamics_skill_card = null;

        [SerializeField]
        private SkillDisplayCard m_suspension_skill_card = null;

        // upcoming tracks display
        [SerializeField]
        private UpcomingTrackDisplay[] m_upcoming_tracks = null;

        /** End Exposed Components to the Unity Inspector **/


        private bool m_work_plans_initialized = false;
        /// <summary>
        /// Set on the first UpdateDepartments so the department types are assigned and all cards
        /// deselected only once.
        /// </summary>
        private bool m_departments_initialized = false;

        // animation names
        private const string ANIM_TRANSITION_ON = "TransitionOn";
        private const string ANIM_TRANSITION_OFF = "TransitionOff";

        // string constants
        private const string EMPTY_TEXT = "";
        /// <summary>
        /// The first text shown when the selected chassis slot has no employee; the sub text is
        /// unused by the code shown, which writes EMPTY_TEXT instead.
        /// </summary>
        private const string UNASSIGNED_PANEL_TEXT = "Unassigned Employees";
        private const string UNASSIGNED_PANEL_SUB_TEXT = "All Employees Assigned";
        private const string NEW_CAR_TEXT = "Buy New Car";
        private const string NEW_CAR_SUB_TEXT = "Increases Maximum Employees";
        private const string BUTTON_ACTION_EMPLOYEE_IN_SLOT = "Switch out Employee";
        private const string BUTTON_ACTION_EMPTY_EMPLOYEE_SLOT = "Assign an Employee";
        private const string BUTTON_ACTION_PURCHASE_CAR = "Choose Car Type";

        private const bool IS_SKIPPABLE = false;
        private const bool IS_LOOPING = false;

        /// <summary>
        /// Wires each message name to its handler. Immediate actions return nothing, requests hand
        /// a value back to the sender, and DoWork uses RegisterAction with an IEnumerator handler.
        /// The department cards must be assigned in the inspector, because Init is called on them
        /// here without a null check.
        /// </summary>
        protected override void mach_init()
        {
            m_msg_handler_registry.RegisterImmediateAction("SelectDown", select_down);
            m_msg_handler_registry.RegisterImmediateAction("SelectUp", select_up);
            m_msg_handler_registry.RegisterImmediateAction("SelectLeft", select_left);
            m_msg_handler_registry.RegisterImmediateAction("SelectRight", select_right);
            m_msg_handler_registry.RegisterImmediateAction<string>("SetCancelButtonText", set_cancel_button_text);
            m_msg_handler_registry.RegisterImmediateAction<bool>("ShowAlt1Button", show_alt1_button);
            m_msg_handler_registry.RegisterImmediateAction<string>("SetAlt1ButtonText", set_alt1_button_text);
            m_msg_handler_registry.RegisterImmediateAction<bool>("EnableDepartmentButton", enable_department_button);
            m_msg_handler_registry.RegisterImmediateAction<ChassisWorkPlanButtonDisplayInfo>("UpdateChassis", update_horizontal_menu);
            m_msg_handler_registry.RegisterImmediateAction<DepartmentStatuses>("UpdateDepartments", update_departments);
            m_msg_handler_registry.RegisterImmediateAction<EmployeeDisplay[]>("SetUnassignedEmployees", set_unassigned_employee_display);
            m_msg_handler_registry.RegisterImmediateAction<List<UpcomingTrackInfo>>("SetUpcomingDisplay", set_upcoming_tracks_display);
            m_msg_handler_registry.RegisterImmediateAction<bool>("UpdateDisplay", update_info_display);
            // Both requests read the list's current selection, so they need UpdateChassis to have
            // built the list first.
            m_msg_handler_registry.RegisterRequest<ChassisWorkPlanDisplay>("GetSelectedWorkplanPayload", get_selected_workplan_payload);
            m_msg_handler_registry.RegisterRequest<TeamDepartmentType>("GetSelectedSlot", get_selected_slot);
            m_msg_handler_registry.RegisterAction("DoWork", do_work);

            m_engine_department_card.Init(m_anim_system);
            m_aerodynamics_department_card.Init(m_anim_system);
            m_suspension_department_card.Init(m_anim_system);
        }

        private void set_cancel_button_text(string text)
        {
            m_cancel_button.SetButtonPromptText(text);
        }

        private void show_alt1_button(bool show)
        {
            m_alt1_button.gameObject.SetActive(show);
        }

        private void set_alt1_button_text(string text)
        {
            m_alt1_button.SetButtonPromptText(text);
        }

        private void enable_department_button(bool enable)
        {
            // Dims instead of hiding, so the button's place in the layout stays the same.
            m_alt2_button_canvas_group.alpha = enable ? 1.0f : 0.5f;
        }

        /// <summary>
        /// Directional input goes straight to the list controller. The controller owns the
        /// selection, and later handlers read it back with GetSelectedPayload.
        /// </summary>
        private void select_up()
        {
            m_horizontal_list.SelectUp();
        }

        private void select_down()
        {
            m_horizontal_list.SelectDown();
        }

        private void select_left()
        {
            m_horizontal_list.SelectLeft();
        }

        private void select_right()
        {
            m_horizontal_list.SelectRight();
        }

        /// <summary>
        /// Returns the selected element's payload: the plan passed in for filled slots, or the
        /// placeholder built for empty ones.
        /// </summary>
        private ChassisWorkPlanDisplay get_selected_workplan_payload()
        {
            return m_horizontal_list.GetSelectedPayload<ChassisWorkPlanDisplay>();
        }

        /// <summary>
        /// Builds the element for an existing work plan. It writes index into the caller's
        /// wpd.slotIdx, so that same object, used as the payload, knows its slot position.
        /// </summary>
        private ChassisWorkHorizontalDataElement create_chassis_horizontal_data_element(int index, ChassisWorkPlanDisplay wpd,
            int[] department_maxes)
        {
            wpd.slotIdx = index;
            ChassisWorkHorizontalDataElement dataElement = new ChassisWorkHorizontalDataElement(wpd, department_maxes);
            dataElement.SetPayload(wpd);
            return dataElement;
        }

        /// <summary>
        /// Builds an element for a slot past the existing plans, with a fresh
        /// ChassisWorkPlanDisplay as payload that is given only its slotIdx.
        /// </summary>
        private ChassisWorkHorizontalDataElement create_chassis_horizontal_data_element(int index, bool is_unlocked)
        {
            ChassisWorkHorizontalDataElement dataElement = new ChassisWorkHorizontalDataElement(index, is_unlocked,
                true, is_unlocked, true);
            ChassisWorkPlanDisplay wpd = new ChassisWorkPlanDisplay();
            wpd.slotIdx = index;
            dataElement.SetPayload(wpd);
            return dataElement;
        }

        /// <summary>
        /// Lists the existing plans first at indices 0..n-1, then pads up to chassisMax. For
        /// example, 2 plans, chassisMax 4, chassisBaysUnlockedCount 3 and not post season give
        /// slots 0 and 1 as plans, slot 2 unlocked and slot 3 locked. In post season every padding
        /// slot is locked. At least one element must result, or dataElements[0] throws.
        /// </summary>
        private void initialize_horizontal_menu(ChassisWorkPlanButtonDisplayInfo screen_display_info)
        {
            List<ChassisWorkHorizontalDataElement> dataElements = new List<ChassisWorkHorizontalDataElement>();
            int totalSlots = 0;
            for (int i = 0; i < screen_display_info.chassisWorkPlans.Length; i++)
            {
                dataElements.Add(create_chassis_horizontal_data_element(i, screen_display_info.chassisWorkPlans[i],
                    screen_display_info.departmentMaxes));
                totalSlots++;
            }
            // Starts from the plan count, so padding indices continue from where the plans end,
            // and a plan count at or above chassisMax adds no padding.
            for (int i = totalSlots; i < screen_display_info.chassisMax; i++)
            {
                dataElements.Add(create_chassis_horizontal_data_element(i, i < screen_display_info.chassisBaysUnlockedCount && !screen_display_info.isPostSeason));
                totalSlots++;
            }

            // The first element, that is, the first plan if one exists, is the initial selection.
            string initialSelection = dataElements[0].GetId();
            m_horizontal_list.Initialize(dataElements, initialSelection, m_anim_system);
        }

        /// <summary>
        /// The first call builds the list. Later calls rebuild every element with the same index
        /// scheme and pass each one to UpdateDataElement under its GetId, instead of calling
        /// Initialize again. UpdateControllerSelectableEdges then runs after all elements are
        /// replaced.
        /// </summary>
        private void update_horizontal_menu(ChassisWorkPlanButtonDisplayInfo button_display_info)
        {
            if (!m_work_plans_initialized)
            {
                initialize_horizontal_menu(button_display_info);
                m_work_plans_initialized = true;
            }
            else
            {
                int i;
                for (i = 0; i < button_display_info.chassisWorkPlans.Length; i++)
                {
                    ChassisWorkHorizontalDataElement element = create_chassis_horizontal_data_element(i,
                            button_display_info.chassisWorkPlans[i],
                            button_display_info.departmentMaxes);
                    m_horizontal_list.UpdateDataElement(element.GetId(), element);
                }
                // Keeps i from the plan loop, so the placeholders fill exactly the indices after
                // the last plan, up to chassisMax.
                for (; i < button_display_info.chassisMax; i++)
                {
                    ChassisWorkHorizontalDataElement element = create_chassis_horizontal_data_element(i, i < button_display_info.chassisBaysUnlockedCount && !button_display_info.isPostSeason);
                    m_horizontal_list.UpdateDataElement(element.GetId(), element);
                }
                m_horizontal_list.UpdateControllerSelectableEdges();
            }
        }

        /// <summary>
        /// Fills the fixed card slots in order and hides the rest. With 5 slots and 3 infos, slots
        /// 0-2 are filled and shown and 3-4 are hidden. A null array hides every slot, and infos
        /// beyond the slot count are not shown.
        /// </summary>
        private void set_unassigned_employee_display(EmployeeDisplay[] employee_infos)
        {
            for (int i = 0; i < m_unassigned_employee_slots.Length; i++)
            {
                if (employee_infos != null && i < employee_infos.Length)
                {
                    m_unassigned_employee_slots[i].gameObject.SetActive(true);
                    ((DORNEMEX.UI.Elements.MachElements.IMachListable<DORNEMEX.UI.Elements.MachElements.IMachMenuButtonDisplayable>)m_unassigned_employee_slots[i]).SetData(create_hireable_employee_card_data(employee_infos[i]));
                }
                else
                {
                    m_unassigned_employee_slots[i].gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// The employee's name, photo and three skill/cap pairs go into the card, and the
        /// EmployeeDisplay itself becomes the payload.
        /// </summary>
        private EmployeeCardDataElement create_hireable_employee_card_data(EmployeeDisplay emp_info)
        {
            EmployeeCardDataElement dataElement = new EmployeeCardDataElement(emp_info.name, emp_info.photo,
                emp_info.engineSkill, emp_info.engineSkillCap, emp_info.aerodynamicsSkill, emp_info.aerodynamicsSkillCap,
                emp_info.suspensionSkill, emp_info.suspensionSkillCap, 0, false);
            dataElement.SetPayload(emp_info);
            return dataElement;
        }

        /// <summary>
        /// Used when an employee fills the slot: it passes the result after skill along with the
        /// base. The payload is the department type, not the employee.
        /// </summary>
        private ChassisSlotListDataElement create_chassis_slot_data_element(TeamDepartmentType slot_type,
            int max_limit, int base_amount, int final_amount, EmployeeDisplay employee_info)
        {
            int type = (int)slot_type;
            ChassisSlotListDataElement dataElement = new ChassisSlotListDataElement(type, max_limit, base_amount,
                final_amount, employee_info);
            dataElement.SetPayload(slot_type);
            return dataElement;
        }

        /// <summary>
        /// Used for an empty slot: only the limit and base amount are passed.
        /// </summary>
        private ChassisSlotListDataElement create_chassis_slot_data_element(TeamDepartmentType slot_type,
            int max_limit, int base_amount)
        {
            int type = (int)slot_type;
            ChassisSlotListDataElement dataElement = new ChassisSlotListDataElement(type, max_limit, base_amount);
            dataElement.SetPayload(slot_type);
            return dataElement;
        }

        /// <summary>
        /// Reports which department is selected within the selected chassis plan, as kept in that
        /// plan's selectedType.
        /// </summary>
        private TeamDepartmentType get_selected_slot()
        {
            ChassisWorkPlanDisplay wpd = m_horizontal_list.GetSelectedPayload<ChassisWorkPlanDisplay>();
            return wpd.selectedType;
        }

        /// <summary>
        /// Picks the department's limit, the chassis base value and the assigned worker with that
        /// worker's matching skill. With a worker, the final amount is base plus skill, capped at
        /// the limit. A department outside the three cases keeps zeros and no worker, so it gets
        /// the empty-slot element.
        /// </summary>
        private ChassisSlotListDataElement create_chassis_slot_data(TeamDepartmentType department_type,
            ChassisSlotsButtonDisplayInfo display_info)
        {
            int max_limit = 0;
            int base_amount = 0;
            EmployeeDisplay employee = null;
            int skill = 0;

            switch (department_type)
            {
                case TeamDepartmentType.TDT_ENGINE:
                    max_limit = display_info.engineMax;
                    base_amount = display_info.workPlan.chassis.engine;
                    employee = display_info.workPlan.engineWorker;
                    skill = (null != employee) ? employee.engineSkill : 0;
                    break;
                case TeamDepartmentType.TDT_AERODYNAMICS:
                    max_limit = display_info.aeroMax;
                    base_amount = display_info.workPlan.chassis.aerodynamics;
                    employee = display_info.workPlan.aerodynamicsWorker;
                    skill = (null != employee) ? employee.aerodynamicsSkill : 0;
                    break;
                case TeamDepartmentType.TDT_SUSPENSION:
                    max_limit = display_info.suspensionMax;
                    base_amount = display_info.workPlan.chassis.suspension;
                    employee = display_info.workPlan.suspensionWorker;
                    skill = (null != employee) ? employee.suspensionSkill : 0;
                    break;
                default:
                    break;
            }

            if (null != employee)
            {
                // For example, base 3, skill 4 and limit 6 give iMin(7, 6) = 6. With base 2 and
                // skill 1 the result is 3.
                int final_amount = DORNEMEXMath.iMin((base_amount + skill), max_limit);
                return create_chassis_slot_data_element(department_type, max_limit, base_amount, final_amount, employee);
            }
            else
            {
                return create_chassis_slot_data_element(department_type, max_limit, base_amount);
            }
        }

        /// <summary>
        /// Maps the plan's selected department to its worker field; any other department type
        /// yields null, which update_info_display treats as an empty slot.
        /// </summary>
        private EmployeeDisplay get_selected_employee(ChassisWorkPlanDisplay wpd)
        {
            switch (wpd.selectedType)
            {
                case TeamDepartmentType.TDT_ENGINE:
                    return wpd.engineWorker;
                case TeamDepartmentType.TDT_AERODYNAMICS:
                    return wpd.aerodynamicsWorker;
                case TeamDepartmentType.TDT_SUSPENSION:
                    return wpd.suspensionWorker;
                default:
                    return null;
            }
        }

        /// <summary>
        /// A cost equal to the player's money counts as affordable.
        /// </summary>
        private bool can_purchase_chassis(LeagueType league)
        {
            ICareerProgress car_progress = get_career_progress();
            int playerMoney = car_progress.GetCareerPlayerState().GetMoney();
            int upgradeCost = car_progress.GetFacilityUpgradeCost(league);
            return upgradeCost <= playerMoney;
        }

        /// <summary>
        /// Redraws the side panel for the list's current selection in one of three states: an
        /// employee in the selected department, an empty department on an existing chassis, or a
        /// slot without a chassis that offers a car purchase. When is_full_screen is set, the
        /// cancel prompt reads "Exit" and the purchase is treated as unaffordable.
        /// </summary>
        private void update_info_display(bool is_full_screen)
        { 
            ChassisWorkPlanDisplay wpd = m_horizontal_list.GetSelectedPayload<ChassisWorkPlanDisplay>();
            ICareerProgress carProgress = get_career_progress();
            LeagueType league = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType;

            m_new_chassis_image_display.SetActive(null == wpd.chassis);
            m_selected_employee_image_display.SetActive(null != wpd.chassis);
            m_cancel_button.SetButtonPromptText(is_full_screen ? "Exit" : "Back");

            if (null != wpd.chassis)
            {
                EmployeeDisplay employee = get_selected_employee(wpd);
                m_selected_employee_photo.gameObject.SetActive(null != employee);

                if (null != employee)
                {
                    m_selected_employee_photo.sprite = employee.photo;
                    m_main_panel_text.text = employee.name;
                    m_main_panel_subtext.text = EMPTY_TEXT;
                    m_engine_skill_card.SetDepartment(TeamDepartmentType.TDT_ENGINE);
                    m_engine_skill_card.SetSkillAndMax(employee.engineSkill, employee.engineSkillCap);
                    m_aerodynamics_skill_card.SetDepartment(TeamDepartmentType.TDT_AERODYNAMICS);
                    m_aerodynamics_skill_card.SetSkillAndMax(employee.aerodynamicsSkill, employee.aerodynamicsSkillCap);
                    m_suspension_skill_card.SetDepartment(TeamDepartmentType.TDT_SUSPENSION);
                    m_suspension_skill_card.SetSkillAndMax(employee.suspensionSkill, employee.suspensionSkillCap);

                    // Counts the employees in the player's bay for the current league; when there
                    // is exactly one, the switch action is hidden.
                    bool hasOnlyOneEmployee = carProgress.GetAllEmployees(league, carProgress.GetPlayerBayIndex(league)).Length == 1;
                    m_action_button_text.text = BUTTON_ACTION_EMPLOYEE_IN_SLOT;
                    m_work_complete_display.SetActive(employee.workComplete);
                    // Alpha 0 when the employee's work is complete or they are the only employee,
                    // otherwise 1.
                    m_action_button.alpha = (employee.workComplete || hasOnlyOneEmployee) ? 0 : 1;
                    m_selected_employee_panel.SetActive(true);
                    m_employee_slot_panel.SetActive(false);
                    m_car_purchase_display.SetActive(false);
                }
                else
                {
                    // An empty slot's assign action is at full alpha only while the player's bay
                    // has undone work, and dimmed otherwise.
                    bool hasUndoneWork = carProgress.HasUndoneWork(league, carProgress.GetPlayerBayIndex(league));
                    m_main_panel_text.text = UNASSIGNED_PANEL_TEXT;
                    m_main_panel_subtext.text = EMPTY_TEXT;
                    m_action_button_text.text = BUTTON_ACTION_EMPTY_EMPLOYEE_SLOT;
                    m_action_button.alpha = hasUndoneWork ? 1f : 0.5f;
                    m_selected_employee_panel.SetActive(false);
                    m_employee_slot_panel.SetActive(true);
                    m_car_purchase_display.SetActive(false);
                }
            }
            else
            {
                m_main_panel_text.text = NEW_CAR_TEXT;
                m_main_panel_subtext.text = NEW_CAR_SUB_TEXT;
                m_action_button_text.text = BUTTON_ACTION_PURCHASE_CAR;
                m_selected_employee_panel.SetActive(false);
                m_employee_slot_panel.SetActive(false);
                m_car_purchase_display.SetActive(true);
                // Full screen forces the unaffordable look even when the money would cover the
                // cost.
                bool enoughMoney = !is_full_screen && can_purchase_chassis(league);
                // The cost is shown whether or not it can be paid, and the background color and
                // button alpha tell the two cases apart.
                m_car_purchase_cost.text = StringUtil.MakeCashString(get_career_progress().GetFacilityUpgradeCost(league));
                m_car_purchase_background.color = enoughMoney ? MachStyleSupplier.modeTopBarCareerColor : MachStyleSupplier.loweredStatColor;
                m_action_button.alpha = enoughMoney ? 1.0f : 0.5f;
            }

            // Highlights a department only when a chassis exists; a purchase slot deselects all
            // three.
            update_selected_department(null != wpd.chassis, wpd.selectedType);
        }

        /// <summary>
        /// Selects or deselects each department card together with its skill card. At most one pair
        /// ends up selected, and with show_selected false all three are deselected. The defaults
        /// give that all-deselected state.
        /// </summary>
        private void update_selected_department(bool show_selected = false,
            TeamDepartmentType selected_department = TeamDepartmentType.TDT_ENGINE)
        {
            if (show_selected && selected_department == TeamDepartmentType.TDT_ENGINE)
            {
                m_engine_department_card.Select();
                m_engine_skill_card.Select();
            }
            else
            {
                m_engine_department_card.Deselect();
                m_engine_skill_card.Deselect();
            }

            if (show_selected && selected_department == TeamDepartmentType.TDT_AERODYNAMICS)
            {
                m_aerodynamics_department_card.Select();
                m_aerodynamics_skill_card.Select();
            }
            else
            {
                m_aerodynamics_department_card.Deselect();
                m_aerodynamics_skill_card.Deselect();
            }

            if (show_selected && selected_department == TeamDepartmentType.TDT_SUSPENSION)
            {
                m_suspension_department_card.Select();
                m_suspension_skill_card.Select();
            }
            else
            {
                m_suspension_department_card.Deselect();
                m_suspension_skill_card.Deselect();
            }
        }

        /// <summary>
        /// The first call assigns card types and clears the selection. Every call then pushes the
        /// current levels and flags a department as maxed when its value reaches dept_absolute_max.
        /// For example, aero_dept 5 with an absolute max of 5 passes true.
        /// </summary>
        private void update_departments(DepartmentStatuses display_info)
        {
            if (!m_departments_initialized)
            {
                m_engine_department_card.SetDepartment(TeamDepartmentType.TDT_ENGINE);
                m_aerodynamics_department_card.SetDepartment(TeamDepartmentType.TDT_AERODYNAMICS);
                m_suspension_department_card.SetDepartment(TeamDepartmentType.TDT_SUSPENSION);
                update_selected_department(false, TeamDepartmentType.TDT_ENGINE);
                m_departments_initialized = true;
            }

            m_engine_department_card.SetDepartmentMax(display_info.engine_dept, display_info.engine_dept >= display_info.dept_absolute_max);
            m_aerodynamics_department_card.SetDepartmentMax(display_info.aero_dept, display_info.aero_dept >= display_info.dept_absolute_max);
            m_suspension_department_card.SetDepartmentMax(display_info.susp_dept, display_info.susp_dept >= display_info.dept_absolute_max);
        }

        /*MISC*/
        private void set_upcoming_tracks_display(List<UpcomingTrackInfo> list_of_tracks)
        {
            // Stops at the shorter of the two lengths. Extra tracks are ignored, and displays past
            // the list's end keep whatever they showed before.
            for (int i = 0; (i < list_of_tracks.Count && i < m_upcoming_tracks.Length); i++)
            {
                UpcomingTrackInfo track_info = list_of_tracks[i];

                // A negative race_count marks the next season; otherwise the zero-based count is
                // shown one-based, so 0 appears as race 1.
                if (track_info.race_count < 0)
                    m_upcoming_tracks[i].SetNextSeason();
                else
                    m_upcoming_tracks[i].SetTrackInfo(track_info.race_count + 1, track_info.track_name, track_info.track_type);
            }
        }

        /// <summary>
        /// Finishes only when the list controller's DoWork enumerator has finished.
        /// </summary>
        private IEnumerator do_work()
        {
            yield return m_horizontal_list.DoWork();
        }

        /// <summary>
        /// Fetched from the game state on each call rather than cached, so callers always see the
        /// state as it is at that moment.
        /// </summary>
        private ICareerProgress get_career_progress()
        {
            ICareerProgress progress = GSProxy.gameState.GetCareerProgress();
            return progress;
        }
    }

    /// <summary>
    /// Payload of the UpdateChassis message. The constructor stores the arrays by reference.
    /// chassisMax is the total slot count, and a padding slot is unlocked only when its index is
    /// below chassisBaysUnlockedCount.
    /// </summary>
    public class ChassisWorkPlanButtonDisplayInfo
    {
        public ChassisWorkPlanDisplay[] chassisWorkPlans;
        public int chassisBaysUnlockedCount;
        public int chassisMax;
        public int[] departmentMaxes;
        public bool isPostSeason;

        public ChassisWorkPlanButtonDisplayInfo(ChassisWorkPlanDisplay[] chassis_work_plans, int chassis_bays_unlocked,
            int chassis_max, int[] department_maxes, bool is_post_season)
        {
            chassisWorkPlans = chassis_work_plans;
            chassisBaysUnlockedCount = chassis_bays_unlocked;
            chassisMax = chassis_max;
            departmentMaxes = department_maxes;
            isPostSeason = is_post_season;
        }
    }

    /// <summary>
    /// Input to create_chassis_slot_data: one plan plus the limit for each of the three
    /// departments, which caps the base-plus-skill result.
    /// </summary>
    public class ChassisSlotsButtonDisplayInfo
    {
        public ChassisWorkPlanDisplay workPlan;
        public int engineMax;
        public int aeroMax;
        public int suspensionMax;

        public ChassisSlotsButtonDisplayInfo(ChassisWorkPlanDisplay work_plan, int engine_max, int aero_max, int suspension_max)
        {
            workPlan = work_plan;
            engineMax = engine_max;
            aeroMax = aero_max;
            suspensionMax = suspension_max;
        }
    }

    /// <summary>
    /// Payload of UpdateDepartments, passed by value: the current level of each department and the
    /// shared cap the levels are compared against.
    /// </summary>
    public struct DepartmentStatuses
    {
        public int engine_dept;
        public int aero_dept;
        public int susp_dept;
        public int dept_absolute_max;

        public DepartmentStatuses(int engine_value, int aero_value, int susp_value, int abs_max)
        {
            engine_dept = engine_value;
            aero_dept = aero_value;
            susp_dept = susp_value;
            dept_absolute_max = abs_max;
        }
    }
}
